using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of shared/JOBS.md, each through the game's own scripts.</summary>
public class JobTests
{
    public JobTests() => Engine.Reset();

    /// <summary>A 16 x 8 sheet of 2 x 2 glyphs, each filled with a red that is its character code.</summary>
    static Texture2D FontSheet()
    {
        var sheet = new Texture2D(32, 16);
        for (int code = 0; code < 128; code++)
            sheet.SetPixels(code % 16 * 2, 16 - (code / 16 + 1) * 2, 2, 2, new Color[4].Select(_ => new Color(code / 255f, 0, 0)).ToArray());
        return sheet;
    }

    /// <summary>The character drawn in a cell of the text, counted from the top left, or 0 for none.</summary>
    static char Glyph(Texture2D tex, int column, int row) =>
        (char)System.Math.Round(tex.GetPixels(column * 2, tex.height - (row + 1) * 2, 2, 2)[0].r * 255);

    [Fact]
    public void Job16_BitmapTextDrawsEachGlyphAndWraps()
    {
        var text = new GameObject("Text", typeof(RectTransform), typeof(RawImage)).AddComponent<BitmapText>();
        (text.font, text.charWidth, text.charHeight, text.wrapText, text.wrapLength) = (FontSheet(), 2, 2, true, 5);

        text.SetText("Hi\nab cd ef");
        var tex = (Texture2D)text.GetComponent<RawImage>().texture;
        Assert.Equal((12, 6), (tex.width, tex.height));
        Assert.Equal("Hi\0\0\0\0|ab cd |ef\0\0\0\0", string.Join("|", Enumerable.Range(0, 3).Select(r =>
            new string(Enumerable.Range(0, 6).Select(c => Glyph(tex, c, r)).ToArray()))));

        text.SetText("");
        Assert.Same(tex, text.GetComponent<RawImage>().texture);
    }
}
