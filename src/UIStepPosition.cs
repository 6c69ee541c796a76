/*
 * Exposes the world position of the most recently enabled instance through a static property.
 */
using UnityEngine;

public class UIStepPosition : MonoBehaviour 
{

    static UIStepPosition _inst;

    public static Vector3 position { get { return _inst.transform.position; } }

    void OnEnable()
    {
        _inst = this;
    }


}
