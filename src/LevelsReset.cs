/*
 * Clears saved progress and all level times, or adds placeholder times so every level up to
 * MAX_LEVELS is unlocked.
 */
using UnityEngine;

public class LevelsReset : MonoBehaviour {

    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ResetAllLevels()
    {
        GlobalGameManager.SetLastLevelCompleted(0);
        GlobalGameManager.Instance.TimesManager.ResetTimes();
    }

    public void UnlockAll()
    {
        GlobalGameManager.Instance.TimesManager.UnlockAllUpTo(GlobalGameManager.MAX_LEVELS);
    }

}
