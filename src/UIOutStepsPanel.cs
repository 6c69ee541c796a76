/*
 * Offers to buy extra moves when the player runs out, priced at GameData's step price. If the
 * purchase fails, the crystal shop opens; closing the panel goes to the level summary.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOutStepsPanel : UIBasePanel
{
    [SerializeField]
	private Text cristalText;
    public Match3Text match3text;

	public void Start ()
	{
		if (cristalText != null) 
		{
            cristalText.text = GameData.inst.priceStepsItem.ToString();
        }
	}

    public void OnBuyStepsClick()
    {
        // The step price is passed to TryAddSteps; a false result means the purchase did not go
        // through, so the crystal panel is queued instead of hiding.
        if(Level.current.TryAddSteps(GameData.inst.priceStepsItem))
        {
            Hide();
        }
        else
        {
            UICrystalPanel.current.ShowNext();
        }
    }

    public void OnClickClose()
    {
        GameUI.current.SummaryPanel.ShowPanel();
        Hide();
    }

    protected override void OnShow()
    {
        base.OnShow();
        match3text.Close();
        Sounds.inst.Play("out_of_moves");
    }
}
