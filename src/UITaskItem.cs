/*
 * Fills one task row with the needed count, shown as a score for star goals or as a clock for time
 * goals given in seconds (90 shows as 1:30). It also sets the done or failed markers when both
 * exist.
 */
using UnityEngine;
using UnityEngine.UI;


public class UITaskItem : MonoBehaviour {

    public Image icon;
    public Text num;
    public GameObject done;
    public GameObject fail;

    public void Init(string statName, int need, bool isDone)
    {
        num.text = need.ToString();

        if (statName == "t_stars")
        {
            num.text = LevelManager.inst.selectLevelData.GetScoreByStars( need ).ToString();
        }
        else if (statName == "t_time")
            {
                num.text = UITools.msToTime(need * 1000);
            }


        if (done != null && fail != null)
        {
            done.SetActive(isDone);
            fail.SetActive(!isDone);
        }
    }





}
