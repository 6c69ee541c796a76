/*
 * Spawns a money prefab at the coin icon and passes it to FxManager.MoneyFlyTo with a target
 * transform. Before that, the target transform is moved from its 3D world position onto the UI
 * canvas plane.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Fx;

public class FlyMoney : MonoBehaviour
{
    private static FlyMoney _inst;

    public Image icon;
    
    public GameObject PrefabMoney;

    public Camera cam;

    public static FlyMoney inst
	{
        get
		{
            if(_inst==null)
			   _inst = FindObjectOfType<FlyMoney>();

            return _inst;
		}
	}

    public void CreateMoney(Transform pos)
	{
        var clone = Instantiate(PrefabMoney);
        clone.transform.SetParent(gameObject.transform, false);
        clone.transform.position = icon.transform.position;
        // The target is projected to screen space with the main camera, then back onto the parent
        // rect's plane with cam; this overwrites the position of the transform passed in.
        Vector2 transformedPos = RectTransformUtility.WorldToScreenPoint(Camera.main, pos.position);
        RectTransform transP = transform.parent as RectTransform;
        Vector3 worldPos;

        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(transP, transformedPos, cam, out worldPos))
        {
            pos.position = worldPos;
        }
        
        FxManager.MoneyFlyTo(clone, icon.gameObject, pos);
    }
}
