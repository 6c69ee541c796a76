/*
 * Shows one level goal: its icon, a count label and a tick. It subscribes to the Requirement's
 * change and completion events while enabled. Each change updates the label and can launch a
 * flying effect colored by the goal's stat name; completion either destroys the widget or shows
 * the tick with sound and animation.
 */
using UnityEngine;
using UnityEngine.UI;
using FxManager = Fx.FxManager;

public class UIRequirement : MonoBehaviour
{
    public bool destroyOnComplete;
    public bool isResidue;
    public Requirement requirement;

    [SerializeField]
    private Text label;
    public Image icon;
    public GameObject tick;
    public GameObject PrefabFx;

    public bool isOld;


    void Awake()
    {
        // If no label is assigned, it falls back to a Text on the same object.
        if (label == null)
        {
            label = GetComponent<Text>();
        }
    }

    /// <summary>
    /// Hides the tick, shows the label and redraws it from the current requirement, so a reused
    /// widget starts from the incomplete state.
    /// </summary>
    public void Reset()
    {
        if(tick != null)
        {
            tick.SetActive(false);
        }
        if(label!=null)
        {
            label.gameObject.SetActive(true);
        }
        Refresh();
    }

    /// <summary>
    /// Start repeats OnEnable so the first bind happens after the requirement is assigned; a bind
    /// OnEnable already made is undone first, so it is made once.
    /// </summary>
    void Start()
    {
        OnDisable();
        OnEnable();
    }

    void OnEnable()
    {
        Reset();

        

        if (requirement != null)
        {
            requirement.OnChange += OnChangeStat;
            requirement.OnComplete += OnComplete;
            // A requirement already met when the widget is enabled gets its completion handling at
            // once, because its OnComplete event will not fire again.
            if(requirement.isComplete)
            {
                OnComplete(requirement);
            }
        }

        
    }

    void OnDisable()
    {
        if (requirement != null)
        {
            requirement.OnChange -= OnChangeStat;
            requirement.OnComplete -= OnComplete;
        }
    }

    void OnChangeStat(Requirement req)
    {
        // The effect needs both a prefab and an icon, a positive value, and a stat other than
        // score, so score changes never spawn flying effects.
        if(req != null && PrefabFx && req.val > 0 && icon && req.statName != "t_score")
        {
            CreateFx(req.statName);
        }

        if (label != null && req != null)
        {
            if(isOld)
            {
                if (isResidue)
                {

                    label.text = string.Format("{0}", req.leftVal);
                }
                else
                {

                    // The old layout without residue shows progress clamped to the goal: val 12
                    // with needVal 10 shows "10/10". All other layouts show leftVal.
                    label.text = string.Format("{0}/{1}", Mathf.Clamp(req.val, 0, req.needVal), req.needVal);
                }
            }
            else
            {
                label.text = string.Format("{0}", req.leftVal);
            }

            // Time goals replace the text with the time left. For example, needVal 60 and val 45.5
            // give 14.5 s, which is 14500 ms passed to msToTime; the value never goes below zero.
            if(req.statName == "t_time")
            {
                label.text = UITools.msToTime((int) (Mathf.Max(req.needVal - req.val, 0f)*1000f));
            }
        }
    }

    void OnComplete(Requirement req)
    {
        // In battle levels the bar sets destroyOnComplete, so a finished goal disappears and gets
        // no tick, sound or animation.
        if (destroyOnComplete)
        {
            Destroy(gameObject);
            return;
        }

        if (tick != null)
        {
            // Sound and victory animation only play when a tick object is assigned.
            tick.SetActive(true);
            GameSounds.OneGoal(); 
            if (AnimationController.inst != null)
                AnimationController.inst.PlayVictoryInGame();
        }
    }

    public void Refresh()
    {
        OnChangeStat(requirement);
    }

    void CreateFx(string statName)
    {       

        // The effect is parented to the main panel without keeping its world position, then placed
        // on the icon and given the icon's sprite.
        GameObject fx = Instantiate(PrefabFx);
        fx.transform.SetParent(GameUI.current.MainPanel.transform, false);
        fx.transform.position = icon.transform.position;
        fx.GetComponent<Image>().sprite = icon.sprite;
        FxManager.ReqFlyTo(fx, icon.gameObject);

        var change = fx.GetComponentInChildren<ChangeColor>();
        // Stat names not listed keep the prefab's trail color. Under and brick goals also swap the
        // sprite for their part sprites.
        switch (statName)
        {
            case "t_matchElem0":
                change.trailColor = TrailColor.Blue;
                break;
            case "t_matchElem1":
                change.trailColor = TrailColor.Green;
                break;
            case "t_matchElem2":
                change.trailColor = TrailColor.Red;
                break;
            case "t_matchElem3":
                change.trailColor = TrailColor.Violet;
                break;
            case "t_matchElem4":
                change.trailColor = TrailColor.Gold;
                break;
            case "t_matchElem5":
                change.trailColor = TrailColor.Chocolate;
                break;
            case "t_matchElem6":
                change.trailColor = TrailColor.Orange;
                break;
            case "t_matchUnder":
                change.trailColor = TrailColor.Orange;
                fx.GetComponent<Image>().sprite = GameController.inst.GetComponent<Assets>().GetSprite("under_part");
                break;
            case "t_matchBrick":
                change.trailColor = TrailColor.Gold;
                fx.GetComponent<Image>().sprite = GameController.inst.GetComponent<Assets>().GetSprite("brick_part");
                break;
            case "t_nut":
                change.trailColor = TrailColor.Gold;
                break;
        }

        
    }
}
