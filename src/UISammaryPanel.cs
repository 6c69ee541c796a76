/*
 * Ends a level on screen. ShowPanel closes the gameplay UI and effects, restores normal time, and
 * half a second later _ShowPanel picks the win or lose panel from the level's completion flag. A
 * win saves the score, grants one life and the level's item rewards, and records the win; a loss
 * records the loss. The button handlers then reload the game scene, go to the next level or return
 * to the map. PostToFeed and SendStatistic handle social posting and analytics on their own.
 */
using UnityEngine;
using System.Collections;
using Exp.Info;


public class UISammaryPanel : MonoBehaviour 
{





	public UIBasePanel winPanel;
	public UIBasePanel losePanel;
    public Match3Text match3text;
    public UIBasePanel noMoreLevels;



    public void ShowPanel()
    {
        match3text.Close();
        UIBackPanel.current.Hide();

        GameUI.current.MainPanel.Hide();

        Level.current.gameField.HideFx();

        // Invoke runs on scaled time, so the delayed call below would never fire while the game is
        // paused at time scale zero.
        Time.timeScale = 1;

        Invoke("_ShowPanel", 0.5f);
    }


    void _ShowPanel()
    {
        if (Level.current.isCompleteAllReq)
        {
            int levelID = LevelManager.inst.selectLevel;
            int score = (int)GameStatistic.inst.GetStatValue("t_score");

            GameSave.inst.SetResultLevel(levelID, score);
            GameSave.inst.AddLife(1);


            winPanel.ShowQueue();

			// add rewards
			foreach (var reward in LevelManager.inst.selectLevelData.rewards)
			{
				var itemType = ItemManager.StrToItemType(reward.stat);
                ItemManager.inst.AddItem(itemType, reward.count);
			}



			GameSave.inst.root.levelStat.Win();
            
        }
        else
        {
            losePanel.ShowQueue();
			GameSave.inst.root.levelStat.Lost();
        }
    }



    public void OnReplayClick()
    {
		// The replay flag is set before either branch, so it is stored even when the player is
		// sent back to the map.
		GameSave.inst.root.levelStat.replay = true;
		if (GameSave.inst.canPlay)
		{
			LoadingMenager.inst.Load("Game");
		}
		else
		{
            // With no playable life the game scene is skipped, and the map's no-lives flag is
            // raised before loading the map.
            UIMap.canShowNoLives = true;
			LoadMap();
		}
    }

	void LoadMap()
	{
		losePanel.Hide();
		LoadingMenager.inst.Load("Map");
	}

    public void OnNextClick()
    {
        winPanel.Hide();
        OnCloseClick();
    }

    public void OnNextLevelClick()
    {
        winPanel.Hide();
        // A won last level leaves currentLevel at the level count: with 20 levels in group 0,
        // currentLevel 20 gives 20 >= 20 and the no-more-levels panel shows.
        if (GameSave.inst.currentLevel >= LevelManager.inst.GetLevelsCount(0))
        {
            noMoreLevels.Show();
            return;
        }

        // Playing onward is not a replay, and the next level is taken from the saved progress
        // rather than from the current selection.
        GameSave.inst.root.levelStat.replay = false;
        LevelManager.inst.selectLevel = GameSave.inst.currentLevel;
        LoadingMenager.inst.Load("Game");

    }

    public void OnCloseClick()
    {
		LoadMap();
    }




    public void PostToFeed()
    {
        StartCoroutine(WaitPostToFeed());
    }


    /// <summary>
    /// When not logged in, it initialises the social layer, waits frame by frame until it is ready,
    /// pauses a second, logs in and waits for the login. It then runs the preloader coroutine to
    /// its end before posting.
    /// </summary>
    IEnumerator WaitPostToFeed()
    {
        if (!SocialManager.inst.isLoggin)
        {


            SocialManager.inst.Init();
            while (!SocialManager.inst.isInit)
            {
                yield return 0;
            }
            Debug.Log("WaitInit - End init SocialManager");


            yield return new WaitForSeconds(1);
            SocialManager.inst.Login();
            while (!SocialManager.inst.isLoggin)
            {

                yield return 0;
            }
            yield return new WaitForSeconds(0.1f);
            yield return StartCoroutine(ParseMenager.inst.PreloaderInit());



        }

        string msg = "PostToFeedLevel";

if (I2.Loc.LocalizationManager.TryGetTermTranslation(msg, out msg))
{
    // Levels are zero-based, so the term is formatted with selectLevel + 1: selection 4 posts
    // level 5.
    msg = string.Format(msg, LevelManager.inst.selectLevel + 1);
    SocialManager.inst.PostToFeed(msg);
}
else
{
    // If the term has no translation, a fixed message with the same level number is posted
    // instead.
    SocialManager.inst.PostToFeed("Я закончил " + (LevelManager.inst.selectLevel + 1) + " уровень");

}


        yield return new WaitForSeconds(0.1f);

    }



	/// <summary>
	/// Builds one parameter set per enum, skipping each None entry. Inventory item stats are read
	/// under the t_i prefix and sent as UseInvPowerup with the level, try count and crystal total.
	/// Jewel bonus stats are read under the t_b prefix and sent as UsePowerup with the level and
	/// try count. The dictionary is cleared and reused between the two events.
	/// </summary>
	public static void SendStatistic()
	{
        System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();

        foreach (ItemManager.ItemType item in System.Enum.GetValues(typeof(ItemManager.ItemType)))
        {
            if (item == ItemManager.ItemType.None)
                continue;


            Stat st = GameStatistic.GetStat("t_i" + item.ToString());

            param.Add(item.ToString(), st.curVal);


        }



        if (param.Count > 0)
        {
            param.Add("level", LevelManager.inst.selectLevel);
            param.Add("try_count", GameSave.inst.root.levelStat.tryCount);
            param.Add("crystal", GameStatistic.inst.GetStatValue("t_Сrystal"));

            Analitics.SendEvent("UseInvPowerup", param);
        }


        param.Clear();
        foreach (Jewel.BonusType item in System.Enum.GetValues(typeof(Jewel.BonusType)))
        {
            if (item == Jewel.BonusType.None)
                continue;

            Stat st = GameStatistic.GetStat("t_b" + item.ToString());
            param.Add(item.ToString(), st.curVal);
        }


        if (param.Count > 0)
        {
            param.Add("level", LevelManager.inst.selectLevel);
            param.Add("try_count", GameSave.inst.root.levelStat.tryCount);
            Analitics.SendEvent("UsePowerup", param);
        }


	}


}
