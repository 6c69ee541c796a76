/*
 * A named float statistic whose updates go through a combining delegate, such as the static Min,
 * Max, Summ or Replace. A non-temporary stat mirrors its value into PlayerData under its name, and
 * every stat fires OnChange when its value changes.
 */
using System;
using UnityEngine;

namespace Exp.Info {
	public class Stat {
		public delegate float StatDelegate(float oldVal, float newVal);
		
		private float _curValue;
		
		public Action<float> OnChange;

		public Stat(string name, StatDelegate func, bool temporary = true, float defVal = 0) {
			this.name = name;
			this.defaultVal = defVal;
			this._curValue = defVal;
			this.func = func;
			this.temporary = temporary;
		}

		public StatDelegate func { get; private set; }
		public float defaultVal { get; private set; }
		public string name { get; private set; }
		public bool temporary { get; private set; }
		public float curVal
		{
			get { return _curValue; }
			private set	{
				// Equal results are ignored, so Max at 5 receiving 3 neither saves nor notifies.
				if (_curValue == value) return;
				_curValue = value;
				Save();
				if (OnChange != null) OnChange(_curValue);
			}
		}

		public void Inc(float val) {
			// For example, Summ with curVal 3 and val 2 stores 5.
			curVal = func(curVal, val);
		}

		public void Reset() {
			// Writes the field directly and skips Save. A non-temporary stat keeps its value but
			// still notifies listeners.
			if (temporary) _curValue = defaultVal;
			if (OnChange != null) OnChange(_curValue);
		}

		public void Load() {
			if (temporary) return;
			// Sets the field without OnChange, so listeners are not told about loaded values.
			_curValue = PlayerData.Get(name);
		}

		public void Save() {
			if (temporary) return;
			PlayerData.Set(name, curVal);
		}

		public static float Min(float oldVal, float newVal) {
			return Mathf.Min(oldVal, newVal);
		}

		public static float Max(float oldVal, float newVal) {
			return Mathf.Max(oldVal, newVal);
		}

		public static float Summ(float oldVal, float newVal) {
			return oldVal + newVal;
		}

		public static float Replace(float oldVal, float newVal) {
			return newVal;
		}
	}
}
