/*
 * Keeps an online flag and a manifest version number, both filled by coroutines that the caller
 * must start. CheckInternetConnection sets isOnline from a test request. CheckManifestVersion then
 * reads that flag to pick between the cached PlayerPrefs value and a fresh server reply.
 */
using UnityEngine;
using System.Collections;

public class ConnectionManager : MonoBehaviour
{
    /// <summary>
    /// Starts true, so CheckManifestVersion goes to the server until CheckInternetConnection has
    /// run and failed.
    /// </summary>
    public bool isOnline = true;
    static ConnectionManager _inst;
    public static ConnectionManager inst
    {
        get
        {
            if (_inst == null)
            {
                // The lookup runs on first access, and again while no instance is found.
                _inst = GameObject.FindObjectOfType<ConnectionManager>();
            }
            return _inst;
        }
    }

    //LEVELS

    public int manifestVersion = 0;

    public IEnumerator CheckManifestVersion()
    {
        if (!isOnline)
        {
            // With nothing cached, PlayerPrefs.GetInt returns 0.
            manifestVersion = PlayerPrefs.GetInt("MANIFESTVERSION");
            yield break;
        }

        WWW www = new WWW("https://game-server.example/app/server/version.php");

        yield return www;

        // On a failed request manifestVersion keeps its previous value and the cache is not
        // touched.
        if (www.error == null)
        {
            Debug.LogWarning("Load version manifest" + www.text);
            manifestVersion = int.Parse(www.text);
            PlayerPrefs.SetInt("MANIFESTVERSION", manifestVersion);
        }
    }

    public IEnumerator CheckInternetConnection()
    {
        var www = new WWW("https://google.com");

        yield return www;

        // Any request error counts as offline.
        isOnline = www.error == null;
    }

}
