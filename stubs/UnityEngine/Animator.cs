// Stand-in for Unity's Animator (headless): parameters and the current state are recorded. A start
// program registers a state's clip with AddClip; when the clip has played its length (scaled time,
// times speed) its animation events are sent to the object with SendMessage, as Unity's are.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public float length { get; internal set; }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public class Animator : Behaviour
	{
		class Clip
		{
			internal AnimationClip asset;
			internal string[] events;
		}

		readonly Dictionary<string, Clip> clips = new Dictionary<string, Clip>();
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state;
		float elapsed;
		bool eventsSent;

		public float speed { get; set; } = 1f;

		// Stand-in only: the controller's default state, played each time the animator is enabled.
		public string defaultState { get; set; }
		bool wasEnabled;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		// Stand-in only: the clip of a state, its length in seconds and the methods its end event calls.
		public void AddClip(string state, float length, params string[] eventMethods)
		{
			clips[state] = new Clip { asset = new AnimationClip { name = state, length = length }, events = eventMethods };
		}

		public void Play(string stateName) { Play(stateName, -1, 0f); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			state = stateName;
			elapsed = 0f;
			eventsSent = false;
		}

		public void SetTrigger(string name) { Set(name, true, true); }
		public void SetBool(string name, bool value) { Set(name, value, value); }
		public void SetInteger(string name, int value) { Set(name, value, true); }

		// A parameter named as a registered state plays that state.
		void Set(string name, object value, bool plays)
		{
			parameters[name] = value;
			if (plays && clips.ContainsKey(name))
				Play(name);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Clip c = Current;
			return new AnimatorStateInfo { length = c == null ? 0f : c.asset.length };
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			Clip c = Current;
			return c == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = c.asset } };
		}

		Clip Current { get { return state != null && clips.TryGetValue(state, out var c) ? c : null; } }

		internal void Tick(float dt)
		{
			if (isActiveAndEnabled && !wasEnabled && defaultState != null)
				Play(defaultState);
			wasEnabled = isActiveAndEnabled;
			if (!wasEnabled)
				return;
			Clip c = Current;
			if (c == null || eventsSent)
				return;
			elapsed += dt * speed;
			if (elapsed < c.asset.length)
				return;
			eventsSent = true;
			foreach (string method in c.events)
				SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
	}
}
