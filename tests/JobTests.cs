/*
 * Plays the game frame by frame through the Game helpers, then checks what the scripts leave
 * behind: scenes, screens, PlayerPrefs, audio, transforms and textures. The engine, PlayerPrefs
 * and statics such as UIController.sensitivity are shared, so the assembly attribute runs the
 * tests one at a time. FontSheet, Text and Glyph form a round trip: each glyph cell carries its
 * character code in red, so the characters a BitmapText drew can be read back from its texture.
 * Run and Until step 60 frames per simulated second.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of shared/JOBS.md, each through the game's own scripts.</summary>
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this reset comes before every test; Job08 calls
    /// it again to start a second level afresh.
    /// </summary>
    public JobTests() => Engine.Reset();

    /// <summary>A 16 x 8 sheet of 2 x 2 glyphs, each filled with a red that is its character code.</summary>
    public static Texture2D FontSheet()
    {
        // 16 columns of 2 pixels give 32 and 8 rows of 2 give 16, a cell for each code from 0 to
        // 127.
        var sheet = new Texture2D(32, 16);
        // Code 66 lands in column 66 % 16 = 2 and row 66 / 16 = 4 from the top, so its cell starts
        // at x = 4, y = 16 - 5 * 2 = 6, because texture rows count up from the bottom; its red is
        // 66/255.
        for (int code = 0; code < 128; code++)
            sheet.SetPixels(code % 16 * 2, 16 - (code / 16 + 1) * 2, 2, 2, new Color[4].Select(_ => new Color(code / 255f, 0, 0)).ToArray());
        return sheet;
    }

    /// <summary>The character drawn in a cell of a text on that sheet, counted from the top left, or 0 for none.</summary>
    public static char Glyph(BitmapText text, int column, int row)
    {
        var tex = (Texture2D)text.GetComponent<RawImage>().texture;
        // Reads the cell's lower-left pixel and rounds red times 255 back to a code, which absorbs
        // float error; row 1 of a 6-pixel-high texture starts at y = 2.
        return (char)System.Math.Round(tex.GetPixels(column * 2, tex.height - (row + 1) * 2, 2, 2)[0].r * 255);
    }

    public static BitmapText Text(int wrapLength)
    {
        // The RawImage is added first because Glyph reads the drawn text from its texture; 2 by 2
        // glyphs match FontSheet.
        var text = new GameObject("Text", typeof(RectTransform), typeof(RawImage)).AddComponent<BitmapText>();
        (text.font, text.charWidth, text.charHeight, text.wrapText, text.wrapLength) = (FontSheet(), 2, 2, true, wrapLength);
        return text;
    }

    [Fact]
    public void Job01_TitleClearsProgressFadesInBlinksAndTurns()
    {
        // Stored before Boot, so its absence afterwards shows that booting clears saved progress.
        PlayerPrefs.SetInt("level", 1);
        Boot();
        Assert.False(PlayerPrefs.HasKey("level"));
        Assert.Equal(1, Menu.Find("Fader").GetComponent<CanvasRenderer>().GetAlpha());
        Run(3);
        Assert.True(Showing("Title"));
        Assert.Equal(0, Menu.Find("Fader").GetComponent<CanvasRenderer>().GetAlpha());
        var logo = Menu.Find("Title").GetComponent<Image>();
        // 3.5 degrees in the half second that follows is 7 degrees a second; the last argument
        // compares to one decimal place.
        float yaw = initCamRig.instance.transform.localEulerAngles.y;
        Sprite before = logo.sprite;
        Run(0.5f);
        Assert.NotSame(before, logo.sprite);
        Assert.Equal(yaw + 3.5f, initCamRig.instance.transform.localEulerAngles.y, 1);
    }

    [Fact]
    public void Job02_KeyOnTitleRevealsStartScreenWithPlayerName()
    {
        Boot();
        Run(3);
        var text = Menu.Find("L0/Start/Text").GetComponent<BitmapText>();
        (text.font, text.charWidth, text.charHeight) = (FontSheet(), 2, 2);
        Engine.Step(KeyCode.Return);
        Assert.True(Until(() => Showing("L0/Start"), 2));
        // When the screen appears only the first cell is drawn, so characters arrive over time;
        // two seconds later the first eight cells hold a phrase.
        Assert.Equal(('B', '\0'), (Glyph(text, 0, 0), Glyph(text, 1, 0)));
        Run(2);
        Assert.Equal("Ben must", new string(Enumerable.Range(0, 8).Select(c => Glyph(text, c, 0)).ToArray()));
        Assert.Same(Menu.Find("Title").GetComponent<LogoToggle>().b, Menu.Find("Title").GetComponent<Image>().sprite);
        Assert.True(LogoToggle.pressedEnter);
    }

    [Fact]
    public void Job03_KeyOnStartScreenLoadsTheLevelBesideTheMenu()
    {
        StartLevel(0, 1.5f);
        // MainLevel is active while Initialisation stays loaded, so the level is added beside the
        // menu scene; the start screen and bars are hidden and the title rig is gone.
        Assert.True(Active("MainLevel"));
        Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Initialisation").isLoaded);
        Assert.False(Showing("L0/Start"));
        Assert.False(Showing("Bars"));
        Assert.Null(GameObject.Find("TitleCameraRig"));
    }

    [Fact]
    public void Job04_LevelOneTurnsWarOnAndResumesTheMusic()
    {
        Boot();
        Run(3);
        PlayerPrefs.SetInt("level", 1);
        Engine.Step(KeyCode.Return);
        Run(3);
        var music = MusicBehav.instance.GetComponent<AudioSource>();
        // The music is paused just before the loading key, so a playing source afterwards shows
        // the level resumes it; a volume of at most 0.5 that rises a second later shows a fade-in.
        music.Pause();
        Engine.Step(KeyCode.Return);
        Run(1.5f);
        Assert.NotNull(GameObject.Find("War"));
        Assert.Null(GameObject.Find("Snow"));
        Assert.False(Find<FootstepGenerator>().enableGenerate);
        Assert.True(music.isPlaying);
        float volume = music.volume;
        Run(1);
        Assert.InRange(volume, 0, 0.5f);
        Assert.True(music.volume > volume);
    }

    [Fact]
    public void Job05_IntroHoldsControlForFourSecondsThenRetractsTheLetterbox()
    {
        StartLevel(0, 1.5f);
        // With StartLevel's 1.5 s this is 5 s after the loading key, and both controllers are
        // still off; at 6.5 s they are on and the top letterbox bar sits between -5 and 12.
        Run(3.5f);
        Assert.False(Player.GetComponent<PlayerController>().enabled);
        Assert.False(Rig.GetComponent<CameraController>().enabled);
        Run(1.5f);
        Assert.True(Player.GetComponent<PlayerController>().enabled);
        Assert.True(Rig.GetComponent<CameraController>().enabled);
        Assert.InRange(GameObject.Find("Top").GetComponent<RectTransform>().anchoredPosition.y, -5, 12);
    }

    [Fact]
    public void Job06_KeysWalkTheGirlOnTheGroundAndSheTurnsAndBlinks()
    {
        Play(0);
        // One second of W should move her 1.3 to 1.8 units along +z only, about 1.5 units a
        // second.
        Run(1, KeyCode.W);
        Assert.Equal(0, Player.position.x, 2);
        Assert.Equal(0, Player.position.y, 2);
        Assert.InRange(Player.position.z, 1.3f, 1.8f);
        Run(0.8f, KeyCode.D);
        Assert.True(Player.position.x > 0.8f);
        // A dot above 0.9 means the model faces within about 26 degrees of +x.
        Assert.True(Vector3.Dot(Player.Find("Model").forward, Vector3.right) > 0.9f);
        Assert.True(Until(() => Player.Find("Model/Eyelids").gameObject.activeSelf, 9));
    }

    [Fact]
    public void Job07_CameraFollowsOrbitsWithinPitchAndZooms()
    {
        Play(0);
        Run(3, KeyCode.W);
        Run(1);
        Assert.True(Vector3.Distance(Rig.position, Player.position + Vector3.up) < 0.1f);
        float yaw = Rig.localEulerAngles.y;
        Run(0.1f);
        Engine.Step(new Vector2(0.1f, 0));
        // A horizontal delta of 0.1 turns the yaw by 0.1 times the sensitivity, wrapped into 0 to
        // 360.
        Assert.Equal((yaw + 0.1f * UIController.sensitivity) % 360, Rig.localEulerAngles.y, 1);
        Engine.Step(new Vector2(0, -100));
        // Large vertical deltas pin the pitch: -100 gives 45 degrees and +100 gives 10.
        Assert.Equal(45, Rig.localEulerAngles.x, 1);
        Engine.Step(new Vector2(0, 100));
        Assert.Equal(10, Rig.localEulerAngles.x, 1);
        Run(2, KeyCode.E);
        Assert.Equal(2, Zoom, 2);
        Run(2, KeyCode.Q);
        Assert.Equal(8, Zoom, 2);
    }

    [Fact]
    public void Job08_StepsLeaveFadingPrintsOnSnowAndSoundWoodOnTheBoardwalk()
    {
        Play(0);
        var sound = Player.Find("Model").GetComponent<AudioSource>();
        Run(1.5f, KeyCode.W);
        int prints = Object.FindObjectsOfType<FootstepFade>().Length;
        Assert.True(prints > 0);
        Material print = Find<FootstepFade>().GetComponent<Projector>().material;
        Assert.StartsWith("snow step", sound.clip.name);
        Until(() => Player.position.z > 5, 2, KeyCode.W);
        prints = Object.FindObjectsOfType<FootstepFade>().Length;
        Run(0.8f, KeyCode.W);
        Assert.StartsWith("wood step", sound.clip.name);
        Assert.Equal(prints, Object.FindObjectsOfType<FootstepFade>().Length);
        Run(5.5f);
        Assert.Empty(Object.FindObjectsOfType<FootstepFade>());
        // Relies on Unity-style Object equality, where a destroyed object equals null; after 5.5 s
        // standing still the prints and that material are gone.
        Assert.True(print == null);

        Engine.Reset();
        Play(1);
        Run(1.5f, KeyCode.W);
        Assert.Empty(Object.FindObjectsOfType<FootstepFade>());
    }

    [Fact]
    public void Job09_SnowballsArcAndGoAndOneKillsTheGirlInTheLineOfFire()
    {
        Play(0);
        // Level 0 holds 1 to 30 snowballs; walking right for 1.5 s must bring the loss screen
        // within 15 s and unload MainLevel.
        Assert.InRange(Object.FindObjectsOfType<Snowball>().Length, 1, 30);
        Run(1.5f, KeyCode.D);
        Assert.True(Until(() => Showing("L0/Loss"), 15));
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("MainLevel").isLoaded);
    }

    [Fact]
    public void Job10_ShotsLeaveImpactsAndAHitPlaysTheDeathSequenceAndReloads()
    {
        Play(1);
        ParticleAutoKill impact = Find<ParticleAutoKill>();
        Assert.Equal("Impact(Clone)", impact.name);
        Run(1.1f);
        Assert.True(impact == null);

        LevelController level = Find<LevelController>();
        Run(1, KeyCode.W);
        Run(1.5f, KeyCode.D);
        Assert.True(Until(() => Object.FindObjectsOfType<ParticleAutoKill>().Any(p => p.name == "Blood(Clone)"), 10));
        Run(1);
        // One second after a Blood clone appears, time runs at 0.01 to 0.5 speed, the music has
        // stopped and the pitch exceeds 20 degrees.
        Assert.InRange(Time.timeScale, 0.01f, 0.5f);
        Assert.False(MusicBehav.instance.GetComponent<AudioSource>().isPlaying);
        Assert.True(Rig.localEulerAngles.x > 20);
        // A controller other than the one saved, with MainLevel active, means the level was loaded
        // again.
        Assert.True(Until(() => Find<LevelController>() != level && Active("MainLevel"), 15));
    }

    [Fact]
    public void Job11_EndZoneWinsEachLevelAndTheLastLeadsToTheFinalScene()
    {
        Play(0);
        Assert.True(Until(() => Showing("L0/Win"), 12, KeyCode.W));
        // Winning stores 1 as the next level; Return then leads to level 1's start screen and its
        // intro.
        Assert.Equal(1, PlayerPrefs.GetInt("level"));
        Run(3);
        Engine.Step(KeyCode.Return);
        Run(3);
        Assert.True(Showing("L1/Start"));
        Engine.Step(KeyCode.Return);
        Run(7);
        Assert.True(Until(() => Showing("L1/Win"), 12, KeyCode.W));
        Run(3);
        Engine.Step(KeyCode.Return);
        Run(0.5f);
        Assert.True(MusicBehav.instance.GetComponent<AudioSource>().volume < 0.6f);
        Run(1);
        Assert.True(Active("FinalScene"));
    }

    [Fact]
    public void Job12_FinalSceneFadesInAndReturnBringsBackTheTitle()
    {
        // There is no Boot: build index 3 is loaded directly, twice, so the way back to the title
        // must also work on a second visit.
        Scenes.Register();
        for (int visit = 0; visit < 2; visit++)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(3);
            Run(3.1f);
            Assert.Equal(0, GameObject.Find("Fade").GetComponent<RawImage>().color.a);
            Assert.Equal(0, GameObject.Find("Fader").GetComponent<CanvasRenderer>().GetAlpha(), 2);
            Engine.Step(KeyCode.Return);
            Run(1.5f);
            Assert.True(Active("Initialisation"));
            Run(2);
            Assert.True(Showing("Title"));
        }
    }

    [Fact]
    public void Job13_MinusAndEqualsChangeTheSensitivityWithAToast()
    {
        UIController.sensitivity = 25;
        Boot();
        Run(3);
        Engine.Step(KeyCode.Equals);
        Assert.Equal(30, UIController.sensitivity);
        // Toast textures are 8 pixels per character, so 14 characters give 112.
        Assert.Equal("Mouse sens: 30".Length * 8, Menu.Find("Toast").GetComponent<RawImage>().texture.width);
        Run(0.5f);
        Assert.Equal(1, Menu.Find("Toast").GetComponent<CanvasRenderer>().GetAlpha(), 1);
        Engine.Step(KeyCode.Minus);
        Assert.Equal(25, UIController.sensitivity);
        Run(2);
        Assert.Equal(0, Menu.Find("Toast").GetComponent<CanvasRenderer>().GetAlpha());
        Assert.True(Showing("Title"));
    }

    [Fact]
    public void Job14_FToggleFullscreenAtTheHighestResolutionAndBack()
    {
        Boot();
        Engine.Step(KeyCode.F);
        Run(0.1f);
        // Each F followed by 0.1 s toggles between 1920 x 1080 fullscreen and 960 x 540 windowed,
        // with toasts 80 and 64 pixels wide.
        Assert.Equal((true, 1920, 1080), (Screen.fullScreen, Screen.width, Screen.height));
        Assert.Equal("Fullscreen".Length * 8, Menu.Find("Toast").GetComponent<RawImage>().texture.width);
        Engine.Step(KeyCode.F);
        Run(0.1f);
        Assert.Equal((false, 960, 540), (Screen.fullScreen, Screen.width, Screen.height));
        Assert.Equal("Windowed".Length * 8, Menu.Find("Toast").GetComponent<RawImage>().texture.width);
    }

    [Fact]
    public void Job15_CanvasScalesByScreenHeightOverReferenceHeight()
    {
        Screen.SetResolution(1920, 1080, false, 60);
        Engine.Step();
        Boot();
        Assert.Equal(2, Find<CanvasScaler>().scaleFactor);
    }

    [Fact]
    public void Job16_BitmapTextDrawsEachGlyphAndWraps()
    {
        BitmapText text = Text(5);
        text.SetText("Hi\nab cd ef");
        var tex = (Texture2D)text.GetComponent<RawImage>().texture;
        // 12 x 6 pixels is 6 columns by 3 rows: Hi, then ab cd with its trailing space in cell six
        // after wrapping at 5, then ef; cells left empty read 0.
        Assert.Equal((12, 6), (tex.width, tex.height));
        Assert.Equal("Hi\0\0\0\0|ab cd |ef\0\0\0\0", string.Join("|", Enumerable.Range(0, 3).Select(r =>
            new string(Enumerable.Range(0, 6).Select(c => Glyph(text, c, r)).ToArray()))));

        text.SetText("");
        Assert.Same(tex, text.GetComponent<RawImage>().texture);
    }

    [Fact]
    public void Job17_SceneLoadersLogFadeAndLoadTheirNextScenes()
    {
        // Four small scenes replace the game's; the Intro and Menu factories find the objects they
        // just made by name to wire up the RawImage.
        Engine.AddScene(0, "Boot", () => new GameObject("Init").AddComponent<Initialisation>());
        Engine.AddScene(1, "Intro", () => new GameObject("Intro", typeof(RectTransform), typeof(RawImage), typeof(IntroSceneTransition))
            .GetComponent<IntroSceneTransition>().ri = GameObject.Find("Intro").GetComponent<RawImage>());
        Engine.AddScene(2, "Menu", () => new GameObject("Fade", typeof(RectTransform), typeof(RawImage), typeof(TransitionController))
            .GetComponent<TransitionController>().Set("fade", GameObject.Find("Fade").GetComponent<RawImage>()).Set("nextScene", 3));
        Engine.AddScene(3, "Again", () => new GameObject("Again").AddComponent<InitSceneBehaviour>());

        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        // 0.05 s is 3 frames, enough to log initialisation and the resolution and to reach Intro.
        string log = Output(() => Run(0.05f));
        Assert.Contains("Doing initialisation", log);
        Assert.Contains("1920 x 1080 @ 60Hz", log);
        Assert.True(Active("Intro"));
        Run(3);
        Assert.Equal(0, GameObject.Find("Intro").GetComponent<RawImage>().color.a, 1);
        Run(3.1f);
        Assert.True(Active("Menu"));
        Run(1.1f);
        Assert.Equal(0, GameObject.Find("Fade").GetComponent<RawImage>().color.a);
        Engine.Step(KeyCode.E);
        // E on the menu reaches Again within 1.1 s, and one frame later Intro is active again.
        Assert.True(Until(() => Active("Again"), 1.1f));
        Engine.Step();
        Assert.True(Active("Intro"));
    }

    [Fact]
    public void Job18_EndZoneAndBoardwalkPulseAndTheSplashScales()
    {
        StartLevel(0, 1.5f);
        Material end = GameObject.Find("EndZone").GetComponent<MeshRenderer>().material;
        Material wood = GameObject.Find("Boardwalk").GetComponent<MeshRenderer>().material;
        Transform splash = GameObject.Find("Splash").transform;
        // ToList runs the 30 steps once, in order; left lazy, each Assert.All and Distinct below
        // would enumerate again and step the engine 30 more times.
        var seen = Enumerable.Range(0, 30).Select(_ => { Engine.Step(); return (end.color.a, wood.color.r, splash.localScale.z); }).ToList();
        Assert.All(seen, s => Assert.InRange(s.Item1, 0, 0.4f));
        Assert.All(seen, s => Assert.InRange(s.Item3, -0.05f, 0.05f));
        Assert.Equal(0.2f, wood.color.a);
        // More than 20 distinct values in 30 frames means each of the three values changes nearly
        // every frame.
        Assert.True(seen.Select(s => s.Item1).Distinct().Count() > 20);
        Assert.True(seen.Select(s => s.Item2).Distinct().Count() > 20);
        Assert.True(seen.Select(s => s.Item3).Distinct().Count() > 20);
    }
}
