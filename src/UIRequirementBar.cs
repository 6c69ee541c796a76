/*
 * Builds the goal widgets for the current level. In the old layout, the first child is cloned once
 * per requirement; in the new layout, requirements fill the prebuilt items array in order. Each
 * widget gets its requirement, icon sprite and battle-dependent destroy flag; the widgets bind to
 * the requirements themselves in their own Start.
 */
using UnityEngine;

public class UIRequirementBar : MonoBehaviour
{
    private Assets assets;

    public UIRequirement[] items; // use for new template 

    public bool isOld;

    void Awake()
    {
        if (GameController.inst != null)
        {
            assets = GameController.inst.GetComponent<Assets>();
        }
        // In the new layout every item starts hidden, so slots beyond the level's goal count stay
        // hidden.
        if(!isOld)
        {
            foreach(var item in items)
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    void Start()
    {
        var level = Level.current;
        if (level == null)
        {
            Debug.LogError("UIRequirementBar.Start() - level == null");
            return;
        }

        if(isOld)
        {
            // The first child is the template; it is destroyed after cloning, so only the clones
            // remain.
            GameObject prefab = transform.GetChild(0).gameObject;
            foreach (var req in level.requirements)
            {
                AddRequirementItem(req, prefab);
            }
            Destroy(prefab);
        }
        else
        {
            var reqN = 0;
            foreach (var req in level.requirements)
            {
                // With 3 requirements and 2 items, the third requirement logs an error and stops
                // the loop; the first two stay assigned.
                if(items == null || items.Length < reqN + 1 || items[reqN] == null)
                {
                    Debug.LogError("Requirements item is null");
                    return;
                }
                AddRequirementItem(req, items[reqN]);
                reqN++;
            }
        }

        
    }

    /// <summary>
    /// Resets every goal widget under the bar, including inactive ones only if
    /// GetComponentsInChildren finds them; with its default arguments it returns only active
    /// children.
    /// </summary>
    public void Reset()
    {
        var reqs = GetComponentsInChildren<UIRequirement>();
        foreach(var req in reqs)
        {
            req.Reset();
        }
        
    }

    void AddRequirementItem(Requirement req, UIRequirement item)
    {
        item.isOld = false;
        // The item is activated before its requirement is set, so its OnEnable sees the previous
        // value. UIRequirement.Start binds again and picks up this one.
        item.gameObject.SetActive(true);
        item.requirement = req;
        item.icon.sprite = assets.GetSprite(req.statName);
        item.transform.SetParent(transform, false);
        item.destroyOnComplete = Level.current.isBattle;
    }

    void AddRequirementItem(Requirement req, GameObject prefab)
    {
        // The clone is made without a parent and then attached with worldPositionStays false, so
        // it keeps the template's local layout.
        var item = Instantiate(prefab.GetComponent<UIRequirement>());
        item.isOld = true;
        item.gameObject.SetActive(true);
        item.requirement = req;
        item.icon.sprite = assets.GetSprite(req.statName);
        item.transform.SetParent(transform, false);
        item.destroyOnComplete = Level.current.isBattle;
    }
}
