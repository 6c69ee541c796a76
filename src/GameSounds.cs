/*
 * Maps game actions to named sound effects played through the shared Sounds instance, so gameplay
 * code asks for an action's sound and never uses clip names directly. Match results and destroyed
 * blockers choose their clip from the match size, bonus type or cell flag. Some big matches also
 * start an in-game applause animation when an AnimationController instance exists.
 */
using UnityEngine;

public class GameSounds
{	
	//Button click
	public static void TapJewel()
	{
		Sounds.inst.Play ("click_1");
	}
	
	/// <summary>
	/// back is true when a swap is undone, and then the failed-swap sound plays instead of the
	/// normal swap sound.
	/// </summary>
	public static void SwapJewel(bool back)
	{
		if (back)
			Sounds.inst.Play ("swap_wrong");
		else
			Sounds.inst.Play ("swap");
	}
	
	public static void ErrorSwap()
	{
		Sounds.inst.Play ("error");		
	}
	
	public static void BayCrystals()
	{
		Sounds.inst.Play ("buying_crystal");		
	}
	
	public static void OneGoal()
	{
		Sounds.inst.Play ("items_collected");		
	}
	
	public static void CloudClose()
	{
		Sounds.inst.Play ("bush_closes");		
	}
	
	public static void CloudOpen()
	{
		Sounds.inst.Play ("bush_opens");		
	}
	
	public static void DropJewel()
	{
		Sounds.inst.Play ("falling_1_ed");		
	}
	
	public static void DropNewJewel()
	{
		Sounds.inst.Play ("falling_3_ed");		
	}
	
	public static void SwapCell()
	{
		Sounds.inst.Play ("round_moving");		
	}
	
	public static void JewelDown()
	{
		Sounds.inst.Play ("nut");		
	}
	
	public static void Butterfly()
	{
		Sounds.inst.Play ("butterfly");
	}
	
	//Match
	public static void MatchCombo(Match3.MatchResult result)
	{
		if (result.numMatch == 3)
		{			
			Sounds.inst.Play("match");
		}
		else
		if (result.numMatch == 4)
		{			
			Sounds.inst.Play("stripped_bomb");
			// The null check lets the sound still play when no AnimationController instance
			// exists.
			if (AnimationController.inst != null)
				AnimationController.inst.PlayApplauseInGame();
		}
		else
		{			
			// For example, a 5-match that makes a Bomb2 plays "match_5", while one that makes a
			// Super plays the accumulation sound and starts applause.
			if (result.bonusType == Jewel.BonusType.Bomb)
			{							
				Sounds.inst.Play("stripped_bomb");
				if (AnimationController.inst != null)
					AnimationController.inst.PlayApplauseInGame();
			}
			else
			if (result.bonusType == Jewel.BonusType.Bomb2)
			{				
				Sounds.inst.Play("match_5");				
			}
			else
			if (result.bonusType == Jewel.BonusType.Bomb3)
			{				
				Sounds.inst.Play("match_6");				
			}
			else
			if (result.bonusType == Jewel.BonusType.Bomb4)
			{				
				Sounds.inst.Play("match_7");				
			}
			else
			if (result.bonusType == Jewel.BonusType.DoubleBomb)
			{				
				Sounds.inst.Play("bomb_accumulation");		
				if (AnimationController.inst != null)
					AnimationController.inst.PlayApplauseInGame();
			}			
			else
			if (result.bonusType == Jewel.BonusType.Super)
			{				
				Sounds.inst.Play("multibonus_accumulation");
				if (AnimationController.inst != null)
					AnimationController.inst.PlayApplauseInGame();
			}
		}
	}
	
	public static void AddEnergy ()
	{
		Sounds.inst.Play("energy");
	}

	public static void AddSuper()
	{
		Sounds.inst.Play ("multibonus_accumulation");		
	}
	
	public static void MoveReqElem ()
	{
		Sounds.inst.Play("fly_element");
	}
	
	public static void ApplySuperBonus()
	{	
		Sounds.inst.Play("multibonus");
	}
	
	/// <summary>
	/// Only freeze, brick, backing and gift cells have a sound. Any other flag plays nothing.
	/// </summary>
	public static void DestroyTile(Match3.CellFlag flag)
	{	
		switch(flag)
		{
			case Match3.CellFlag.Freeze: 
				Sounds.inst.Play ("blocker_ice"); 
				break;
				
			case Match3.CellFlag.Brick: 
				Sounds.inst.Play ("blocker_water_lilly"); 
				break;
			
			case Match3.CellFlag.Backing: 
				Sounds.inst.Play ("blocker_grass"); 
				break;
				
			case Match3.CellFlag.Gift: 
				Sounds.inst.Play ("blocker_box"); 
				break;
		}
	}
	
	/// <summary>
	/// Line, cross and every bomb kind share two sounds, "combo" and "bomb". Bonus types not listed
	/// here are silent.
	/// </summary>
	public static void ApplyBonus(Jewel.BonusType bonusType)
	{	
		switch(bonusType)
		{
			case Jewel.BonusType.HLine:
			case Jewel.BonusType.VLine:
			case Jewel.BonusType.Cross:
				Sounds.inst.Play ("combo");
				break;
			
			case Jewel.BonusType.Bomb:
			case Jewel.BonusType.PizzaBomb:
			case Jewel.BonusType.DoubleBomb:
			case Jewel.BonusType.TwistBomb:
			case Jewel.BonusType.DoubleBomb2:
				Sounds.inst.Play ("bomb");
				break;
			
			case Jewel.BonusType.Bomb2:
				Sounds.inst.Play ("bomb");
				break;
			
			case Jewel.BonusType.Bomb3:
				Sounds.inst.Play ("bomb");
				break;
			
			case Jewel.BonusType.Bomb4:
				Sounds.inst.Play ("bomb");
				break;
		}
	}
}
