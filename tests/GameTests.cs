/*
 * xUnit tests that drive the game and demo scenes frame by frame through Engine. They check
 * scores, lanes, tempo, the light, result texts, and the SDK calls that the stubs write to the
 * console. The console, the SDK instance, Random and Engine are all static, so parallel runs are
 * turned off and each test builds its own scene. The constructor captures console output, gives
 * PlayerPrefs a fresh temporary file, drops the SDK singleton and seeds Random; Dispose deletes
 * the file. Helpers steer the player with arrow presses and run frames until a condition holds,
 * for at most 2000 frames.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using com.apptutti.sdk;
using com.apptutti.sdk.extra;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable
{
    /// <summary>
    /// Collects everything written to Console, including Debug.Log from the stubs.
    /// </summary>
    StringWriter log = new StringWriter();
    Scene scene;

    public GameTests()
    {
        Console.SetOut(log);
        // GetTempFileName creates an empty file, which PlayerPrefs reads as holding no keys, so
        // GetInt returns its default.
        PlayerPrefs.path = Path.GetTempFileName();
        // Clearing the instance makes GetInstance build a fresh SDK with ads on, payment off and
        // no purchases.
        ApptuttiSDK.instance = null;
        ExtraAT.succeeds = false;
        // A fixed seed makes the values that Random draws repeat from run to run.
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        File.Delete(PlayerPrefs.path);
    }

    /// <summary>
    /// Carriage returns are removed so that expected texts joined with \n match on any platform.
    /// </summary>
    string Log => log.ToString().Replace("\r", "");

    T Get<T>(string name) => scene.Find(name).GetComponent<T>();

    string Shown(string name) => Get<Text>(name).text;

    Manager manager => Get<Manager>("Manager");

    Transform player => scene.Find("Player").transform;

    static GameObject[] Notes() => GameObject.FindGameObjectsWithTag("note");

    void Start(string song)
    {
        scene = Scene.Game();
        // One frame runs before the click, so the scripts' Awake and Start have run before the
        // song button's method is called.
        Engine.Frame();
        scene.Click(song);
    }

    /// <summary>
    /// 2000 frames is 40 s of game time at 0.02 s a frame. The helper returns without failing when
    /// the condition never holds, so the assertion that follows reports the failure.
    /// </summary>
    static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 2000 && !done(); i++)
        {
            Engine.Frame();
        }
    }

    void Steer(float x)
    {
        // One arrow press per frame, stopping within 0.1 of x. Going from 1.5 to 4.5 takes two
        // frames, since each press moves one lane.
        while (Math.Abs(player.position.x - x) > 0.1f)
        {
            Engine.Press(player.position.x < x ? KeyCode.RightArrow : KeyCode.LeftArrow);
            Engine.Frame();
        }
    }

    // The oldest note still on its way to the player.
    GameObject Next()
    {
        // Array.Find returns the first match in Engine.objects order, which is the order the notes
        // were spawned. Notes at z 2.5 or nearer are left out, because they are too close to reach
        // in time.
        Func<GameObject> next = () => Array.Find(Notes(), n => n.GetComponent<Note>().speed > 0 && n.transform.position.z > 2.5f);
        RunUntil(() => next() != null);
        return next();
    }

    // Keeps the player out of the next note's lane until the note is past z.
    GameObject Aside(float z)
    {
        GameObject note = Next();
        // Moves one lane of 1.5 left of the note, or to x 0 when the note is in the leftmost lane.
        // For example, a note at 3 sends the player to 1.5, and a note at -1.5 sends it to 0.
        Steer(note.transform.position.x > -1 ? note.transform.position.x - 1.5f : 0);
        RunUntil(() => note.transform.position.z < z);
        return note;
    }

    int Catch(GameObject note)
    {
        int before = manager.score;
        Steer(note.transform.position.x);
        // A caught note stops with speed 0; the return value is the score change that the catch
        // caused.
        RunUntil(() => note.GetComponent<Note>().speed == 0);
        return manager.score - before;
    }

    [Fact]
    public void ChoosingASongSpawnsNotesInTheLanesWithItsSlices()
    {
        scene = Scene.Game();
        // Song Zero becomes a stereo clip of 3000 frames at 1000 Hz, 3 s long. Each of its 6000
        // values equals its own index, so a slice's first value shows where it was cut.
        AudioClip stereo = Get<SpawnNotes>("Spawner").clips[0] = AudioClip.Create("Stereo", 3000, 2, 1000, false);
        float[] song = new float[6000];
        for (int i = 0; i < song.Length; i++)
        {
            song[i] = i;
        }
        stereo.SetData(song, 0);
        // With the player's collider off, nothing is caught, so all five notes stay in the list.
        Get<Collider>("Player").enabled = false;
        Engine.Frame();
        // The score and misses are preset so the test can check that choosing a song zeroes them.
        manager.score = 4;
        manager.missednotes = 2;
        scene.Click("Zero");
        Assert.Equal((false, 0, 0), (scene.Find("SongChoicePanel").activeSelf, manager.score, manager.missednotes));
        Engine.Run(5);
        GameObject[] notes = Notes();
        // Start frames of the five slices. After the 3000-frame song wraps, the spacing drops from
        // 1000 to 850, matching tempo 0.85 in the tempo test.
        float[] starts = { 0, 1000, 0, 850, 1700 };
        Assert.Equal(starts.Length, notes.Length);
        for (int k = 0; k < notes.Length; k++)
        {
            float[] slice = new float[1802];
            notes[k].GetComponent<AudioSource>().clip.GetData(slice, 0);
            // The 1802 values are 901 interleaved stereo frames. A slice cut at frame 850 reads
            // 1700 first and 3501 last.
            Assert.Equal((2 * starts[k], 2 * starts[k] + 1801), (slice[0], slice[1801]));
            Assert.Contains(notes[k].transform.position.x, new[] { -1.5f, 0, 1.5f, 3, 4.5f });
        }
        // The second note trails the first by 5 units in z, within 0.15.
        Assert.Equal(5, notes[1].transform.position.z - notes[0].transform.position.z, 0.15);
    }

    [Fact]
    public void NoteThatPassesThePlayerIsMissed()
    {
        Start("Zero");
        Get<Collider>("Player").enabled = false;
        GameObject note = Next();
        manager.score = 3;
        Get<Player>("Player").PerfectHit = 4;
        RunUntil(() => !Engine.objects.Contains(note));
        Assert.True(note.transform.position.z < -10);
        Assert.Equal("You Missed!", Shown("scoreTxt"));
        // The miss costs one point, adds one miss and ends the perfect streak: score 3 becomes 2,
        // and PerfectHit 4 becomes 0.
        Assert.Equal((2, 1, 0), (manager.score, manager.missednotes, Get<Player>("Player").PerfectHit));
    }

    [Fact]
    public void ArrowsAndTouchesMoveOneLaneUpToTheEdges()
    {
        scene = Scene.Game();
        Engine.Frame();
        (Action input, float x, float facing)[] steps =
        {
            (() => Engine.Press(KeyCode.RightArrow), 3, 0),
            (() => Engine.Press(KeyCode.RightArrow), 4.5f, 0),
            (() => Engine.Press(KeyCode.RightArrow), 4.5f, 0),
            (() => Engine.Touch(100), 3, 180),
            (() => Engine.Touch(700), 4.5f, 0),
            (() => Engine.Press(KeyCode.LeftArrow), 3, 180),
            (() => Engine.Press(KeyCode.LeftArrow), 1.5f, 180),
            (() => Engine.Touch(100), 0, 180),
            (() => Engine.Touch(100), -1.5f, 180),
            (() => Engine.Press(KeyCode.LeftArrow), -1.5f, 180),
        };
        // Each step gives an input, the expected x and the guitarist's expected yaw. Arrows and
        // touches move one lane of 1.5 and stop at -1.5 and 4.5. A touch at 100 is on the left
        // half of the 800-wide screen and one at 700 is on the right. Moving left faces 180,
        // moving right faces 0, and a blocked move still turns the guitarist.
        foreach ((Action input, float x, float facing) in steps)
        {
            input();
            Engine.Frame();
            Assert.Equal((x, facing), (player.position.x, scene.Find("Guitarist").transform.rotation.eulerAngles.y));
        }
    }

    [Fact]
    public void CaughtNoteScoresPlaysAndShowsPerfectWhenInTime()
    {
        Start("Zero");
        GameObject note = Next();
        Assert.False(Get<Animator>("Dancer").enabled);
        Assert.Equal(1, Catch(note));
        Assert.Equal((false, true, true, 1), (note.GetComponent<MeshRenderer>().enabled, note.GetComponent<AudioSource>().isPlaying,
            Get<Animator>("Dancer").enabled, Get<Player>("Player").PerfectHit));
        GameObject musical = Engine.objects.Find(o => o.name.StartsWith("MusicalNote"));
        Assert.Equal(note.transform.position.z, musical.transform.position.z);
        float[] waits = { 0.1f, 0.1f, 0.4f };
        // The waits add up. The perfect text is hidden at 0.1 s after the catch, shown at 0.2 s
        // and hidden again at 0.6 s.
        bool[] perfectShown = Array.ConvertAll(waits, wait =>
        {
            Engine.Run(wait);
            return Get<Text>("perfectTxt").enabled;
        });
        Assert.Equal(new[] { false, true, false }, perfectShown);
        Engine.Run(0.5f);
        // At 1.1 s the musical note has gone, while the caught note is still there, stopped. The
        // next run shows it is gone by 1.3 s.
        Assert.Equal((false, true, 0f), (Engine.objects.Contains(musical), Engine.objects.Contains(note), note.GetComponent<Note>().speed));
        Engine.Run(0.2f);
        Assert.DoesNotContain(note, Engine.objects);

        // A note dodged until it is within z 1.5 and then caught still scores one point, but it is
        // not perfect, so the streak falls to 0.
        Assert.Equal(1, Catch(Aside(1.5f)));
        Assert.Equal(0, Get<Player>("Player").PerfectHit);
    }

    [Fact]
    public void PerfectStreaksScoreDoubleThenTripleUntilAMiss()
    {
        // The expected scores below rest on the sequence this seed gives.
        UnityEngine.Random.InitState(10);
        Start("Seven");
        int[] scored = new int[12];
        for (int k = 0; k < scored.Length; k++)
        {
            // Before the tenth catch, one note is dodged until it is past z 0, which counts as a
            // miss.
            if (k == 9)
            {
                Aside(0);
            }
            scored[k] = Catch(Next());
            if (k == 5 || k == 8)
            {
                // After the sixth catch the combo shows double, and after the ninth it shows
                // triple.
                Assert.Equal((true, k == 5 ? " X 2" : " X 3"), (scene.Find("ComboTxt").activeSelf, Shown("ComboTxt")));
            }
        }
        // The last catch follows the dodged note's miss, which took its point back.
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 2, 2, 2, 3, 3, 3, -1 + 1 }, scored);
        Assert.Equal((" X 3", 1), (Shown("ComboTxt"), manager.missednotes));
    }

    [Fact]
    public void TempoShortensEachTimeTheSongWraps()
    {
        Start("Zero");
        SpawnNotes spawner = Get<SpawnNotes>("Spawner");
        RunUntil(() => spawner.notesMade == 2);
        // The tempo drops by 0.15 for each wrap of the 3 s song. The first wrap shows the first
        // fast text and the second wrap shows the other.
        Assert.Equal((0.85f, "快速 !"), (spawner.tempo, Shown("FastTxt")));
        RunUntil(() => spawner.notesMade == 5);
        Assert.Equal((0.7f, " 超快速 ! "), ((float)Math.Round(spawner.tempo, 3), Shown("FastTxt")));
        // A short song, chosen again without reset, wraps past the shortest tempo; the frame loop must go on.
        spawner.clips[1] = AudioClip.Create("Short", 500, 1, 1000, false);
        // The short clip lasts 0.5 s. Running in a task with a 5 s limit makes a stalled frame
        // loop fail this assertion instead of hanging the run.
        Assert.True(Task.Run(() =>
        {
            foreach (int made in new[] { 4, 5 })
            {
                // Choosing again without reset keeps the shortened tempo, which the test expects
                // to stop at 0.1.
                scene.Click("ChooseSong");
                scene.Click("One");
                RunUntil(() => spawner.notesMade == made);
            }
        }).Wait(5000));
        Assert.Equal(0.1f, spawner.tempo, 3);
    }

    [Fact]
    public void SongEndShowsResultsAndChoosingAgainClears()
    {
        Start("Zero");
        RunUntil(() => scene.Find("SongChoicePanel").activeSelf);
        Engine.Frame();
        Assert.True(scene.Find("ResultPanel").activeSelf);
        // Accuracy uses integer division: a score of 9 gives 34 * 9 / 9 - 3 = 31 %.
        Assert.Equal((manager.score.ToString(), manager.missednotes.ToString(), (34 * manager.score / 9 - 3) + " %", "9"),
            (Shown("ScoreTxt"), Shown("MissedNotes"), Shown("Accuracy"), Shown("Rating")));
        Assert.Empty(Notes());

        scene.Click("Zero");
        // Clicking a song straight from the result screen starts spawning again; ChooseSong then
        // clears every note.
        Engine.Run(3);
        Assert.NotEmpty(Notes());
        scene.Click("ChooseSong");
        Engine.Frame();
        Assert.Empty(Notes());
        Assert.True(scene.Find("SongChoicePanel").activeSelf);
        manager.combo3 = true;
        scene.Click("reset");
        // Reset restores tempo 1, empties the fast text and clears combo3.
        Assert.Equal((1f, "", false), (Get<SpawnNotes>("Spawner").tempo, Shown("FastTxt"), manager.combo3));
    }

    [Fact]
    public void DiscoLightSwingsBetweenRedAndBlue()
    {
        scene = Scene.Game();
        Engine.Run(0.5f);
        // Run(0.5) is 25 frames. The light is halfway from red to blue at 0.5 s, blue at 1 s and
        // red again at 2 s.
        Assert.Equal(Color.Lerp(Color.red, Color.blue, 0.5f), Get<Light>("Light").color);
        Engine.Run(0.5f);
        Assert.Equal(Color.blue, Get<Light>("Light").color);
        Engine.Run(1);
        Assert.Equal(Color.red, Get<Light>("Light").color);
    }

    [Fact]
    public void GameReachesTheSdkForAdsAndExit()
    {
        scene = Scene.Game();
        Engine.Frame();
        // The banner comes with the game scene's first frame.
        Assert.Contains("Apptutti: banner ad shown", Log);
        scene.Find("ResultPanel").SetActive(true);
        // The result panel must be active before the click, or Click reports the button as off
        // screen.
        scene.Click("ShowInterstitial");
        Assert.Contains("Interstitial Showing\nApptutti: rewarded video played", Log);
        Assert.Equal((true, true, false), (scene.Find("Stage").activeSelf, Get<SpriteRenderer>("Dancer").enabled, scene.Find("ResultPanel").activeSelf));
        scene.Click("ShowMoreGames");
        Assert.Contains("Apptutti: more games shown", Log);
        scene.Click("ExitSdk");
        // The first ExitSdk goes through the SDK's exit. With the SDK exit off, the second one
        // logs the escape path and Game exit instead.
        ApptuttiSDK.GetInstance().useSDKExit = false;
        scene.Click("ExitSdk");
        Assert.EndsWith("the game exits\nEscape key was pressed.\nGame exit\n", Log);
    }

    [Fact]
    public void DemoConsumesEarlierPurchasesAndHidesAdsWhenOff()
    {
        ApptuttiSDK sdk = ApptuttiSDK.GetInstance();
        sdk.paid = true;
        sdk.adsEnabled = false;
        // Init calls back at once, so a paid purchase of 100golds exists for this user before the
        // demo starts. The demo's first frame is expected to consume it and store 100 golds.
        sdk.Init(new IInitListener(user => sdk.Pay("100golds", user.userId, new IPayListener(paid => { }, Console.WriteLine)), Console.WriteLine));
        scene = Scene.Demo();
        Engine.Frame();
        Assert.Equal(("Golds: 100", 100), (Shown("goldText"), PlayerPrefs.GetInt("Golds", 0)));
        // With ads off, the interstitial and video buttons are hidden, but the banner stays.
        Assert.Equal((false, false, true), (scene.Find("InterstitialAd").activeSelf, scene.Find("VideoAd").activeSelf, scene.Find("BannerAd").activeSelf));

        scene = Scene.Demo();
        Engine.Frame();
        // A second demo finds no purchase left to consume, so the golds stay at the stored 100
        // rather than 200.
        Assert.Equal("Golds: 100", Shown("goldText"));
    }

    [Fact]
    public void DemoBuysOnlyWhenPaid()
    {
        scene = Scene.Demo();
        Engine.Frame();
        scene.Click("BuyOneGold");
        Assert.Equal("Golds: 0", Shown("goldText"));
        // While payment is off, the buy fails and only the SDK's refusal is logged.
        Assert.Contains("Apptutti: payment for 100golds not made", Log);
        ApptuttiSDK.GetInstance().paid = true;
        scene.Click("BuyOneGold");
        Assert.Equal(("Golds: 100, Reason: paid", 100), (Shown("goldText"), PlayerPrefs.GetInt("Golds", 0)));
        // Type fires onEndEdit, which sets the product that Buy then pays for and consumes.
        scene.Type("gem");
        scene.Click("Buy");
        Assert.Contains("Consume success, deliver gem to player!", Log);
    }

    [Fact]
    public void DemoVideoAdGivesGoldsAndExitFollowsTheSdk()
    {
        scene = Scene.Demo();
        Engine.Frame();
        scene.Click("VideoAd");
        Assert.Equal("Golds: 10, Reason: video complete", Shown("goldText"));
        foreach (bool sdkExit in new[] { true, false })
        {
            ApptuttiSDK.GetInstance().useSDKExit = sdkExit;
            Engine.Press(KeyCode.Escape);
            Engine.Frame();
            scene.Click("ExitButton");
        }
        // The expected log covers both passes: Escape and ExitButton with the SDK exit on, then
        // with it off.
        Assert.EndsWith("the game exits\nExitButton\nApptutti: the game exits\nEscape key was pressed.\nGame exit\nExitButton\nGame exit\n", Log);
    }

    [Fact]
    public void ExtraCallsReachTheJavaSide()
    {
        string heard = "";
        for (int i = 0; i < 2; i++)
        {
            // The first call is refused and the second succeeds, so the failure message comes
            // before success.
            ExtraAT.succeeds = i == 1;
            ApptuttiExtra.Extra_Method_Two("key" + i, new ExtraListener(() => heard += "success", message => heard += message + ";"));
        }
        Assert.Equal("ExtraAT: key key0 refused;success", heard);
        Assert.Contains("ext_method_two called from com.unity3d.player.UnityPlayerActivity with key key1", Log);
        ApptuttiExtra.Extra_Method_One();
        Assert.Contains("ext_method_one called from com.unity3d.player.UnityPlayerActivity", Log);
    }
}
