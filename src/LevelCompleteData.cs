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
            // Set on a new best and cleared on a slower run.
            this.IsLastTimeFastest = false;
            if ((this.FastestTime == -1) || (this.LevelTime < this.FastestTime))
            {
                this.IsLastTimeFastest = true;
                this.FastestTime = newTime;
            }
        }
    }

    public string LevelTimeAsSecondsHundredths()
    {
        return string.Format("{0}.{1}", LevelCompleteData.GetSeconds(this.LevelTime), LevelCompleteData.GetHundredths(this.LevelTime)); 
    }
    public string BestTimeAsSecondsHundredths()
    {
        return string.Format("{0}.{1}", LevelCompleteData.GetSeconds(this.FastestTime), LevelCompleteData.GetHundredths(this.FastestTime));
    }

    public static string GetSeconds(float value )
    {
        return Math.Truncate((decimal)value).ToString("n0");
    }

    /// <summary>
    /// Truncates to two-digit hundredths: 12.05 gives "05". The float is read as the decimal it
    /// shows, so 12.05 does not become 12.0499.
    /// </summary>
    public static string GetHundredths(float value)
    {
        decimal seconds = Math.Truncate((decimal)value);
        return Math.Truncate(((decimal)value - seconds) * 100).ToString("00");
    }
}
