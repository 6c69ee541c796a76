/*
 * Time-driven effects that something outside these classes advances by calling Update(dt). Effect
 * tracks lifeTime against totalLifeTime for each loop type and turns it into an eased coef.
 * Subclasses either map coef onto a position, scale, rotation, colour or value, or run a one-shot
 * action in Start. Start runs on the first Update, not at construction. FxContainer hands its
 * child effects to the EffectProc on its GameObject again at the start of each cycle.
 */
using UnityEngine;
using System;

namespace Fx
{
	public class Effect
	{
		public Effect(GameObject go, float time){
			lifeTime = 0;
			target = go;
			totalLifeTime = time;
		}
		
		public GameObject target{ get; private set; }
		
		public float lifeTime{ get; private set; }
		public float totalLifeTime{ get; private set; }
		
		public Transitions.TransitionFunction transitionFunction = Transitions.linear;
		public LoopType loopType = LoopType.Once;
		public bool isNext = false;
		public Action onComplete = null;
		public string targetName = string.Empty;
		
		/// <summary>
		/// Cycle counter starting at 1; PingPong runs backwards on even cycles, and FxContainer
		/// reads its parity too.
		/// </summary>
		protected int repeat = 1;
		private bool isStart = false;

		/// <summary>
		/// Rewinds lifeTime only; repeat and the started flag are kept, so a reused effect does not
		/// run Start again.
		/// </summary>
		public void Reset(){
			lifeTime = 0;
		}
		
		protected virtual void Start()
		{
			// Retargets to the first direct child with this name; if no child matches, target
			// stays the same.
			if( targetName.Length > 0 ){
				var t = target.transform;
				for (int i = 0; i < t.childCount; i++) {
					var child = t.GetChild(i);
					if( child.name == targetName ){
						target = child.gameObject;
						break;
					}
				}
			}
		}
		
		public virtual void Update(float dt)
		{
			// Lazy start means the captured from-values (as in FxMoveTo) reflect the transform at
			// the first tick.
			if( !isStart ){
				Start();
				isStart = true;
			}
			lifeTime += dt;
			switch (loopType) {
			case LoopType.Once:
				lifeTime = Mathf.Clamp(lifeTime, 0, totalLifeTime);
				break;
				
			case LoopType.Loop:
			case LoopType.PingPong:
				// Wraps once per call. With total 1, lifeTime 0.9 and dt 0.3, lifeTime becomes 1.2
				// and wraps to 0.2, and repeat becomes 2.
				if( lifeTime > totalLifeTime ){
					lifeTime = lifeTime - totalLifeTime;
					repeat ++;
				}
				break;
			}
			// Fires on every Update made while complete, not only the first, and Done also
			// triggers it.
			if( isComplete && onComplete != null ){
				onComplete();
			}
		}
		
		public bool isComplete{
			get{
				// Loop and PingPong effects never report completion.
				return loopType == LoopType.Once && lifeTime >= totalLifeTime;
			}
		}
		
		public float coef{
			get{
				if( isComplete ){
					return 1f;
				}
				// The zero check matters only for looping types, since a Once effect with zero
				// length is already complete. PingPong example: total 2, lifeTime 0.5 and repeat 2
				// give f 0.25, reversed to 0.75.
				float f = totalLifeTime != 0 ? lifeTime / totalLifeTime : 1;
				if( loopType == LoopType.PingPong && repeat % 2 == 0 ){
					f = 1 - f;
				}
				return transitionFunction( f );
			}
		}
		
		/// <summary>
		/// Jumps to the end and runs one Update so subclasses apply their final value. For looping
		/// types lifeTime equals total, so it neither wraps nor completes.
		/// </summary>
		public virtual void Done()
		{
			lifeTime = totalLifeTime;
			Update(0);
		}
	}
	
	public class FxTurnActive : Effect
	{
		public FxTurnActive(GameObject go, float time) : base(go, time)
		{}
		public bool active = false;
		
