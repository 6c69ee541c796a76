/*
 * Spawner for the sleep minigame. StartSleep arms a timer, and Update then creates a child lamb or
 * wolf every 0.5 to 1 s. StopSleep and Start end the run and remove spawned children.
 */
using UnityEngine;

public class LambStart : MonoBehaviour
{
    public static LambStart inst;

    private float timer;
    private bool isSleep = true;
    public GameObject lamb;
    public GameObject wolf;

    void Awake()
    {
        if (inst == null)
        {
            inst = this;
        }
    }

    public void StartSleep()
    {
        // The first spawn comes one second after sleeping starts.
        timer = Time.time + 1;
        isSleep = true;
    }

    [ContextMenu("StopSleep")]
    public void StopSleep()
    {
        isSleep = false;
        LambController[] lambs = gameObject.GetComponentsInChildren<LambController>();
        foreach (var lamb in lambs)
        {
            Destroy(lamb.gameObject);
        }
    }

    void Start()
    {
        // Overrides the field default, so nothing spawns until StartSleep is called.
        isSleep = false;
        LambController[] lambs = gameObject.GetComponentsInChildren<LambController>();
        foreach (var lamb in lambs)
        {
            Destroy(lamb.gameObject);
        }
    }

    void Update()
    {
        if (timer < Time.time && isSleep)
        {
            CreateLamb();
            // The float Range is inclusive at both ends, so each gap is 0.5 to 1 s.
            timer = Time.time + Random.Range(0.5f, 1);
        }
    }

    public void CreateLamb()
    {
        float rnd = Random.Range(0f, 1f);
        // About 80% are lambs and 20% wolves. Each is parented to this transform, with the
        // prefab's position taken as local.
        if (rnd < 0.8f)
            Instantiate(lamb, this.transform, false);
        else
            Instantiate(wolf, this.transform, false);
    }
}
