/*
 * Applies the configured sorting layer name and order to this object's Renderer on Awake,
 * including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SortingLayerExposer : MonoBehaviour
{
    public int SortingOrder;
    public string SortingLayerName = "Default";

    void Awake()
    {
        gameObject.GetComponent<Renderer>().sortingLayerName = SortingLayerName;
        gameObject.GetComponent<Renderer>().sortingOrder = SortingOrder;
    }
}
