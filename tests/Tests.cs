using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenreVel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static, so the tests run one at a time, each from Engine.Reset().
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Tests
{
    private readonly StringWriter output = new StringWriter();

    public Tests()
    {
        Engine.Reset();
        // Engine.Reset leaves persistentDataPath alone, so each test gets its own empty folder for
        // the ES2 files and sees no saves from another test or run.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        // Engine.Print and Debug.Log write to the console, so after this every printed line lands
        // in output, where Log and At read it.
        System.Console.SetOut(output);
        // Reset in the line above cleared the registered scenes, so they are added again; a test
        // may add extra scenes of its own after this.
        Program.AddScenes();
    }

    private string Log => output.ToString();

    /// <summary>
    /// The game time of the first printed line that holds the text.
    /// </summary>
    private double At(string text)
    {
        // Each printed line starts with the game time as "0.00" and a space, so the first token is
        // the time; "1.23 scene loaded: Intro" gives 1.23. First throws if no line holds the text.
        return double.Parse(Log.Split('\n').First(line => line.Contains(text)).Split(' ')[0]);
    }

    private static void Load(params string[] sceneNames)
    {
        foreach (string sceneName in sceneNames)
        {
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        }
        // Queued loads run only inside Engine.Frame, so one frame loads the scenes in the given
        // order. In that frame their components get Awake after each build, then Start, then one
        // Update.
        Engine.Frame();
    }

    private static T Find<T>() where T : Object
    {
        // Takes the first match in the order components were added; it throws if there is none.
        return Object.FindObjectsOfType<T>()[0];
    }

    private class StateMachine : FSM
    {
        public int initStarts;
        public int nextStarts;
        public readonly List<float> timesInNext = new List<float>();

        protected override IEnumerator InitStart()
        {
            initStarts++;
            yield break;
        }

        protected override void InitUpdate()
        {
        }

        public IEnumerator NextStart()
        {
            nextStarts++;
            yield break;
        }

        public void NextUpdate()
        {
            timesInNext.Add(timeInState);
        }
    }

    [Fact]
    public void FsmSwitchesOnTheNextFrameAndCountsTimeInState()
    {
        // The object is made outside any scene build, so Engine.Add calls Awake at once; Start
        // waits for the next Frame.
        StateMachine machine = new GameObject("machine").AddComponent<StateMachine>();
        Engine.Frame();
        Assert.Equal(1, machine.initStarts);
        machine.Go(machine.NextStart, machine.NextUpdate);
        // The assertion expects Go only to queue the switch; the new state's start runs on a later
        // frame.
        Assert.Equal(0, machine.nextStarts);
        Engine.Frame();
        // Asking again for the state already current must not restart it: nextStarts stays 1 and
        // the time in state keeps counting.
        machine.Go(machine.NextStart, machine.NextUpdate);
        Engine.Frame();
        Assert.Equal(1, machine.nextStarts);
        // The update on the switching frame sees 0, and the one a frame later sees one 1/60 s
        // frame.
        Assert.Equal(new[] { 0, 1 / 60f }, machine.timesInNext);

        StateMachine fixedMachine = new GameObject("fixed").AddComponent<StateMachine>();
        fixedMachine.updateType = FSM.UpdateType.FixedUpdate;
        fixedMachine.Go(fixedMachine.NextStart, fixedMachine.NextUpdate);
        // With a 0.02 s frame, fixedTime reaches fixedDeltaTime exactly once, so each of these
        // frames sends one FixedUpdate.
        Engine.Frame(0.02f);
        Engine.Frame(0.02f);
        Assert.Equal(new[] { 0, Time.fixedDeltaTime }, fixedMachine.timesInNext);
    }

    [Fact]
    public void TimeManagerCapsTheFrameTimeAndScalesEachGroup()
    {
        Load("HotManagers");
        // A 0.2 s frame is expected to be capped near 0.0667 s. A menu scale of 0.5 should then
        // halve that to 0.0333, while the game group keeps its scale of 1.
        Engine.Frame(0.2f);
        Assert.Equal(0.0667f, TimeManager.deltaTime, 0.0001f);
        TimeManager.SetTimeScale(0.5f, TimeManager.TimeGroup.menu);
        Assert.Equal(0.0333f, TimeManager.GetDeltaTime(TimeManager.TimeGroup.menu), 0.0001f);
        Assert.Equal(1, TimeManager.GetTimeScale(TimeManager.TimeGroup.game));
    }

    [Fact]
    public void IntroFadesOutTheLoopsAndPlaysItsMusicOnce()
    {
        AudioSource loop = null;
        AudioSource effect = null;
        AudioSource Playing(bool looping)
        {
            AudioSource source = new GameObject("source").AddComponent<AudioSource>();
            source.clip = new AudioClip("clip", 10);
            source.loop = looping;
            source.Play();
            return source;
        }
        Engine.AddScene("Music", () =>
        {
            loop = Playing(true);
            effect = Playing(false);
        });
        // Both scenes load in one frame, so the sources made by Music are playing before Intro
        // starts.
        Load("HotManagers", "Music");
        Load("Intro");
        Engine.Run(0.25f);
        // After 15 frames the loop is expected at half volume; with a 0.5 s fade, FadeOutAndStop
        // gives 1 × (1 − 0.25 / 0.5) = 0.5.
        Assert.Equal(0.5f, loop.volume, 0.05f);
        Engine.Run(0.25f);
        Assert.False(loop.isPlaying);
        Assert.Equal(0, loop.volume);
        // StopAllLoops picks only sources that loop, so the one-shot effect is untouched.
        Assert.True(effect.isPlaying);
        Assert.Single(Log.Split('\n'), line => line.Contains("sound started: Intro music, volume 1, pitch 1"));
    }

    [Fact]
    public void SceneChangesAndTheSplashScreenFadeTheOverlay()
    {
        Engine.AddScene("Level", () => { });
        Load("HotManagers");
        Image overlay = Find<ScreenFadeManager>().GetComponent<Image>();
        // The overlay is expected to be black after 0.5 s, with Level made active one frame later.
        // It should then fade back to clear over another 0.5 s.
        Find<SceneLoadManager>().StartCoroutine(SceneLoadManager.WaitLoadSceneAdditive("Level", 1));
        Engine.Run(0.5f);
        Assert.Equal(1, overlay.color.a, 0.01f);
        Assert.False(SceneLoadManager.IsSceneActive("Level"));
        Engine.Frame();
        Assert.True(SceneLoadManager.IsSceneActive("Level"));
        Engine.Run(0.5f);
        Assert.Equal(0, overlay.color.a, 0.01f);

        Load("Splash");
        // Loading Splash is expected to snap the overlay to black in the same frame, then fade it
        // to half in 1.5 s and to clear by 3 s.
        Assert.Equal(1, overlay.color.a, 0.01f);
        Engine.Run(1.5f);
        Assert.Equal(0.5f, overlay.color.a, 0.02f);
        Engine.Run(1.5f);
        Assert.Equal(0, overlay.color.a, 0.01f);
    }

    [Fact]
    public void TheStartRunsFromPreloadToTheGameScene()
    {
        Load("Preload");
        Engine.Run(16);
        Assert.True(At("scene loaded: HotManagers") < At("scene loaded: Intro"));
        Assert.Contains("analytics event: Game Start platform=LinuxPlayer", Log);
        Assert.Contains("sound started: Intro music", Log);
        Assert.True(At("scene made active: Splash") < At("scene unloaded: Intro"));
        Assert.Contains("analytics event: Game Start - Desktop platform=LinuxPlayer", Log);
        // Worked case: if the Splash music starts at time s, the Game scene is expected to load at
        // s + 5 − 1 + 1.5 = s + 5.5, within 0.05 s.
        double gameLoad = At("sound started: Splash music") + Find<SplashScreen>().splashScreenMusic.length - 1 + 3 * 0.5;
        Assert.Equal(gameLoad, At("scene loaded: Game"), 0.05);
        Assert.Contains("scene unloaded: Preload", Log);
        Assert.Contains("Reset persistent data", Log);
        PlatformSpecificText controls = Find<PlatformSpecificText>();
        Assert.Equal(controls.pcText, controls.GetComponent<Text>().text);
    }

    [Fact]
    public void CharacterUnlockedTextShowsOneNoticeAtATimeAndBlinksInItsLastSecond()
    {
        CharacterUnlockedText notice = new GameObject("notice").AddComponent<CharacterUnlockedText>();
        Text text = notice.GetComponent<Text>();
        RectTransform rectTransform = notice.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(0, 10);
        Engine.Frame();
        notice.DisplayMessage("New character!");
        Engine.Run(1);
        // A message sent while one is shown is expected to be dropped, not queued.
        notice.DisplayMessage("Dropped");
        Engine.Run(0.9f);
        Assert.Equal("New character!", text.text);
        Assert.Equal(1, text.color.a, 0.01f);
        // The notice starts at y 10 and is expected near 50 by 1.9 s.
        Assert.Equal(50, rectTransform.anchoredPosition.y, 1f);
        Engine.Run(0.15f);
        // Near the end of its showing, the text blinks: alpha 0 at 2.05 s and back to 1 at 2.2 s.
        Assert.Equal(0, text.color.a);
        Engine.Run(0.15f);
        Assert.Equal(1, text.color.a);
        Engine.Run(0.85f);
        Assert.Equal(string.Empty, text.text);
        Assert.Equal("OffStart", notice.GetStateStart().Method.Name);
        notice.DisplayMessage("Another");
        Assert.Equal("Another", text.text);
        // After the notice ends, the next message shows at once and its position is reset to the
        // starting y of 10.
        Assert.Equal(10, rectTransform.anchoredPosition.y);
    }

    [Fact]
    public void PersistentDataKeepsTheUnlockedCharactersForTheNextRun()
    {
        Load("HotManagers");
        Assert.Equal(1, PersistentData.charactersUnlocked);
        PersistentData.charactersUnlocked = 3;
        PersistentData.score = 7;
        PersistentData.Save();
        // Reset keeps persistentDataPath, so the load below reads the file saved just above from
        // the same folder.
        Engine.Reset();
        Program.AddScenes();
        Load("HotManagers");
        Assert.Equal(3, PersistentData.charactersUnlocked);
        // Only the unlocked characters are expected back; the score returns to 0.
        Assert.Equal(0, PersistentData.score);
    }

    [Fact]
    public void PlatformSpecificTextShowsTheMobileTextOnAndroid()
    {
        // This is set after the constructor because Engine.Reset restores LinuxPlayer.
        Application.platform = RuntimePlatform.Android;
        Load("Game");
        PlatformSpecificText controls = Find<PlatformSpecificText>();
        Assert.Equal(controls.mobileText, controls.GetComponent<Text>().text);
    }

    [Fact]
    public void SceneLoadManagerLoadsReloadsAndUnloadsEachSceneOnce()
    {
        int builds = 0;
        Text levelText = null;
        Engine.AddScene("Level", () =>
        {
            builds++;
            levelText = new GameObject("level").AddComponent<Text>();
        });
        Load("HotManagers");
        SceneLoadManager manager = Find<SceneLoadManager>();
        SceneLoadManager.PreloadScene("Level");
        SceneLoadManager.PreloadScene("Level");
        Engine.Run(1);
        // No build runs while the scene is only preloaded; Engine loads async operations only once
        // allowSceneActivation is true.
        Assert.Equal(0, builds);
        manager.StartCoroutine(SceneLoadManager.WaitLoadSceneAdditive("Level", 1, true));
        Engine.Run(0.55f);
        Assert.Equal(1, builds);
        Assert.Contains("scene made active: Level", Log);
        // Asking to load a scene that is already loaded is expected to finish at once, so the
        // first MoveNext returns false.
        Assert.False(SceneLoadManager.WaitLoadSceneAdditive("Level", 1, true).MoveNext());

        Text firstText = levelText;
        manager.StartCoroutine(SceneLoadManager.WaitReloadSceneAdditive("Level", 0));
        Engine.Run(0.05f);
        Assert.Equal(2, builds);
        // Unloading removed the old scene's components, so only the rebuilt Text remains.
        Assert.Equal(new[] { levelText }, Object.FindObjectsOfType<Text>());
        Assert.NotSame(firstText, levelText);

        SceneLoadManager.ForceLoadSceneAdditive("Level");
        Engine.Frame();
        // Force-loading a scene that is already loaded is expected not to build it again.
        Assert.Equal(2, builds);
        SceneLoadManager.UnloadScene("Level");
        Engine.Frame();
        Assert.False(SceneLoadManager.IsSceneActive("Level"));
    }

    [Fact]
    public void IntroTextsFadeInOnTheirOwnColourAndTheTextFadesOutFirst()
    {
        Text text = null;
        Image image = null;
        Engine.AddScene("Texts", () =>
        {
            text = new GameObject("text").AddComponent<Text>();
            text.color = new Color(1, 0, 0, 1);
            image = new GameObject("image").AddComponent<Image>();
            image.color = new Color(0, 0, 1, 1);
            foreach (GameObject gameObject in new[] { text.gameObject, image.gameObject })
            {
                Obrenex_IntroText introText = gameObject.AddComponent<Obrenex_IntroText>();
                introText.FadeInTime = 1;
                introText.fadeOutTime = 4;
            }
        });
        Load("Texts");
        Engine.Run(0.95f);
        Assert.Equal(0, text.color.a);
        // Both intro elements are expected to start fully transparent and stay so until almost 1
        // s.
        Assert.Equal(0, image.color.a);
        Engine.Run(3);
        Assert.Equal(0, text.color.g, 0.01f);
        Assert.Equal(1, text.color.a, 0.01f);
        // After fading in, each keeps its own colour: the text stays red and the image keeps its
        // red channel at 1.
        Assert.Equal(1, image.color.r, 0.01f);
        Assert.Equal(1, image.color.a, 0.01f);
        Engine.Run(0.5f);
        // With equal fade times, the text is expected to fade out ahead of the image.
        Assert.True(text.color.a < image.color.a && image.color.a < 0.5f);
    }
}
