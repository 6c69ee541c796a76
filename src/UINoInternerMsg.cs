/*
 * Runs an internet check as a coroutine on a lazily found single instance. When the check reports
 * offline it queues the no-internet panel; when it reports online it shows the panel the caller
 * passed in, if there is one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UINoInternerMsg : MonoBehaviour {

    private static UINoInternerMsg _inst;
    public static UINoInternerMsg inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = FindObjectOfType<UINoInternerMsg>();
            }

            return _inst;
        }
    }

    public UIBasePanel panel;
    IEnumerator check;

    /// <summary>
    /// The parameterless overload gives callers a no-argument entry point, which checks without
    /// showing a panel afterwards.
    /// </summary>
    public void CheckInternet()
    {
        CheckInternet(null);
    }

    public void CheckInternet(UIBasePanel checkPanel = null)
    {
        // Stopping the earlier coroutine first means only the latest request acts on the result,
        // so two quick calls never show panels twice.
        if (check != null)
            StopCoroutine(check);
        check = _CheckInternet(checkPanel);
        StartCoroutine(check);
    }

    IEnumerator _CheckInternet(UIBasePanel checkPanel = null)
    {
        // Waits until ConnectionManager has finished its check, so isOnline is read only after it
        // has been updated.
        yield return StartCoroutine(ConnectionManager.inst.CheckInternetConnection());
        if(!ConnectionManager.inst.isOnline)
        {
            panel.ShowNext();
        }
        else if(checkPanel != null)
        {
            checkPanel.Show();
        }
    }
}
