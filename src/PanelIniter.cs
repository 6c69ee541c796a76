/*
 * Acts as a toggle: loads a named prefab from Resources as a child on demand, and destroys the
 * children again while unloading unused assets.
 */
using UnityEngine;

public class PanelIniter : MonoBehaviour {

    public string panelName;

    public bool isInit;

    /// <summary>
    /// Calling it while the panel is loaded closes the panel instead.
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
        Resources.UnloadUnusedAssets();
    }

    public void InitAndOpenBuilding(string itemName)
    {
        // Loads the panel only when it is not open yet; Init alone would close an open one.
        if (!isInit)
            Init();
        // The editor is looked up after the load so a freshly created panel is found.
        RoomEditor editor = transform.GetComponentInChildren<RoomEditor>();
        if (editor)
        {
            editor.StartEdit(itemName);
        }
    }
}
