/*
 * Component tests build small scenes with Play.Scene, where Play.Add creates a named object with a
 * component and the trailing arguments pair a field name with its value. The scenes are then
 * driven with Host.Step and pointer events. Covered are the countdown timer, the debug text views,
 * button audio, fades, marked-up text, pixel-to-prefab placement and particle cleanup. The TCP
 * text client is run against a loopback listener. Also covered are the level-times store and the
 * next-level rule.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LantaNor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests
{
    [Fact]
    public void CountdownTimerShowsSecondsHundredthsPausesAndEndsOnce()
    {
        // These locals are filled inside the Play.Scene lambda and used afterwards, so Scene must
        // run the lambda before it returns.
        CountdownTimer timer = null;
        Text text = null;
        Play.Scene(() =>
        {
            text = Play.Add<Text>("Label");
            timer = Play.Add<CountdownTimer>("Timer", "DisplayIndicator", Play.Add<RFLabelValueIndicator>("Indicator", "ValueText", text));
        });
        int ends = 0;
        timer.OnTimerEnd.AddListener(() => ends++);
        Host.Step(10);
        // Until BeginCountdown is called the label stays empty, even across frames.
        Assert.Equal("", text.text);

        timer.BeginCountdown(1);
        Assert.Equal("1:00", text.text);
        // 1:00 becomes 0:50 after 30 frames, so these checks assume half a second per 30 frames
        // and a seconds:hundredths display.
        Host.Step(30);
        Assert.Equal("0:50", text.text);
        timer.Pause();
        Host.Step(30);
        Assert.Equal("0:50", text.text);
        timer.Resume();
        // The last 30 of these 60 frames run past zero; the end event must still fire only once.
        Host.Step(60);
        Assert.Equal("0:00", text.text);
        Assert.Equal(1, ends);
    }

    [Fact]
    public void DebugInfoKeepsTheNewest30LinesAndDebuguiShowsEachPusher()
    {
        DebugInfo info = null;
        Debugui debugui = null;
        Play.Scene(() =>
        {
            info = Play.Add<DebugInfo>("Info", "outputField", Play.Add<Text>("Output"));
            debugui = Play.Add<Debugui>("Debugui", "PushXYZ1", Play.Add<Text>("Left"), "PushXYZ2", Play.Add<Text>("Right"),
                "PushLeft", Play.Add<PushController>("LeftPusher"), "PushRight", Play.Add<PushController>("RightPusher"));
        });
        for (int i = 1; i <= 31; i++)
        {
            info.Append("line " + i);
        }
        string[] lines = Play.Text("Output").Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(30, lines.Length);
        Assert.Equal("line 2", lines[0]);
        Assert.Equal("line 31", lines[29]);

        debugui.PushLeft.DebugStr = "0 Moved";
        debugui.PushRight.DebugStr = "1 Began";
        // Each pusher's DebugStr reaches its Text on the next frame.
        Host.Step();
        Assert.Equal("0 Moved", Play.Text("Left"));
        Assert.Equal("1 Began", Play.Text("Right"));
    }

    [Fact]
    public void ButtonAudioPlaysItsClipsAndIsSilentWhenTheSourceIsDisabled()
    {
        var clips = new[] { new AudioClip { name = "click" }, new AudioClip { name = "enter" }, new AudioClip { name = "exit" } };
        Play.Scene(() => Play.Add<ButtonAudio>("Button", "ButtonClickSound", clips[0], "ButtonEnterSound", clips[1], "ButtonExitSound", clips[2]));
        GameObject button = Play.Find("Button");
        AudioSource source = button.GetComponent<AudioSource>();

        // Every pointer event puts its own clip on the button's AudioSource.
        Host.Enter(button);
        Assert.Same(clips[1], source.clip);
        Host.Click(button);
        Assert.Same(clips[0], source.clip);
        Host.Exit(button);
        Assert.Same(clips[2], source.clip);

        // With the source disabled a click leaves the exit clip in place, so no clip is set.
        source.enabled = false;
        Host.Click(button);
        Assert.Same(clips[2], source.clip);
    }

    [Fact]
    public void FaderOverlayAndCanvasGroupFadeInAndOut()
    {
        FaderOverlay fader = null;
        Image image = null;
        CanvasGroup group = null;
        Play.Scene(() =>
        {
            image = Play.Add<Image>("Overlay");
            fader = Play.Add<FaderOverlay>("Fader", "OverlayImage", image);
            // The fader starts inactive; FadeIn must activate it.
            fader.gameObject.SetActive(false);
            group = Play.Add<RFUICanvasGroupFadeIn>("Panel").GetComponent<CanvasGroup>();
        });
        var events = new List<string>();
        fader.FadeInDoneEvent.AddListener(() => events.Add("in"));
        fader.FadeOutDoneEvent.AddListener(() => events.Add("out"));
        // The canvas group starts nearly transparent, between 0.01 and 0.1 alpha.
        Assert.InRange(group.alpha, 0.01f, 0.1f);

        fader.FadeIn();
        Assert.True(fader.gameObject.activeSelf);
        // Halfway through the fade, 30 frames in, alpha is about 0.5 and no event has fired; 31
        // more frames complete it with exactly one "in".
        Host.Step(30);
        Assert.Empty(events);
        Assert.InRange(image.color.a, 0.4f, 0.6f);
        Host.Step(31);
        Assert.Equal(new[] { "in" }, events);
        Assert.Equal(1, image.color.a);

        // Fading out takes 61 frames, leaves alpha 0 and deactivates the fader. By then the canvas
        // group is fully opaque and its fade component has disabled itself.
        fader.FadeOut();
        Host.Step(61);
        Assert.Equal(new[] { "in", "out" }, events);
        Assert.Equal(0, image.color.a);
        Assert.False(fader.gameObject.activeSelf);
        Assert.Equal(1, group.alpha);
        Assert.False(group.GetComponent<RFUICanvasGroupFadeIn>().enabled);
    }

    [Fact]
    public void TextRendererSetsTextMarkerHeightAndTheF1Font()
    {
        RFDefaultTextRenderer renderer = null;
        var font = new Font();
        Play.Scene(() =>
        {
            renderer = Play.Add<LayoutElement>("Line").gameObject.AddComponent<RFDefaultTextRenderer>();
            renderer.tf = font;
            Play.Add<Image>("Image").transform.SetParent(renderer.transform);
            Play.Add<Text>("Text").transform.SetParent(renderer.transform);
        });
        LayoutElement layout = renderer.GetComponent<LayoutElement>();

        // Plain two-line text hides the marker and sets a preferred height of 28.
        renderer.SetText("one\ntwo", false);
        Assert.Equal("one\ntwo", renderer.TextContent.text);
        Assert.False(renderer.marker.enabled);
        Assert.Equal(28, layout.preferredHeight);

        renderer.SetText("\u0001F1\u0002Big", true);
        Assert.Equal("Big", renderer.TextContent.text);
        Assert.True(renderer.marker.enabled);
        Host.Step();
        Assert.Same(font, renderer.TextContent.font);
        Assert.Equal(15, layout.preferredHeight);
    }

    [Fact]
    public void PixelsToGameObjectsPlacesOnePrefabCopyPerMappedPixel()
    {
        var red = new Color32(255, 0, 0, 255);
        var white = new Color32(255, 255, 255, 255);
        var texture = new Texture2D(2, 2);
        // SetPixels32 fills rows from the bottom, so the red pixels are (0,0) and (1,1); the
        // second has alpha 0 but still gets a copy.
        texture.SetPixels32(new[] { red, white, white, new Color32(255, 0, 0, 0) });
        RFPixelsToGameObjects generator = null;
        Play.Scene(() =>
        {
            var container = new GameObject("Container");
            container.transform.position = new Vector3(5, 0);
            generator = Play.Add<RFPixelsToGameObjects>("Generator", "SourceTexture", texture, "XOffset", 10, "DefaultContainer", container.transform);
            generator.ColorMapping.Add(new RFPixelsToGameObjects.PixelPrefabData { Prefab = Host.Prefab(new GameObject("Block")), Color = red });
        });

        generator.GeneratePrefabs();
        string screen = Host.Print();
        // Copies are parented to the container at its x 5 plus XOffset 10 plus the pixel column:
        // (15, 0) and (16, 1).
        Assert.Contains("Container (5.00, 0.00)\n    Block(Clone) (15.00, 0.00)\n    Block(Clone) (16.00, 1.00)\n  Generator", screen);
    }

    [Fact]
    public void ParticleSelfDestructRemovesItsObjectAfterDurationAndLifetime()
    {
        Play.Scene(() =>
        {
            ParticleSystem particles = Play.Add<ParticleSystem>("Sparks");
            // A duration of 1 s plus a lifetime of 0.5 s gives 1.5 s, which ends between frame 85
            // and frame 95.
            particles.main.duration = 1;
            particles.main.startLifetime = new ParticleSystem.MinMaxCurve(0.5f);
            particles.gameObject.AddComponent<ParticleSelfDestruct>();
        });
        GameObject sparks = Play.Find("Sparks");
        Host.Step(85);
        // Unity's overloaded == makes a destroyed object compare equal to null.
        Assert.True(sparks != null);
        Host.Step(10);
        Assert.True(sparks == null);
    }

    [Fact]
    public void TextTcpClientSendsSplitsOnItsDelimiterReportsStatusAndCloses()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var statuses = new List<RFTCPCLIENTSTATUS>();
        var client = new RFTextTCPClient();
        client.Connect("127.0.0.1", port, (c, status) => statuses.Add(status));
        using (TcpClient server = listener.AcceptTcpClient())
        {
            // By the time the server accepts, the callback has reported CONNECTING and then
            // CONNECTED.
            Assert.Equal(new[] { RFTCPCLIENTSTATUS.SOCKET_CONNECTING, RFTCPCLIENTSTATUS.SOCKET_CONNECTED }, statuses);
            NetworkStream stream = server.GetStream();
            stream.ReadTimeout = 5000;
            client.Write("hello\n");
            Assert.Equal("hello", new StreamReader(stream).ReadLine());

            // The trailing c has no delimiter, so only a and b come back. Read returns null while
            // no full message is waiting, so it is polled up to 500 times, 10 ms apart.
            stream.Write(Encoding.UTF8.GetBytes("a\nb\nc"));
            var received = new List<string>();
            for (int i = 0; i < 500 && received.Count < 2; i++)
            {
                string message = client.Read();
                if (message != null)
                {
                    received.Add(message);
                }
                Thread.Sleep(10);
            }
            Assert.Equal(new[] { "a", "b" }, received);
            Assert.True(client.Connected());
        }
        // After the server side is disposed, the client must notice and clear client_socket within
        // about 5 s.
        for (int i = 0; i < 500 && client.client_socket != null; i++)
        {
            Thread.Sleep(10);
        }
        Assert.False(client.Connected());

        client.Connect("127.0.0.1", port);
        using (TcpClient first = listener.AcceptTcpClient())
        {
            // Connecting again while connected closes the first connection, whose stream then
            // reads 0 bytes at end of stream.
            client.Connect("127.0.0.1", port);
            first.GetStream().ReadTimeout = 5000;
            Assert.Equal(0, first.GetStream().Read(new byte[1]));
        }
        using (TcpClient server = listener.AcceptTcpClient())
        {
            // A 32 MiB write followed by a reset close (linger 0) must still end with
            // client_socket cleared.
            client.Write(new string('x', 32 << 20));
            Thread.Sleep(500);
            server.Client.LingerState = new LingerOption(true, 0);
        }
        for (int i = 0; i < 500 && client.client_socket != null; i++)
        {
            Thread.Sleep(10);
        }
        Assert.Null(client.client_socket);

        // Twenty quick connect, write and close cycles must leave the client disconnected with no
        // socket.
        for (int i = 0; i < 20; i++)
        {
            client.Connect("127.0.0.1", port);
            client.Write("hello\n");
            client.Close();
        }
        Assert.False(client.Connected());
        Assert.Null(client.client_socket);
        listener.Stop();

        // With the listener stopped, the callback reports SOCKET_CONNECT_FAIL as its last status.
        client.Connect("127.0.0.1", port, (c, status) => statuses.Add(status));
        Assert.Equal(RFTCPCLIENTSTATUS.SOCKET_CONNECT_FAIL, statuses.Last());
    }

    [Fact]
    public void LevelTimesPadKeepTheBestRefuseAnotherLevelsSlotAndSurviveALoad()
    {
        Play.Fresh();
        var times = new LevelTimesManager();
        // On a fresh store there is nothing to load, so LoadTimes returns false.
        Assert.False(times.LoadTimes());
        // A time for level 3 pads the list to three entries, which leaves level 1 as the first
        // with no time.
        times.AddTime(30.5f, 3);
        Assert.Equal(3, times.levelCompleteData.Count);
        Assert.Equal(1, times.GetFirstLevelWithNoTime());
        // A slower 40 updates the level time but keeps 30.50 as the best.
        LevelCompleteData third = times.AddTime(40, 3);
        Assert.Equal("40.00", third.LevelTimeAsSecondsHundredths());
        Assert.Equal("30.50", third.BestTimeAsSecondsHundredths());
        // 1.05 formats as 1.05, not 1.04, despite float rounding.
        Assert.Equal("1.05", new LevelCompleteData { LevelTime = 1.05f }.LevelTimeAsSecondsHundredths());

        times.levelCompleteData[0].SetLevelTime(7, 5);
        // Once slot 0 holds other data, AddTime for level 1 returns null.
        Assert.Null(times.AddTime(10, 1));

        var loaded = new LevelTimesManager();
        Assert.True(loaded.LoadTimes());
        // The reloaded slot 0 has LevelNumber -1, slot 2 keeps the 30.5 best, and index 3, past
        // the end, gives null.
        Assert.Equal(-1, loaded.GetCompleteDataItem(0).LevelNumber);
        Assert.Equal(30.5f, loaded.GetCompleteDataItem(2).FastestTime);
        Assert.Null(loaded.GetCompleteDataItem(3));

        // An unreadable file makes LoadTimes return false.
        File.WriteAllText(RFDataStore.GetFullPath("game_data.dat"), "not a list");
        Assert.False(new LevelTimesManager().LoadTimes());
    }

    [Fact]
    public void NextPlayLevelFollowsTheLastCompletedAndWrapsAfter50()
    {
        Play.Fresh();
        GlobalGameManager.LastCompletedLevel = 7;
        // The next level is the last completed plus one; 50 wraps to 1, and a negative value also
        // gives 1.
        Assert.Equal(8, GlobalGameManager.GetNextPlayLevel());
        GlobalGameManager.LastCompletedLevel = 50;
        Assert.Equal(1, GlobalGameManager.GetNextPlayLevel());
        GlobalGameManager.LastCompletedLevel = -3;
        Assert.Equal(1, GlobalGameManager.GetNextPlayLevel());
    }
}