		public override void Update (float dt)
		{
			base.Update (dt);
			// Applies the active state on every update once complete; a looping FxTurnActive never
			// applies it.
			if( isComplete ){
				target.SetActive( active );
			}
		}
	}
	
	public class FxFromToInt : Effect
	{
		public int from;
		public int to;
		
		public FxFromToInt(GameObject go, float time) : base(go, time)
		{}
		
		public int curValue{
			get{
				// The cast truncates toward zero: from 0, to 10 and coef 0.55 give 5, while -5.5
				// would give -5.
				return (int)(from + (to - from) * coef);
			}
		}
	}
	
	public class FxFromToFloat : Effect
	{
		public float from;
		public float to;
		
		public FxFromToFloat(GameObject go, float time) : base(go, time)
		{}
		
		public float curValue{
			get{
				return from + (to - from) * coef;
			}
		}
	}

	public class FxFromToColor : Effect
	{
		public Color from;
		public Color to;

		public FxFromToColor(GameObject go, float time, Color from, Color to) : base(go, time)
		{
			this.from = from;
			this.to = to;
		}
		
		public Color curValue{
			get{
				return Color.Lerp(from, to, coef);
			}
		}
	}
	
	public class FxFromToVector3 : Effect
	{
		public Vector3 from = Vector3.zero;
		public Vector3 to = Vector3.zero;
		
		public FxFromToVector3(GameObject go, float time) : base(go, time)
		{}
		
		public Vector3 curValue{
			get{
				return from + (to - from) * coef;
			}
		}
	}
	
	public class FxTransform : FxFromToVector3
	{
		public bool isLocal;
		
		public FxTransform(GameObject go, float time) : base(go, time)
		{}
		
		/// <summary>
		/// Set in Start after any targetName lookup, so it is null before the first Update and then
		/// points at the retargeted child.
		/// </summary>
		public Transform targetTransform{ get; private set; }
		
		protected override void Start ()
		{
			base.Start ();
			targetTransform = target.transform;
		}
	}
	
	public class FxMove : FxTransform
	{
		public FxMove(GameObject go, float time) : base(go, time)
		{}
		
		public override void Update (float dt)
		{
			base.Update (dt);
			if( isLocal ){
				targetTransform.localPosition = curValue;
			} else {
				targetTransform.position = curValue;
			}
		}
	}
	
	public class FxMoveTo : FxMove
	{
		public FxMoveTo(GameObject go, float time) : base(go, time)
		{}
		
		protected override void Start ()
		{
			base.Start ();
			// Starts from wherever the object sits at its first tick, in local or world space to
			// match isLocal.
			this.from = isLocal ? targetTransform.localPosition : targetTransform.position;
		}
	}
	
	public class FxScale : FxTransform
	{
		public FxScale(GameObject go, float time) : base(go, time)
		{
			// Unit scale on both ends keeps the object's size unchanged when to is not set.
			from = Vector3.one;
			to = Vector3.one;
		}
		
		public override void Update (float dt)
		{
			base.Update (dt);
			targetTransform.localScale = curValue;
		}
	}
	
	public class FxScaleTo : FxScale
	{
		public FxScaleTo(GameObject go, float time) : base(go, time)
		{}
		
		protected override void Start ()
		{
			base.Start ();
			from = targetTransform.localScale;
		}
	}
	
	public class FxRotate : FxTransform
	{
		public FxRotate(GameObject go, float time) : base(go, time)
		{}
		
		public override void Update (float dt)
		{
			base.Update (dt);
			if( isLocal ){
				// Interpolates the Euler angles one component at a time: moving from 350 to 10
				// sweeps back through 180 rather than turning 20 degrees.
				targetTransform.localRotation = Quaternion.Euler( curValue );
			} else {
				targetTransform.rotation = Quaternion.Euler( curValue );
			}
		}
	}
	
	public class FxRotateTo : FxRotate
	{
		public FxRotateTo(GameObject go, float time) : base(go, time)
		{}
		
