/*
 * Hides every listed object in Awake and reactivates them together delay seconds after Start.
 */
using UnityEngine;

public class DelayObjects : MonoBehaviour
{
    public float delay = 0;
    public GameObject[] objects;
 
    void Awake()
    {
        foreach (GameObject gameObj in objects)
            gameObj.SetActive(false);
    }
 
    void Start()
    {
        // Invoke finds EnableObjects by its string name, so renaming that method breaks the
        // delayed activation.
        Invoke("EnableObjects", delay);
    }
 
    void EnableObjects()
    {
        foreach (GameObject gameObj in objects)
            gameObj.SetActive(true);
    }
}
