/*
 * Animates the experience bar. RefreshLevel runs at Start and on each OnChangeExp, and it sets a
 * lerp from the bar's present fill to the new fraction of the level's experience range. Update
 * advances t by frame time, so each move takes about one second. On a level rollover the bar fills
 * to 1, then restarts from 0 toward leftoverFill and refreshes the level and reward labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevel: MonoBehaviour {
    /// <summary>
    /// t is static, so every UILevel instance shares one animation progress.
    /// </summary>
    static float t = 0;

    public Image lineLevel;
	public Text level;
	public Text levelReward;
	private float minimum;
	private float maximum = 1;
    private float leftoverFill = 1;

	void Start(){

        RefreshLevel();

		if (NornemexLevelManager.inst)
			NornemexLevelManager.inst.OnChangeExp += RefreshLevel;
		
		if (NornemexLevelManager.inst && level) {
			level.text = NornemexLevelManager.inst.curLevel.ToString();
			levelReward.text = NornemexLevelManager.inst.crystalReward.ToString();
		}

        // This overrides the minimum set by RefreshLevel, so the bar starts at rest on its target
        // with no opening animation.
        minimum = maximum;
    }

	void Update(){

		// A full bar while experience is not at the level cap means a level-up: restart from empty
		// toward the leftover fraction kept in leftoverFill.
		if (lineLevel.fillAmount == 1 && NornemexLevelManager.inst.curNornemexExp != NornemexLevelManager.inst.maxCurExp) {
			minimum = 0;
			maximum = leftoverFill;

            t = 0;

			if (NornemexLevelManager.inst && level) {
				level.text = NornemexLevelManager.inst.curLevel.ToString();
				levelReward.text = NornemexLevelManager.inst.crystalReward.ToString();
			}
        }

		if (NornemexLevelManager.inst.curNornemexExp == NornemexLevelManager.inst.maxCurExp) {
			level.text = NornemexLevelManager.inst.curLevel.ToString ();
			levelReward.text = NornemexLevelManager.inst.crystalReward.ToString();
		}

		lineLevel.fillAmount = Mathf.Lerp(minimum, maximum, t);
        t += Time.deltaTime;
    }

    #region Test
    [ContextMenu("TestAddExp")]
    void AddExp(){

		NornemexLevelManager.inst.AddExperience(5500);
    }

    #endregion
    
	void RefreshLevel() {
		if (NornemexLevelManager.inst && lineLevel)
		{
				minimum = lineLevel.fillAmount;
				var diff = NornemexLevelManager.inst.curNornemexExp - NornemexLevelManager.inst.minCurExp;
				var max = NornemexLevelManager.inst.maxCurExp - NornemexLevelManager.inst.minCurExp;

				// Example: 150 experience in a 100..300 range gives 50 / 200 = 0.25.
				maximum = (float)diff / max;

				t = 0;
                // A lower target means the level rolled over: fill to 1 first, then continue to
                // leftoverFill.
                if (maximum < minimum)
                {
                    leftoverFill = maximum;
                    maximum = 1f;
                }
        }
    }

	void OnDisable() {
		NornemexLevelManager.inst.OnChangeExp -= RefreshLevel;
	}
}
