/*
 * Single message panel. The static prevMsg survives panel destruction, so an unacknowledged
 * message reappears when the next panel starts and stays until OK clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMsgPanel : MonoBehaviour
{
	public Text MSG;

	public static UIMsgPanel inst{ get; private set; }
	public static string prevMsg = string.Empty;

	void Awake()
	{
		inst = this;
	}

	void Start()
	{
		(transform as RectTransform).anchoredPosition = Vector2.zero;
		if( prevMsg != string.Empty ){
			ShowMsg( prevMsg );
		} else {
			gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		inst = null;
	}

	public void OnClickOkBtn()
	{
		prevMsg = string.Empty;
		gameObject.SetActive(false);
	}

	public static void ShowMsg( string msg )
	{
		// With no live panel the message is neither shown nor stored.
		if( inst == null ){
			return;
		}
		
		inst.MSG.text = msg;
		inst.gameObject.SetActive(true);
		prevMsg = msg;
	}
}
