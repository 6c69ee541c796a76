using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIComics : MonoBehaviour
{
    public float[] sliders;
    private float nextTime;
    private float prevTime;
    private float prog;
    public float speed = 5;

    void Start ()
    {
        
    }
    public void Show()
    {
        gameObject.SetActive(true);
    }
	/// <summary>
	/// Eases Time.timeScale from 1 up to speed and back along a half sine. With phase at 0.5, the sine
	/// is 1, so the scale reaches the full speed.
	/// </summary>
	void Update ()
    {
        if (nextTime > 0)
        {
            prog += Time.deltaTime;
            if (nextTime <= prog)
            {
                Time.timeScale = 1;
                nextTime = 0;
            }
            else
            {
                float duration = nextTime - prevTime;
                float phase = nextTime - prog;
                phase = 1 - phase / duration;

                phase = Mathf.Sin(phase * Mathf.PI);

                Time.timeScale = Mathf.Lerp(1, speed, phase);
            }
        }
    }

    public void OnTap()
    {
        // Taps are ignored while the slow-motion is still running.
        if (Time.timeScale != 1) return;

        nextTime = 0;
        prevTime = prog;
        // Picks the first slider time past the comic's progress. If none is found, the comic ends
        // and the Map scene loads.
        foreach (var t in sliders)
        {
            if (t > prevTime)
            {
                nextTime = t;
                break;
            }
        }
        if (nextTime == 0)
        {
            Time.timeScale = 1;
            LoadingMenager.inst.Load("Map");
        }
    }
}
