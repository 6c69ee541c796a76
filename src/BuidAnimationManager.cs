/*
 * Repeatedly picks one building from buildList that passes CheckBounds and plays its
 * StartAnimation, waiting for that animation to finish before it picks again. When no building
 * qualifies, it retries after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class BuidAnimationManager : MonoBehaviour {
    public static BuidAnimationManager instance;
    public List<LoadAssets> buildList = new List<LoadAssets>();
    private void Awake() {
        // Only the first instance becomes instance; later ones still run their own Start loop.
        if (instance)
            return;
        instance = this;
    }

    private void Start() {
        StartCoroutine(GetRandomVisibleBuild());
    }

    private IEnumerator GetRandomVisibleBuild() {
        while (true) {
            // With an empty list this waits a second and then still builds an empty visibleBuilds list, which
            // then waits a second more.
            if (buildList.Count==0) {
                yield return new WaitForSeconds(1);
            }
            List<LoadAssets> visibleBuilds = new List<LoadAssets>();
            foreach (var item in buildList) {
                if(item.gameObject.CheckBounds())
                    visibleBuilds.Add(item);
            }

            if (visibleBuilds.Count == 0) {
                yield return new WaitForSeconds(1);
                continue;
            }
            int rand = Random.Range(0, visibleBuilds.Count);
            // Yielding on the building's own coroutine makes this loop wait until that animation
            // ends, so this manager plays one animation at a time.
            yield return visibleBuilds[rand].StartCoroutine(visibleBuilds[rand].StartAnimation());
        }
    }
}
