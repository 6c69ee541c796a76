using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The touch screen's stand-in: typed commands that do what a tap, a drag or typing would.
///   tap Class.Method [args]    a tap on the button (a toggle: set to the value) bound to the
///                              handler, if shown and interactable (Class#n: the n-th with one,
///                              as the screen lists them); a handler no button is bound to is
///                              called on the active instance; tap Class.SetActive True|False: a
///                              button bound to the SetActive of the object that holds Class
///   taps n Class.Method [args] n taps a fifth of a second apart (a fast finger)
///   swap col row col row       a drag on the board from one cell to the next
///   touch ObjectName           a tap on a world object (OnMouseDown, a frame pressed at its point, OnMouseUpAsButton)
///   touch GameField col row    a tap on the board's cell (the level editor)
///   type Class.field text      an InputField's text and its end-edit event
///                              (a Slider field: its value, dragged to the number; no field: the
///                              InputField under Class named so)
///   wait seconds               time passes
///   screen                     the whole screen
///   quit
/// After each command frames run until things settle a little and the board is idle, then what
/// changed is printed.
/// </summary>
public static class Commands
{
	public const float Dt = 0.05f;

	static List<string> shown = new List<string>();

	/// <summary>
	/// Runs one command line and prints its outcome; false on quit.
	/// </summary>
	public static bool Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
			return true;
		Console.WriteLine("> " + line);
		var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words[0])
			{
				case "tap": Tap(words[1], words.Skip(2).ToArray()); break;
				case "taps": for (int i = int.Parse(words[1]); i > 0; i--, StandIn.Run(0.2f, Dt)) Tap(words[2], words.Skip(3).ToArray()); break;
				case "swap": Swap(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3]), int.Parse(words[4])); break;
				case "touch": Touch(words[1], words.Skip(2).Select(int.Parse).ToArray()); break;
				case "type": Type(words[1], line.Substring(line.IndexOf(words[1]) + words[1].Length).Trim()); break;
				case "wait": StandIn.Run(Number(words[1]), Dt); PrintChanges(); return true;
				case "screen": Print(ScreenText.Lines()); return true;
				case "quit": return false;
				default: Console.WriteLine("unknown command " + words[0]); return true;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			Console.WriteLine("bad command: " + e.Message);
			return true;
		}
		catch (TargetInvocationException e)
		{
			Console.WriteLine("error: " + e.InnerException);
		}
		Settle();
		PrintChanges();
		return true;
	}

	/// <summary>
	/// A second of frames, more while a scene load is under way (what it shows printed), a second
	/// in the new scene, and more until the board is idle (at most a minute).
	/// </summary>
	public static void Settle()
	{
		var scene = SceneManager.GetActiveScene().name;
		StandIn.Run(1f, Dt);
		bool loaded = SceneManager.GetActiveScene().name != scene;
		if (Scenes.Loading)
			PrintChanges();
		for (float t = 0; t < 10 && Scenes.Loading; t += 0.5f, loaded = true)
			StandIn.Run(0.5f, Dt);
		if (loaded)
			StandIn.Run(1f, Dt);
		var gf = UnityEngine.Object.FindObjectOfType<GameField>();
		for (float t = 0; gf && t < 60 && !gf.m3Logic.isFreeState; t += Dt)
			StandIn.Frame(Dt);
	}

	public static void PrintChanges()
	{
		var now = ScreenText.Lines();
		Print(ScreenText.Changes(shown, now));
		Print(ScreenText.Sounds());
		shown = now;
	}

	static void Print(List<string> lines)
	{
		foreach (var l in lines)
			Console.WriteLine(l);
	}

	/// <summary>
	/// A tap on the button (a toggle: set to the value given) bound to the handler, of the Class#n
	/// that has one: only an active, interactable one takes it. A public handler that no button of
	/// the scenes is bound to is called on the instance.
	/// </summary>
	static void Tap(string handler, string[] args)
	{
		var name = handler.Substring(handler.IndexOf('.') + 1);
		int nth;
		var type = Class(handler, out nth);
		var buttons = StandIn.AllObjects.SelectMany(go => go.GetComponents<Selectable>())
			.Concat(Scenes.Prefabs.SelectMany(go => go.GetComponentsInChildren<Selectable>(true)))
			.SelectMany(s => Listeners(s).Select(d => Tuple.Create(s, Bound(d, type, name, args))).Where(b => b.Item2 != null))
			.ToList();
		if (buttons.Count > 0)
		{
			var owner = Instances(type).Where(c => buttons.Any(b => b.Item2 == (object)c)).Skip(nth - 1).FirstOrDefault();
			var button = buttons.Where(b => b.Item2 == (object)owner).Select(b => b.Item1).FirstOrDefault(s => s.isActiveAndEnabled && s.interactable);
			bool on = button is Toggle && (bool)Convert(args[0], typeof(bool));
			if (button == null)
				Console.WriteLine(handler + ": its button is not shown");
			else
				try
				{
					if (button is Toggle)
						((Toggle)button).isOn = on;
					else
						((Button)button).onClick.Invoke();
				}
				catch (Exception e)
				{
					throw new TargetInvocationException(e);
				}
			return;
		}
		var target = Instance(handler, name == "Show");
		var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
		if (method == null)
			throw new ArgumentException("no method " + handler + " taking " + args.Length + " arguments");
		var ps = method.GetParameters();
		method.Invoke(target, args.Select((a, i) => Convert(a, ps[i].ParameterType)).ToArray());
	}

	/// <summary>
	/// The instance of the class whose handler the listener calls: its target, or for a call of
	/// SetActive with the value given, the class's component on that object.
	/// </summary>
	static object Bound(Delegate listener, System.Type type, string name, string[] args)
	{
		var call = listener.Target as Scenes.SetActiveCall;
		if (call != null)
			return name == "SetActive" && args.Length == 1 && call.value == (bool)Convert(args[0], typeof(bool)) ? call.target.GetComponent(type) : null;
		return type.IsInstanceOfType(listener.Target) && Calls(listener.Method, name, args.Length) ? listener.Target : null;
	}

	static readonly FieldInfo listeners = typeof(UnityEventBase).GetField("listeners", BindingFlags.Instance | BindingFlags.NonPublic);

	static List<Delegate> Listeners(Selectable s)
	{
		var e = s is Button ? ((Button)s).onClick : s is Toggle ? ((Toggle)s).onValueChanged : (UnityEventBase)null;
		return e == null ? new List<Delegate>() : (List<Delegate>)listeners.GetValue(e);
	}

	/// <summary>
	/// A listener bound to the handler, or a lambda whose body calls it (the game binds some
	/// buttons so: a call instruction's method token in its IL).
	/// </summary>
	static bool Calls(MethodInfo listener, string name, int args)
	{
		if (!listener.Name.StartsWith("<"))
			return listener.Name == name && listener.GetParameters().Length == args;
		var il = listener.GetMethodBody().GetILAsByteArray();
		for (int i = 0; i + 4 < il.Length; i++)
		{
			try
			{
				var called = il[i] == 0x28 || il[i] == 0x6F ? listener.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1)) : null;
				if (called != null && called.Name == name && called.GetParameters().Length == args)
					return true;
			}
			catch (ArgumentException)
			{
			}
		}
		return false;
	}

	static object Convert(string value, System.Type type)
	{
		if (type.IsEnum)
			return Enum.Parse(type, value);
		return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The class of the game named before the dot, and n of "Class#n" (else 1).
	/// </summary>
	static System.Type Class(string member, out int nth)
	{
		var className = member.Substring(0, member.IndexOf('.'));
		nth = className.Contains("#") ? int.Parse(className.Substring(className.IndexOf('#') + 1)) : 1;
		className = className.Split('#')[0];
		var type = typeof(GameField).Assembly.GetTypes().FirstOrDefault(t => t.Name == className);
		if (type == null)
			throw new ArgumentException("no class " + className);
		return type;
	}

	/// <summary>
	/// The instances of the class, the active ones first (as the screen lists them), then hidden
	/// ones.
	/// </summary>
	static IEnumerable<Component> Instances(System.Type type)
	{
		return StandIn.AllObjects.OrderBy(go => !go.activeInHierarchy).Select(go => go.GetComponent(type)).Where(c => c != null);
	}

	/// <summary>
	/// The Class#n, active, or else a hidden panel: a button bound to a hidden panel's Show reaches it so.
	/// </summary>
	static Component Instance(string member, bool hiddenPanel = true)
	{
		int nth;
		var target = Instances(Class(member, out nth)).Where(c => c.gameObject.activeInHierarchy || hiddenPanel && c is UIBasePanel).Skip(nth - 1).FirstOrDefault();
		if (target == null)
			throw new ArgumentException("no active " + member.Substring(0, member.IndexOf('.')));
		return target;
	}

	/// <summary>
	/// Presses on the first cell, drags to the second and lets go, the mouse at the cells' world
	/// points (Camera.main maps screen to world one to one).
	/// </summary>
	static void Swap(int col1, int row1, int col2, int row2)
	{
		var gf = UnityEngine.Object.FindObjectOfType<GameField>();
		if (gf == null)
			throw new ArgumentException("no board");
		StandIn.MousePosition = gf.IndexToGlobalPoint(new Match3.Index(col1, row1));
		StandIn.MouseButtons[0] = true;
		gf.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		StandIn.Frame(Dt);
		StandIn.MousePosition = gf.IndexToGlobalPoint(new Match3.Index(col2, row2));
		gf.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
		StandIn.Frame(Dt);
		StandIn.MouseButtons[0] = false;
		gf.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
	}

	static void Touch(string name, int[] cell)
	{
		var go = GameObject.Find(name);
		if (go == null)
			throw new ArgumentException("no active object " + name);
		var collider = go.GetComponent<Collider2D>();
		if (collider != null && !collider.enabled)
			throw new ArgumentException(name + " takes no touch now (its collider is off)");
		// The finger is down on the object's point for a frame (Camera.main maps one to one), or
		// on the board's cell col row.
		StandIn.MousePosition = cell.Length == 2 ? go.GetComponent<GameField>().IndexToGlobalPoint(new Match3.Index(cell[0], cell[1])) : go.transform.position;
		StandIn.MouseButtons[0] = true;
		go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		StandIn.Frame(Dt);
		StandIn.MouseButtons[0] = false;
		go.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
	}

	static void Type(string member, string text)
	{
		var target = Instance(member);
		var name = member.Substring(member.IndexOf('.') + 1);
		var field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		var slider = field == null ? null : field.GetValue(target) as Slider;
		if (slider != null)
		{
			slider.value = Number(text);
			return;
		}
		var input = field == null ? target.GetComponentsInChildren<InputField>(true).FirstOrDefault(i => i.name == name) : field.GetValue(target) as InputField;
		if (input == null)
			throw new ArgumentException("no InputField " + member);
		input.text = text;
		input.onEndEdit.Invoke(text);
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
