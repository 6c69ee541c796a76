/*
 * Single-instance effect that shows a jewel sprite at a given position while the back panel is up;
 * OnComplete hides both again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBonusDelFx : MonoBehaviour 
{
    public Image jewelImage;

    /// <summary>
    /// Hides the inherited transform property with the cached RectTransform.
    /// </summary>
    RectTransform transform;

    public static UIBonusDelFx inst { private set; get; }

    void Awake()
    {
        transform = GetComponent<RectTransform>();
        inst = this;
        // Registers the instance first, then hides it until Show is called.
        gameObject.SetActive(false);

    }

    void OnDestroy()
    {
        if (inst == this)
            inst = null;
    }

    public void Show(Vector3 pos, Sprite sprite)
    {
        UIBackPanel.current.Show();
        jewelImage.sprite = sprite;
        transform.position = pos;
        gameObject.SetActive(true);
    }

    void OnComplete()
    {
        UIBackPanel.current.Hide();
        gameObject.SetActive(false);
    }
}