		protected override void Start ()
		{
			base.Start ();
			// eulerAngles values lie in 0 to 360, which affects the sweep direction described for
			// FxRotate.
			from = isLocal ? targetTransform.localRotation.eulerAngles : targetTransform.rotation.eulerAngles;
		}
	}
	
	public class FxDestroy : Effect
	{
		public FxDestroy(GameObject go, float time) : base(go, time)
		{}
		
		protected override void Start ()
		{
			base.Start ();
			// Destroys the target at the first tick, not when the time runs out; the effect itself
			// still runs for totalLifeTime.
			GameObject.Destroy( target );
		}
	}
	
	public class FxDestroySpawner : Effect
	{
		public FxDestroySpawner(GameObject go, float time) : base(go, time)
		{}
		
		protected override void Start ()
		{
			base.Start ();
			Spawner.Destroy( target );
		}
	}
	
	public class FxPlayAnim : Effect
	{
		public FxPlayAnim(GameObject go, float time) : base(go, time)
		{}
		
		public string anim;
		
		protected override void Start ()
		{
			base.Start ();
			// Expects the target to carry an Animator; no null check is made here.
			var animator = target.GetComponent<Animator>();
			animator.Play( anim );
		}
	}
	
	public class FxMessage : Effect
	{
		public FxMessage(GameObject go, float time) : base(go, time)
		{}
		
		public string message;
		
