/*
 * Registry of Stat objects keyed two ways. By name it serves reads, saves and callbacks; by event
 * id it lets SendVar feed one value to every stat registered under that id.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Exp.Info {
	public class Statistic {
		private Dictionary<string, List<Stat>> dicStatID;
		private Dictionary<string, Stat> stats;

		public Statistic() {
			stats = new Dictionary<string, Stat>();
			dicStatID = new Dictionary<string, List<Stat>>();
		}

		public Stat AddStat(string id, Stat stat) {
			var list = SafeGetStats(id);
			list.Add(stat);
			// Names must be unique across all ids, or Add throws.
			stats.Add(stat.name, stat);

			return stat;
		}
		
		public void SendVar(string id, float val) {
			var list = GetStats(id);

			// Ids with no registered stats are ignored.
			if (list != null) {
				for (int i = 0, c = list.Count; i < c; i++) {
					list[i].Inc(val);
				}
			}
		}

		public void Load() {
			var values = stats.Values;
			foreach (var stat in values) {
				stat.Load();
			}
		}
		
		public void Save() {
			var values = stats.Values;
			foreach (var stat in values) {
				stat.Save();
			}
		}

		public void Reset () {
			var values = stats.Values;
			foreach (var stat in values) {
				stat.Reset();
			}
		}

		public float GetStatValue(string statName) {
			var stat = GetStatByName(statName);
			// Unknown names read as 0, the same as a stat that holds 0.
			return stat != null ? stat.curVal : 0;
		}

		public Stat GetStatByName(string statName) {
			Stat stat = null;
			if (stats.TryGetValue(statName, out stat)) return stat;
			return null;
		}

		public void RegisterCallback (string statName, Action<float> callback) {
			var stat = GetStatByName(statName);
			// Unknown names are skipped silently, so register only after AddStat.
			if (stat != null) stat.OnChange += callback;
		}

		public void UnregisterCallback(string statName, Action<float> callback) {
			var stat = GetStatByName(statName);
			if (stat != null) stat.OnChange -= callback;
		}
		
		private List<Stat> GetStats(string id) {
			List<Stat> list = null;
			if (dicStatID.TryGetValue(id, out list)) return list;
			return null;
		}
		
		/// <summary>
		/// Creates the id's list on first use so that AddStat can append to it.
		/// </summary>
		private List<Stat> SafeGetStats(string id) {
			var list = GetStats(id);
			if (list == null) {
				list = new List<Stat>();
				dicStatID.Add(id, list);
			}
			return list;
		}
	}
}
