using UnityEngine;

/// <summary>
/// One-shot sound effects by clip name, from the clips set in the Inspector.
/// </summary>
public class Sounds : MonoBehaviour
{
	public static Sounds inst { get; private set; }

	public AudioClip[] clips;

	AudioSource source;

	void Awake()
	{
		inst = this;
		source = GetComponent<AudioSource>();
		if (source == null)
			source = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// An unknown name plays nothing.
	/// </summary>
	public void Play(string clipName)
	{
		foreach (var clip in clips)
		{
			if (clip != null && clip.name == clipName)
			{
				Play(clip);
				return;
			}
		}
	}

	public void Play(AudioClip clip)
	{
		if (clip != null)
			source.PlayOneShot(clip);
	}

	public void ButtonClick()
	{
		Play("click_1");
	}
}
