using UnityEngine;
using System;


[Serializable]
public class LevelCompleteData
{
    public bool IsLastTimeFastest = false;
    /// <summary>
    /// -1 means no time recorded; checks elsewhere rely on it.
    /// </summary>
    public float LevelTime = -1;
    public float FastestTime = -1;
    public int LevelNumber = -1;

    public void SetLevelTime (int level, float newTime)
    {
        // The first level number set claims the entry; later calls for other levels are ignored.
        if (this.LevelNumber == -1)
        {
            this.LevelNumber = level;
        }
        if (this.LevelNumber == level)
        {
            this.LevelTime = newTime;
            // Sets the flag on a new best but never clears it on a slower run.
            if ((this.FastestTime == -1) || (this.LevelTime < this.FastestTime))
            {
                this.IsLastTimeFastest = true;
                this.FastestTime = newTime;
            }
        }
    }

    public string LevelTimeAsMinutesSeconds()
    {
        return string.Format("{0}.{1}", LevelCompleteData.GetSeconds(this.LevelTime), LevelCompleteData.GetMillieseconds(this.LevelTime)); 
    }
    public string BestTimeAsMinutesSeconds()
    {
        return string.Format("{0}.{1}", LevelCompleteData.GetSeconds(this.FastestTime), LevelCompleteData.GetMillieseconds(this.FastestTime));
    }

    public static string GetSeconds(float value )
    {
        return Math.Truncate(value).ToString("n0");
    }

    /// <summary>
    /// Truncates to hundredths with no zero padding: 12.05 gives "12.5".
    /// </summary>
    public static string GetMillieseconds(float value)
    {
        double seconds = Math.Truncate(value);
        return Math.Truncate((value - seconds) * 100).ToString("n0");
    }
}
