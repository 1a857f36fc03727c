/*
 * End-to-end tests drive the whole game through the Play and Host helpers. Every test starts with
 * Play.Fresh, loads a scene, advances frames with Host.Step, and feeds clicks, touches, mouse or
 * axis input. It then reads scene objects by name. The private helpers read one level-picker
 * button, teleport the ball and let frames run, or check visibility. Progress lives in
 * GlobalGameManager statics, PlayerPrefs and the saved times file, so several tests call
 * Play.Restart to prove what outlasts a run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Button indexes are zero-based: BestTime(0) reads the label of the button for level 1, as the
    /// 12.5 time added for level 1 in the picker test shows.
    /// </summary>
    private static string BestTime(int button) => Play.Find("SelectLevel_" + button).transform.Find("BestTimeText").GetComponent<Text>().text;

    /// <summary>
    /// Reports the Button component's enabled flag; a locked button still exists in the scene, only
    /// disabled.
    /// </summary>
    private static bool Open(int button) => Play.Find("SelectLevel_" + button).GetComponent<Button>().enabled;

    /// <summary>
    /// Setting the transform jumps the ball without physics; the default two frames let goal and
    /// fall checks react before the caller asserts.
    /// </summary>
    private static void BallTo(float x, float y, int frames = 2)
    {
        Play.Find("Ball").transform.position = new Vector3(x, y);
        Host.Step(frames);
    }

    /// <summary>
    /// Uses activeInHierarchy, so a display under an inactive parent counts as hidden.
    /// </summary>
    private static bool Active(string name) => Play.Find(name).activeInHierarchy;

    [Fact]
    public void PlayShowsTheNextLevelAndLoadsMainAtIt()
    {
        Play.Fresh();
        // With level 4 as the last completed level, the Intro play label offers level 5.
        GlobalGameManager.SetLastLevelCompleted(4);
        Play.Load("Intro", 2);
        Assert.Equal("Play (5)", Play.Text("PlayLabel"));

        Play.Click("Play", 2);
        // Both Main and Level_5 count as loaded at the same time after Play is clicked.
        Assert.True(Play.Loaded("Main"));
        Assert.True(Play.Loaded("Level_5"));
        Assert.Equal("5", Play.Text("LevelIndicator"));
    }

    [Fact]
    public void LevelPickerOpensPlayedLevelsAndTheNextLocksTheRestAndLoadsThePick()
    {
        Play.Fresh();
        // Times for levels 1 and 2 open buttons 0 to 2 (the two played levels plus the next) and
        // leave buttons 3 and 4 locked.
        GlobalGameManager.Instance.TimesManager.AddTime(12.5f, 1);
        GlobalGameManager.Instance.TimesManager.AddTime(20, 2);
        Play.Load("Intro", 2);
        Play.Click("Select", 2);
        // The picker builds exactly 50 buttons, indexes 0 through 49.
        Assert.NotNull(Play.Find("SelectLevel_49"));
        Assert.Null(Play.Find("SelectLevel_50"));
        Assert.Equal("12.50", BestTime(0));
        Assert.Equal("20.00", BestTime(1));
        Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(0, 5).Select(Open));
        Assert.True(Play.Find("SelectLevel_3").transform.Find("LockImage").gameObject.activeSelf);

        // Clicking locked button 3 keeps Intro loaded and leaves StartLevel at -1, so no level is
        // queued.
        Play.Click("SelectLevel_3", 2);
        Assert.True(Play.Loaded("Intro"));
        Assert.Equal(-1, GlobalGameManager.StartLevel);

        // Button index 2 loads Level_3, one above the index.
        Play.Click("SelectLevel_2", 2);
        Assert.True(Play.Loaded("Level_3"));
        Assert.Equal("3", Play.Text("LevelIndicator"));
    }

    [Fact]
    public void DemoMovesHandsAndPushersInALoopAndStopPutsAllBack()
    {
        Play.Fresh();
        Play.Load("Intro", 2);
        // After 90 frames the demo has lifted the hands above -1 and the pushers above 0, their
        // rest heights as the StopDemo check shows.
        Play.Click("Demo", 90);
        Assert.True(Play.Y("LeftHand") > -1);
        Assert.True(Play.Y("LeftPusher") > 0);

        var heights = new List<float>();
        for (int i = 0; i < 400; i++)
        {
            Host.Step();
            heights.Add(Play.Y("RightPusher"));
        }
        // At least one frame where the right pusher drops, while the last sample is still above 0,
        // shows the demo moves it both ways and keeps running.
        Assert.Contains(heights.Zip(heights.Skip(1)), pair => pair.Second < pair.First);
        Assert.True(heights.Last() > 0);

        // StopDemo puts every part back at once, with no frames stepped.
        Play.Click("StopDemo");
        Assert.Equal(new[] { -1f, -1f, 0f, 0f }, new[] { "LeftHand", "RightHand", "LeftPusher", "RightPusher" }.Select(Play.Y));
    }

    [Fact]
    public void LevelRunsWithTouchAndAxisEndsInTheGoalOrByFallingAndMovesOn()
    {
        Play.Fresh();
        StringWriter log = Play.Log();
        // With no start level chosen, Main opens Level_1.
        Play.Load("Main", 32);
        Assert.True(Play.Loaded("Level_1"));
        Assert.Equal("1", Play.Text("LevelIndicator"));
        Assert.Equal("0.51", Play.Text("TimeIndicator"));

        // One moved touch at x 30 lifts only the left pusher; the touch list is cleared before
        // further frames so it stops acting.
        Host.Touches(new Touch { phase = TouchPhase.Moved, position = new Vector2(30, 500) });
        Host.Step();
        Host.Touches();
        Assert.Equal(0.208f, Play.Y("LeftPusher"), 3);
        // The right axis is held for 30 frames and then released; the paddle's height and z angle
        // are checked against the two pusher positions.
        Host.Axis("RightPusher", 1);
        Host.Step(30);
        Host.Axis("RightPusher", 0);
        Assert.Equal(0.5f, Play.Y("RightPusher"), 2);
        Assert.Equal(0.354f - 0.3f, Play.Y("Paddle"), 2);
        Assert.InRange(Play.Find("Paddle").transform.eulerAngles.z, 3, 4);

        // (2.5, 3.5) is the goal position every test uses. Reaching it unloads the level, shows
        // the next-level display, and writes the time and LastLevelCompleted.
        BallTo(2.5f, 3.5f);
        Assert.True(Active("NextLevelDisplay"));
        Assert.Equal(Play.Text("TimeIndicator"), Play.Text("YourTime"));
        Assert.Equal(Play.Text("YourTime"), Play.Text("BestTime"));
        // A new LevelTimesManager reading from storage proves the best time was written out, not
        // only held in memory.
        var saved = new LevelTimesManager();
        Assert.True(saved.LoadTimes());
        Assert.Equal(Play.Text("BestTime"), saved.GetCompleteDataItem(0).BestTimeAsSecondsHundredths());
        Assert.Equal(1, PlayerPrefs.GetInt("LastLevelCompleted"));
        Assert.False(Play.Loaded("Level_1"));

        Play.Click("Next", 2);
        Assert.True(Play.Loaded("Level_2"));
        Assert.Equal("2", Play.Text("LevelIndicator"));
        Assert.Equal(0.5f, Play.Y("Ball"));

        // Dropping the ball to (5, 0) and waiting 62 frames counts as a fall: level-over display,
        // fail sound logged, level unloaded.
        BallTo(5, 0, 62);
        Assert.True(Active("LevelOverDisplay"));
        Assert.Contains("FailSound plays fail", log.ToString());
        Assert.False(Play.Loaded("Level_2"));
        Play.Click("Restart", 2);
        Assert.True(Play.Loaded("Level_2"));

        // The ball falls again, but only two frames run before Menu is clicked; the label offers
        // level 2 because level 1 was finished earlier.
        BallTo(5, 0);
        Play.Click("Menu", 2);
        Assert.True(Play.Loaded("Intro"));
        Assert.Equal("Play (2)", Play.Text("PlayLabel"));
    }

    [Fact]
    public void ObstaclesWaitForTheLevelThenSpinSlideFireAndKnockTheBall()
    {
        Play.Fresh();
        Play.Load("Main", 2);
        Transform spinner = Play.Find("Spinner").transform;
        Transform block = Play.Find("Block").transform;
        // For the first 10 frames the obstacles hold still, with the spinner at angle 0 and the
        // block at x -1.5.
        Host.Step(10);
        Assert.Equal(0, spinner.eulerAngles.z);
        Assert.Equal(-1.5f, block.position.x);

        var xs = new List<float>();
        for (int i = 0; i < 240; i++)
        {
            Host.Step();
            xs.Add(block.position.x);
        }
        Assert.True(spinner.eulerAngles.z > 0);
        // Over the next 240 frames the block peaks at 1.5 and then heads back below 1.4.
        Assert.Equal(1.5f, xs.Max(), 3);
        Assert.True(xs.Last() < 1.4f);
        // Host.Print lists the scene objects; a Missile clone shows something fired.
        Assert.Contains("Missile(Clone)", Host.Print());

        Vector3 at = spinner.position;
        // One frame with the ball 0.25 above the spinner must give an upward speed of at least
        // 12.5; ten frames later it has risen over 1 unit.
        BallTo(at.x, at.y + 0.25f, 1);
        Assert.True(Play.Find("Ball").GetComponent<Rigidbody2D>().velocity.y >= 12.5f);
        Host.Step(10);
        Assert.True(Play.Y("Ball") > at.y + 1);
    }

    [Fact]
    public void AdAfterTheSecondLevelEndFadesInRunsThenShowsTheScreenAndFadesOut()
    {
        Play.Fresh();
        StringWriter log = Play.Log();
        Play.Load("Main", 2);
        BallTo(2.5f, 3.5f);
        Play.Click("Next", 2);
        // The first level end shows no ad.
        Assert.DoesNotContain("Ad:", log.ToString());

        BallTo(2.5f, 3.5f);
        // On the second end the overlay is up and the next-level display stays hidden until the ad
        // has run, 60 frames later.
        Assert.True(Active("Overlay"));
        Assert.False(Active("NextLevelDisplay"));
        Host.Step(60);
        Assert.Contains("Ad: video ran", log.ToString());
        Assert.True(Active("NextLevelDisplay"));
        Assert.True(Active("Overlay"));
        // Another 60 frames fade the overlay out and clear IsAdShowing.
        Host.Step(60);
        Assert.False(Active("Overlay"));
        Assert.False(GlobalGameManager.IsAdShowing);
    }

    [Fact]
    public void AdsComeAfterGapsOf2_6_10_11And12()
    {
        Play.Fresh();
        Play.Load("Main", 2);
        AdsManager ads = Play.Find("MainLogic").GetComponent<AdsManager>();
        // Where is lazy, so ShowAd runs only when Assert.Equal enumerates shown; enumerating it
        // twice would call ShowAd again. Ends 2, 8, 18, 29, 41 and 53 show ads, gaps of 2, 6, 10,
        // 11 and 12.
        IEnumerable<int> shown = Enumerable.Range(1, 53).Where(end => ads.ShowAd(result => { }));
        Assert.Equal(new[] { 2, 8, 18, 29, 41, 53 }, shown);
    }

    [Fact]
    public void OptionsPausePlayTheSliderSetsTheVolumeAndDoneSavesItForTheNextStart()
    {
        Play.Fresh();
        StringWriter log = Play.Log();
        Play.Load("Main", 2);
        Play.Click("Options");
        // While paused, 30 frames with the left axis held change neither the time nor the pusher.
        Assert.True(GlobalGameManager.IsPaused());
        string time = Play.Text("TimeIndicator");
        Host.Axis("LeftPusher", 1);
        Host.Step(30);
        Assert.Equal(time, Play.Text("TimeIndicator"));
        Assert.Equal(0, Play.Y("LeftPusher"));

        // Setting the slider writes MasterVolume on the mixer at once and plays a sample sound.
        Play.Find("Slider").GetComponent<Slider>().value = -12;
        Assert.True(Scenes.MixerGroup.audioMixer.GetFloat("MasterVolume", out float volume));
        Assert.Equal(-12, volume);
        Assert.Contains("OptionsPopup plays sample", log.ToString());
        Play.Click("Done");
        Assert.False(GlobalGameManager.IsPaused());
        // The axis is still held at 1, so the pusher rises as soon as Done unpauses.
        Assert.True(Play.Y("LeftPusher") > 0);

        Play.Restart();
        // After a restart the mixer has no MasterVolume until Intro loads and applies the saved
        // -12.
        Assert.False(Scenes.MixerGroup.audioMixer.GetFloat("MasterVolume", out volume));
        Play.Load("Intro");
        Assert.True(Scenes.MixerGroup.audioMixer.GetFloat("MasterVolume", out volume));
        Assert.Equal(-12, volume);
    }

    [Fact]
    public void ProgressLastsBetweenRunsResetClearsItAndUnlockOpensAll50()
    {
        Play.Fresh();
        Play.Load("Main", 2);
        BallTo(2.5f, 3.5f);
        string best = Play.Text("BestTime");

        Play.Restart();
        Play.Load("Intro", 2);
        Assert.Equal("Play (2)", Play.Text("PlayLabel"));
        Play.Click("Select", 2);
        Assert.Equal(best, BestTime(0));

        // Reset clears progress: the label returns to Play (1) and only the first button stays
        // open.
        Play.Click("Reset");
        Assert.Equal("Play (1)", Play.Text("PlayLabel"));
        Play.Click("Close");
        Play.Click("Select", 2);
        Assert.Equal(new[] { true, false }, new[] { Open(0), Open(1) });

        // Unlock fills all 50 levels with 120.00, and all 50 entries are still there after a
        // restart.
        Play.Click("Unlock");
        Play.Click("Close");
        Play.Click("Select", 2);
        Assert.All(Enumerable.Range(0, 50), i => Assert.Equal("120.00", BestTime(i)));
        Play.Restart();
        Assert.Equal(50, GlobalGameManager.Instance.TimesManager.levelCompleteData.Count);
    }

    [Fact]
    public void FinishingLevel50ShowsTheOutroWithItsTimesAndReplayPlaysItAgain()
    {
        Play.Fresh();
        // StartLevel 50 makes Main open Level_50, and finishing it loads Outro instead of a next
        // level.
        GlobalGameManager.StartLevel = 50;
        Play.Load("Main", 2);
        Assert.True(Play.Loaded("Level_50"));
        BallTo(2.5f, 3.5f);
        Assert.True(Play.Loaded("Outro"));
        // Index 49 holds level 50's entry, matching the zero-based slots.
        LevelCompleteData last = GlobalGameManager.Instance.TimesManager.GetCompleteDataItem(49);
        Assert.Equal(last.LevelTimeAsSecondsHundredths(), Play.Text("YourTime"));
        Assert.Equal(last.BestTimeAsSecondsHundredths(), Play.Text("BestTime"));

        Play.Click("Replay", 2);
        Assert.True(Play.Loaded("Level_50"));
        Assert.Equal("50", Play.Text("LevelIndicator"));
    }

    [Fact]
    public void TestSceneRopeAxesMovePushersAndTheBackdropWrapsAt7()
    {
        Play.Fresh();
        Play.Load("Test");
        // Opposite rope axes for 60 frames leave the left pusher at 1 and the right at -1. The
        // left is read from its Rigidbody2D and the right from its transform.
        Host.Axis("RopeLeft", 1);
        Host.Axis("RopeRight", -1);
        Host.Step(60);
        Assert.Equal(1, Play.Find("LeftPusher").GetComponent<Rigidbody2D>().position.y, 3);
        Assert.Equal(-1, Play.Y("RightPusher"), 3);

        Play.Load("Intro", 200);
        // After 200 frames the backdrop sits between 6.5 and 7, and 20 frames later it is between
        // -7 and -6, so it wrapped around.
        Assert.InRange(Play.Find("Backdrop").transform.position.x, 6.5f, 7);
        Host.Step(20);
        Assert.InRange(Play.Find("Backdrop").transform.position.x, -7, -6);
    }

    [Fact]
    public void MouseMovesOnlyThePusherUnderItAndAPullPast24DegreesMovesThePartner()
    {
        Play.Fresh();
        Play.Load("Main", 2);
        Host.Mouse(true, new Vector3(30, 500));
        Host.Step();
        // Rounding to three places lets the exact array comparison pass despite float noise.
        Assert.Equal(new[] { 0.208f, 0f }, new[] { Play.Y("LeftPusher"), Play.Y("RightPusher") }.Select(y => (float)System.Math.Round(y, 3)));
        // A second press higher up, at y 700, leaves the left pusher unchanged.
        Host.Mouse(true, new Vector3(30, 700));
        Host.Step();
        Assert.Equal(0.208f, Play.Y("LeftPusher"), 3);
        Host.Mouse(false, Vector3.zero);

        PushController right = Play.Find("RightPusher").GetComponent<PushController>();
        // UpdateY(2) leaves the partner alone; UpdateY(4.5) lifts it from 0.208 to 2.708, exactly
        // the 2.5 between the two calls.
        right.UpdateY(2);
        Assert.Equal(0.208f, Play.Y("LeftPusher"), 3);
        right.UpdateY(4.5f);
        Assert.Equal(2.708f, Play.Y("LeftPusher"), 3);
    }
}
