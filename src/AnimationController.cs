/*
 * Drives a character Animator as a singleton, starting named clips with Animator.Play. A
 * playingAnimation flag stops the in-game gesture clips from interrupting each other until
 * EndPlayingAnimation clears it. A countdown set on each touch reaction blocks further reactions
 * while it runs. Pausing stores the Animator speed in stopedListeningSpeed and sets it to 0, and
 * the resume calls restore it. Several plays also start or stop voice clips on VoiceManager when
 * one exists.
 */
using UnityEngine;
using System.Collections;

public class AnimationController : MonoBehaviour
{
    Animator _animator;
	public static AnimationController inst;

	/// <summary>
	/// Set by each InGame play method and cleared only by EndPlayingAnimation; while it is true,
	/// Applause, Hello and Refuse return without playing, but Victory always plays.
	/// </summary>
	private bool playingAnimation = false;

	private float stopedListeningSpeed = 1;

	#region life cycle
	private void Start()
	{
		if(inst == null)
		{
			inst = this;
		}

		if (GetComponent<Animator>())
        {
            _animator = GetComponent<Animator>();
		}
	}

	private void Update()
	{
        checkBlockController();
    }
    #endregion

    #region To PlayAnimation
    public void PlayVictoryInGame()
    {
		playingAnimation = true;
		// Clean switches to Idle and stops all VoiceManager coroutines before the new clip, so a
		// voice line from an earlier clip does not carry on.
		Clean();
        _animator.Play("Victory");

	}

	public void PlayApplauseInGame()
	{
		if(playingAnimation)
		{
			return;
		}

		playingAnimation = true;

		Clean();
		
		_animator.Play("Applause");
	}

	public void PlayHelloInGame()
	{
		if (playingAnimation)
		{
			return;
		}

		playingAnimation = true;

		Clean();

		_animator.Play("Hello");
	}

	public void PlayRefuseInGame()
	{
		if (playingAnimation)
		{
			return;
		}

		playingAnimation = true;

		Clean();

		_animator.Play("Refuse");

		if (VoiceManager.inst != null)
			VoiceManager.inst.StartPlayClipCoroutine("Refuse");
    }
	#endregion

	#region BallGame
	public void PlayBallGame()
	{
		_animator.speed = 1.2f;

		_animator.Play("BallGame");
	}

	public void StopAnimationBallGame()
	{
		// Freezes only while the ball game reports a ball in play.
		if (!BallGameController.inst.playInBall)
		{
			return;
		}

		stopedListeningSpeed = _animator.speed;

		_animator.speed = 0;
	}

	public void EndAnimationBallGame()
	{
		_animator.speed = stopedListeningSpeed;
		_animator.speed = 1;
    }
    #endregion

    #region Singing
    public void PlayListening()
    {
		_animator.Play("Listening");
    }

	public void StopAnimatorListetning()
	{
		if (VoiceManager.inst != null && VoiceManager.inst.recordRepeatClip)
		{
			stopedListeningSpeed = _animator.speed;
			_animator.speed = 0;
		}

	}

	public void ContinueAnimatorListening()
	{
		_animator.speed = stopedListeningSpeed ;
	}

	public void PlayHangry()
    {
        _animator.Play("Hungry");
    }

	public void PlayRefuse()
	{
		_animator.Play("Refuse");
	}

	public void PlayTalkInRepeat()
    {
        _animator.Play("Talk");
    }

    public void StopTalkInRepeat()
    {
        _animator.Play("Idle");
    }
    #endregion


    public void PlayWheal()
    {
        _animator.Play("Wheal");
    }

    #region Idle
    public void PlayAnimationIdle()
    {
		_animator.speed = 1;

		_animator.Play("Idle");
    }
    #endregion

    #region Reaction
    public void PlayLeftHitInFace()
    {
		// Face hits react only while mouse button 0 is held at the moment of the call.
		if(!Input.GetMouseButton(0))
		{
			return;
		}

        if(!blockController)
        {
            _animator.Play("FaceHitLeft");

            timeBlock = _animator.GetCurrentAnimatorClipInfo(0).Length;

			if (VoiceManager.inst != null)
				VoiceManager.inst.StartPlayClipCoroutine("HitFace");
        }
    }

    public void PlayRightHitInFace()
    {
		if (!Input.GetMouseButton(0))
		{
			return;
		}

        if (!blockController)
        {
            _animator.Play("FaceHitRight");

            timeBlock = _animator.GetCurrentAnimatorClipInfo(0).Length;

			if (VoiceManager.inst != null)
				VoiceManager.inst.StartPlayClipCoroutine("HitFace");
		}
    }

    public void PlayPleasure()
    {
		if (!blockController)
			{
			_animator.Play("Pleasure");
			timeBlock = _animator.GetCurrentAnimatorClipInfo(0).Length;

			if (VoiceManager.inst != null)
				VoiceManager.inst.StartPlayClipCoroutine("Pleasure");
		}
    }

    public void TouchToBody()
    {
        StartCoroutine(chekDrag());
    }

    IEnumerator chekDrag()
    {
        // If a touch is still on the screen after 0.2 seconds, it counts as a stroke and plays
        // Pleasure; otherwise it is treated as a tap and plays Hit.
        yield return new WaitForSeconds(.2f);
        if (Input.touches.Length > 0)
        {
            PlayPleasure();
        }
        else
        {
            PlayHitInTouch();
        }
    }

    public void PlayHitInTouch()
    {
		if (!blockController)
		{
			_animator.Play("Hit");
			timeBlock = _animator.GetCurrentAnimatorClipInfo(0).Length;

			if (VoiceManager.inst != null)
				VoiceManager.inst.StartPlayClipCoroutine("HitFace");
		}
	}
    #endregion

    public void CleanState()
	{
		// Restores speed saved by the last freeze; 1 if no freeze happened.
		_animator.speed = stopedListeningSpeed;
		StopTalkInRepeat();
	}

	#region Block animator 
	float timeBlock;
	bool blockController;
	/// <summary>
	/// Runs every frame from Update: a positive timeBlock counts down by the frame time and keeps
	/// reactions blocked. For example, timeBlock 1 blocks for about one second of frames, and
	/// blockController turns false on the first frame that finds it at or below zero.
	/// </summary>
	void checkBlockController()
    {
		if(timeBlock > 0)
        {
			timeBlock -= Time.deltaTime;
			blockController = true;
        }
        else
        {
			blockController = false;
        }
    }
	#endregion

	#region Clean and Another support method
    private void Clean()
    {
		_animator.Play("Idle");
		if(VoiceManager.inst != null)
			VoiceManager.inst.StopAllCoroutines();
    }

	public void EndPlayingAnimation()
	{
		playingAnimation = false;
	}
	#endregion
}
