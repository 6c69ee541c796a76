/*
 * Builds the level's task list by cloning a template row for each requirement except step and time
 * limits. Start takes the template from the container's first child. Re-enabling after Start
 * removes every row but the template and builds the list again.
 */
using UnityEngine;
using UnityEngine.UI;


public class UITaskBar : MonoBehaviour
{

    [SerializeField]
    private UITaskItem TaskPrefab;

    [SerializeField]
    private Transform container;


    Assets assets;

    bool isStart;

    void Awake()
    {
        if (container == null)
        {
            container = transform;
        }


        // Task icons come from the Assets component on the game controller and are looked up by
        // stat name.
        assets = GameController.inst.GetComponent<Assets>();
    }

    void Start()
    {
        // The first child is the template; it is hidden after building and kept for later
        // rebuilds, so it must not be counted as a task.
        TaskPrefab = container.GetChild(0).GetComponent<UITaskItem>();



        isStart = true;
        Init();
    }

    void OnEnable()
    {
        // Before Start the template is not yet known, so the first build is left to Start.
        if (isStart)
        {
            ClearContainer();
            Init();
        }
    }

    void Init()
    {
        LevelManager.LevelData levelData = LevelManager.inst.selectLevelData;

        foreach (var requirement in levelData.requirements)
        {
            if (requirement.stat == "t_steps" || requirement.stat == "t_time")
                continue;
            AddItem(requirement.stat, requirement.count, false);
        }
        TaskPrefab.gameObject.SetActive(false);
    }

    void AddItem(string statName, int need, bool isDone)
    {
        // Clones are activated explicitly because the template is hidden after the first build.
        UITaskItem clone = Instantiate(TaskPrefab);
        clone.transform.SetParent(container, false);
        clone.gameObject.SetActive(true);

        clone.icon.sprite = assets.GetSprite(statName);

        clone.Init(statName, need, isDone);


    }

    void ClearContainer()
    {
        // The template, the first child, stays.
        for (int i = 1; i < container.childCount; i++)
        {
            Destroy(container.GetChild(i).gameObject);
        }
    }

}
