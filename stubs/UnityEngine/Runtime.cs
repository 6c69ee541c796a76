// Stand-in for Unity's runtime services (headless): Time, Application, Debug, Input, Screen, SystemInfo,
// Camera and the plain components, yield instructions, attributes and Android bridges.
using System;
using System.Collections;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		internal static float unscaledTime;
		internal static int frameCount;
		public static float timeScale { get; set; } = 1f;

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
		Hungarian = Hugarian
	}

	public static class Application
	{
		public static string persistentDataPath { get { return StandIn.DataFolder; } }
		/// <summary>
		/// Set only by this property here, unlike Unity, which reads the device language and has no
		/// setter.
		/// </summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string identifier { get { return "com.standin.game"; } }

		// Nothing is opened.
		public static void OpenURL(string url) { }
		public static void ExternalCall(string functionName, params object[] args) { }
	}

	public static class Debug
	{
		/// <summary>
		/// Log and LogWarning print only when STANDIN_LOG is "1", while LogError and LogException
		/// always print; Unity logs every call.
		/// </summary>
		static readonly bool Verbose = Environment.GetEnvironmentVariable("STANDIN_LOG") == "1";

		static void Write(string kind, object message, bool always)
		{
			if (always || Verbose)
				Console.Error.WriteLine(kind + (message ?? "Null"));
		}

		public static void Log(object message) { Write("", message, false); }
		public static void LogWarning(object message) { Write("Warning: ", message, false); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args), false); }
		public static void LogError(object message) { Write("Error: ", message, true); }
		public static void LogException(Exception exception) { Write("Exception: ", exception, true); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public struct Touch
	{
	}

	public static class Input
	{
		public static Vector3 mousePosition { get { return StandIn.MousePosition; } }
		public static bool multiTouchEnabled { get; set; } = true;
		/// <summary>
		/// Always empty here, while Unity returns the touches of the current frame.
		/// </summary>
		public static Touch[] touches { get { return new Touch[0]; } }

		public static bool GetMouseButton(int button)
		{
			var b = StandIn.MouseButtons;
			return b != null && button >= 0 && button < b.Length && b[button];
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1080 by 1920 here, while Unity reports the real window or display
		/// size.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "standin-device"; } }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Returns the first enabled camera whatever its tag, while Unity picks an enabled camera
		/// tagged MainCamera.
		/// </summary>
		public static Camera main { get { return (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrNull(c => ((Camera)c).enabled); } }

		/// <summary>
		/// Returns the point unchanged here, while Unity projects it through the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		/// <summary>
		/// The ray starts 1000 units behind the screen point and always points along +z, with no
		/// camera projection, unlike Unity.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, -1000f), Vector3.forward); }
	}

	static class ArrayExtensions
	{
		internal static T FirstOrNull<T>(this T[] items, Func<T, bool> test) where T : class
		{
			foreach (var item in items)
				if (test(item))
					return item;
			return null;
		}
	}

	public class Canvas : Behaviour
	{
	}

	public class Collider2D : Behaviour
	{
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	// Android bridges: the stand-in is no Android device, these are never reached.
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { throw new UnityException("No Android in the stand-in"); }
		public T Call<T>(string methodName, params object[] args) { throw new UnityException("No Android in the stand-in"); }
		public T CallStatic<T>(string methodName, params object[] args) { throw new UnityException("No Android in the stand-in"); }
		public T GetStatic<T>(string fieldName) { throw new UnityException("No Android in the stand-in"); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	// Yield instructions understood by the coroutine runner (Engine.cs).
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal object waitFor;
		internal float resumeAt;
		internal int lastFrame;
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		internal int startFrame;
		internal string sceneName;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string menuName { get; set; }
		public string fileName { get; set; }
		public int order { get; set; }
	}
}
