// Stand-in for Unity's 3D physics (headless): sphere colliders, rigidbodies moved each frame by their
// velocity and gravity, OnTriggerEnter sent to both objects when a collider begins to overlap a trigger,
// and rays cast against the colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static Physics()
		{
			StandIn.OnReset.Add(() => touching.Clear());
		}

		// The nearest collider of an active object that the ray meets within maxDistance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			float best = maxDistance;
			foreach (var c in Colliders())
			{
				float d = c.Hit(ray);
				if (d >= 0f && d <= best)
				{
					best = d;
					hitInfo = new RaycastHit { collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		static Collider[] Colliders()
		{
			return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToArray();
		}

		// One step, before Update: bodies that are not kinematic fall and move; then each pair that begins
		// to overlap, one of them a trigger and one with a Rigidbody, gets OnTriggerEnter on both objects.
		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				if (body.isKinematic)
					continue;
				if (body.useGravity)
					body.velocity += gravity * dt;
				body.transform.position += body.velocity * dt;
			}
			var colliders = Colliders();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (!a.isTrigger && !b.isTrigger || a.GetComponentInParent<Rigidbody>() == null && b.GetComponentInParent<Rigidbody>() == null)
						continue;
					if ((a.Center - b.Center).magnitude > a.Radius + b.Radius)
						continue;
					now.Add((a, b));
					if (touching.Contains((a, b)))
						continue;
					a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
					b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
				}
			touching = now;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal virtual Vector3 Center { get { return transform.position; } }
		internal virtual float Radius { get { return 0f; } }

		// The distance along the ray to the collider's sphere, -1 when it misses.
		internal float Hit(Ray ray)
		{
			Vector3 oc = ray.origin - Center;
			float b = oc.x * ray.direction.x + oc.y * ray.direction.y + oc.z * ray.direction.z;
			float disc = b * b - oc.sqrMagnitude + Radius * Radius;
			if (disc < 0f)
				return -1f;
			float d = -b - Mathf.Sqrt(disc);
			return d >= 0f ? d : -b + Mathf.Sqrt(disc);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Vector3 Center { get { return transform.TransformPoint(center); } }

		internal override float Radius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
	}
}
