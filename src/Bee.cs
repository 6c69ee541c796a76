/*
 * Holds the field cell index a bee occupies, or -1 when it has none.
 */
using UnityEngine;

public class Bee : MonoBehaviour
{
    public int itr = -1;
}
