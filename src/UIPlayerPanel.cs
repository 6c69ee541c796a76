/*
 * Player info bar: in the Game scene the menu button is hidden, and in other scenes the animator
 * is turned off. The plus buttons add one life or one premium unit each.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIPlayerPanel : UIBasePanel 
{
    public GameObject menuBtn;

    void Start()
    {
        if(SceneManager.GetActiveScene().name == "Game")
        {
            menuBtn.SetActive(false);
        }
        else
        {
            animator.enabled = false;
        }
    }

    public void OnClickBackBtn()
    {
        
    }

    public void OnClickLifePlus()
    {
        GameSave.inst.AddLife(1);
    }

    public void OnClickPremPlus()
    {
        GameSave.inst.numPrem +=1;
    }
}
