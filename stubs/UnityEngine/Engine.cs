// Stand-in for Unity's player loop (headless): object registry, lifecycle messages in Unity's order,
// coroutines, Invoke timers, deferred Destroy and SendMessage, all by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Engine
	{
		internal class InvokeEntry
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float at, repeat;
			internal int frame;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Animator> animators = new List<Animator>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static bool inFrame;
		// Objects made while a scene builder runs: their Awake/OnEnable wait until it returns, as in a scene load.
		internal static List<GameObject> building;

		internal static void Clear()
		{
			foreach (var go in objects)
			{
				go.destroyed = true;
				foreach (var c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			animators.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			inFrame = false;
			building = null;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			building?.Add(go);
		}

		internal static void ComponentRegistered(Component c)
		{
			if (c is MonoBehaviour mb)
				behaviours.Add(mb);
			if (c is Animator a)
				animators.Add(a);
		}

		internal static void ComponentAdded(Component c)
		{
			ComponentRegistered(c);
			if (building == null && c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
				Awaken(mb);
		}

		// ---- lifecycle ----

		static void Awaken(MonoBehaviour mb)
		{
			if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.awoken && mb.enabledValue && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.onEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.onEnableCalled)
				return;
			mb.onEnableCalled = false;
			Call(mb, "OnDisable");
		}

		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
				Awaken(mb);
			foreach (var child in go.transform.children.ToArray())
				Activate(child.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
			{
				Disable(mb);
				StopCoroutine(mb, null);
			}
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Deactivate(child.gameObject);
		}

		internal static void HierarchyChanged(GameObject go, bool wasActive)
		{
			if (building != null)
				return;
			bool now = go.activeInHierarchy;
			if (!wasActive && now)
				Activate(go);
			else if (wasActive && !now)
				Deactivate(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (building != null || !(b is MonoBehaviour mb) || !mb.gameObject.activeInHierarchy)
				return;
			if (mb.enabledValue)
				Awaken(mb);
			else
				Disable(mb);
		}

		// Runs a scene builder; afterwards Awake/OnEnable for what it made, in creation order.
		internal static void Build(Action build)
		{
			var made = new List<GameObject>();
			building = made;
			try
			{
				build();
			}
			finally
			{
				building = null;
			}
			foreach (var go in made)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
						Awaken(mb);
		}

		// ---- destroy ----

		internal static void RequestDestroy(Object obj, float t)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
		}

		internal static void RunDestroys()
		{
			var due = destroys.Where(d => d.Value <= Time.time).ToList();
			destroys.RemoveAll(due.Contains);
			foreach (var d in due)
				DestroyNow(d.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			// Destroying a Transform does nothing here and logs nothing. Unity logs an error that
			// a transform cannot be destroyed.
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
					Deactivate(go);
				DestroyTree(go);
				go.transform.parentValue?.children.Remove(go.transform);
			}
			else if (obj is Component c && !(obj is Transform))
			{
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					DestroyComponent(mb);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else if (!(obj is Transform))
				obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (var child in go.transform.children.ToArray())
				DestroyTree(child.gameObject);
			foreach (var c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb)
					DestroyComponent(mb);
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(MonoBehaviour mb)
		{
			StopCoroutine(mb, null);
			invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
			if (mb.awoken)
				Call(mb, "OnDestroy");
			behaviours.Remove(mb);
		}

		// ---- reflection ----

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// Methods of that name declared on the type or its bases, private ones too, most derived first.
		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (!methodCache.TryGetValue(type, out var byName))
				methodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
			if (!byName.TryGetValue(name, out var found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && !m.IsGenericMethodDefinition && !list.Any(b => b.GetBaseDefinition() == m.GetBaseDefinition())));
				byName[name] = found = list.ToArray();
			}
			return found;
		}

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> messageCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		// Calls a parameterless message; returns the method's result. Exceptions are logged, as Unity does.
		internal static object Call(object target, string name)
		{
			var key = new KeyValuePair<Type, string>(target.GetType(), name);
			if (!messageCache.TryGetValue(key, out var m))
				messageCache[key] = m = Methods(key.Key, name).FirstOrDefault(x => x.GetParameters().Length == 0);
			return m == null ? null : Invoke(m, target, null);
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				StandIn.Exceptions.Add(e.InnerException);
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
				{
					if (mb.destroyed)
						continue;
					var methods = Methods(mb.GetType(), name);
					var m = methods.FirstOrDefault(x => x.GetParameters().Length == 1 && value != null && x.GetParameters()[0].ParameterType.IsInstanceOfType(value))
						?? methods.FirstOrDefault(x => x.GetParameters().Length == 1 && value == null && !x.GetParameters()[0].ParameterType.IsValueType)
						?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
					if (m == null)
						continue;
					received = true;
					object result = Invoke(m, mb, m.GetParameters().Length == 0 ? null : new[] { value });
					if (result is IEnumerator routine)
						mb.StartCoroutine(routine);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		// Stops the owner's coroutine started with that routine, or all of them when routine is null.
		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var c in coroutines.ToArray())
				if (ReferenceEquals(c.owner, owner) && (routine == null || ReferenceEquals(c.routine, routine)))
				{
					c.done = true;
					coroutines.Remove(c);
				}
		}

		static bool Waiting(Coroutine co, bool endOfFrame)
		{
			object w = co.waitFor;
			if (w is WaitForEndOfFrame)
				return !endOfFrame;
			if (endOfFrame || co.lastFrame == Time.frameCount)
				return true;
			if (w == null)
				return false;
			if (w is WaitForSeconds)
				return Time.time < co.resumeAt;
			if (w is Coroutine other)
				return !other.done;
			if (w is AsyncOperation op)
				return !op.isDone;
			var isDone = w.GetType().GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance);
			if (isDone != null && isDone.PropertyType == typeof(bool))
				return !(bool)isDone.GetValue(w, null);
			return false;
		}

		// Runs the coroutine until its next yield that waits.
		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				co.lastFrame = Time.frameCount;
				co.waitFor = null;
				var top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					StandIn.Exceptions.Add(e);
					Debug.LogException(e);
					more = false;
					co.stack.Clear();
					co.stack.Push(top);
				}
				if (co.done)
					return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						co.done = true;
						coroutines.Remove(co);
						// a coroutine that waits for this one goes on at once, as in Unity
						foreach (var waiter in coroutines.Where(w => ReferenceEquals(w.waitFor, co)).ToArray())
							Step(waiter);
						return;
					}
					continue;   // the parent goes on at once
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.waitFor = y;
				if (y is WaitForSeconds ws)
					co.resumeAt = Time.time + ws.seconds;
				return;
			}
		}

		internal static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done)
					continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
				{
					co.done = true;
					coroutines.Remove(co);
					continue;
				}
				if (Waiting(co, endOfFrame))
					continue;
				Step(co);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + Math.Max(0f, time), repeat = repeat, frame = Time.frameCount });
		}

		internal static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv) || inv.frame >= Time.frameCount || Time.time < inv.at)
					continue;
				if (inv.owner.destroyed)
				{
					invokes.Remove(inv);
					continue;
				}
				if (inv.repeat >= 0f)
				{
					inv.at += Math.Max(inv.repeat, 1e-4f);
					inv.frame = Time.frameCount;
				}
				else
					invokes.Remove(inv);
				Call(inv.owner, inv.method);
			}
		}

		// ---- frame ----

		internal static void Frame(float dt)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.unscaledTime += dt;
			Time.time += Time.deltaTime;
			inFrame = true;
			try
			{
				RunDestroys();
				for (int pass = 0; pass < 10; pass++)
				{
					var starting = behaviours.Where(b => !b.started && b.awoken && b.isActiveAndEnabled).ToArray();
					if (starting.Length == 0)
						break;
					foreach (var mb in starting)
						if (!mb.started && mb.isActiveAndEnabled)
						{
							mb.started = true;
							if (Call(mb, "Start") is IEnumerator routine)
								mb.StartCoroutine(routine);
						}
				}
				// Physics steps once per frame by the frame's delta, and FixedUpdate is never
				// sent. Unity runs physics and FixedUpdate on a fixed timestep, zero or more times
				// per frame.
				Physics.Step(Time.deltaTime);
				ForEachStarted("Update");
				RunCoroutines(false);
				RunInvokes();
				foreach (var a in animators.ToArray())
					if (!a.destroyed)
						a.Tick(Time.deltaTime);
				foreach (var hook in StandIn.OnFrame.ToArray())
					hook();
				ForEachStarted("LateUpdate");
				RunCoroutines(true);
				RunDestroys();
			}
			finally
			{
				inFrame = false;
			}
			SceneManagement.SceneManager.FrameEnd();
		}

		static void ForEachStarted(string message)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled)
					Call(mb, message);
		}
	}
}
