/*
 * A mission button that shows a zero-based level as a one-based number and, when pressed, asks
 * UIMap to start that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionItem : MonoBehaviour
{
    public Text level;
    public GameObject container;
    int saveLevel;
    public void Init(int curlevel)
    {
        level.text = (curlevel + 1).ToString();
        saveLevel = curlevel;
    }

    public void StartLevel()
    {
        UIMap.current.StartLevel(saveLevel);
    }


}
