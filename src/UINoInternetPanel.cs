/*
 * Shows a retry panel, and only in the preloader scene. Pressing connect notifies subscribers,
 * releases the asset bundles and reloads the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using AssetBundles;

public class UINoInternetPanel : UIBasePanel
{
    public static UINoInternetPanel inst { get; private set; }

    public event Action OnConnectClickEvent;

    protected override void Awake()
    {
        base.Awake();
        // The first panel to wake becomes inst; later instances keep the earlier one.
        if (inst == null)
        {
            inst = this;
        }
    }

    public void CheckAndShow()
    {
        if (SceneManager.GetActiveScene().name == "Preloader")
        {
            this.Show();
        }
    }

    public void OnConnectClick()
    {
        if (OnConnectClickEvent != null)
        {
            OnConnectClickEvent();
        }

        // The bundles are released before the reload so that the reloaded scene loads them again.
        Hide();
        AssetBundleManager.Release();
        string activeScene = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(activeScene);
    }
}
