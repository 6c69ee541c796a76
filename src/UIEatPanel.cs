/*
 * Manages three food plates and the shop showcase that fills them. Each plate's food name lives in
 * a property whose setter also writes it to the save under eatName1 to eatName3, with "empty"
 * marking a free plate. Start toggles the editor button, loads the names with default foods, shows
 * each plate full or empty and builds one shop item per food. Buying fills a free plate, and
 * eating frees a plate only while curPointEat is under 80.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIEatPanel : UIBasePanel
{
    public static UIEatPanel inst;
    public GameObject editorBtn;
    public UIEatPlate plate1;
    public UIEatPlate plate2;
    public UIEatPlate plate3;
    public GameObject showcase;
    public UIEatItem prefabItem;
    public Transform content;

    private string _eatName1 = string.Empty;
    public string eatName1
    {
        get
        {
            return _eatName1;
        }
        private set
        {
            _eatName1 = value;
            GameSave.inst.SetDataStr("eatName1", value);
        }
    }

    private string _eatName2 = string.Empty;
    public string eatName2
    {
        get
        {
            return _eatName2;
        }
        private set
        {
            _eatName2 = value;
            GameSave.inst.SetDataStr("eatName2", value);
        }
    }

    private string _eatName3 = string.Empty;
    public string eatName3
    {
        get { return _eatName3; }
        private set
        {
            _eatName3 = value;
            GameSave.inst.SetDataStr("eatName3", value);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        if(inst == null)
        {
            inst = this;
        }
    }

    private void Start()
    {
        // EditorClick flips the editor button, so after Start the button is in the opposite state
        // to the one it had in the scene.
        EditorClick();

        // Defaults apply only when nothing is saved; each assignment also writes the value back
        // through the setter.
        eatName1 = GameSave.inst.GetDataStr("eatName1", "Blueberries");
        eatName2 = GameSave.inst.GetDataStr("eatName2", "Watermelon");
        eatName3 = GameSave.inst.GetDataStr("eatName3", "Orange");

        // The showcase starts closed whatever its state in the scene.
        HideShowcase();

        if (eatName1 != "empty")
        {
            plate1.AddEat(eatName1);
        }
        else
        {
            plate1.DeleteEat();
        }
        if (eatName2 != "empty")
        {
            plate2.AddEat(eatName2);
        }
        else
        {
            plate2.DeleteEat();
        }
        if (eatName3 != "empty")
        {
            plate3.AddEat(eatName3);
        }
        else
        {
            plate3.DeleteEat();
        }

        var items = EatManager.inst.GetItems();
        foreach (var item in items)
        {
            UIEatItem myItem = Instantiate<UIEatItem>(prefabItem, content, false);
            myItem.Init(item);
        }
    }

    /// <summary>
    /// Fills the first free plate in order 1, 2, 3. The showcase closes once all plates are full.
    /// If none is free, the money spent in UIEatItem is given back.
    /// </summary>
    public void BuyEat(EatManager.EatData eatDataItem, Transform fromFly)
    {
        if (eatName1 == "empty")
        {
            eatName1 = eatDataItem.name;
            plate1.AddEat(eatName1, fromFly);
        }
        else if (eatName2 == "empty")
        {
            eatName2 = eatDataItem.name;
            plate2.AddEat(eatName2, fromFly);
        }
        else if (eatName3 == "empty")
        {
            eatName3 = eatDataItem.name;
            plate3.AddEat(eatName3, fromFly);
        }
        else
        {
            GameSave.inst.numMoney += eatDataItem.price;
            HideShowcase();
        }

        // Checked after the fill, so the purchase that takes the last free plate also closes the
        // showcase.
        if (eatName1 != "empty" && eatName2 != "empty" && eatName3 != "empty")
        {
            HideShowcase();
        }
    }

    public void ShowShowcase()
    {
        // Toggles only on a real change, and does nothing when no showcase is set.
        if (showcase != null && !showcase.activeSelf)
        {
            showcase.SetActive(true);
        }
    }

    public void HideShowcase()
    {
        if (showcase != null && showcase.activeSelf)
        {
            showcase.SetActive(false);
        }
    }

    public void Plate1Eat()
    {
        // At 80 or more, the food stays on the plate and the refusal animation plays. Below 80,
        // the name is set to empty first, so a purchase can fill the plate again while its eat
        // animation is still running.
        if (TimeManager.inst.curPointEat < 80f)
        {
            HideShowcase();
            eatName1 = "empty";
            plate1.Eat();
        }
        else
        {
            plate1.Refuse();
        }
    }

    public void Plate2Eat()
    {
        // Same rule as Plate1Eat, for the second plate.
        if (TimeManager.inst.curPointEat < 80f)
        {
            HideShowcase();
            eatName2 = "empty";
            plate2.Eat();
        }
        else
        {
            plate2.Refuse();
        }
    }

    public void Plate3Eat()
    {
        if (TimeManager.inst.curPointEat < 80f)
        {
            HideShowcase();
            eatName3 = "empty";
            plate3.Eat();
        }
        else
        {
            plate3.Refuse();
        }
    }

    public void EditorClick()
    {
        if (editorBtn.activeSelf)
        {
            editorBtn.SetActive(false);
        }
        else
        {
            editorBtn.SetActive(true);
        }
    }
}
