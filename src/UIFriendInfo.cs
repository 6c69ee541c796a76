/*
 * At start, fills name, level and photo from SocialManager's selected friend; the level text shows
 * the saved level plus one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFriendInfo : MonoBehaviour
{
    public Text textName;
    public Text textLevel;
    public Image imagePhoto;

    void Start ()
    {
        textName.text = SocialManager.inst.selectFriend.name;
        textLevel.text = "Complete "+ (SocialManager.inst.selectFriend.level + 1) + " level";
        imagePhoto.sprite = SocialManager.inst.selectFriend.photo;
    }
}
