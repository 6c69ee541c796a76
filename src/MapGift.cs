/*
 * A clickable gift that, once OnShowComplete runs, can be clicked to play its "hide" animation,
 * reveal and animate a hidden target, and raise the open-gift event. OnHideComplete then destroys
 * the gift's parent object.
 */
using UnityEngine;
using Fx;

public class MapGift : MonoBehaviour {

    public GameObject target;

    private Collider2D collider2D;

    void Start() {
        collider2D = GetComponent<Collider2D> ();
        // Stays unclickable until OnShowComplete enables it.
        collider2D.enabled = false;

        if (target) {
            // The target starts fully transparent and unclickable until the gift is opened.
            target.GetComponentInChildren<SpriteRenderer>().color = new Color (1f, 1f, 1f, 0f);
            target.GetComponent<Collider2D> ().enabled = false;
        }
    }

    void OnShowComplete () {
        collider2D.enabled = true;
    }

    void OnMouseUpAsButton () {
        GetComponent<Animator> ().Play ("hide");
        TurnTarget ();

        GameEvents.OnOpenMapGift.Invoke ();

        // Disabling after the click stops a second click from replaying "hide" and re-raising the
        // event.
        collider2D.enabled = false;

        if (TutorialMan.inst) {
            TutorialMan.inst.Notify ( TutorialEvent.OpenGift);
        }
    }

    void TurnTarget () {
        if (target) {
            target.GetComponentInChildren<SpriteRenderer>().color = Color.white;
            target.GetComponent<Collider2D> ().enabled = true;

            var proc = FxManager.GetEffectProc(target);
            // Scales the target from half size down to zero over 0.4.
            proc.AddEffect (new FxScale (target, 0.4f) {from = Vector3.one * 0.5f, to = Vector3.zero * 0.5f});
            // Scales it from half size up to full size over 1.0, with elastic easing.
            proc.AddEffect (new FxScale (target, 1.0f) {from = Vector3.one * 0.5f, to = Vector3.one, 
                transitionFunction = Transitions.easeOutElastic});
        }
    }

    void OnHideComplete () {
        // Removes the parent object, not just this gift.
        Destroy (transform.parent.gameObject);
    }
}
