/*
 * Defines steps for piece animation and bonus handling; each step is advanced by Update(dt) and
 * polled through IsComplete. Timed steps finish after a set time. A falling step finishes when its
 * target reaches the end height. Bonus steps run coroutines on Match3Logic, or wait for a UI
 * callback, and set isComplete when done. JewelDownLogic keeps spawn counters and removes
 * qualifying pieces from bottom cells, queueing a DestroyJewelAction through gf.m3Logic.AddAction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Match3
{
	public class JewelAction
	{
		/// <summary>
		/// Board iterator of the affected cell, -1 until set. Callers often set it with an object
		/// initializer, as CheckDown does.
		/// </summary>
		public int itr = -1;
		public Transform target { get; private set; }
	
		public JewelAction(Transform target)
		{
			this.target = target;
		}
	
		public virtual void Update(float dt) {}

		public virtual bool IsComplete() { return false; }
	}

	public class TimeJewelAction : JewelAction
	{
		float lifeTime;
		float totalLifeTime;

		public TimeJewelAction(Transform target, float time) : base(target)
		{
			totalLifeTime = time;
		}
		
		public override void Update(float dt)
		{
			base.Update(dt);
			lifeTime += dt;
		}

		public float percent
		{
			get
			{
				// Elapsed fraction: 0.3 s into 0.6 s gives 0.5. It can pass 1 once time runs over,
				// and a zero total reports 1.
				return totalLifeTime > 0f ? lifeTime / totalLifeTime : 1f;
			}
		}

		public override bool IsComplete()
		{
			// The test is strictly greater, so a zero-time action completes only after an update
			// with positive dt.
			return lifeTime > totalLifeTime;
		}
	}

	public class DestroyJewelAction : TimeJewelAction
	{
		public DestroyJewelAction(Transform target, float time) : base(target, time) {}
	}
	
	public class SwapJewelsAction : TimeJewelAction
	{
		public bool isBack;
		public int itr2 = -1;
	
		/// <summary>
		/// All motion is queued as effects here; the action itself only counts time. Either cell
		/// may be empty. The scale and layer effects are added only when both pieces exist: the
		/// first piece shrinks to half and back, and the second rises to the UpJewel layer, grows
		/// to 1.5x, then returns to the Jewel layer.
		/// </summary>
		public SwapJewelsAction(float time, bool back, GameField gf,
			                    int itr1, int itr2) : base(null, time)
		{
			this.isBack = back;
			this.itr = itr1;
			this.itr2 = itr2;
			var from = gf.IndexToWorldPoint(gf.field.ItrToIndex(itr1));
			var to = gf.IndexToWorldPoint(gf.field.ItrToIndex(itr2));
			Jewel j1 = gf.GetJewel(itr1);
			Jewel j2 = gf.GetJewel(itr2);
			float t = time;
			Fx.EffectProc e = null;

			if (j1)
			{
				var go = j1.gameObject;
				e = Fx.FxManager.GetEffectProc(go);
				e.DoneEffects();
				e.AddEffect(new Fx.FxMove(go, t) {from = from, to = to, isNext = true, isLocal = true});
				if (j2)
				{
					e.AddEffect(new Fx.FxScaleTo(go, t*0.5f) { to = Vector3.one*0.5f, isLocal = true });
					e.AddEffect(new Fx.FxScaleTo(go, t*0.5f) {to = Vector3.one, isLocal = true});
				}
			}
			if (j2)
			{
				var go = j2.gameObject;
				e = Fx.FxManager.GetEffectProc(go);
				e.DoneEffects();
				e.AddEffect(new Fx.FxMove(go, t) {from = to, to = from, isNext = true, isLocal = true});
				if (j1)
				{
					e.AddEffect(new Fx.FxSpriteChangeLayerChild(go, 0f, "UpJewel") { isNext = true });
					e.AddEffect(new Fx.FxScaleTo(go, t*0.5f) {to = Vector3.one*1.5f, isLocal = true});
					e.AddEffect(new Fx.FxScaleTo(go, t*0.5f) {to = Vector3.one, isLocal = true});
					e.AddEffect(new Fx.FxSpriteChangeLayerChild(go, 0f, "Jewel") { isNext = true });
				}
			}
		}
	}

	public class FallJewelsAction : JewelAction
	{
		Vector2 end;
		/// <summary>
		/// Works as a velocity: each update moves the position by force*dt, then adds
		/// dir*fallAccel*dt to force.
		/// </summary>
		Vector2 force = Vector3.zero;
		Vector2 dir = Vector2.down;
		float delay;
		/// <summary>
		/// Height below which the piece is shown. Above it the piece is faded out until it drops
		/// below.
		/// </summary>
		float validPos;
		bool isTurn = true;
	
		public FallJewelsAction(Transform target, Vector2 end, float delay, float validPos) : base(target)
		{
			this.delay = delay;
			force = Vector2.one*5f;
			// Reset sets validPos to float.MaxValue, so validPos must be assigned after this call.
			// itr is still -1 at this point.
			Reset(end, itr);
			this.validPos = validPos;
			isTurn = target.localPosition.y < validPos;
			if (!isTurn)
				TurnChild(false);
			RefreshColor();
		}

		/// <summary>
		/// Retargets the piece: its effects are stopped, its position is kept, and the current
		/// speed is turned toward the new end. For example, force (5,5), about 7.07 long, pointing
		/// straight down becomes (0,-7.07).
		/// </summary>
		public void Reset(Vector2 end, int itr)
		{
			validPos = float.MaxValue;
			this.itr = itr;
			this.end = end;
			var from = (Vector2)target.transform.localPosition;
			Fx.FxManager.DoneFx(target.gameObject);
			target.transform.localPosition = from; // чтобы убрать рывок

			// If end equals the current position, dir is zero, so the piece stays still and
			// IsComplete is already true.
			dir = (end - from).normalized;
			force = dir*force.magnitude;
		}

		public override void Update(float dt)
		{
			// The delay counts down first. Motion starts in the first update where it falls below
			// zero.
			if ((delay -= dt) >= 0f)
				return;

			var p = (Vector2)target.localPosition;
			var accel = Params.inst.fallAccel;

			p += force*dt;
			force += dir*accel*dt;
			// Clamps the speed to 13, so a velocity of (0,-15) becomes (0,-13).
			const float MAX_SPEED = 13f;
			if (force.magnitude > MAX_SPEED)
				force = force.normalized*MAX_SPEED;
			// Only a drop below end.y is caught. The snap also sets x, which removes any sideways
			// offset on landing.
			if (p.y < end.y)
			{
				p.x = end.x;
				p.y = end.y;
			}
			target.localPosition = p;
			
			if (!isTurn)
			{
				if (target.localPosition.y < validPos)
					TurnChild(true);
			}

			// The final snap and the Jump effect run in the same update that reaches end.y.
			if (IsComplete())
			{
				target.localPosition = end;
				Fx.FxManager.Jump(target.gameObject);
			}
		}

		void TurnChild(bool turn)
		{
			// The sound plays only when a hidden piece becomes visible. The constructor's first
			// hide, and RefreshColor on a piece already shown, stay silent.
			if (turn && !isTurn)
				GameSounds.DropNewJewel();
			isTurn = turn;
			Fx.FxManager.Fade(target.gameObject, isTurn, 0f);
		}

		void RefreshColor()
		{
			TurnChild(target.localPosition.y < validPos);
		}

		public override bool IsComplete() { return target.localPosition.y <= end.y; }
	}

	class MixFieldAction : TimeJewelAction
	{
		public MixFieldAction(float time) : base(null, time) {}
	}

	class BonusAction : JewelAction
	{
		protected bool isComplete;

		/// <summary>
		/// These actions have no target. Subclasses set isComplete once their coroutine or UI
		/// callback finishes.
		/// </summary>
		public BonusAction() : base(null)
		{
			
		}
		public override bool IsComplete() { return isComplete; }
	}

	class ApplyDoubleSuperBonusAction : BonusAction
	{
		public ApplyDoubleSuperBonusAction(Match3Logic logic, int itr)
		{
			logic.StartCoroutine(Coroutine(logic, itr));
		}
		IEnumerator Coroutine(Match3Logic logic, int itr)
		{
			logic.SendScore(1000, itr);
			GameSounds.ApplySuperBonus();
			var prefabFx = Spawner.inst.GetComponent<Assets>().GetPrefab("SuperBonusFx");
			var bonusJewel = logic.gf.jewels[itr];
			var startPos = bonusJewel.transform.position;
			// Sends a flight to each valid match cell that holds a plain piece. It uses that
			// type's sprite, or super_bomb when the sprite is missing.
			List<int> indexes = logic.gf.field.GetValidMatchIndexes();
			foreach (var itrJ in indexes)
			{
				int typeJ = logic.gf.field.GetType(itrJ);
				Jewel jObject = logic.gf.GetJewel (itrJ);
				if (jObject == null)
					continue;
				if (jObject.bonusType != Jewel.BonusType.None)
					continue;

				if (!logic.IsValidMatchItr(itrJ))
					continue;
				var sunlightSprite = GameController.assets.GetSprite("t_matchElem" + typeJ);
				if (sunlightSprite == null)
					sunlightSprite = GameController.assets.GetSprite("super_bomb");
				MovePart(prefabFx, sunlightSprite, startPos, jObject.transform.position, 0.8f);
			}

			// The 0.9 s wait outlasts the 0.8 s flights, so the board changes only after they
			// land.
			yield return new WaitForSeconds(0.9f);

			logic.ApplyDoubleSuperBonus();
			isComplete = true;
		}

		void MovePart(GameObject prefab, Sprite sprite, Vector3 startPos, Vector3 endPos, float timeFx)
		{
			var go = GameObject.Instantiate(prefab);
			var proc = Fx.FxManager.GetEffectProc(go);
			var sr = go.GetComponent<SpriteRenderer> ();
			if (sr && sprite)
				sr.sprite = sprite;
			
			// The spline's middle point is the midpoint raised one unit: from (0,0,0) to (2,0,0)
			// it is (1,1,0).
			Vector3[] array = {startPos, (startPos + endPos) / 2f + Vector3.up, endPos};
			
			proc.AddEffect(new Fx.FxMoveSpline(go, timeFx) { points = array });
			proc.AddEffect(new Fx.FxDestroy(go, 0f));
			proc.UpdateEffects(0f);
		}
	}

	class ApplySuperBonusAction : BonusAction
	{
		public ApplySuperBonusAction(Match3Logic logic, int itr, int typeJewel, Jewel.BonusType bonusType)
		{
			logic.StartCoroutine(Coroutine(logic, itr, typeJewel, bonusType));
		}
		IEnumerator Coroutine(Match3Logic logic, int itr, int typeJewel, Jewel.BonusType bonusType)
		{
			logic.SendScore(1000, itr);
			GameSounds.ApplySuperBonus();
			var prefabFx = Spawner.inst.GetComponent<Assets>().GetPrefab("SuperBonusFx");
			var sunlightSprite = GameController.assets.GetSprite("t_matchElem" + typeJewel);
			var bonusJewel = logic.gf.jewels[itr];
			var startPos = bonusJewel.transform.position;
			// Every cell of the chosen type gets a flight, so each listed cell is expected to hold
			// a jewel.
			List<int> indexes = logic.gf.field.GetIndexesByType(typeJewel);
			foreach (var itrJ in indexes)
			{
				Jewel jObject = logic.gf.jewels[itrJ];
				MovePart(prefabFx, sunlightSprite, startPos, jObject.transform.position, 0.8f);
			}
			
			yield return new WaitForSeconds(0.9f);
			
			// With a bonus kind given, each plain piece of the type first becomes that bonus,
			// followed by an extra 0.2 s wait.
			if (bonusType != Jewel.BonusType.None)
			{
				foreach (var itrJ in indexes)
				{
					Jewel jewel = logic.gf.jewels[itrJ];
					if (jewel.bonusType != Jewel.BonusType.None)
						continue;

					logic.AddBonus(itrJ, bonusType);
				}
				
				yield return new WaitForSeconds(0.2f);
			}

			// The super piece's own cell takes the chosen type before ApplySuperBonus runs.
			logic.gf.field.SetType(itr, typeJewel);
			logic.ApplySuperBonus(typeJewel);
			isComplete = true;
		}

		void MovePart(GameObject prefab, Sprite sprite, Vector3 startPos, Vector3 endPos, float timeFx)
		{
			var go = GameObject.Instantiate(prefab);
			var proc = Fx.FxManager.GetEffectProc(go);
			var sr = go.GetComponent<SpriteRenderer> ();
			if (sr && sprite)
				sr.sprite = sprite;

			Vector3[] array = {startPos, (startPos + endPos) / 2f + Vector3.up, endPos};
			
			proc.AddEffect(new Fx.FxMoveSpline(go, timeFx) { points = array });
			proc.AddEffect(new Fx.FxDestroy(go, 0f));
			proc.UpdateEffects(0f);
		}
	}

	class ApplyBonusDelAction : BonusAction
	{
		public ApplyBonusDelAction(Match3Logic logic, int itr)
		{
			logic.StartCoroutine(Coroutine(logic, itr));
		}

		IEnumerator Coroutine(Match3Logic logic, int itr)
		{
			// Scaling the UI effect to fieldRealScale keeps it the same size as the board on
			// screen.
			UIBonusDelFx.inst.transform.localScale = logic.gf.fieldRealScale;
			var jewel = logic.gf.jewels[itr];
			// A zero scale hides the piece while the UI shows its sprite. OnMatchJewel runs 0.6 s
			// later, and completion comes 0.6 s after that.
			jewel.transform.localScale = Vector3.zero;
			UIBonusDelFx.inst.Show(jewel.transform.position, jewel.GetComponentInChildren<SpriteRenderer>().sprite);

			yield return new WaitForSeconds(0.6f);

			logic.OnMatchJewel(itr, MatchType.Bonus);
			
			yield return new WaitForSeconds(0.6f);

			isComplete = true;
		}
	}

	class ApplyBonusLineAction : BonusAction
	{
		public ApplyBonusLineAction(Match3Logic logic, int itr)
		{
			logic.StartCoroutine(Coroutine(logic, itr));
		}

		IEnumerator Coroutine(Match3Logic logic, int itr)
		{
			UIBonusLineFx.inst.transform.localScale = logic.gf.fieldRealScale;
			// indexHor has i set to 0 and indexVert has j set to 0. Each is converted to a world
			// point, scaled by the logic transform's x or y scale, and offset by its position.
			var indexHor = logic.gf.field.ItrToIndex(itr);
			indexHor.i = 0;
			Vector3 posHor = logic.gf.IndexToWorldPoint(indexHor) * logic.transform.localScale.x;
			posHor += logic.transform.position;
			var indexVert = logic.gf.field.ItrToIndex(itr);
			indexVert.j = 0;
			Vector3 posVert = logic.gf.IndexToWorldPoint(indexVert) * logic.transform.localScale.y;
			posVert += logic.transform.position;
			UIBonusLineFx.inst.Show(posHor, posVert);

			yield return new WaitForSeconds(1.0f);

			// The same zeroed indexes go to the line clears after the 1 s effect.
			logic.DestroyHorizontalLine(indexHor);
			logic.DestroyVerticalLine(indexVert);

			isComplete = true;
		}
	}

	class ApplyBonusSwapAction : BonusAction
	{
		Jewel jewel1, jewel2;

		/// <summary>
		/// The swap happens in the data at once, while both pieces stay hidden during the UI
		/// animation. OnComplete shows them again and finishes the action.
		/// </summary>
		public ApplyBonusSwapAction(Match3Logic logic, int itr1, int itr2)
		{
			UIBonusSwapFx.inst.transform.localScale = logic.gf.fieldRealScale;
			jewel1 = logic.gf.jewels[itr1];
			jewel2 = logic.gf.jewels[itr2];
			UIBonusSwapFx.inst.Show(jewel1.transform.position, jewel2.transform.position,
				jewel1.GetComponentInChildren<SpriteRenderer>().sprite, jewel2.GetComponentInChildren<SpriteRenderer>().sprite, OnComplete);
			
			jewel1.gameObject.SetActive(false);
			jewel2.gameObject.SetActive(false);

			var index1 = logic.gf.field.ItrToIndex(itr1);
			var index2 = logic.gf.field.ItrToIndex(itr2);
			logic.CheckUnselect(index1);
			logic.CheckUnselect(index2);

			// Field types, the jewels array and world positions are all swapped, so each cell
			// stays paired with its object.
			logic.gf.field.Swap(itr1, itr2);
			logic.gf.jewels[itr1] = jewel2;
			logic.gf.jewels[itr2] = jewel1;

			// меняем visual
			var pos = jewel1.transform.position;
			jewel1.transform.position = jewel2.transform.position;
			jewel2.transform.position = pos;

			// Both cells are queued for a match check.
			logic.checkMatchList.Add(itr1);
			logic.checkMatchList.Add(itr2);
		}

		void OnComplete()
		{
			isComplete = true;
			jewel1.gameObject.SetActive(true);
			jewel2.gameObject.SetActive(true);
		}
	}

	class ApplyBonusTurnTwistAction : BonusAction
	{
		public ApplyBonusTurnTwistAction(Match3Logic logic, int itr)
		{
			logic.StartCoroutine(Coroutine(logic, itr));
		}

		IEnumerator Coroutine(Match3Logic logic, int itr)
		{
			UIBonusTwistFx.inst.transform.localScale = logic.gf.fieldRealScale;
			var jewel = logic.gf.jewels[itr];
			UIBonusTwistFx.inst.Show(jewel.transform.position, OnComplete,
				                     jewel.GetComponentInChildren<SpriteRenderer>().sprite);

			yield return new WaitForSeconds(1.0f);

			// Picks VLine or HLine with equal odds. Completion comes from the UI callback, not
			// from this coroutine.
			if (Random.value > 0.5f)
				logic.AddBonus(itr, Jewel.BonusType.VLine);
			else
				logic.AddBonus(itr, Jewel.BonusType.HLine);
		}

		void OnComplete()
		{
			isComplete = true;
		}
	}

	class CollectBonusAction : TimeJewelAction
	{
		public Jewel.BonusType bonusType;
		public List<int> indexes;

		/// <summary>
		/// The first index is the gathering point: it is always marked and snapped to its cell.
		/// Other pieces move there unless they are missing, already a bonus or already destroyed.
		/// For example, [12, 13, 14] with 14 a bonus gives indexes [12, 13]. _indexes must be
		/// non-empty, and its first cell must hold a jewel.
		/// </summary>
		public CollectBonusAction(GameField gf, List<int> _indexes, float time) : base(null, time)
		{
			indexes = new List<int>();
			int itr = _indexes[0];
			indexes.Add(itr);
			this.itr = itr;
			Jewel jewel = gf.GetJewel(itr);
			jewel.isDestroy = true;
			jewel.transform.localPosition = gf.IndexToWorldPoint(gf.field.ItrToIndex(itr));
			var pos = jewel.transform.position;
			
			for (int i = 1; i < _indexes.Count; i++)
			{
				itr = _indexes[i];
				jewel = gf.GetJewel(itr);
				if (!jewel || jewel.isBonus || jewel.isDestroy)
					continue;
					
				jewel.isDestroy = true;
				GameObject go = jewel.gameObject;
				Fx.EffectProc e = Fx.FxManager.GetEffectProc(go);
				e.DoneEffects();
				e.AddEffect(new Fx.FxMoveTo(go, time) {to = pos});
				this.indexes.Add(itr);
			}
		}
	}

	public class JewelDownLogic
	{
		GameField gf;
		int countDestroyJewels; // количество разбитых джевелов с момента cпавна
		int numDJByS; // необходимое для спавна подряд
		int numSpawn; // уже спавнил
		int maxNumSpawn; // максимум спавнить
		int minNum; // какое количество джевелов должно быть в поле
		int curNum; // сколько джевлов в поле
		bool isActive;

		public JewelDownLogic() {}

		public void Init(LevelManager.LevelData level, GameField gf)
		{
			this.gf = gf;
			// Type-7 cells at the start count both as on the field and as already spawned.
			int number = gf.field.GetIndexesByType(7).Count;
			int maxSpawnNumber = level.GetRequirementNeed("t_downElem");
			if (maxSpawnNumber > 0)
			{
				numDJByS = level.jd.num;
				minNum = level.jd.min;
				maxNumSpawn = maxSpawnNumber;
				curNum = number;
				numSpawn = number;
			}
			// Without a level requirement, maxNumSpawn stays 0, so CanSpawn returns false even
			// when active.
			isActive = number > 0 || maxSpawnNumber > 0;

			if (isActive)
				AddDownArrows();
		}

		public bool CanSpawn()
		{
			if (!isActive || maxNumSpawn == 0 || numSpawn >= maxNumSpawn)
				return false;
			// With min 2 and 1 on the field, a spawn is allowed at once. Otherwise destructions
			// since the last spawn must exceed numDJByS.
			return curNum < minNum || countDestroyJewels > numDJByS;
		}

		public void CheckAll()
		{
			if (!isActive)
				return;
			
			Index index = new Index();
			// Walks iterators from last to first, reusing one Index.
			for (int i = gf.jewels.Length - 1; i >= 0; --i)
			{
				index = gf.field.ItrToIndex(i, index);
				CheckDown(index);
			}
		}

		public bool CheckDown(Index index)
		{
			// The cell is locked and the piece marked destroyed before the 0.2 s
			// DestroyJewelAction is queued, and curNum drops by one.
			if (isActive && gf.IsJewelDown(index) && CanValidDownCell(index))
			{
				int itr = gf.field.IndexToItr(index);
				gf.field.SetLock(itr, true);
				Jewel jewel = gf.jewels[itr];
				jewel.isDestroy = true;
				
				Fx.FxManager.DestroyJewelDown(jewel);
				gf.m3Logic.AddAction(new DestroyJewelAction(jewel.transform, 0.2f) { itr = itr });
				
				OnDown();
				
				return true;
			}
			return false;	
		}

		public void OnSpawn()
		{
			// Each spawn restarts the destruction count that CanSpawn compares with numDJByS.
			countDestroyJewels = 0;
			numSpawn++;
			curNum++;
		}

		public void OnDestroyJewel()
		{
			countDestroyJewels++;
		}

		void OnDown()
		{
			curNum--;
			GameStatistic.SendVar(StatID.DownElem, 1f);
			GameSounds.JewelDown();
		}

		bool CanValidDownCell(Index index)
		{
			return !gf.IsCellBlank(index) && gf.IsBottomCell(index) && !gf.field.IsState(index, CellFlag.NotDown);
		}

		void AddDownArrows()
		{
			Index index = new Index();
			for (int i = 0; i < gf.field.numCells; i++)
			{
				gf.field.ItrToIndex(i, index);
				if (CanValidDownCell(index))
				{
					// Places one arrow at each valid down cell, using the cell's local point under
					// the field.
					GameObject arrow = Spawner.Instantiate("DownArrow", gf.transform);
					arrow.transform.localPosition = gf.IndexToWorldPoint(index);
				}
			}
		}
	}
}
