/*
 * Single-instance swap effect. Show activates it at the first position, sets both icons, raises
 * the back panel, picks one of eight directional animations from the two positions and stores the
 * callback. OnComplete hides the effect and the back panel, then runs that callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBonusSwapFx : MonoBehaviour 
{
    public Image icon1;
    public Image icon2;

	System.Action OnCompleteEvent;

    public static UIBonusSwapFx inst { private set; get; }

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

    public void Show(Vector3 pos1, Vector3 pos2, Sprite sprite1, Sprite sprite2, System.Action OnCompleteDel)
    {
        gameObject.SetActive(true);

        UIBackPanel.current.Show();
        Debug.Log(pos1 + "  " + pos2);

        transform.position = pos1;

        icon1.sprite = sprite1;
        icon2.sprite = sprite2;

        // Alignment is tested with exact float equality. For example, pos1 (2, 5) and pos2 (1, 5)
        // share y with pos1 to the right, which gives "mittenLeft". pos1 (0, 0) and pos2 (1, 1)
        // differ on both axes, which gives "mittenRightUp".
        if (pos1.y == pos2.y)
        {
            // left
            if (pos1.x > pos2.x)
            {
                GetComponent<Animator>().Play("mittenLeft");
            }
            // right
            else
            {
                GetComponent<Animator>().Play("mittenRight");
            }
        }
        else if (pos1.x == pos2.x)
        {
            // up
            if (pos1.y < pos2.y)
                GetComponent<Animator>().Play("mittenUp");
            // down
            else
                GetComponent<Animator>().Play("mittenDown");

        }
        else if (pos1.y < pos2.y)
        {
            // up left
            if (pos1.x > pos2.x)
                GetComponent<Animator>().Play("mittenLeftUp");
            // up right
            else
                GetComponent<Animator>().Play("mittenRightUp");
        }
        else
        {
            // down left
            if (pos1.x > pos2.x)
                GetComponent<Animator>().Play("mittenLeftDown");
            // down right
            else
                GetComponent<Animator>().Play("mittenRightDown");
        }

        OnCompleteEvent = OnCompleteDel;
    }

    void OnComplete()
    {
        gameObject.SetActive(false);

        UIBackPanel.current.Hide();
        // The callback given to Show is invoked directly, so it must not be null.
        OnCompleteEvent.Invoke();
    }
}
