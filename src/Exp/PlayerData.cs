/*
 * Static in-memory store of float values by key. Each value is wrapped in a DataCallback that
 * carries change listeners. Entries are created lazily by GetData, so any key can be read, set or
 * subscribed before it has a value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Exp {
	public class PlayerData {
		private static Dictionary<string, DataCallback> storage = new Dictionary<string, DataCallback>();

		public static void Clear () {
			var dataArray = storage.Values;
			foreach (var item in dataArray) {
				// Values are zeroed, but keys and their listeners stay.
				item.data = 0;
			}
		}

		public static void Register (string key, Action<float> callback) {
			GetData(key).onChange += callback;
		}

		public static void Unregister (string key, Action<float> callback) {
			GetData(key).onChange -= callback;
		}

		public static DataCallback GetData (string key) {
			DataCallback data;
			if (storage.TryGetValue(key, out data)) return data;
			// Unknown keys get a fresh entry, so even Get adds to storage.
			data = new DataCallback() { key = key };
			storage.Add(key, data);
			return data;
		}

		public static void Set (string key, float value) {
			GetData(key).data = value;
		}

		public static void SetBool(string key, bool value) {
			GetData(key).data = value ? 1 : 0;
		}

		public static float Get (string key) {
			return GetData(key).data;
		}

		public static int GetInt(string key) {
			// The cast truncates toward zero: 2.7 gives 2 and -2.7 gives -2.
			return (int)Get(key);
		}

		public static bool GetBool(string key) {
			// Uses a threshold rather than equality, so the 1 written by SetBool and any larger
			// value read as true.
			return Get(key) >= 1;
		}

		public static Dictionary<string, float> GetAllData() {
			// Returns a new dictionary of the current values; later changes do not show in it.
			Dictionary<string, float> res = new Dictionary<string, float>();
			var keys = storage.Keys;
			foreach (var key in keys) {
				res.Add(key, storage[key].data);
			}
			return res;
		}
	}
}
