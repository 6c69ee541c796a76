/*
 * Updates the social button every frame. When Lives exists or VK lives are present, the lives
 * badge and its count follow the VK lives if there are any, and the Lives list otherwise. In every
 * other case the badge is hidden. SocialLogin starts the social login.
 */
using UnityEngine;
using Fx;
using UnityEngine.UI;

public class UIFacebookButtonController : MonoBehaviour
{
    public GameObject fb;
    public GameObject friends;
    public GameObject lives;
    public Text count;


    void Update()
    {
        // Lives may be null here, so each branch checks VkLives before it reads Lives.Count.
        if (SocialManager.inst.Lives != null || SocialManager.inst.VkLives.Count > 0)
        {
            if (lives)
            {
                if (SocialManager.inst.VkLives.Count > 0)
                {
                    lives.SetActive(SocialManager.inst.VkLives.Count > 0);
                }
                else
                {
                    lives.SetActive(SocialManager.inst.Lives.Count > 0);
                }
            }
            if (count)
            {
                if (SocialManager.inst.VkLives.Count > 0)
                {
                    count.text = SocialManager.inst.VkLives.Count.ToString();
                }
                else
                {
                    count.text = SocialManager.inst.Lives.Count.ToString();
                }
            }
        }
        else if (lives)
        {
            lives.SetActive(false);
        }
    }

    public void SocialLogin()
    {
        Debug.Log("SocialLogin");
        SocialManager.inst.Login();
    }
}
