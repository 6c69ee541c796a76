/*
 * Tutorial step controller. Game code calls Notify with events: an event matching the showing
 * step's closeEvent closes it, and the first incomplete step for the current level whose showEvent
 * matches is started. Each step shows after a delay while a blocking Image is enabled, and
 * completing a step can close other steps by id and chain to nextId. Completion flags are stored
 * in PlayerData under tut_step plus the step id, loaded in Start and saved on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialMan : MonoBehaviour {
	[Serializable]
	public class TutorStep {
		public string id = string.Empty;
		public UIBasePanel panel;
		public TutorialEvent showEvent;
		public TutorialEvent closeEvent;
		public bool onlyMobile;
		public string[] closeIds;
		public string nextId = string.Empty;
		public float delay = 0.5f;

		/// <summary>
		/// A value of -1 lets the step show on any level; otherwise it shows only on that level
		/// index.
		/// </summary>
		public int curLevel = -1;

		/// <summary>
		/// When false, the step stays incomplete after completion, so it can show again.
		/// </summary>
		public bool canSave = true;

		public TutorStep() {
			isComplete = false;
		}

		public bool isComplete { get; set; }

		public bool CanShow(int curStep) {
			if (curLevel >= 0 && curLevel != curStep) return false;

			return !isComplete;
		}
	}

	[SerializeField]
	private List<TutorStep> steps;

	public string testTutorialId = string.Empty;

	private Image panel;

	public static TutorialMan inst { get; private set; }

	public TutorStep showingStep { get; private set; }
	public bool isShowStep { 
		get { 
			// Also true during the delay, while the blocking image is on.
			return showingStep != null || panel.isActiveAndEnabled;
		}
	}

	private void Awake () {
		inst = this;
		showingStep = null;
		panel = GetComponent<Image>();
		panel.enabled = false;
	}

	private void Start () {
		Load();

		// A non-empty id shows that step right away; ShowStepById does not check completion.
		if (testTutorialId != string.Empty) ShowStepById(testTutorialId);
	}

	private void OnDestroy() {
		Save();

		if (inst == this) inst = null;
	}

	public void Notify(TutorialEvent ev) {
		// Closing is handled before showing, so one event can end a step and start the next.
		if (showingStep != null && showingStep.closeEvent == ev) CompleteShowingStep();
		
		// Inside a level, its index is used; elsewhere, the saved current level.
		int level = (Level.current && Level.current.index >= 0) ? Level.current.index : GameSave.inst.currentLevel;
		foreach (var step in steps) {
			if (!step.CanShow(level)) continue;
			if (ev == step.showEvent) {
				StartCoroutine(ShowStep(step));
				// Only the first matching step is started for each event.
				break;
			}
		}
	}

	private IEnumerator ShowStep(TutorStep step) {
		// The image stays enabled for the delay, covering the time between steps.
		panel.enabled = true;

		yield return new WaitForSeconds(step.delay);

		panel.enabled = false;
		
		// Any step already showing is hidden before the new one takes over.
		CloseCurStep();
		showingStep = step;
		showingStep.panel.Show();	
	}

	private TutorStep GetStepById(string id) {
		foreach (var step in steps) {
			if (step.id == id) return step;
		}
		return null;
	}

	public void ShowStepById(string id) {
		var step = GetStepById(id);
		if (step != null) StartCoroutine(ShowStep(step));
	}

	public void CloseStepById(string id) {
		var step = GetStepById(id);
		if (step != null) step.isComplete = true;
	}

	public void CompleteShowingStep() {


		if (QuestManager.inst) QuestManager.inst.Refrash();

		if (showingStep != null) {
            var parameters = new Dictionary<string, object>{
                { "step", showingStep.id},
            };
			Analitics.SendEvent("TutorStep", parameters);


			// Kept in a local variable because CloseCurStep clears showingStep.
			var step = showingStep;
            CloseCurStep();


            // Steps listed in closeIds are marked complete without being shown.
            if (step.canSave) step.isComplete = true;
            foreach (var id in step.closeIds) {
            	CloseStepById(id);
            }
            if (step.nextId != string.Empty)
            	ShowStepById(step.nextId);

            // Marks the save as dirty so that the new completion state is saved.
            GameSave.inst.DirtSave();
		}
	}

	private void CloseCurStep() {
		if (showingStep != null) {
			showingStep.panel.Hide();
			showingStep = null;
		}
	}

	public void Save() {
		foreach (var step in steps) {
			// Stored as 1 or 0; GetBool reads values of 1 and above as true.
			Exp.PlayerData.SetBool("tut_step" + step.id, step.isComplete);
		}
	}

	public void Load() {
		foreach (var step in steps) {
			step.isComplete = Exp.PlayerData.GetBool("tut_step" + step.id);
		}
	}

	public void Reset() {
		// Clears only the in-memory flags; saved flags change on the next Save.
		showingStep = null;
		if (steps != null) {
			foreach (var step in steps) {
				step.isComplete = false;
			}
		}
	}

	public void CloseStepByMoveObject() {}
}
