/*
 * Sets one reward row's count text and sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewardItem : MonoBehaviour  
{
    public Text rewardCount;
    public Image rewardImage;

    public void Init(string count, Sprite sprite)
    {
        rewardCount.text = count;
        rewardImage.sprite = sprite;
    }
}
