/*
 * Speech bubble that tracks a scene object. Show sets the text, anchors on the target's last child
 * and restarts the hide timer. Each LateUpdate projects a point 1.5 units above that child through
 * the main camera onto the parent rectangle, until hiding clears the target.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogPanel : UIBasePanel
{
    private Text _text;

    public Transform target { get; private set; }
    public Camera camera;

    protected override void Awake()
    {
        base.Awake();
        _text = GetComponentInChildren<Text>();
    }

    public void Show(string text, Transform target, float timeShow)
    {
        Show();
        if (_text)
        {
            _text.text = text;
        }
        this.target = target.transform.GetChild(target.transform.childCount - 1);

        // Cancelling first gives a new message its full time, rather than ending on the old timer.
        CancelInvoke("Hide");
        Invoke("Hide", timeShow);
    }

    protected override void OnHideComplete()
    {
        base.OnHideComplete();
        target = null;
    }

    void LateUpdate()
    {
		if(target != null)
		{
			RefreshPosition();
		}
    }

    void RefreshPosition()
    {
        var screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, target.position + Vector3.up * 1.5f);
        var parentRect = transform.parent as RectTransform;
        Vector3 worldPoint;

        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(parentRect, screenPoint, camera, out worldPoint))
        {
            transform.position = worldPoint;
        }
    }
}
