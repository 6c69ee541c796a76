/*
 * Lets the player drag a panel vertically between its starting anchored position and endPos, then
 * snaps it open or closed on release or on a toggle call. Open and Close each replace any running
 * move effect with a 0.1 second move to their target. isDrag makes the toggle ignore calls while a
 * drag is finishing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIAwardPanel : MonoBehaviour {

    [SerializeField]
    GameObject panel;

	bool isOpen;
    bool isDrag;

    Vector2 endPos;
    Vector2 startPos;

    RectTransform panelTransform;

    float canvasScale = 1f;

	// Use this for initialization
	void Start () {
        panelTransform = panel.GetComponent<RectTransform>();
        startPos = panelTransform.anchoredPosition;

        // 85 stands for HEIGHT of bottom |toggle| label + padding.
        endPos = Vector2.down * 85;


        Canvas canvas = GetComponentInParent<Canvas>();
        // The x scale of the parent canvas converts pointer deltas from screen pixels to anchored
        // units.
        canvasScale = canvas.transform.localScale.x;

	}

    public void OnDrag(BaseEventData eventData)
    {
        isDrag = true;
        

        var pointerData = eventData as PointerEventData;

        Vector2 pos = panelTransform.anchoredPosition;
        // With a canvas scale of 2, a 10 pixel drag moves the panel 5 units. The result is clamped
        // between endPos.y and startPos.y.
        pos.y += pointerData.delta.y / canvasScale;
        pos.y = Mathf.Clamp(pos.y, endPos.y, startPos.y);
        panelTransform.anchoredPosition = pos;


    }
    public void OnDrop(BaseEventData eventData)
    {
        Vector2 pos = panelTransform.anchoredPosition;
        // A closed panel opens once it is dragged more than 75 units below its start. An open
        // panel stays open only if it ends more than 400 units below its start; otherwise it
        // closes.
        if(!isOpen)
        {
            if (pos.y - startPos.y < -75)
                Open();
            else
                Close();
        } else
        {
            if (pos.y - startPos.y < -400)
                Open();
            else
                Close();
        }

        // Clearing isDrag is deferred instead of done here, so a ToggleShowPanel call arriving
        // during the same release still sees the drag and does nothing.
        Invoke("_OnDrop", 0);
    }

    void _OnDrop()
    {
        isDrag = false;
    }

    void Open()
    {
        isOpen = true;

        Fx.EffectProc proc = Fx.FxManager.GetEffectProc(panel);
        proc.ClearEffects();
        proc.AddEffect(new Fx.UIMoveToFx(panel, 0.1f) { to = endPos });
    }
    void Close()
    {
        isOpen = false;

        Fx.EffectProc proc = Fx.FxManager.GetEffectProc(panel);
        proc.ClearEffects();
        proc.AddEffect(new Fx.UIMoveToFx(panel, 0.1f) { to = startPos });
    }

    public void SafeClose()
    {
        if(isOpen)
        {
            // Clears the drag flag at once, so a later toggle is not ignored.
            _OnDrop();
            Close();
        }
    }
    public void ToggleShowPanel()
    {
        if (isDrag) return;

        if (isOpen)
            Close();
        else
            Open();
    }

}
