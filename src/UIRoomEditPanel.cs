/*
 * Edits one room item. It lists the item's variants as buttons, previews the selected variant
 * through RoomEditor, and on apply charges the price, stores the chosen variant index in
 * PlayerData under the item name, and refreshes the editor and quests. While it is open, the map's
 * indicators panel is hidden.
 */
using UnityEngine;

public class UIRoomEditPanel : UIBasePanel 
{
    public UIRoomEditPanelItem item;
    public Transform context;

    public RoomEditor editor;

    private RoomEditor.EditorItem roomitem;

    public int selectCount;
    public GameObject priceObject;
    public UnityEngine.UI.Text priceText;

    public void ShowEdit(RoomEditor.EditorItem _roomitem, RoomEditor _editor)
    {
        // Clears the buttons from the previous edit first. Destroy is deferred, so the old rows go
        // away at the end of the frame.
        OnDisable();
        Show();
        roomitem = _roomitem;
        editor = _editor;
        // Any nonzero stored value counts as owned, and the price row is shown only when the item
        // is not owned.
        bool haveThis = Exp.PlayerData.Get(roomitem.itemName) == 0 ? false : true;
        Debug.Log("Item " + roomitem.itemName + " is buying: " + haveThis );
        priceObject.SetActive(!haveThis);
        priceText.text = roomitem.price.ToString();
        int count = 0;
        // Variant 0 gets no button. With 4 variants, buttons are made for indices 1, 2 and 3, and
        // Select(1) previews the first of them.
        foreach(var im in roomitem.items)
        {
            if(count != 0)
            {
                var itempanel = Instantiate<UIRoomEditPanelItem>(item, context, false);
                itempanel.Init(roomitem, im.image, count, this);
            }

            count++;
        }

        Select(1);
    }

    private void OnDisable()
    {
        foreach (Transform child in context) 
        {
            Destroy(child.gameObject);
        }

    }

    public void Select(int count)
    {
        selectCount = count;
        editor.Select(roomitem, count);
    }

	public void Apply () 
    {
        // Only a price above the balance is refused. A price of 100 with 100 money is accepted and
        // leaves 0.
        if(roomitem.price > GameSave.inst.numMoney)
        {
            UIMap.current.noMoneyPanel.Show();
            return;
        }

        GameSave.inst.numMoney-= roomitem.price;

        // The stored value is the chosen variant index, which also makes the nonzero ownership
        // check pass next time.
        Exp.PlayerData.Set(roomitem.itemName, selectCount);

        editor.Refrash();

        if(QuestManager.inst)
        {
            QuestManager.inst.Refrash();
        }

        Hide();
	}

    public void Cancel()
    {
        // Refreshing the editor without saving shows the stored variant again in place of the
        // preview.
        editor.Refrash();
        Hide();
    }

    protected override void OnHide()
    {
        UIMap.current.indicatorsPanel.Show();
    }

    protected override void OnShow()
    {
        UIMap.current.indicatorsPanel.Hide();
    }
}
