/*
 * Holds game-wide state as statics: the pause and scene-ready flags, the ad counters, the last
 * completed level and the level the main scene should start on. A lazily created instance owns the
 * master volume and the level-times store. Player preferences persist the volume and the last
 * completed level, and the next level to play is derived from the latter.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// GameManager should be Singleton

public sealed class GlobalGameManager
{
    public static bool Paused;
    public static int LastCompletedLevel;
    public static int MAX_LEVELS = 50;

    public static bool SceneReady;
    public static bool IsAdShowing;

    private static string PREF_MASTER_VOLUME_KEY = "MasterVolume";
    private static string LAST_LEVEL_COMPLETED_KEY = "LastLevelCompleted";

    /// <summary>
    /// Stays -1 until a saved last level is loaded or a scene sets it; the main scene uses it only
    /// when it is positive.
    /// </summary>
    public static int StartLevel = -1;

    public static int AdPlayCounter;

    public static int AdModCheck = 2;

    public static int AdsViewed;

    public static GlobalGameManager _instance = null;
    public int level = 1;
    public float totalPlaytime = 0.0f;


    public LevelTimesManager TimesManager = new LevelTimesManager();


    private float masterVolume = 0;
    public float MasterVolume
    {
        get
        {
            return this.masterVolume;
        }
    }


    /// <summary>
    /// The first access builds the instance and loads saved level times from disk. After Reset, the
    /// next access does this again.
    /// </summary>
    public static GlobalGameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GlobalGameManager();
                _instance.TimesManager.LoadTimes();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Clears only the pause flag and the cached instance; the ad counters, StartLevel and the
    /// other statics keep their values.
    /// </summary>
    public void Reset()
    {
        GlobalGameManager.Paused = false;
        _instance = null;
    }

    public void LoadPlayerPrefs()
    {
        if (PlayerPrefs.HasKey(PREF_MASTER_VOLUME_KEY))
        {
            this.masterVolume = PlayerPrefs.GetFloat(PREF_MASTER_VOLUME_KEY);
        }
        if (PlayerPrefs.HasKey(LAST_LEVEL_COMPLETED_KEY))
        {
            StartLevel = PlayerPrefs.GetInt(LAST_LEVEL_COMPLETED_KEY);
            LastCompletedLevel = StartLevel;
        }
    }

    public void SavePlayerPrefs()
    {
        PlayerPrefs.SetFloat(PREF_MASTER_VOLUME_KEY, this.masterVolume);
    }

    public void SetMasterVolume(float newVolume, bool persist = true)
    {
        this.masterVolume = newVolume;
        if (persist)
        {
            PlayerPrefs.SetFloat(PREF_MASTER_VOLUME_KEY, this.masterVolume);
        }
    }

    public static void SetLastLevelCompleted(int level)
    {
        LastCompletedLevel = level;
        PlayerPrefs.SetInt(LAST_LEVEL_COMPLETED_KEY, level);
    }

    /// <summary>
    /// Wraps past the final level: a LastCompletedLevel of 0 or -1 gives 1, 7 gives 8, and 50 with
    /// MAX_LEVELS at 50 gives 1.
    /// </summary>
    public static int GetNextPlayLevel()
    {
        int retVal = LastCompletedLevel;
        if (retVal < 0)
        {
            retVal = 0;
        }
        retVal++;

        if (retVal > MAX_LEVELS)
        {
            retVal = 1;
        }

        return retVal;
    }

    public static bool IsPaused()
    {
        return (GlobalGameManager.Paused);
    }
    public static void Pause()
    {
        GlobalGameManager.Paused = true;
    }

    public static void Resume()
    {
        GlobalGameManager.Paused = false;
    }


    /// <summary>
    /// Counts every build scene whose path contains "Level"; the main scene uses this as its number
    /// of level scenes.
    /// </summary>
    public static int GetGameLevelCount()
    {
        int retVal = 0;

        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            var path = SceneUtility.GetScenePathByBuildIndex(i);
            if (path.Contains("Level"))
            {
                retVal++;
            }
        }
        return retVal;
    }
}
