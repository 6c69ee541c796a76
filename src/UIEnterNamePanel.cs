/*
 * Panel for entering the player name. On show it selects a field limited to 15 alphanumeric
 * characters, remembers the field's text as the placeholder and fills in any saved name. The close
 * button shows only when a saved name exists. Ending an edit restores the saved name or the
 * placeholder if the field is empty, then confirms. OK saves the name and notifies the tutorial
 * only when the text differs from the placeholder.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIEnterNamePanel : UIBasePanel
{
    public static UIEnterNamePanel inst { get; private set; }

    public InputField input;
    public GameObject btnClose;

    private string preholder;
    private UnityAction<string> endEditAction;

    protected override void Awake()
    {
        base.Awake();
        inst = this;
    }

    void OnDisable()
    {
        if (endEditAction != null)
            input.onEndEdit.RemoveListener(endEditAction);
    }

    void OnEnable()
    {
        // The listener is made once and kept, so OnDisable removes the same delegate that OnEnable
        // added.
        if (endEditAction == null)
            endEditAction = a => LockInput(input);
        input.onEndEdit.AddListener(endEditAction);
    }

    private void LockInput(InputField input)
    {
        OnEndEdit(input.text);
        OnClickOkBtn();
    }

    protected override void OnShow()
    {
        input.Select();
        input.contentType = InputField.ContentType.Alphanumeric;
        input.characterLimit = 15;
        preholder = input.text;
        base.OnShow();
        if (!string.IsNullOrEmpty(GameSave.inst.playerName))
        {
            input.text = GameSave.inst.playerName;
            btnClose.SetActive(true);
        }
        else
        {
            btnClose.SetActive(false);
        }
    }

    public void OnEndEdit(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            if (!string.IsNullOrEmpty(GameSave.inst.playerName))
            {
                input.text = GameSave.inst.playerName;
            }
            else
            {
                input.text = preholder;
            }
        }
    }

    public void OnSelect()
    {
        // Only the untouched placeholder is cleared, so a name the player typed stays.
        if (preholder == input.text)
        {
            input.text = string.Empty;
        }
    }

    public void OnClickOkBtn()
    {
        if (preholder == input.text)
            return;

        Hide();
        GameSave.inst.playerName = input.text;
        if (TutorialMan.inst)
        {
            TutorialMan.inst.Notify(TutorialEvent.EnterName);
        }
    }
}
