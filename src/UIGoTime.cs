/*
 * Each LateUpdate, three need sliders are driven from TimeManager points, divided by 100 and
 * clamped to 0..1. There are two actions: a mood boost that adds sleep and experience, and
 * training that only works below 80 training points and plays a wheel animation for ten seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class UIGoTime: MonoBehaviour {

	public Slider sliderEat;
	public Slider sliderMood;
	public Slider sliderTraining;



	void LateUpdate() {

		CalculateSliderEat();
		CalculateSliderMood();
		CalculateSliderTraining();

	}

	public void CalculateSliderEat() {
		sliderEat.value = Mathf.Clamp(TimeManager.inst.curPointEat / 100, 0f, 1f);
	}

	public void CalculateSliderMood() {
		sliderMood.value = Mathf.Clamp(TimeManager.inst.curPointSleep / 100, 0f, 1f);
	}

	public void CalculateSliderTraining() {
		sliderTraining.value = Mathf.Clamp(TimeManager.inst.curPointTraining / 100, 0f, 1f);
	}

	public void AddMoodNornemex()
	{

		TimeManager.inst.AddSleep(50, DateTime.Now);
		NornemexLevelManager.inst.AddExperience(200);


	}

	public void AddTrainingNornemex()
	{
		if( TimeManager.inst.curPointTraining < 80 )
		{
			AnimationController.inst.PlayWheal();
			TimeManager.inst.AddTraining(100, DateTime.Now);
			NornemexLevelManager.inst.AddExperience(300);
			// StopWheal is called by name ten seconds later, so renaming that method breaks this
			// Invoke.
			Invoke("StopWheal", 10);
		}
		else
		{
			AnimationController.inst.PlayHangry();
		}
	}

	void StopWheal()
	{
		AnimationController.inst.StopTalkInRepeat();
	}
}
