/*
 * Loads scenes in stages. It closes the cloud overlay, waits 0.5 s and starts an async load held
 * back from activation, then activates the new scene waitTime seconds later. A transition
 * therefore lasts at least about 0.5 s plus waitTime.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class LoadingMenager : MonoBehaviour
{
    public static LoadingMenager inst { get; private set; }

    private AsyncOperation asyncOperation;
    private string loadSceneName;
    [SerializeField]
    private float waitTime = 2f;

    private void Start()
    {
        // Assigned in Start, so inst is null until this object's Start has run.
        if (inst != null) return;
        inst = this;
    }

    public void Load(string sceneName) {
        CloudsMenager clouds = (CloudsMenager)FindObjectOfType(typeof(CloudsMenager));
        if (clouds) {
            clouds.Close();
        }
        UIBasePanel.ClearQueue();

        // Invoke runs on scaled time, so with timeScale 0 StartLoad would never be reached.
        Time.timeScale = 1f;
        loadSceneName = sceneName;
        Invoke("StartLoad", 0.5f);

    }

    private void StartLoad() {
        asyncOperation = SceneManager.LoadSceneAsync(loadSceneName);
        // Held inactive so the clouds can finish closing. isDone stays false until ActiveScene
        // allows activation.
        asyncOperation.allowSceneActivation = false;
        Invoke("ActiveScene", waitTime);
        
        StartCoroutine(_Load());
    }

    private IEnumerator _Load() {
        var stopWatch = new Stopwatch();
        stopWatch.Reset();
        stopWatch.Start();
        // Polled every frame; with the default waitTime this loop lasts at least 2 s.
        while (asyncOperation.isDone == false) {
            yield return null;
        }
        stopWatch.Stop();
        Debug.Log("code took " + stopWatch.ElapsedMilliseconds + " milliseconds");
        float fxTime = 0.2f;
        Invoke("DoneLoad", fxTime);
        yield return asyncOperation;
    }

    private void DoneLoad() {
        // Drops the finished operation 0.2 s after loading ends.
        asyncOperation = null;
    }

    private void ActiveScene()
    {
        asyncOperation.allowSceneActivation = true;
    }
}
