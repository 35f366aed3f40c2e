// The start: does the engine player's part and no more. The scenes are registered with Engine.AddScene in
// place of the engine's scene files; Main loads the first scene, runs frames until the Game scene is shown and
// prints what the screen shows. The audio clips are blank placeholders: a name and a length.
using RenreVel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void AddScenes()
    {
        Engine.AddScene("Preload", () =>
        {
            new GameObject("Preload").AddComponent<PreloadGame>().scenesToLoad = new[] { "Intro" };
        });
        Engine.AddScene("HotManagers", () =>
        {
            GameObject managers = new GameObject("Managers");
            managers.AddComponent<SceneLoadManager>();
            managers.AddComponent<TimeManager>();
            managers.AddComponent<PersistentData>();
            managers.AddComponent<SoundManager>();
            new GameObject("Screen fade").AddComponent<ScreenFadeManager>().GetComponent<Image>().color = new Color(0, 0, 0, 0);
        });
        Engine.AddScene("Intro", () =>
        {
            Obrenex_Intro intro = new GameObject("Intro").AddComponent<Obrenex_Intro>();
            intro.music = new AudioClip("Intro music", 8);
            intro.nextScene = "Splash";
            GameObject logo = new GameObject("Logo");
            logo.AddComponent<Image>();
            logo.AddComponent<Obrenex_IntroText>().fadeOutTime = 5;
            GameObject title = new GameObject("Title");
            title.AddComponent<Text>().text = "OBRENEX";
            Obrenex_IntroText titleText = title.AddComponent<Obrenex_IntroText>();
            titleText.FadeInTime = 1;
            titleText.fadeOutTime = 5;
        });
        Engine.AddScene("Splash", () =>
        {
            SplashScreen splash = new GameObject("Splash").AddComponent<SplashScreen>();
            splash.splashScreenMusic = new AudioClip("Splash music", 5);
            splash.nextLevel = "Game";
        });
        Engine.AddScene("Game", () =>
        {
            new GameObject("Character unlocked").AddComponent<CharacterUnlockedText>();
            PlatformSpecificText controls = new GameObject("Controls").AddComponent<PlatformSpecificText>();
            controls.mobileText = "Tap to jump";
            controls.pcText = "Press space to jump";
        });
    }

    public static void Main()
    {
        AddScenes();
        SceneManager.LoadScene("Preload", LoadSceneMode.Additive);
        Engine.Run(16);
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            System.Console.WriteLine(text.gameObject.name + ": \"" + text.text + "\", alpha " + text.color.a);
        }
        System.Console.WriteLine("Fade overlay: alpha " + Object.FindObjectsOfType<ScreenFadeManager>()[0].GetComponent<Image>().color.a);
    }
}
