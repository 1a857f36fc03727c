/*
 * Runs the intro scene. It restores the saved volume and progress and starts the main scene at a
 * chosen or next level through the scene loader. It also plays a looping how-to-play animation in
 * which two hand markers, and the push points under them, alternately rise. Start positions
 * recorded in Awake let that demo be reset to its opening pose.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using LantaNor;

public class SceneLogicIntro : MonoBehaviour {


    [SerializeField]
    private AudioMixerGroup MasterAudioMixerGroup;

    [SerializeField]
    private LevelSelect LevelSelector;

    [SerializeField]
    private GameObject HowToPlayGameObject;

    [SerializeField]
    private BallController playerBall;
    [SerializeField]
    private PushController LeftControlPoint;
    [SerializeField]
    private PushController RightControlPoint;

    [SerializeField]
    private Transform LeftHand;
    [SerializeField]
    private Transform RightHand;
    private Vector3 LeftHandStart;
    private Vector3 RightHandStart;

    private Vector3 LeftControlStart;
    private Vector3 RightControlStart;

    private Vector3 BallStart;



    private Coroutine currentDemo;

    /// <summary>
    /// Positions are captured in Awake, before Start or any demo runs, so ResetDemo returns to the
    /// scene's authored layout.
    /// </summary>
    void Awake() {
        this.playerBall.SetControllPushPoints(LeftControlPoint.transform, RightControlPoint.transform);

        this.LeftHandStart = LeftHand.position;
        this.RightHandStart = RightHand.position;

        this.LeftControlStart = this.LeftControlPoint.transform.position;
        this.RightControlStart = this.RightControlPoint.transform.position;

        this.BallStart = this.playerBall.transform.position;
    }



    void Start() {
        // Reset discards the cached manager, so the Instance access on the next line creates a
        // fresh one and reloads saved level times before preferences are read.
        GlobalGameManager.Instance.Reset();
        GlobalGameManager.Instance.LoadPlayerPrefs();
        if (MasterAudioMixerGroup != null)
        {
            MasterAudioMixerGroup.audioMixer.SetFloat("MasterVolume", GlobalGameManager.Instance.MasterVolume);
        }

        LevelSelector.OnLevelSelected.AddListener(HandleLevelSelected);

    }

    // Update is called once per frame
    void Update() {
        
    }

    public void StartNextLevel() {
        this.HandleLevelSelected(GlobalGameManager.GetNextPlayLevel());
    }

    public void HandleLevelSelected(int level) {
        // use easy scene loader
        RFEasySceneLoader sceneLoader = GameObject.FindObjectOfType<RFEasySceneLoader>();
        // StartLevel is static, so the choice outlives this scene; the main scene reads it in its
        // Start.
        GlobalGameManager.StartLevel = level;
        sceneLoader.LoadScene();
    }

    IEnumerator DoHowToPlay() {
        yield return new WaitForSeconds(1f);

        float yInc = 0.25f;

        int cnt = 0;
        float moveSpeed = 0.75f;
        while (cnt < 3) {
            Vector3 handPos = this.LeftHand.transform.position;
            // Each pass raises the left hand until it is yInc above the right, then raises the
            // right until it is above the left. The hands leapfrog three times per cycle at 0.75
            // units per second.
            while (handPos.y < this.RightHand.transform.position.y + yInc) {
                float inc = moveSpeed * Time.deltaTime;
                handPos.y += inc;
                this.LeftHand.transform.localPosition = handPos;

                // The push point moves by the same step as its hand, so the ball reacts as the
                // hand rises.
                this.LeftControlPoint.IncY(inc);
                yield return new WaitForEndOfFrame();
            }
            handPos = this.RightHand.transform.position;
            while (handPos.y < this.LeftHand.position.y + yInc) {
                float inc = moveSpeed * Time.deltaTime;
                handPos.y += inc;
                this.RightHand.transform.position = handPos;

                this.RightControlPoint.IncY(inc);
                yield return new WaitForEndOfFrame();
            }
            cnt++;
        }

        yield return new WaitForSeconds(.5f);
        // After a half-second pause the demo resets and restarts itself. The new coroutine is
        // stored so StopDemo can still halt the loop.
        this.ResetDemo();
        this.currentDemo = StartCoroutine(DoHowToPlay());
    }

    private void ResetDemo() {
        this.RightHand.transform.position = this.RightHandStart;
        this.LeftHand.transform.position = LeftHandStart;
        this.playerBall.transform.position = this.BallStart;
        this.playerBall.Reset();
        this.RightControlPoint.UpdateY(this.RightControlStart.y);
        this.LeftControlPoint.UpdateY(this.LeftControlStart.y);
    }

    public void StartDemo() {
        this.currentDemo = StartCoroutine(DoHowToPlay());
    }

    /// <summary>
    /// Stopping also resets positions, so closing the demo mid-move leaves nothing displaced.
    /// </summary>
    public void StopDemo() {
        if (this.currentDemo != null) {
            StopCoroutine(this.currentDemo);
            this.currentDemo = null;
        }
        this.ResetDemo();
    }
}
