// Stand-in for Unity's UnityEngine.Object (headless): names, deferred Destroy, "destroyed equals null",
// DontDestroyOnLoad, FindObjectOfType and Instantiate (hierarchy clone with serialized field values).
using System;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string m_Name = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value ?? ""; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.RequestDestroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			// A child target marks its whole root hierarchy here, while Unity only keeps root
			// GameObjects and warns for a child.
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (!IsNull(go))
				go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		internal static Object[] FindObjectsOfType(Type type)
		{
			return Engine.objects.Where(go => go.activeInHierarchy)
				.SelectMany(go => typeof(GameObject).IsAssignableFrom(type) ? new Object[] { go } : go.components.Where(type.IsInstanceOfType).ToArray())
				.Where(o => !o.destroyed).ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Cloner.Instantiate(original, parent, worldPositionStays);
		}
	}

	public class ScriptableObject : Object
	{
	}

}
