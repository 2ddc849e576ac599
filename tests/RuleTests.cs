/*
 * Pins down the limits and timing rules the job tests rest on, with a fresh engine per test and
 * the font sheet and Glyph reader from JobTests.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;
using static JobTests;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    public RuleTests() => Engine.Reset();

    [Fact]
    public void SensitivityStaysWithinFiveAndOneHundred()
    {
        Boot();
        UIController.sensitivity = 10;
        Engine.Step(KeyCode.Minus);
        Engine.Step();
        Engine.Step(KeyCode.Minus);
        // From 10, one Minus gives 5 and the next leaves it at 5; from 95, the second Equals stops
        // at 100, not 105.
        Assert.Equal(5, UIController.sensitivity);
        UIController.sensitivity = 95;
        Engine.Step(KeyCode.Equals);
        Engine.Step();
        Engine.Step(KeyCode.Equals);
        Assert.Equal(100, UIController.sensitivity);
    }

    [Fact]
    public void AScreenThatDoesNotExistIsLoggedAndNothingShows()
    {
        Boot();
        Run(3);
        string log = Output(() =>
        {
            UIController.ShowUI(2, GameState.Win);
            Run(1.5f);
        });
        Assert.Contains("No UI found for L2/Win.", log);
        Assert.False(Showing("Title"));
    }

    [Fact]
    public void SoundsComeTwoFramesApartAndNoneOnceShot()
    {
        new GameObject("SFX").AddComponent<SFX>();
        Run(0.05f);
        int played = 0;
        // The first call plays at once; the second in the same frame and one a frame later are
        // dropped, two frames later one plays, and none does once beenShot is set.
        SFX.PlaySound(() => played++);
        SFX.PlaySound(() => played++);
        Engine.Step();
        SFX.PlaySound(() => played++);
        Assert.Equal(1, played);
        Engine.Step();
        SFX.PlaySound(() => played++);
        Assert.Equal(2, played);
        Run(0.05f);
        SFX.beenShot = true;
        SFX.PlaySound(() => played++);
        Assert.Equal(2, played);
    }

    [Fact]
    public void ALaterDeathReloadsFourSecondsSoonerThanTheFirst()
    {
        Play(1);
        float Death()
        {
            LevelController level = Find<LevelController>();
            // Unscaled time is used because a death slows Time.timeScale; the second reload must
            // come about 4 s sooner, to one decimal place.
            float start = Time.unscaledTime;
            PlayerController.instance.Kill();
            Until(() => Find<LevelController>() != level, 20);
            return Time.unscaledTime - start;
        }
        float first = Death();
        Run(5);
        Assert.Equal(first - 4, Death(), 1);
    }

    [Fact]
    public void ALongWordTakesItsOwnLineAndStaggerDrawsOneMoreCharacterAPass()
    {
        BitmapText text = Text(4);
        text.SetText("abcdefg hi");
        // Wrapping at 4 puts the 7-letter word alone on row 0 and hi on row 1, in a texture 8
        // cells by 2.
        Assert.Equal((16, 4), (text.GetComponent<RawImage>().texture.width, text.GetComponent<RawImage>().texture.height));
        Assert.Equal(('a', 'h'), (Glyph(text, 0, 0), Glyph(text, 0, 1)));

        // A 0.1 s stagger shows only a at once and ab after 0.12 s, which is 7 frames.
        text.Stagger("abc", 0.1f);
        Assert.Equal(('a', '\0'), (Glyph(text, 0, 0), Glyph(text, 1, 0)));
        Run(0.12f);
        Assert.Equal(('b', '\0'), (Glyph(text, 1, 0), Glyph(text, 2, 0)));
    }

    [Fact]
    public void TheWallPullsTheCameraInAndZoomingTakesThatDistance()
    {
        Play(0);
        // 4 / sin 70° ≈ 4.26: the wall holds the camera at this distance even after zooming out
        // with Q or walking, and currZoomDistance takes its negative.
        float wall = 4 / Mathf.Sin(70 * Mathf.Deg2Rad);
        Assert.Equal(wall, Zoom, 2);
        Run(1, KeyCode.Q);
        Assert.Equal(wall, Zoom, 2);
        Assert.Equal(-wall, CameraController.currZoomDistance, 2);
        Run(3, KeyCode.W);
        Assert.Equal(wall, Zoom, 2);
    }
}
