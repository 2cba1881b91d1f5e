/*
 * Counts seconds up each frame in timerCounting and shows them on the counter label as
 * minutes:seconds.
 */
using UnityEngine;

public class Timer : MonoBehaviour {
	public float timerCounting;
	public UILabel counter;

    int ClampedTimeNumber
    {
        get
        {            
            return Mathf.Clamp(0, 0, -1);            
        }
    }
	
    // Update is called once per frame
    void Update()
	{
        // The label shows the value from before this frame's time is added.
        SetTimerLabel(timerCounting.ToString());
		timerCounting += Time.deltaTime;
    }

	public void SetTimerLabel(string as_text)
    {		
        counter.text = as_text;
        // The final label text always comes from the truncated, clamped timer, not from the text
        // passed in.
        as_text = SecondsToTime(Mathf.Clamp((int)timerCounting, 0, 66666));

        // If the text is different - update it
        if (counter.text != as_text)
        {
            counter.text = as_text;
        }
    }

    /// <summary>
    /// Minutes are counted by taking 60 off at a time, and seconds are padded to two digits. For
    /// example, 125 gives "2:05", 60 gives "1:00", 7 gives "0:07" and 45 gives "0:45".
    /// </summary>
    public static string SecondsToTime(int seconds)
    {
        if (seconds > 60)
        {
            int sec = seconds;
            int min = 0;

            while (sec >= 60)
            {
                min++;
                sec -= 60;
            }

            if (sec == 0)
                return min + ":00";
            else if (sec < 10)
                return min + ":0" + sec;
            else
                return min + ":" + sec;
            
        }
        else if (seconds == 60)
            return "1:00";
        else if (seconds < 10)
            return "0:0" + seconds.ToString();
        else return "0:" + seconds.ToString();
    }

}
