using UnityEngine;

public class PanelIniter : MonoBehaviour {

    public string panelName;

    public bool isInit;

    /// <summary>
    /// Works as a toggle: a second call destroys the panel instead of loading it again.
    /// </summary>
    public void Init()
    {
        if (!isInit)
        {
            Debug.Log("Init panel " + panelName);
            GameObject gm = Resources.Load(panelName) as GameObject;
            Instantiate(gm, transform, false);
            isInit = true;
        }
        else
        {
            DestroyPanel();
        }
    }

    public void DestroyPanel()
    {
        foreach (Transform item in transform)
        {
            Destroy(item.gameObject);
        }
        isInit = false;
        // Frees the destroyed panel's assets from memory.
        Resources.UnloadUnusedAssets();
    }

    public void InitAndOpenBuilding(string itemName)
    {
        // Toggles, so when the panel is already open this call closes it and no editor is found.
        Init();
        RoomEditor editor = transform.GetComponentInChildren<RoomEditor>();
        if (editor)
        {
            editor.StartEdit(itemName);
        }
    }
}
