/*
 * Drives play in the main scene, where each level lives in its own additively loaded scene named
 * Level_N. A run times the level while it is running and the game is not paused. Reaching the goal
 * records the time and progress, while hitting an obstacle or rolling off fails the level. Either
 * outcome unloads the level scene and asks AdsManager whether to play an ad. The next-level or
 * level-over panel then appears at once, or from the ad callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using LantaNor;

public class SceneLogicMain : MonoBehaviour {
    [SerializeField]
    private int StartingLevel = 1;

    [SerializeField]
    private RFLabelValueIndicator LevelIndicator;

    [SerializeField]
    private TimeIndicator TimeIndicator;

    [SerializeField]
    private BallController playerBall;
    [SerializeField]
    private PushController LeftControlPoint;
    [SerializeField]
    private PushController RightControlPoint;

    [SerializeField]
    private Canvas LevelOverDisplay;

    [SerializeField]
    private Canvas NextLevelDisplay;

    [SerializeField]
    private Transform LevelContainer;

    [SerializeField]
    private GameObject OptionsPopup;

    [SerializeField]
    private FaderOverlay Overlay;

    [SerializeField]
    private DebugInfo Debuginfo;

    [SerializeField]
    private AudioSource FailSound;

    private List<GameObject> levels;
    private int currentLevel = 1;
    private float currentTime;
    private bool isRunning;

    private int maxLevelScenes;
    private int priorSceneIndex;

    private AdsManager adManager;

    void Start() {

        this.adManager = GetComponent<AdsManager>();

        // Removed in OnDestroy, because sceneLoaded is a static event that would keep calling this
        // object after it is destroyed.
        SceneManager.sceneLoaded += HandleSceneLoaded;

        this.maxLevelScenes = GlobalGameManager.GetGameLevelCount();

        this.LevelOverDisplay.gameObject.SetActive(false);
        this.NextLevelDisplay.gameObject.SetActive(false);
        this.LoadLevels();

        GlobalGameManager.Instance.level = StartingLevel;

        this.playerBall.OnGoalHit.AddListener(HandleGoalHit);
        this.playerBall.OnBallRolledOff.AddListener(HandleBallFell);

        // Give ball the stationary points
        this.playerBall.SetControllPushPoints(LeftControlPoint.transform, RightControlPoint.transform);

        // A level chosen in the intro or outro scene overrides the inspector's StartingLevel.
        if (GlobalGameManager.StartLevel > 0) {
            StartingLevel = GlobalGameManager.StartLevel;
        }

        // A Level_N scene that is already open wins over both, and passing true skips loading it a
        // second time.
        int preloadedScene = this.FindPreloadedLevel();
        if (preloadedScene > -1) {
            StartingLevel = preloadedScene;
        }

        this.StartLevel(StartingLevel, (preloadedScene > 0));
    }

    private void HandleSceneLoaded(Scene scene, LoadSceneMode mode) {
        // Only level scenes become active, so objects created during play belong to the level
        // rather than to this scene.
        if (scene.name.Contains("Level_")) {
            SceneManager.SetActiveScene(scene);
            StartCoroutine(SetSceneReady());
        }
    }

    IEnumerator SetSceneReady() {
        // SceneReady turns true a quarter second after a level appears and false again when the
        // level ends.
        yield return new WaitForSeconds(0.25f);

        GlobalGameManager.SceneReady = true;
    }

    void OnDestroy() {
        SceneManager.sceneLoaded -= HandleSceneLoaded;
    }

    private int FindPreloadedLevel() {

        // Checks Level_1 up to the counted level scenes and returns the lowest loaded one, or -1
        // if none is loaded.
        for (int i = 1; i <= maxLevelScenes; i++) {
            Scene aScene = SceneManager.GetSceneByName("Level_" + i);
            if (aScene.IsValid() && aScene.isLoaded) {
                return i;
            }
        }

        return -1;
    }

    private void LoadLevelScene(int whichLevel) {
        string levelName = "Level_" + whichLevel;
        bool shouldLoad = false;

        // Moving to a different level unloads the previous one asynchronously and loads the new
        // one. Replaying the same level loads it only if it is no longer loaded, as after a win or
        // fail.
        if (whichLevel != priorSceneIndex) {
            Scene priorLevel = SceneManager.GetSceneByName("Level_" + priorSceneIndex);
            if (priorLevel.IsValid() && priorLevel.isLoaded) {
                SceneManager.UnloadSceneAsync(priorLevel);
            }

            shouldLoad = true;
        }
        else {
            Scene aScene = SceneManager.GetSceneByName(levelName);
            if (!(aScene.IsValid() && aScene.isLoaded)) {
                shouldLoad = true;
            }
        }

        if (shouldLoad) {
            SceneManager.LoadScene(levelName, LoadSceneMode.Additive);
        }
    }

    private void LoadLevels() {
        this.levels = new List<GameObject>();
        GameObject[] lvls = Resources.LoadAll<GameObject>("Levels");
        // Orders the Resources prefabs by name (Level1, Level2 and so on), ending the inner scan
        // at the first match. A gap in the numbering leaves later prefabs out.
        for (int lvl = 1; lvl <= lvls.Length; lvl++) {
            for (int ndx = 0; ndx < lvls.Length; ndx++) {
                GameObject theLevel = lvls[ndx];
                if (theLevel.name == "Level" + lvl) {
                    this.levels.Add(theLevel);
                    ndx = lvls.Length;
                }
            }
        }
    }

    // Update is called once per frame
    void Update() {
        this.updateDisplay();

        // Time accumulates only between StartLevel and a win or fail, and not while the game is
        // paused.
        if (this.isRunning) {
            if (!GlobalGameManager.IsPaused()) {
                this.currentTime += Time.deltaTime;
            }
        }
    }

    // LEVEL STUFF
    public void StartLevel(int which, bool isSceneLoaded = false) {
        this.currentLevel = which;

        // Level numbers more than one past the counted level scenes wrap to 1; with 50 scenes, 52
        // becomes 1.
        if ((this.currentLevel - 1) > maxLevelScenes) {
            this.currentLevel = 1;
        }

        if (!isSceneLoaded) {
            this.LoadLevelScene(this.currentLevel);
        }
        else {
            // An already-open scene raises no sceneLoaded here, so readiness is scheduled
            // directly.
            StartCoroutine(SetSceneReady());
        }

        this.priorSceneIndex = this.currentLevel;


        // update display
        this.LevelIndicator.SetValue(this.currentLevel);
        this.currentTime = 0;
        this.isRunning = true;
    }

    public void RestartLastLevel() {
        this.startLevelItem(this.currentLevel);
    }

    public void StartNextLevel() {
        this.startLevelItem(this.currentLevel + 1);
    }

    private void startLevelItem(int level) {
        if (this.NextLevelDisplay.isActiveAndEnabled) {
            this.NextLevelDisplay.gameObject.SetActive(false);
        }
        if (this.LevelOverDisplay.isActiveAndEnabled) {
            this.LevelOverDisplay.gameObject.SetActive(false);
        }

        this.LeftControlPoint.Reset();
        this.RightControlPoint.Reset();

        this.playerBall.Reset();

        this.StartLevel(level);

    }

    // LEVEL STUFF
    private void updateLevelIndicator() {
        if (this.LevelIndicator != null) {
            this.LevelIndicator.SetValue(GlobalGameManager.Instance.level);
        }
    }

    public void HandleObstacleHit(GameObject obstacle) {
        this.LevelFailed();
    }

    public void HandleGoalHit(GameObject goal) {
        this.LevelSuccess();
    }

    public void HandleBallFell(GameObject ball) {
        this.LevelFailed();
    }

    public void LevelSuccess() {
        GlobalGameManager.SceneReady = false;

        // Stops a second outcome from being handled for the same run, such as a goal and a fall
        // both reporting. SceneReady is still cleared first.
        if (!this.isRunning) {
            return;
        }
        this.isRunning = false;

        this.LeftControlPoint.enabled = false;
        this.RightControlPoint.enabled = false;

        // Time and progress are saved before any ad or scene change. AddTime returns null if the
        // stored entry belongs to another level.
        LevelCompleteData ld = GlobalGameManager.Instance.TimesManager.AddTime(this.currentTime, this.currentLevel);
        GlobalGameManager.SetLastLevelCompleted(currentLevel);

        // Finishing the final level goes to the outro scene instead of showing the next-level
        // panel or an ad.
        if (this.currentLevel >= GlobalGameManager.MAX_LEVELS) {
            // use easy scene loader
            RFEasySceneLoader sceneLoader = GameObject.FindObjectOfType<RFEasySceneLoader>();
            sceneLoader.LoadScene("Outro");
        }
        else {
            SuccessUpdater su = NextLevelDisplay.GetComponent<SuccessUpdater>();
            su.SetLevelTimes(ld);

            this.unloadCurrentLevel();
            this.playerBall.enabled = false;

            // If no ad plays, the panel appears now; otherwise AdOnSuccessCallback shows it when
            // the ad ends.
            bool hadAd = this.adManager.ShowAd(AdOnSuccessCallback);
            if (!hadAd) {
                this.NextLevelDisplay.gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// The panel is shown whatever the ad result was, whether the ad finished, was skipped or
    /// failed.
    /// </summary>
    public void AdOnFailCallback(ShowResult showResults) {
        this.LevelOverDisplay.gameObject.SetActive(true);
        this.Overlay.FadeOut();
        GlobalGameManager.IsAdShowing = false;

    }

    public void AdOnSuccessCallback(ShowResult showResults) {
        this.NextLevelDisplay.gameObject.SetActive(true);
        this.Overlay.FadeOut();
        GlobalGameManager.IsAdShowing = false;
    }

    private void LevelFailed() {
        GlobalGameManager.SceneReady = false;

        if (!this.isRunning) {
            return;
        }
        // Unlike success, failure records no time, and the ad request is flagged as a retry.
        this.FailSound.Play();
        this.unloadCurrentLevel();
        this.isRunning = false;

        this.LeftControlPoint.enabled = false;
        this.RightControlPoint.enabled = false;
        this.playerBall.enabled = false;

        bool hadAd = this.adManager.ShowAd(AdOnFailCallback, true);
        if (!hadAd) {
            this.LevelOverDisplay.gameObject.SetActive(true);
        }
    }

    private void updateDisplay() {

        this.TimeIndicator.SetValue(this.currentTime);
    }

    private void unloadCurrentLevel() {
        string levelName = "Level_" + this.currentLevel;

        Scene aScene = SceneManager.GetSceneByName(levelName);
        if (aScene.IsValid() && aScene.isLoaded) {
            SceneManager.UnloadSceneAsync(aScene);
        }
    }

    public void ReturnToMain() {
        // use easy scene loader
        RFEasySceneLoader sceneLoader = GameObject.FindObjectOfType<RFEasySceneLoader>();
        sceneLoader.LoadScene("Intro");
    }

    public void ShowOptions() {
        // Options stay closed while an ad sequence runs, from the fade-in until the ad callback.
        if (GlobalGameManager.IsAdShowing) {
            return;
        }
        this.OptionsPopup.SetActive(true);
    }

}
