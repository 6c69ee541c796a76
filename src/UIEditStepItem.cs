/*
 * References to the four input fields of one step row.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEditStepItem : MonoBehaviour
{
	public InputField Step;
	public InputField Start;
	public InputField End;
	public InputField New;
}
