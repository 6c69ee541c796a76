/*
 * Shows a slider at the mouse position that fills over a given number of seconds and then hides
 * its fill. The inst property finds the bar in the scene on first access and caches it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CooldownBar : MonoBehaviour
{
    private static CooldownBar _inst;
    public static CooldownBar inst
    {
        get
        {
            if(_inst==null)
               _inst =  FindObjectOfType<CooldownBar>();

            return _inst;
        }
    }

    public Camera camera;
    public Slider slider;
    private bool isAnim;
    public GameObject fill;
    // Start is called before the first frame update
    void Start()
    {
        // Hides the fill until StartAnim is called.
        Stop();
    }

    /// <summary>
    /// The slider counts seconds: maxValue is the duration and Update adds deltaTime, so a time of
    /// 2 hides the fill after about 2 seconds.
    /// </summary>
    public void StartAnim(float time) 
    {
        isAnim = true;
        fill.gameObject.SetActive(true);
        slider.value = 0f;
        slider.maxValue = time;
        Vector2 mousePos = Input.mousePosition;
        RectTransform parentRect = transform.parent as RectTransform;
        Vector3 worldPos;
        // Converts the mouse screen point onto the parent's plane through camera; if the point
        // misses that plane, the bar keeps its old position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(parentRect, mousePos, camera, out worldPos))
        {
            transform.position = worldPos;
        }

    }

    public void Stop() 
    {
        slider.value = 0;
        isAnim = false;
        fill.gameObject.SetActive(false);
    }


    // Update is called once per frame
    void Update()
    {
        if (!isAnim)
            return;

        slider.value += Time.deltaTime;
        if (slider.value >= slider.maxValue)
            Stop();
    }
}
