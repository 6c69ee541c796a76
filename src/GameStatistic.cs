/*
 * Builds a single shared Statistic object and registers every stat the game reports. The stats
 * come from the inspector list, plus one per item type and one per jewel bonus type, and a few
 * named stats. Static helpers turn game events, such as matched elements, score and destroyed
 * tiles, into SendVar calls keyed by a StatID name. Every helper goes through inst, so Awake must
 * have run before any of them is called.
 */
using UnityEngine;
using System;
using Exp.Info;
using Match3;

public class GameStatistic : MonoBehaviour
{
    /// <summary>
    /// Chooses how a new value is merged into a stat; GetFun maps each value to the matching Stat
    /// function.
    /// </summary>
    public enum StatIncType
    {
        Summ,
        Min,
        Max,
        Replace
    }

    [Serializable]
    public class StatDef
    {
        public string name;
        public StatID id;
        public float defaultVal;
        public bool temporary;
        public StatIncType incType;
    }

    public StatDef[] stats;

    /// <summary>
    /// Holds the Statistic object, not this component, so statistic calls go straight through it.
    /// </summary>
    public static Statistic inst { get; private set; }

	// Use this for initialization
	void Awake ()
    {
        // A second GameStatistic leaves the registered stats alone and adds nothing.
        if (inst != null) return;

        Debug.Log("GameStatistic enter");

        inst = new Exp.Info.Statistic();
        foreach (var sd in stats)
        {
            // The stat is registered under the StatID name, and the display name and merge rule
            // come from the inspector entry.
            inst.AddStat(sd.id.ToString(),new Exp.Info.Stat(sd.name, GetFun(sd.incType), sd.temporary, sd.defaultVal));
        }

        foreach (ItemManager.ItemType itemType in Enum.GetValues(typeof(ItemManager.ItemType)))
        {
            // Keys match ItemManager.ItemTypeToStr, for example "item_Bomb1". These stats sum and
            // are marked temporary.
            if(itemType != ItemManager.ItemType.None)
                inst.AddStat(ItemManager.ItemTypeToStr(itemType), new Exp.Info.Stat("t_i" + itemType, Exp.Info.Stat.Summ, true));
        }

        foreach (Jewel.BonusType bonusType in Enum.GetValues(typeof(Jewel.BonusType)))
        {
            if (bonusType != Jewel.BonusType.None)
                inst.AddStat("bonus_" + bonusType, new Exp.Info.Stat("t_b" + bonusType, Exp.Info.Stat.Summ, true));
        }

        inst.AddStat(kLastBuyAnimal, new Exp.Info.Stat(kLastBuyAnimal, Exp.Info.Stat.Replace,false));
        inst.AddStat(kCrystal, new Exp.Info.Stat("t_Сrystal", Exp.Info.Stat.Summ, true));


        inst.AddStat("MyTask", new Exp.Info.Stat("MyTask", Exp.Info.Stat.Summ, true));


        // Load runs after every AddStat, so each registered stat exists before its stored value is
        // read.
        inst.Load();
    }

    /// <summary>
    /// The element type is shifted by one into StatID, so type 0 sends StatID value 1 and type 2
    /// sends value 3. The total MatchElems is always raised by the same count.
    /// </summary>
    public static void SendMatchElem(int type, int count = 1)
    {
        SendVar((StatID)(1 + type), count);
        SendVar(StatID.MatchElems, count);

    }

    public static void SendScore(float score)
    {
        SendVar(StatID.Score, score);
        // Champion is sent the current value of the "t_score" stat, read after the score above has
        // been sent.
        SendVar(StatID.Champion, inst.GetStatValue("t_score"));
    }

    public static void SendVar(StatID id, float val = 1)
    {
        inst.SendVar(id.ToString(), val);
    }

    public static void DestroyTile(CellFlag flag)
    {
        // Only the flags with a SendVar below add a count; blank, empty, hidden, movement flags
        // and every other flag return without sending anything.
        switch(flag)
        {
            case CellFlag.None:
            case CellFlag.Blank:
            case CellFlag.Empty:
            case CellFlag.Hidden:
            case CellFlag.NotDown:
            case CellFlag.NotFill:
                return;
            case CellFlag.Lock: SendVar(StatID.MatchLock); break;
            case CellFlag.Pizza: SendVar(StatID.MatchPizza); break;
            case CellFlag.MoreStep: SendVar(StatID.MatchMoreStep); break;
            case CellFlag.Freeze: SendVar(StatID.MatchFreeze); break;
            case CellFlag.Backing: SendVar(StatID.MatchUnder); break;
            case CellFlag.Brick: SendVar(StatID.MatchBrick); break;
            case CellFlag.Brick2: SendVar(StatID.MatchBrick2); break;
            case CellFlag.Lock2: SendVar(StatID.MatchLock2); break;
            case CellFlag.Backing2: SendVar(StatID.MatchUnder2); break;
            case CellFlag.Backing3: SendVar(StatID.MatchUnder3); break;
            case CellFlag.Nut: SendVar(StatID.MatchNut); break;
            case CellFlag.Bee:
            case CellFlag.Gift:
            case CellFlag.Gift2:
            case CellFlag.Stone:
            case CellFlag.Syrup:
            default:
                return;
        }
    }

    public static Stat GetStat(string name)
    {
        return inst.GetStatByName(name);
    }

    /// <summary>
    /// Any value not handled below yields null.
    /// </summary>
    public static Stat.StatDelegate GetFun(StatIncType type)
    {
        switch(type)
        {
            case StatIncType.Summ:
                return Stat.Summ;
            case StatIncType.Min:
                return Stat.Min;
            case StatIncType.Max:
                return Stat.Max;
            case StatIncType.Replace:
                return Stat.Replace;
        }
        return null;
    }

    public const string kLastBuyAnimal = "LastBuyAnimal";
    public const string kCrystal = "Сrystal";
}
