using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The small pieces the scene builders are made of: objects, components with their Inspector
/// values, prefab assets, and the filler that gives a panel the UI parts it only writes to.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// A new object, under parent if given. Made while a builder runs, it wakes when the builder
	/// returns, in creation order, as the objects of a loaded scene do.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Adds a component and applies its Inspector values, if the game ships them as
	/// Resources/Inspector/&lt;Class&gt;.&lt;object name&gt;.json or else &lt;Class&gt;.json.
	/// </summary>
	static T Add<T>(GameObject go) where T : Component
	{
		var c = go.AddComponent<T>();
		var values = Resources.Load<TextAsset>("Inspector/" + typeof(T).Name + "." + go.name)
			?? Resources.Load<TextAsset>("Inspector/" + typeof(T).Name);
		if (values != null)
			JsonUtility.FromJsonOverwrite(values.text, c);
		return c;
	}

	static T Add<T>(string name, GameObject parent, bool active = true) where T : Component
	{
		return Add<T>(Obj(name, parent, active));
	}

	static Text Label(string name, GameObject parent)
	{
		return Add<Text>(name, parent);
	}

	/// <summary>
	/// A prefab asset: its clones are active, it never is. Kept over scene loads, so each is made
	/// once (again after StandIn.Reset).
	/// </summary>
	static GameObject Prefab(string name, Action<GameObject> make = null)
	{
		GameObject go;
		if (prefabs.TryGetValue(name, out go) && go)
			return go;
		go = StandIn.Prefab(name);
		if (make != null)
			make(go);
		prefabs[name] = go;
		return go;
	}

	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// The prefab assets made: their buttons tell which handlers a button calls.
	/// </summary>
	public static IEnumerable<GameObject> Prefabs
	{
		get { return prefabs.Values.Where(go => go); }
	}

	/// <summary>
	/// A button bound to a handler, as the scene held it (its onClick's listener).
	/// </summary>
	static Button Click(string name, GameObject parent, UnityAction handler)
	{
		var button = Add<Button>(name, parent);
		button.onClick.AddListener(handler);
		return button;
	}

	/// <summary>
	/// A button bound to the object's SetActive with the value, as the scene held it (a call with
	/// its argument).
	/// </summary>
	static Button Shows(string name, GameObject parent, GameObject panel, bool value)
	{
		return Click(name, parent, new SetActiveCall { target = panel, value = value }.SetActive);
	}

	/// <summary>
	/// A button's call of an object's SetActive with its argument.
	/// </summary>
	public class SetActiveCall
	{
		public GameObject target;
		public bool value;

		public void SetActive()
		{
			target.SetActive(value);
		}
	}

	/// <summary>
	/// A plain effect or board piece prefab: a sprite that can also carry particles.
	/// </summary>
	static GameObject SpritePrefab(string name)
	{
		return Prefab(name, go => {
			go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(name);
			go.AddComponent<ParticleSystem>();
		});
	}

	static readonly Type[] uiParts = { typeof(Text), typeof(Image), typeof(Slider), typeof(Toggle),
		typeof(Button), typeof(InputField), typeof(GameObject), typeof(RectTransform), typeof(Transform) };

	/// <summary>
	/// Gives every null UI reference (Text, Image, Slider, Toggle, Button, InputField, a plain
	/// object or transform, or a child panel) of the game's components under root a new child
	/// object, so that every screen opens. Child panels are made hidden, and filled in turn.
	/// </summary>
	static void FillUI(GameObject root)
	{
		var todo = new Queue<KeyValuePair<MonoBehaviour, int>>();
		foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
			todo.Enqueue(new KeyValuePair<MonoBehaviour, int>(c, 0));
		while (todo.Count > 0)
		{
			var item = todo.Dequeue();
			var c = item.Key;
			if (c.GetType().Assembly != typeof(UIBasePanel).Assembly)
				continue;
			foreach (var f in SerializedFields(c.GetType()))
			{
				bool panel = typeof(UIBasePanel).IsAssignableFrom(f.FieldType);
				if (!panel && Array.IndexOf(uiParts, f.FieldType) < 0 || f.GetValue(c) as UnityEngine.Object)
					continue;
				if (panel && item.Value >= 2)
					continue;
				var go = Obj(f.Name, c.gameObject, !panel);
				object part = go;
				if (f.FieldType == typeof(Transform))
					part = go.transform;
				else if (f.FieldType != typeof(GameObject))
					part = go.AddComponent(f.FieldType);
				f.SetValue(c, part);
				if (panel)
					todo.Enqueue(new KeyValuePair<MonoBehaviour, int>((MonoBehaviour)part, item.Value + 1));
			}
		}
	}

	static IEnumerable<FieldInfo> SerializedFields(Type type)
	{
		for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(HideInInspector)))
					continue;
				if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
					yield return f;
			}
		}
	}
}
