using UnityEngine;
using UnityEngine.UI;
#if UNITY_5_3 || UNITY_5_3_OR_NEWER
using UnityEngine.SceneManagement;
#endif

public class UIEditGame : MonoBehaviour
{
	public Text numLevelText;
	public Slider timeSlider;
	public Toggle botToggle;
	public Text botText;

	public static UIEditGame current{ get; private set; }

	static public bool RunAll = false;

	void Awake()
	{
		current = this;
	}

	void Start()
	{
		if(numLevelText != null){
			numLevelText.text = (LevelManager.inst.selectLevel + 1).ToString();
		}
		if(timeSlider != null){
			timeSlider.value = 1f;
		}
		if(RunAll){
			botToggle.isOn = true;
		}
	}
	
	public void SliderValueChanged()
	{
		Time.timeScale = botToggle.isOn ? timeSlider.value * 10f : timeSlider.value;
	}

	public void EditCurLevel()
	{
		SceneManager.LoadScene("EditorScene");
	}

	public void EditNextLevel()
	{
		LevelManager.inst.selectLevel++;
		SceneManager.LoadScene("Game");
	}

	public void EditRestartLevel()
	{
		SceneManager.LoadScene("Game");
	}

	public void EditPrevLevel()
	{
		LevelManager.inst.selectLevel--;
		SceneManager.LoadScene("Game");
	}

	public void ToggleBot(bool value)
	{
		var bot = FindObjectOfType<Match3.Match3Bot>();
		bot.enabled = value;
		SliderValueChanged();
	}
}
