/*
 * Plays an assigned clip after a set delay when the object first starts, and again each time it is
 * enabled later on.
 */
using UnityEngine;

public class PlaySoundFx : MonoBehaviour
{	
	public float delay;
	public AudioClip clip;
	
	/// <summary>
	/// Unity calls OnEnable before Start, so this flag keeps the first enable from also playing the
	/// sound that Start plays.
	/// </summary>
	bool isStart;
  	
	void OnEnable ()
	{
		if(isStart)
			PlaySound ();
	}
	
	// Use this for initialization
	void Start ()
	{
		isStart = true;
		PlaySound ();
	}
	
	void PlaySound ()
	{		
		// Invoke looks up the method by its name string, so renaming _PlaySound would silently
		// stop the sound.
		Invoke ("_PlaySound", delay);
	}
	
	void _PlaySound ()
	{
		if (Sounds.inst != null)
			Sounds.inst.Play(clip);
	}
	
}
