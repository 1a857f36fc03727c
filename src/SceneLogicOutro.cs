/*
 * Shows the final level's times on the outro screen and can send the player back to replay that
 * level in the main scene.
 */
using UnityEngine;
using LantaNor;

public class SceneLogicOutro : MonoBehaviour {

    void Start() {

        LevelTimesManager lMgr = GlobalGameManager.Instance.TimesManager;
        LevelCompleteData ld = lMgr.GetCompleteDataItem(GlobalGameManager.MAX_LEVELS - 1);

        SuccessUpdater su = GetComponent<SuccessUpdater>();
        su.SetLevelTimes(ld);

    }

    // Update is called once per frame
    void Update() {

    }

    public void ReplayLastLevel() {
        // use easy scene loader
        RFEasySceneLoader sceneLoader = GameObject.FindObjectOfType<RFEasySceneLoader>();
        // Setting the static before loading makes the main scene start on the final level.
        GlobalGameManager.StartLevel = GlobalGameManager.MAX_LEVELS;
        sceneLoader.LoadScene("Main");
    }
}
