using UnityEngine;

public class UIPausePanel : UIBasePanel 
{
    public Match3Text match3text;
    /// <summary>
    /// Pauses the level while open; only OnResumeClick unpauses it.
    /// </summary>
    protected override void OnShow()
    {
        Level.current.Pause(true);
        match3text.Close();
    }

    public void OnResumeClick()
    {
        Level.current.Pause(false);
        Hide();
    }

    public void OnClickExitBtn()
    {
        // After at least one step, leaving costs a life, so confirmation is asked first; before
        // it, the life taken at the start is given back.
        if(GameStatistic.inst.GetStatValue("t_steps")>0)
        {
            GameUI.current.LosLifePanel.ShowConfirm(ExitMap);
        }
        else
        {
            GameSave.inst.AddLife(1);
            LoadingMenager.inst.Load("Map");
        }
        
    }

    /// <summary>
    /// Records the quit, clears queued panels, then shows the summary.
    /// </summary>
    void ExitMap()
    {
        GameSave.inst.root.levelStat.Quit();
        UIBasePanel.ClearQueue();
        Hide();
        GameUI.current.SummaryPanel.ShowPanel();
    }
}
