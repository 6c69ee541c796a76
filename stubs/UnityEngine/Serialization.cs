// Stand-in for Unity's serialization (headless): which fields are serialized, the defaults Unity gives
// them (UnityEvent, List, array, string and [Serializable] fields never null), and Instantiate's clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	static class Serialization
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly stubs = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

		// Unity serializes public and [SerializeField] fields; the engine base classes hold none.
		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		// Fields of the type and its bases below the engine's base classes.
		static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Transform); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
					yield return f;
		}

		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (!cache.TryGetValue(type, out var fields))
				cache[type] = fields = AllFields(type).Where(IsSerialized).ToArray();
			return fields;
		}

		/// <summary>
		/// A class passing this check, such as Dictionary&lt;K,V&gt;, gets a new empty instance in
		/// FillDefaults when its serialized field is null, whereas Unity, which does not serialize
		/// dictionaries, leaves such a field null.
		/// </summary>
		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& t != typeof(string) && !t.IsArray && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		// Fills the null serialized fields as Unity does when it makes a component or a scene object (a list
		// only of elements Unity serializes: a List<object> stays null).
		internal static void FillDefaults(object target) { FillDefaults(target, 0); }

		static void FillDefaults(object target, int depth)
		{
			if (depth > 7)
				return;
			foreach (var f in SerializedFields(target.GetType()))
			{
				Type t = f.FieldType;
				object v = f.GetValue(target);
				if (v == null)
				{
					if (t == typeof(string))
						v = "";
					else if (t.IsArray && t.GetArrayRank() == 1)
						v = Array.CreateInstance(t.GetElementType(), 0);
					else if (IsList(t) ? Copyable(t.GetGenericArguments()[0]) : (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract) || IsSerializableClass(t))
						v = Activator.CreateInstance(t, true);
					else
						continue;
					f.SetValue(target, v);
				}
				if (v != null && IsSerializableClass(t) && !typeof(UnityEventBase).IsAssignableFrom(t) && !IsList(t))
					FillDefaults(v, depth + 1);
			}
		}

		// ---- Instantiate ----

		// The fields a clone takes: the engine stand-ins' own state, and the serialized fields of the game's types.
		static FieldInfo[] CopiedFields(Type type)
		{
			return AllFields(type).Where(f => !f.IsStatic && (f.DeclaringType.Assembly == stubs ? !f.IsLiteral : IsSerialized(f) && Copyable(f.FieldType))).ToArray();
		}

		static bool Copyable(Type t)
		{
			if (t.IsArray)
				return Copyable(t.GetElementType());
			if (IsList(t))
				return Copyable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t) || t.Assembly == stubs
				|| (t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace ?? "").Split('.')[0] != "System");
		}

		internal static Object Clone(Object original, Dictionary<object, object> map)
		{
			if (original is GameObject go)
			{
				var clone = CloneTree(go, map);
				foreach (var pair in map.ToArray())
					if (pair.Key is Component c && !(c is Transform))
						CopyFields(c, pair.Value, map, 0);
				return clone;
			}
			// An asset (not a scene object): a copy of its fields.
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			map[original] = copy;
			CopyFields(original, copy, map, 0);
			// The copy keeps the original's name in this stub, while Unity's Instantiate adds
			// "(Clone)" to the name of any object it copies.
			copy.name = original.name;
			return copy;
		}

		static GameObject CloneTree(GameObject go, Dictionary<object, object> map)
		{
			var clone = new GameObject(go.name) { tag = go.tag, layer = go.layer };
			clone.activeSelfValue = go.activeSelfValue;
			map[go] = clone;
			if (go.transform is RectTransform)
				clone.AddComponent(typeof(RectTransform));
			clone.transform.CopyFrom(go.transform);
			map[go.transform] = clone.transform;
			foreach (var c in go.components.Skip(1))
			{
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = clone;
				if (c is Behaviour b)
					((Behaviour)cc).enabledValue = b.enabledValue;
				clone.components.Add(cc);
				map[c] = cc;
			}
			foreach (var child in go.transform.children)
			{
				var cc = CloneTree(child.gameObject, map);
				cc.transform.parentValue = clone.transform;
				clone.transform.children.Add(cc.transform);
			}
			return clone;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			foreach (var f in CopiedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
				return v;
			if (v is Object o)
				return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (v is Delegate d)
			{
				// Listeners on objects inside the clone follow the clone, as persistent listeners do.
				var calls = d.GetInvocationList().Select(x => x.Target is Object t && map.TryGetValue(t, out var nt)
					? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
				return Delegate.Combine(calls.ToArray());
			}
			if (depth > 10)
				return v;
			if (v is Array a)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			Type type = v.GetType();
			if (v is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var item in list)
					copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (v is IDictionary dict && type.GetConstructor(Type.EmptyTypes) != null)
			{
				var copy = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry e in dict)
					copy[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
				return copy;
			}
			if (type.IsValueType || (type.Namespace ?? "").StartsWith("System"))
				return v;   // structs are copied by value; other framework objects are shared
			if (type.IsSerializable || type.Assembly == stubs)
			{
				var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			return v;
		}
	}

	static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
				return Serialization.Clone(original, new Dictionary<object, object>());

			var map = new Dictionary<object, object>();
			var building = Engine.building;
			Engine.building = new List<GameObject>();   // no lifecycle while the copy is made
			GameObject clone;
			try
			{
				clone = (GameObject)Serialization.Clone(source, map);
				clone.name = source.name + "(Clone)";
				Transform t = clone.transform, s = source.transform;
				if (parent == null || worldPositionStays)
				{
					// the clone is a root here: its local values are the original's world ones
					t.position = s.position;
					t.rotation = s.rotation;
					t.localScale = s.lossyScale;
				}
				if (parent != null)
					t.SetParent(parent, worldPositionStays);
			}
			finally
			{
				building?.AddRange(Engine.building);
				Engine.building = building;
			}
			foreach (var c in map.Values.OfType<Component>())
				if (!(c is Transform))
					Engine.ComponentRegistered(c);
			if (building == null)
				Engine.Activate(clone);
			return (Object)map[original];
		}
	}
}
