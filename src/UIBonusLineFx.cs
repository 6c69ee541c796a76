/*
 * Single-instance line effect. Show places the horizontal part and the vertical marker, resets the
 * size, plays "show" and raises the back panel. OnComplete hides both and plays the
 * horizontal-line bonus sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBonusLineFx : MonoBehaviour 
{
    RectTransform transform;
    public RectTransform verticalPos;
    

    public static UIBonusLineFx inst { private set; get; }

    void Awake()
    {
        transform = GetComponent<RectTransform>();
        inst = this;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (inst == this)
            inst = null;
    }

    public void Show(Vector3 posHor, Vector3 posVert)
    {

        UIBackPanel.current.Show();

        transform.position = posHor + new Vector3(0,0,0);
        // The line starts at 4 by 0 units before the animation plays.
        transform.sizeDelta = new Vector2(4,0);
        verticalPos.position = posVert + new Vector3(0, 0, 0);


        GetComponent<Animator>().Play("show");
        gameObject.SetActive(true);
    }

    void OnComplete()
    {
        UIBackPanel.current.Hide();
        gameObject.SetActive(false);

        // The same horizontal-line sound plays whatever positions were passed to Show.
        GameSounds.ApplyBonus( Jewel.BonusType.HLine );
    }
}
