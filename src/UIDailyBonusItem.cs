/*
 * One day cell of the daily bonus track. Setup compares the cell's day number with today and shows
 * it as claimed, as claimable with a button, or hidden behind a question mark. Claim pays out and
 * switches the cell to its claimed look with an effect and a sound.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIDailyBonusItem : MonoBehaviour
{
    public int id;

    public GameObject btn;
    public Text txt_day;
    public Text txt_value;

    public GameObject icon_coin;
    public GameObject icon_gem;

    public GameObject icon_done;
    public GameObject icon_question;

    public GameObject eff;

    public void Setup(int id, int today, int value)
    {
        this.id = id;
        // Ids start at 0 and days at 1: with id 2 and today 3, day 3 equals today, so only the
        // claim button is shown.
        var day = id + 1;
        txt_day.text = day + " day";
        txt_value.text = value.ToString();
        eff.SetActive(false);
        txt_value.gameObject.SetActive(true);
        btn.SetActive(false);
        icon_done.SetActive(false);
        icon_question.SetActive(false);
        icon_coin.SetActive(true);

        if (day < today)
        {
            icon_done.SetActive(true);
        }
        else if (day == today)
        {
            btn.SetActive(true);
        }
        else
        {
            // будущее
            txt_value.gameObject.SetActive(false);
            icon_question.SetActive(true);
            icon_coin.SetActive(false);
        }

        btn.GetComponent<Button>().onClick.AddListener(() => { Claim(); });
    }

    /// <summary>
    /// Pays the shown value in coins and records today as the day of the last claim, and its day
    /// as the days claimed.
    /// </summary>
    public void Claim()
    {
        // The payout is read back from the shown text, which Setup filled with value.
        GameSave.inst.numMoney += int.Parse(txt_value.text);
        GameSave.inst.lastBonus = System.DateTime.Now.ToShortDateString();
        GameSave.inst.dailyBonus = id + 1;
        btn.SetActive(false);
        txt_value.gameObject.SetActive(true);
        icon_question.SetActive(false);
        icon_coin.SetActive(true);
        icon_done.SetActive(true);
        eff.SetActive(true);
        Sounds.inst.Play("coins_goin");
    }
}
