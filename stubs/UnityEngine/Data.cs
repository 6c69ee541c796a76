// Stand-in for Unity's data services (headless): PlayerPrefs in one JSON file of the data folder,
// Resources from files under StandIn.ResourcesFolder (blank placeholders for art and sound), and
// JsonUtility handed on to Newtonsoft.Json with Unity's field rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(StandIn.DataFolder, "PlayerPrefs.json"); } }

		internal static void Reset() { values = null; }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
						foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
							values[p.Name] = p.Value.Type == JTokenType.Integer ? (object)(int)p.Value
								: p.Value.Type == JTokenType.Float ? (object)(float)p.Value : (string)p.Value;
				}
				return values;
			}
		}

		/// <summary>
		/// Every set rewrites the whole file at once. Unity keeps changes in memory until
		/// PlayerPrefs.Save or quit.
		/// </summary>
		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(StandIn.DataFolder);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}
	}

	public static class Resources
	{
		// A file by name with any extension is a TextAsset; missing art and sound are blank placeholders.
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		/// <summary>
		/// A Sprite, AudioClip or GameObject request always gets a new placeholder here. Unity
		/// returns null when nothing is found at the path.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = FindFile(path);
				if (file != null)
					return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			string name = Path.GetFileName(path);
			if (systemTypeInstance == typeof(Sprite))
				return new Sprite { name = name };
			if (systemTypeInstance == typeof(AudioClip))
				return AudioClip.Create(name, 1, 1, 44100, false);
			if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
				return StandIn.Prefab(name);
			return null;
		}

		static string FindFile(string path)
		{
			string dir = Path.Combine(StandIn.ResourcesFolder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir))
				return null;
			return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
		}

		/// <summary>
		/// Does nothing here, while Unity unloads assets that nothing references.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class JsonUtility
	{
		// Public and [SerializeField] fields, no properties, no engine-object references; enums as numbers.
		class UnityFieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
					members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => Serialization.IsSerialized(f) && !typeof(Object).IsAssignableFrom(f.FieldType)));
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}

			protected override JsonContract CreateContract(Type objectType)
			{
				// An engine object (a MonoBehaviour overwritten from JSON) is an object of fields, whatever it implements.
				return typeof(Object).IsAssignableFrom(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityFieldsResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
		};

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			object obj = Activator.CreateInstance(type, true);
			JsonConvert.PopulateObject(json, obj, settings);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (!string.IsNullOrEmpty(json))
				JsonConvert.PopulateObject(json, objectToOverwrite, settings);
		}
	}
}
