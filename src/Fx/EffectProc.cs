using System.Collections.Generic;
using UnityEngine;

namespace Fx
{
	/// <summary>
	/// Per-object queue of effects run in order. The head runs; an effect marked isNext lets the
	/// one after it run in the same frame; a completed effect is dropped and the queue goes on.
	/// </summary>
	public class EffectProc : MonoBehaviour
	{
		public bool unscaled;

		List<Effect> effects = new List<Effect>();

		public bool haveFx
		{
			get { return effects.Count > 0; }
		}

		/// <summary>
		/// Safe while the queue updates: the new effect joins the end.
		/// </summary>
		public void AddEffect(Effect e)
		{
			effects.Add(e);
		}

		void Update()
		{
			UpdateEffects(unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
		}

		public void UpdateEffects(float dt)
		{
			int i = 0;
			while (i < effects.Count)
			{
				var e = effects[i];
				e.Update(dt);
				if (e.isComplete)
				{
					// An onComplete may have cleared or refilled the queue.
					int at = effects.IndexOf(e);
					if (at < 0)
						break;
					effects.RemoveAt(at);
					i = at;
					continue;
				}
				if (!e.isNext)
					break;
				i++;
			}
		}

		/// <summary>
		/// Brings every queued effect to its end (final value, side effects, onComplete).
		/// </summary>
		public void DoneEffects()
		{
			var list = effects.ToArray();
			effects.Clear();
			foreach (var e in list)
			{
				e.Done();
			}
		}

		public void ClearEffects()
		{
			effects.Clear();
		}
	}
}
