/*
 * Panel whose watch button only hides it; showing it adds nothing beyond the base panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewardVideoPanel : UIBasePanel 
{
    public Text textPrice;
    public Image CloseButton;

    protected override void OnShow()
    {
        base.OnShow();
      
    }

   
    public void WatchClick()
    {
      Hide();

     
    }
}
