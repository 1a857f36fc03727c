// The host's part: the build scenes, wired as the game's scene files would wire them, and the
// prefabs and mixer they share. Art is blank. The tests load these same scenes.
using LantaNor;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Shared by every Btn's AudioSource, the options popup's AudioSource and SceneLogicIntro;
    /// Register makes a new one on each call, and each scene reads it when it is built.
    /// </summary>
    public static AudioMixerGroup MixerGroup;
    /// <summary>
    /// Both templates are built once in Register and kept out of every scene by Host.Prefab, so
    /// loading and unloading scenes leaves them alone and every scene is handed the same ones.
    /// </summary>
    private static GameObject levelButtonPrefab;
    private static GameObject missilePrefab;

    /// <summary>
    /// Starts a new world with the build scenes: Intro, Main, Outro, Level_1 to Level_50, Test.
    /// </summary>
    public static void Register()
    {
        // Host.Init wipes any earlier world, so Register can run again for a fresh start; the
        // names become layers 0 and 1, which is why Pushers sets layer 1 for PaddlePushers.
        Host.Init("Default", "PaddlePushers");
        MixerGroup = new AudioMixerGroup { name = "Master", audioMixer = new AudioMixer { name = "Mixer" } };

        GameObject button = Host.Prefab(Obj("LevelButton"));
        // LevelSelectButton's fields point at the button's own children and Button, so
        // Engine.Instantiate's field copy points each clone's fields at that clone's children
        // instead.
        Add<LevelSelectButton>(button, "LevelText", Label("LevelText", button.transform), "BestTimeText", Label("BestTimeText", button.transform),
            "ClickButton", Add<Button>(button), "LockImage", Add<Image>(Obj("LockImage", 0, 0, button.transform)).gameObject);
        levelButtonPrefab = button;
        // The missile is a 0.3 by 0.3 Obstacle, so it carries the Obstacle tag and
        // ObstacleHitHandler as well as its MissileMover.
        missilePrefab = Host.Prefab(Obstacle("Missile", 0, 0, new Vector2(0.3f, 0.3f)));
        Add<MissileMover>(missilePrefab);

        Host.AddScene("Assets/Scenes/Intro.unity", IntroScene);
        Host.AddScene("Assets/Scenes/Main.unity", MainScene);
        Host.AddScene("Assets/Scenes/Outro.unity", OutroScene);
        // All fifty levels share one builder, so they are built alike and differ only in the name
        // taken from the path.
        for (int i = 1; i <= 50; i++)
        {
            Host.AddScene("Assets/Scenes/Level_" + i + ".unity", LevelScene);
        }
        Host.AddScene("Assets/Scenes/Test.unity", TestScene);
    }

    private static void IntroScene()
    {
        Camera();
        Add<MoveRight>(Obj("Backdrop"));
        GameObject howTo = Obj("HowToPlay");
        BallController ball = Ball();
        // Intro's pushers get no InputAxis; Main's read the LeftPusher and RightPusher axes.
        PushController[] pushers = Pushers(null, null);

        GameObject select = Obj("LevelSelect");
        LevelSelect levelSelect = Add<LevelSelect>(select, "LevelSelectButtonPrefab", levelButtonPrefab, "ButtonContentContainer", Obj("Content", 0, 0, select.transform).transform);
        Btn("Close", levelSelect.HideSelect, select.transform);
        // Deactivated once its Close button exists, so when the scene loads Engine.Refresh gives
        // LevelSelect and the button no Awake or OnEnable while it stays inactive.
        select.SetActive(false);

        GameObject logic = Obj("IntroLogic");
        // The hands sit under HowToPlay at x −2.5 and 2.5, the x positions Pushers gives the two
        // pushers, one unit lower.
        SceneLogicIntro intro = Add<SceneLogicIntro>(logic, "MasterAudioMixerGroup", MixerGroup, "LevelSelector", levelSelect, "HowToPlayGameObject", howTo,
            "playerBall", ball, "LeftControlPoint", pushers[0], "RightControlPoint", pushers[1],
            "LeftHand", Obj("LeftHand", -2.5f, -1, howTo.transform).transform, "RightHand", Obj("RightHand", 2.5f, -1, howTo.transform).transform);
        LevelsReset reset = Add<LevelsReset>(logic);
        Add<RFEasySceneLoader>(Obj("SceneLoader"), "SceneName", "Main");

        Button play = Btn("Play", intro.StartNextLevel);
        Add<PlayButtonLabel>(play.gameObject, "DisplayText", Label("PlayLabel", play.transform));
        Btn("Select", levelSelect.ShowSelect);
        Btn("Demo", intro.StartDemo);
        Btn("StopDemo", intro.StopDemo);
        Btn("Reset", reset.ResetAllLevels);
        Btn("Unlock", reset.UnlockAll);
    }

    private static void MainScene()
    {
        Camera();
        BallController ball = Ball();
        PushController[] pushers = Pushers("LeftPusher", "RightPusher");
        // The paddle sits 0.3 below the pushers' line and is given their transforms, not the
        // PushControllers.
        Add<PaddleController>(Obj("Paddle", 0, -0.3f), "LeftPusher", pushers[0].transform, "RightPusher", pushers[1].transform);

        GameObject overlay = Obj("Overlay");
        FaderOverlay fader = Add<FaderOverlay>(overlay, "OverlayImage", Add<Image>(overlay));
        // Hidden after its Image is added, so the overlay loads inactive and its FaderOverlay gets
        // no Awake at load.
        overlay.SetActive(false);
        DebugInfo debug = Add<DebugInfo>(Obj("DebugInfo"), "outputField", Label("DebugText"));
        Add<Debugui>(Obj("Debugui"), "PushXYZ1", Label("PushXYZ1"), "PushXYZ2", Label("PushXYZ2"), "PushLeft", pushers[0], "PushRight", pushers[1]);
        Add<RFEasySceneLoader>(Obj("SceneLoader"), "SceneName", "Intro");

        Canvas over = Display("LevelOverDisplay");
        Canvas next = Display("NextLevelDisplay");
        Add<SuccessUpdater>(next.gameObject, "YourTimeIndicator", Indicator<RFLabelValueIndicator>("YourTime", next.transform),
            "BestTimeIndicator", Indicator<RFLabelValueIndicator>("BestTime", next.transform));

        GameObject options = Obj("OptionsPopup");
        Add<AudioSource>(options, "clip", Clip("sample"), "outputAudioMixerGroup", MixerGroup);
        Slider slider = Add<Slider>(Obj("Slider", 0, 0, options.transform));
        OptionSoundAdjust adjust = Add<OptionSoundAdjust>(options, "SoundSlider", slider);
        // The new value is dropped because SoundSliderOnUpdateHandler is called with no arguments;
        // the captured adjust ties the listener to this scene's OptionSoundAdjust.
        slider.onValueChanged.AddListener(value => adjust.SoundSliderOnUpdateHandler());
        OptionsManager manager = Add<OptionsManager>(options, "PauseWhenActive", true, "SoundAdjustmentController", adjust);
        Btn("Done", manager.HandleOptionsDone, options.transform);
        // The popup is hidden only after its slider, listener and Done button are in place, so all
        // of them load inactive with it.
        options.SetActive(false);

        GameObject logic = Obj("MainLogic");
        Add<AdsManager>(logic, "Debuginfo", debug, "Overlay", fader);
        SceneLogicMain main = Add<SceneLogicMain>(logic, "LevelIndicator", Indicator<RFLabelValueIndicator>("LevelIndicator"),
            "TimeIndicator", Indicator<TimeIndicator>("TimeIndicator"), "playerBall", ball, "LeftControlPoint", pushers[0], "RightControlPoint", pushers[1],
            "LevelOverDisplay", over, "NextLevelDisplay", next, "LevelContainer", Obj("LevelContainer").transform, "OptionsPopup", options,
            "Overlay", fader, "Debuginfo", debug, "FailSound", Add<AudioSource>(Obj("FailSound"), "clip", Clip("fail")));
        // Restart and Menu are children of LevelOverDisplay and Next of NextLevelDisplay, so
        // Host.Click reaches each only while its display object is active.
        Btn("Restart", main.RestartLastLevel, over.transform);
        Btn("Menu", main.ReturnToMain, over.transform);
        Btn("Next", main.StartNextLevel, next.transform);
        Btn("Options", main.ShowOptions);
    }

    /// <summary>
    /// The level scene has no camera, ball or logic of its own; it holds only the course: a goal, a
    /// spinner, a block carried by a TrackedMover and a missile launcher.
    /// </summary>
    private static void LevelScene()
    {
        GameObject goal = Obj("Goal", 2.5f, 3.5f);
        // Unlike the obstacles, the goal gets a tag and a collider but no ObstacleHitHandler.
        goal.tag = "Goal";
        Add<Collider2D>(goal, "size", new Vector2(0.8f, 0.8f));
        // Host.Set converts a primitive to the field's type, so the int 2 fits SpinSpeed whatever
        // numeric type it has.
        Add<Spinner>(Obstacle("Spinner", -2, 2.5f, new Vector2(1.2f, 0.2f)), "SpinSpeed", 2);

        GameObject tracked = Obj("TrackedMover", -1.5f, 1.5f);
        Add<SpriteRenderer>(Obj("track", 0, 0, tracked.transform));
        Obstacle("Block", 0, 0, new Vector2(0.3f, 0.3f), Obj("MovedItemContainer", 0, 0, tracked.transform).transform);
        // Added after its track and MovedItemContainer children exist, so they are there when
        // Host.Set calls OnValidate after each field.
        Add<TrackedMover>(tracked, "MoveSpeed", 1, "Length", 3);

        GameObject launcher = Obj("Launcher", -3, 4.5f);
        Add<Launcher>(launcher, "LaunchItemPrefab", missilePrefab, "FirePoint", Obj("FirePoint", 0.5f, 0, launcher.transform).transform);
    }

    private static void OutroScene()
    {
        GameObject logic = Obj("OutroLogic");
        Add<SuccessUpdater>(logic, "YourTimeIndicator", Indicator<RFLabelValueIndicator>("YourTime"), "BestTimeIndicator", Indicator<RFLabelValueIndicator>("BestTime"));
        Btn("Replay", Add<SceneLogicOutro>(logic).ReplayLastLevel);
        Add<RFEasySceneLoader>(Obj("SceneLoader"), "SceneName", "Main");
    }

    /// <summary>
    /// Unlike Main, Test adds Rigidbody2D to the paddle and both pushers and hands them to a
    /// PlayerController, beside a TestSceneLogic using the same ball and pushers.
    /// </summary>
    private static void TestScene()
    {
        Camera();
        BallController ball = Ball();
        PushController[] pushers = Pushers(null, null);
        GameObject paddle = Obj("Paddle", 0, -0.3f);
        Add<PaddleController>(paddle, "LeftPusher", pushers[0].transform, "RightPusher", pushers[1].transform);
        Add<TestSceneLogic>(Obj("TestLogic"), "playerBall", ball, "LeftControlPoint", pushers[0], "RightControlPoint", pushers[1]);
        Add<PlayerController>(Obj("Player"), "Paddle", Add<Rigidbody2D>(paddle),
            "LeftPusher", Add<Rigidbody2D>(pushers[0].gameObject), "RightPusher", Add<Rigidbody2D>(pushers[1].gameObject));
    }

    /// <summary>
    /// SetParent with false keeps x and y as offsets from the parent: FirePoint at 0.5 under the
    /// launcher at (−3, 4.5) lands at world (−2.5, 4.5) when the launcher is unrotated and
    /// unscaled.
    /// </summary>
    private static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// fields lists name, value pairs in turn; Host.Set throws MissingFieldException for a name the
    /// component and its bases lack.
    /// </summary>
    private static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        Host.Set(component, fields);
        return component;
    }

    private static AudioClip Clip(string name) => new AudioClip { name = name };

    private static Text Label(string name, Transform parent = null) => Add<Text>(Obj(name, 0, 0, parent));

    private static T Indicator<T>(string name, Transform parent = null) where T : RFLabelValueIndicator
    {
        Text text = Label(name, parent);
        return Add<T>(text.gameObject, "ValueText", text);
    }

    /// <summary>
    /// A button wired to its method, with ButtonAudio's clips on the shared mixer.
    /// </summary>
    private static Button Btn(string name, UnityAction onClick, Transform parent = null)
    {
        GameObject go = Obj(name, 0, 0, parent);
        Button button = Add<Button>(go);
        button.onClick.AddListener(onClick);
        Add<ButtonAudio>(go, "ButtonClickSound", Clip("click"), "ButtonEnterSound", Clip("enter"), "ButtonExitSound", Clip("exit"));
        // Relies on ButtonAudio having put an AudioSource on the object; GetComponent takes the
        // first one and routes it to the shared mixer group.
        Host.Set(go.GetComponent<AudioSource>(), "outputAudioMixerGroup", MixerGroup);
        return button;
    }

    private static Canvas Display(string name)
    {
        GameObject go = Obj(name);
        Add<RFUICanvasGroupFadeIn>(go);
        return Add<Canvas>(go);
    }

    private static void Camera()
    {
        GameObject go = Obj("Main Camera");
        go.tag = "MainCamera";
        // At z −10 the camera sits in front of the z 0 plane where Obj places every object.
        go.transform.position = new Vector3(0, 0, -10);
        Add<Camera>(go);
    }

    private static BallController Ball()
    {
        // The ball starts at (0, 0.5), above the pushers' line at y 0, with its two sounds on
        // child objects.
        GameObject go = Obj("Ball", 0, 0.5f);
        go.tag = "Ball";
        Add<Rigidbody2D>(go);
        Add<Collider2D>(go, "size", new Vector2(0.4f, 0.4f));
        return Add<BallController>(go, "ObstacleBounceSound", Add<AudioSource>(Obj("BounceSound", 0, 0, go.transform), "clip", Clip("bounce")),
            "GoalHitSound", Add<AudioSource>(Obj("GoalSound", 0, 0, go.transform), "clip", Clip("goal")));
    }

    /// <summary>
    /// The paddle's two ends on the PaddlePushers layer, each the other's partner.
    /// </summary>
    private static PushController[] Pushers(string leftAxis, string rightAxis)
    {
        PushController Pusher(string name, float x, string axis)
        {
            GameObject go = Obj(name, x, 0);
            // Layer 1 is PaddlePushers in the names Register passes to Host.Init.
            go.layer = 1;
            Add<Collider2D>(go, "size", new Vector2(0.8f, 0.8f));
            return Add<PushController>(go, "InputAxis", axis);
        }
        PushController left = Pusher("LeftPusher", -2.5f, leftAxis);
        PushController right = Pusher("RightPusher", 2.5f, rightAxis);
        // Partners are set only after both exist, since each needs the other.
        Host.Set(left, "OtherController", right);
        Host.Set(right, "OtherController", left);
        return new[] { left, right };
    }

    private static GameObject Obstacle(string name, float x, float y, Vector2 size, Transform parent = null)
    {
        GameObject go = Obj(name, x, y, parent);
        go.tag = "Obstacle";
        Add<Collider2D>(go, "size", size);
        Add<ObstacleHitHandler>(go);
        return go;
    }
}
