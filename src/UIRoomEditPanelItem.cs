/*
 * One variant button in the room edit panel. It copies the variant's look, scales it to fit its
 * box, and reports its variant index back to the panel when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRoomEditPanelItem : MonoBehaviour
{
    public Image image;
    public int count;
    public RoomEditor.EditorItem item;

    UIRoomEditPanel panel;

    public void Init(RoomEditor.EditorItem _item, Image _image, int _count, UIRoomEditPanel _panel)
    {
        panel = _panel;
        count = _count;
        image.sprite = _image.sprite;
        image.color = _image.color;

        // The box size is read before SetNativeSize resizes the rect to the sprite.
        float width = image.rectTransform.rect.width;
        float height = image.rectTransform.rect.height;

        image.SetNativeSize();

        // The longer sprite side is fitted to the box. A 100x100 box with a 200x50 sprite gives
        // scale 0.5, which shows as 100x25.
        float scale = 1;
        if (image.sprite.rect.height < image.sprite.rect.width)
        {
            scale = width / image.sprite.rect.width;
        }
        else
        {
            scale = height / image.sprite.rect.height;
        }

        Debug.Log("SCALE" + scale);

        image.rectTransform.localScale = new Vector3(scale, scale, scale);

        item = _item;
    }

    public void Click()
    {
        panel.Select(count);
    }
}