		protected override void Start ()
		{
			base.Start ();
			// DontRequireReceiver keeps an unhandled message from logging an error.
			target.SendMessage( message, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	public class FxPartSysTurn : Effect
	{
		public FxPartSysTurn(GameObject go, float time) : base(go, time)
		{}
		public bool active;
		
		protected override void Start ()
		{
			base.Start ();
			var parSys = target.GetComponent<ParticleSystem>();
			if( parSys ){
				if( active ){
					parSys.Play();
				} else {
					parSys.Stop();
				}
			}
		}
	}
	
	public class FxMoveSpline : FxTransform
	{
		public Vector3[] points;
		public float perpTwo = 1;
		private Vector3[] pts;

		public FxMoveSpline(GameObject go, float time) : base(go, time)
		{}

		protected override void Start ()
		{
			base.Start ();

			Vector3[] localPoints;
			if( points != null ){
				localPoints = points;
			} else {
				// With no points given, builds a three-point arc from from to to, bulging sideways
				// in the XY plane. From (0,0,0) to (4,0,0) the perpendicular is (0,±4), and the
				// middle point becomes (2,±2·perpTwo,0); the two random flips pick the side.
				var line = to - from;
				var perp1 = new Vector3(-line.y, line.x);
				var perp2 = new Vector3(line.y, -line.x);
				if( UnityEngine.Random.Range(0, 2) == 0){
					perp1 *= -1;
					perp2 *= -1;
				}
				var perp = UnityEngine.Random.value > 0.5f ? perp1 : perp2;
				var length = perp.magnitude * 0.5f * perpTwo;
				
				localPoints = new Vector3[3]{
					from, from + line * 0.5f + perp.normalized * length, to
				};
			}
			// Pads each end with a mirrored phantom point so the Catmull-Rom curve passes through
			// the first and last real points. For example, pts[0] is pts[1] reflected away from
			// pts[2].
			int addSize = 2;
			pts = new Vector3[ localPoints.Length + addSize ];
			Array.Copy(localPoints, 0, pts, 1, localPoints.Length);
			pts[0] = pts[1] + (pts[1] - pts[2]);
			pts[pts.Length - 1] = pts[pts.Length - 2] + (pts[pts.Length - 2] - pts[pts.Length - 3]);
		}
		
		public override void Update(float dt)
		{
			base.Update(dt);
			if (isLocal){
				targetTransform.localPosition = Interp(coef);
			}else{
				targetTransform.position = Interp(coef);
			}
		}

		private Vector3 Interp(float t)
		{
			// Centripetal-free Catmull-Rom across points minus one sections. With three points
			// there are two sections: t 0.75 gives curr 1 and u 0.5, and t 1 is clamped to curr 1
			// with u 1, which evaluates exactly to c, the last point.
			int numSections = pts.Length - 3;
			int curr = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
			float u = t * numSections - curr;
			
			Vector3 a = pts[curr];
			Vector3 b = pts[curr + 1];
			Vector3 c = pts[curr + 2];
			Vector3 d = pts[curr + 3];
			
			return 0.5f * (( -a + 3f * b - 3f * c + d) * (u * u * u)
			               + (2f * a - 5f * b + 4f * c - d) * (u * u)
			               + (-a + c) * u
			               + 2f * b);
		}
	}
	
	public class FxSpriteColor : FxFromToColor
	{
		private SpriteRenderer sprite;

		public FxSpriteColor(GameObject go, float time, Color from, Color to) : base(go, time, from, to)
		{}
		
		protected override void Start ()
		{
			base.Start ();
			sprite = target.GetComponent<SpriteRenderer>();
		}
		
		public override void Update(float dt)
		{
			base.Update(dt);
			// Does nothing when the target has no SpriteRenderer.
			if( sprite ){
				sprite.color = curValue;
			}
		}
	}
	
	public class FxFade : FxFromToColor
	{
		private SpriteRenderer _sprite;

		/// <summary>
		/// Both ends copy the sprite's current colour, so only alpha changes: a fade-in goes from 0
		/// to 1 and a fade-out from 1 to 0.
		/// </summary>
		public FxFade(SpriteRenderer spr, float time, bool isIn) : base(spr.gameObject, time, Color.white, Color.white)
		{
			_sprite = spr;
			to = from = _sprite.color;
			from.a = isIn ? 0 : 1;
			to.a = isIn ? 1 : 0;
		}

		public override void Update(float dt)
		{
			base.Update(dt);
			if( _sprite ){
				_sprite.color = curValue;
			}
		}
	}
	
	public class FxSpriteChangeLayerChild : Effect
	{
		private string layer;

		public FxSpriteChangeLayerChild(GameObject go, float time, string layer) : base(go, time)
		{
			this.layer = layer;
		}

		protected override void Start ()
		{
			base.Start ();
			// Includes the target's own renderer, and by default only active objects.
			var children = target.GetComponentsInChildren<SpriteRenderer>();
			foreach (var child in children) {
				child.sortingLayerName = this.layer;
			}
		}
	}
	
	public class FxContainer : Effect
	{
		private EffectProc fxp;
		public System.Collections.Generic.List<Effect> list = new System.Collections.Generic.List<Effect>();

		public FxContainer(GameObject go, float time) : base(go, time)
		{
			// Looked up on the constructor's GameObject, before any targetName retargeting.
			fxp = go.GetComponent<EffectProc>();
		}
		
		protected override void Start ()
		{
			base.Start ();
			SimpleFill();
		}
		
		public override void Update (float dt)
		{
			// Checked before base.Update because that call clamps or wraps lifeTime. With total 1,
			// lifeTime 0.9 and dt 0.2, the sum 1.1 exceeds 1, so the children are queued again for
			// the new cycle.
			bool isStart = lifeTime + dt > totalLifeTime;
			base.Update (dt);
			if( isStart ){
				switch (loopType) {
				case LoopType.Once: case LoopType.Loop:
					SimpleFill();
					break;
				case LoopType.PingPong:
					// On even cycles only the order in which children are queued is reversed; each
					// child still runs forward.
					if( repeat % 2 == 0 ){
						for (int i = list.Count - 1; i >= 0; i--) {
							list[i].Reset();
							fxp.AddEffect( list[i] );
						}
					} else {
						SimpleFill();
					}
					break;
				}
			}
		}

		void SimpleFill()
		{
			foreach (var eff in list) {
				eff.Reset();
				fxp.AddEffect( eff );	
			}
		}
	}
}
