/*
 * On Start, places one MissionItem in each of the three bars, showing the level saved in GameSave
 * for that bar. inst keeps the first instance.
 */
using PlayerSetting;
using UnityEngine;
using UnityEngine.UI;

public class MissionsManager : MonoBehaviour
{

    public GameObject bar1;
    public GameObject bar2;
    public GameObject bar3;
    public static MissionsManager inst;

    public MissionItem prefab;
    // Start is called before the first frame update
    void Start()
    {
        if (inst == null)
        {
            inst = this;
        }

        AddMissions(bar1, GameSave.inst.countbar1);
        AddMissions(bar2, GameSave.inst.countbar2);
        AddMissions(bar3, GameSave.inst.countbar3);
    }

    public void AddMissions(GameObject bar, int level)
    {
        // The item is parented to the bar with worldPositionStays set to false, so it keeps the
        // prefab's local layout.
        MissionItem item = Instantiate(prefab, bar.transform, false);
        item.Init(level);
    }

    public void EndedMissions()
    {
    }
   
}
