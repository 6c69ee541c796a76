using UnityEngine;

/// <summary>
/// Shows only the child whose index equals the parent jewel's type, hiding the others.
/// </summary>
public class TwistJewel : MonoBehaviour
{
    bool _isTurn;

    void Start()
    {
        // Skips the default choice if TurnChild already ran before Start.
        if (_isTurn) return;

        var j = GetComponentInParent<Jewel>();
        // Without a parent Jewel, -1 hides every child.
        TurnChild(j != null ? j.type : -1);
    }

    public void TurnChild(int index)
    {
        // An index outside the child range hides every child.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == index);
        }
        _isTurn = true;
    }
}
