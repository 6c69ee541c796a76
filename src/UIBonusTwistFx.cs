/*
 * Single-instance twist effect. Show activates it at a position with the given jewel sprite,
 * raises the back panel and stores a callback. OnComplete hides the effect and the back panel and
 * runs that callback, which must therefore not be null.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIBonusTwistFx : MonoBehaviour
{
    public Image jewelImage;
    System.Action OnCompleteEvent;

    public static UIBonusTwistFx inst { private set; get; }

    void Awake()
    {
        inst = this;
        gameObject.SetActive(false);

    }

    void OnDestroy()
    {
        if (inst == this)
            inst = null;
    }

    public void Show(Vector3 pos, System.Action OnCompleteDel, Sprite sprite)
    {
        gameObject.SetActive(true);

        UIBackPanel.current.Show();
        jewelImage.sprite = sprite;

        transform.position = pos;
        OnCompleteEvent = OnCompleteDel;
    }

    void OnComplete()
    {
        gameObject.SetActive(false);

        UIBackPanel.current.Hide();
        OnCompleteEvent.Invoke();
    }
}
