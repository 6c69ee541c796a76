// Stand-in for Unity's UnityEngine.SceneManagement (headless): a scene is the builder registered with
// StandIn.RegisterScene; loading destroys the roots not kept with DontDestroyOnLoad and runs the builder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static string active;
		static string pending;
		static bool loading;
		static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene { name = active ?? "" }; }

		// In a frame (or while a scene loads) the load happens at the frame's end; otherwise at once.
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (!StandIn.scenes.ContainsKey(sceneName))
				throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded: no builder registered");
			if (Engine.inFrame || loading)
				pending = sceneName;
			else
				Load(sceneName);
		}

		// Done in a later frame than the call, once allowSceneActivation is true.
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (!StandIn.scenes.ContainsKey(sceneName))
				throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded: no builder registered");
			var op = new AsyncOperation { sceneName = sceneName, startFrame = Time.frameCount };
			asyncLoads.Add(op);
			return op;
		}

		internal static void FrameEnd()
		{
			foreach (var op in asyncLoads.ToArray())
			{
				if (op.startFrame >= Time.frameCount)
					continue;
				if (!op.allowSceneActivation)
					continue;
				asyncLoads.Remove(op);
				Load(op.sceneName);
				op.isDone = true;
			}
			if (pending != null)
			{
				string name = pending;
				pending = null;
				Load(name);
			}
		}

		static void Load(string sceneName)
		{
			foreach (var go in Engine.objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.isPrefab)
					Engine.DestroyNow(go);
			active = sceneName;
			loading = true;
			try
			{
				Engine.Build(StandIn.scenes[sceneName]);
				sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
			}
			finally
			{
				loading = false;
			}
		}

		internal static void Reset()
		{
			active = null;
			pending = null;
			loading = false;
			asyncLoads.Clear();
			sceneLoaded = null;
		}
	}
}
