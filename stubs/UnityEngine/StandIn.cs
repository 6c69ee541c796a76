// Stand-in for the Unity host (headless): the settings and the calls by which a start program or a
// test drives the engine stand-in — scenes, frames, input, reset and quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class StandIn
	{
		public static string DataFolder = Path.Combine(AppContext.BaseDirectory, "Data");
		public static string ServerFolder;
		public static string MicrophoneFile;
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Vector3 MousePosition;
		public static bool[] MouseButtons = new bool[3];

		// Hooks of other stand-ins: run every frame (after Invoke timers and animators, before LateUpdate) and on Reset.
		public static readonly List<Action> OnFrame = new List<Action>();
		public static readonly List<Action> OnReset = new List<Action>();
		// Exceptions thrown by engine-called code (logged, as Unity does).
		public static readonly List<Exception> Exceptions = new List<Exception>();
		// Clips an AudioSource started playing (Play, PlayOneShot), with the source; the host takes them.
		public static readonly List<KeyValuePair<AudioSource, AudioClip>> Played = new List<KeyValuePair<AudioSource, AudioClip>>();

		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// One frame: destroys asked for between frames, Start of new behaviours, a physics step, Update, coroutines, Invoke timers,
		// animators and OnFrame hooks, LateUpdate, WaitForEndOfFrame, end-of-frame destroys, then a pending scene load.
		public static void Frame(float dt) { Engine.Frame(dt); }

		public static void Run(float seconds, float dt = 0.05f)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / dt - 1e-4));
			for (int i = 0; i < frames; i++)
				Frame(dt);
		}

		// A world as fresh as at process start; scene builders and the folder settings are kept.
		public static void Reset()
		{
			Engine.Clear();
			Time.Reset();
			Random.Reset();
			SceneManagement.SceneManager.Reset();
			PlayerPrefs.Reset();
			MousePosition = Vector3.zero;
			MouseButtons = new bool[3];
			Application.systemLanguage = SystemLanguage.English;
			Exceptions.Clear();
			Played.Clear();
			foreach (var hook in OnReset.ToArray())
				hook();
		}

		public static IEnumerable<GameObject> AllObjects { get { return Engine.objects.Where(go => !go.destroyed && !go.transform.root.gameObject.isPrefab).ToArray(); } }

		// A prefab asset: never active in the world (no Awake, not found, kept over scene loads); its clones
		// are active. Give it its children (SetParent) before adding their components.
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			go.isPrefab = true;
			return go;
		}

		// The application closes: focus lost, paused, quit — to every behaviour of an active object.
		public static void Quit()
		{
			Broadcast("OnApplicationFocus", false);
			Broadcast("OnApplicationPause", true);
			Broadcast("OnApplicationQuit", null);
		}

		static void Broadcast(string message, object arg)
		{
			foreach (var mb in Engine.behaviours.ToArray())
			{
				if (mb.destroyed || !mb.gameObject.activeInHierarchy)
					continue;
				var m = Engine.Methods(mb.GetType(), message).FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1));
				if (m != null)
					Engine.Invoke(m, mb, arg == null ? null : new[] { arg });
			}
		}
	}
}
