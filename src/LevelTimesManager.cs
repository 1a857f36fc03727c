/*
 * Keeps per-level completion times in a list indexed by level number minus one and persists the
 * whole list as one binary file through RFDataStore. Adding a time grows the list with blank
 * entries as needed. The selection screen treats a level as unlocked once it has an entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using LantaNor;

public class LevelTimesManager
{
    public List<LevelCompleteData> levelCompleteData;
    private static string FILE_NAME = "game_data.dat";

    public LevelTimesManager()
    {
        this.levelCompleteData = new List<LevelCompleteData>();
    }

    public LevelCompleteData GetCompleteDataItem(int ndx)
    {
        // Any index past the end returns null, which callers read as a locked level.
        if (ndx < this.levelCompleteData.Count)
        {
            return this.levelCompleteData[ndx];
        }

        return null;
    }


    public bool LoadTimes()
    {
        bool retVal = false;

        string filePath = LantaNor.RFDataStore.GetFullPath(LevelTimesManager.FILE_NAME);
        if (File.Exists(filePath))
        {
            var data = LantaNor.RFDataStore.LoadBinaryDataFile(LevelTimesManager.FILE_NAME);
            if (data != null)
            {
                this.levelCompleteData = data as List<LevelCompleteData>;
                retVal = true;
            }
        }

        return retVal;
    }

    public bool SaveTimes()
    {
        return LantaNor.RFDataStore.SaveBinaryDataFile(LevelTimesManager.FILE_NAME, this.levelCompleteData);
    }

    public void ResetTimes()
    {
        this.levelCompleteData.Clear();
        this.SaveTimes();
    }

    public LevelCompleteData AddTime(float timeVal, int levelNumber, bool doSave = true)
    {
        int ndx = levelNumber - 1;
        // Recording level 3 into an empty list adds three blank entries and uses index 2, so
        // levels 1 and 2 also gain entries, with LevelTime -1.
        while ((this.levelCompleteData.Count - 1) < ndx)
        {
            this.levelCompleteData.Add(new LevelCompleteData());
        }
        LevelCompleteData lData = this.levelCompleteData[ndx];

        lData.SetLevelTime(levelNumber, timeVal);

        // An entry already tied to a different level ignores the new time, so the method returns
        // null and saves nothing.
        if (lData.LevelNumber != levelNumber)
        {
            lData = null;
        }

        if (doSave && (lData != null))
        {
            this.SaveTimes();
        }

        return lData;
    }

    public void UnlockAllUpTo(int maxLevel)
    {
        this.LoadTimes();
        for (int i = 0; i < maxLevel; i++)
        {
            if (i >= this.levelCompleteData.Count)
            {
                // Only levels without an entry get a placeholder 120-second time, so existing
                // times are kept; a single save follows the loop.
                this.AddTime(120.0f, i + 1, false);
            }
        }
        this.SaveTimes();
    }

    public int GetFirstLevelWithNoTime()
    {
        int retVal = 0;

        for (; retVal < this.levelCompleteData.Count; retVal++)
        {
            LevelCompleteData curData = this.levelCompleteData[retVal];
            if (curData.LevelTime == -1)
            {
                break;
            }
        }

        // Gives the 1-based level of the first entry with no time, or the level after the last
        // entry. A result at or past MAX_LEVELS wraps to level 1.
        if (retVal >= GlobalGameManager.MAX_LEVELS)
        {
            retVal = 0;
        }

        return (retVal + 1);
    }
}
