using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(RawImage))]
public class BitmapText : MonoBehaviour
{
    public Texture2D font;
    public int charWidth;
    public int charHeight;
    public bool wrapText;
    public int wrapLength;

    string staggerText;
    float staggerDuration;
    int staggerCount;
    bool staggering;
    Texture2D texture;

    public void Start()
    {
    }

    public void SetText(string s)
    {
        // An empty string leaves the previous texture in place rather than building a zero-size
        // texture.
        if (s.Length == 0) return;
        var rawImg = GetComponent<RawImage>();
        // Each call builds a new texture, so the one that the previous call built is released.
        Destroy(texture);
        rawImg.texture = texture = CreateTex(s);
        rawImg.SetNativeSize();
    }

    public void Stagger(string s, float durationBetweenChars)
    {
        this.staggerText = s;
        this.staggerDuration = durationBetweenChars;
        // Started by name so that StopCoroutine("StaggerSetText") can address it.
        StartCoroutine("StaggerSetText");
    }

    /// <summary>
    /// Rebuilds the whole texture once per revealed character, so a string of n characters creates
    /// n textures, each releasing the one before.
    /// </summary>
    IEnumerator StaggerSetText()
    {
        staggering = true;
        this.staggerCount = 0;

        // Each pass draws one more character, from 1 to the full length, with staggerDuration
        // between them.
        while(staggerCount < staggerText.Length)
        {
            SetText(this.staggerText);
            this.staggerCount++;
            yield return new WaitForSeconds(this.staggerDuration);
        }

        staggering = false;
    }

    public Texture2D CreateTex(string s)
    {
        //String arraying
        string[] lines = s.Split(new string[] { "\n" }, System.StringSplitOptions.None);
        lines = ValidateLines(lines);
        //Figure out the size of the whole texture to draw
        int l = GetLengthOfLongestLine(lines);
        //Create a blank texture to set the "pixels" for the font
        Texture2D tex = new Texture2D(l * charWidth, lines.Length * charHeight, font.format, false, true);
        tex.filterMode = FilterMode.Point;
        tex.wrapMode = TextureWrapMode.Clamp;
        // Clears to transparent black, because a new texture's initial contents are not blank.
        tex.SetPixels(new Color[tex.width * tex.height], 0);
        int baseCount = 0;
        for (int i = 0; i < lines.Length; i++)
        {
            //For each vertical line, set the y to 
            //be the h of the whole texture minus the 
            //current # of characters.
            int y = tex.height - (i * charHeight);
            //Character partitioning for the horizontal lines.
            for (int j = 0; j < lines[i].Length; j++)
            {
                //If things are staggering then don't draw everything
                if(staggering)
                {
                    // baseCount counts characters across all lines, and break only leaves the
                    // current line, so later lines still run this check and draw nothing.
                    if (baseCount > staggerCount) break;
                    baseCount++;
                }

                //Convert each character to ASCIIness
                // The character code is the glyph index, with glyphs laid out left to right and
                // top to bottom in the font sheet.
                int ascii = lines[i][j];
                //"Above" rows in the texturemap, starting at 0
                int aboveRows = (ascii * charWidth) / font.width;
                int x = (ascii * charWidth) % font.width;
                int yOffset = charHeight * aboveRows;
                // Rows are counted from the top of the sheet, but GetPixels measures from the
                // bottom.
                yOffset = font.height - yOffset;
                //New style U3D4.4f of setting pixels from another texture
                Color[] col = font.GetPixels(x, yOffset - charHeight, charWidth, charHeight);
                tex.SetPixels(j * charWidth, y - charHeight, charWidth, charHeight, col);
            }
        }

        // Apply uploads the pixel changes so the RawImage shows them.
        tex.Apply();

        return tex;
    }
    //Function to store valid
    //text given a character
    //limit
    string[] ValidateLines(string[] lines)
    {
        List<string> validLines = new List<string>();
        foreach (string s in lines)
        {
            if (wrapText)
            {
                if (s.Length < wrapLength)
                    validLines.Add(s);
                else
                {
                    string[] words = s.Split(new string[] { " " }, StringSplitOptions.None);
                    string line = string.Empty;
                    for (int i = 0; i < words.Length; i++)
                    {
                        // A single word longer than wrapLength still fills its own over-long line.
                        if (line != string.Empty && line.Length + words[i].Length > wrapLength)
                        {
                            validLines.Add(line);
                            line = string.Empty;
                        }
                        if (i != words.Length - 1)
                            line += words[i] + " ";
                        else
                            //If we're at the end, don't add a space
                            //since it would add another line on accident
                            line += words[i];
                    }
                    if (line != string.Empty)
                        validLines.Add(line);
                }
            }
            else
                validLines.Add(s);
        }

        return validLines.ToArray();
    }

    int GetLengthOfLongestLine(string[] lines)
    {
        //Returns the length of the longest
        //line in a list of strings
        int l = 0;
        foreach (string s in lines)
            l = s.Length > l ? s.Length : l;
        return l;
    }
}
