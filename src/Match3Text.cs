/*
 * Counts released cells between board settles. When ten or more were released, it picks a line
 * from the MatchBoom dialog texts, which gets longer with larger combos, and looks up its
 * translation.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using Match3;

public class Match3Text : MonoBehaviour
{
    private int countMatch;

	// Use this for initialization
	void Start() 
	{
		GetComponent<GameField>().m3Logic.OnCompleteAllActionEvent += OnCompleteAllAction;
	}

    void OnReleaseCell(int itr)
    {
        countMatch++;
    }

    void OnCompleteAllAction()
    {
        if(countMatch >= 10)
        {
            // The count above 10 selects the line.
            Show(countMatch - 10);
        }
        // Reset after every settle, so each combo is counted on its own.
        countMatch = 0;
    }

    void Show(int i)
    {
        List<string> texts = DialogMan.inst.GetTextList(DialogEvent.MatchBoom);

        // Every 3 extra cells moves one line further, capped at the last line: 16 released gives
        // 6/3 = 2.
        i = Mathf.Clamp(i / 3, 0, texts.Count -1);

        var text = string.Empty;

        if (!LocalizationManager.TryGetTermTranslation(texts[i], out text))
        {
            // If no translation is found, the term itself is used.
            text = texts[i];
        }

    }

    public void Close()
    {

    }
}
