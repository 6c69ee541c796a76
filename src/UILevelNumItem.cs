using UnityEngine;
using UnityEngine.UI;
#if UNITY_5_3 || UNITY_5_3_OR_NEWER
using UnityEngine.SceneManagement;
#endif

public class UILevelNumItem : MonoBehaviour
{
	public void OnClick()
	{
		int level = int.Parse(name);
		UILevelPanel.inst.OnSelectLevel( level );
	}
}
