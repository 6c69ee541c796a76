/*
 * Runs the login sequence for a button: it waits each frame for SocialManager to initialise, logs
 * in either after one second or through loginAction, waits for the login to finish, runs
 * ParseMenager's PreloaderInit to completion and then fires onLoginAction. If a login already
 * exists it skips straight to onLoginAction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FacebookOpenController : MonoBehaviour
{
    bool simpleLogin;
    IEnumerator waitInit;

    public UnityEvent loginAction;
    public UnityEvent onLoginAction;

    /// <summary>
    /// Stopping the previous coroutine first leaves only the latest click's sequence waiting, so
    /// overlapping clicks do not run the steps twice.
    /// </summary>
    public void Click()
    {
        if (waitInit != null)
            this.StopCoroutine(waitInit);
        waitInit = WaitInit();
        this.StartCoroutine(waitInit);
    }

    public void SimpleLoginClick()
    {
        simpleLogin = true;
        Click();
    }

    IEnumerator WaitInit()
    {
        if(SocialManager.inst.isLoggin == false)
        {
            SocialManager.inst.Init();
            while (SocialManager.inst.isInit == false)
            {
                yield return 0;
            }
            Debug.Log("WaitInit - End init SocialManager");
            // simpleLogin is used up here, so a later Click takes the loginAction path.
            if (simpleLogin == true)
            {
                simpleLogin = false;
                yield return new WaitForSeconds(1f);
                SocialManager.inst.Login();
            }
            else
            {
                loginAction.Invoke();
            }
            while(SocialManager.inst.isLoggin == false)
            {
                yield return 0;
            }
            yield return new WaitForSeconds(0.1f);
            // Yielding on StartCoroutine holds onLoginAction back until PreloaderInit has
            // finished.
            yield return StartCoroutine(ParseMenager.inst.PreloaderInit());
            onLoginAction.Invoke();
        }
        else
        {
            onLoginAction.Invoke();
        }
    }
}
