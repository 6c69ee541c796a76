/*
 * Keeps the most recently awakened back panel in current, and clears it on destroy only if no
 * newer panel has replaced it.
 */
using UnityEngine;

public class UIBackPanel : UIBasePanel {
    public static UIBackPanel current { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        current = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (current == this)
            current = null;
    }
}
