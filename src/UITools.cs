/*
 * Formats milliseconds as a clock string.
 */
using UnityEngine;



public class UITools
{
    /// <summary>
    /// Hours wrap at 24, and minutes are padded only when hours show, so 3725000 gives 1:02:05 and
    /// 65000 gives 1:05.
    /// </summary>
    public static string msToTime(int duration)
    {

        int seconds = (duration / 1000) % 60;
        int minutes = (duration / (1000 * 60)) % 60;
        int hours = (duration / (1000 * 60 * 60)) % 24;

        string ss = seconds < 10 ? "0" + seconds : seconds.ToString();
        string mm = hours > 0 && minutes < 10 ? "0" + minutes : minutes.ToString();

        if (hours > 0)
        {
            return hours + ":" + mm + ":" + ss;
        }
        else
        {
            return mm + ":" + ss;
        }
    }


}
