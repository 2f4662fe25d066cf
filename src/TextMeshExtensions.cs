/*
 * Wraps TextMesh text to a width by measuring the rendered bounds as pieces are appended, and can
 * shrink the text to fit a box. Each measuring method first detaches the transform and resets its
 * scale and rotation, so the bounds reflect the raw text; it restores them afterwards. LANG_PARSER
 * selects the wrapping rule: space-separated words by default, or DoParseAsian's grouping of
 * characters.
 */
using System;
using UnityEngine;

public static class TextMeshExtensions
{
    /// <summary>
    /// Replaceable wrapping strategy; assigning DoParseAsian switches every AlignWords call to that
    /// rule.
    /// </summary>
    static public Action<TextMesh, float, string> LANG_PARSER = DoParseLatin;

    /// <summary>
    /// Punctuation that must stay on the same line as the character before it.
    /// </summary>
    private static char[] s_asianSep = "，、。！？：一…".ToCharArray();
    /// <summary>
    /// In DoParseAsian, a character before one of these stays joined to it, and one of these stays
    /// joined to a following Latin letter or digit.
    /// </summary>
    private static char[] s_latinNoBraker = "():".ToCharArray();

    public static void AlignWords(TextMesh tm, float width, float height)
    {
        AlignWords(tm, width);

        if (height > 0)
        {
            AlignTextSize(tm, width, height);
        }
    }

    private static void AlignTextSize(TextMesh tm, float width, float height)
    {
        Vector3 currentScale = tm.transform.localScale;

        Transform parent = tm.transform.parent;
        // Setting parent keeps the world position; with no parent and unit scale, the bounds are
        // measured in unscaled text units.
        tm.transform.parent = null;

        tm.transform.localScale = Vector3.one;

        Quaternion rotation = tm.transform.rotation;
        tm.transform.rotation = Quaternion.identity;

        float scaleY = currentScale.y;
        float scaleX = currentScale.x;
        bool needScale = false;

        if (tm.renderer.bounds.size.y > height)
        {
            scaleY = height / tm.renderer.bounds.size.y;
            needScale = true;
        }

        if (tm.renderer.bounds.size.x > width)
        {
            scaleX = width / tm.renderer.bounds.size.x;
            needScale = true;
        }

        if (needScale)
        {
            // Both axes get the smaller ratio, which keeps the aspect. For example, 300x60 bounds
            // in a 200x100 box give scaleX 0.667 while scaleY stays at the current y; with y at 1,
            // both become 0.667. Z scale is left unchanged.
            currentScale.x =
            currentScale.y =
                Mathf.Min(scaleX, scaleY);
        }

        tm.transform.rotation = rotation;
        tm.transform.parent = parent;
        // Scale is restored last, after reparenting, so the stored local value is the one that
        // ends up applied.
        tm.transform.localScale = currentScale;
    }

    public static void AlignWords(this TextMesh tm, float width)
    {
        AlignWords(tm, width, string.Empty);
    }

    public static void AlignWords(TextMesh tm, float width, string textOnEnter)
    {
        Vector3 currentScale = tm.transform.localScale;

        Transform parent = tm.transform.parent;
        tm.transform.parent = null;

        tm.transform.localScale = Vector3.one;

        Quaternion rotation = tm.transform.rotation;
        tm.transform.rotation = Quaternion.identity;

        LANG_PARSER(tm, width, textOnEnter);

        tm.transform.rotation = rotation;
        tm.transform.parent = parent;
        tm.transform.localScale = currentScale;
    }

    public static void DoParseLatin(TextMesh tm, float width, string textOnEnter)
    {
        // Splits on single spaces; the first word goes on the first line without being measured,
        // so it can exceed width.
        System.Collections.Generic.Queue<string> words = new System.Collections.Generic.Queue<string>(tm.text.Split(' '));
        tm.text = string.Empty;

        string buf = string.Empty;
        if (words.Count > 0)
        {
            buf = words.Dequeue();
            tm.text = buf;
        }

        while (words.Count > 0)
        {
            string word = words.Dequeue();
            tm.text = tm.text + " " + word;

            if (tm.renderer.bounds.size.x < width)
            {
                buf = buf + " " + word;
            }
            else
            {
                // The word did not fit, so it starts a new line prefixed with textOnEnter, and the
                // measuring text is reset to the wrapped buffer.
                buf = buf + "\n" + textOnEnter + word;
                tm.text = buf;
            }
        }
        tm.text = buf;
    }

    public static void DoParseAsian(TextMesh tm, float width, string textOnEnter)
    {
        string oldText = tm.text;
        tm.text = string.Empty;

        string buf = string.Empty;
        string part = string.Empty;


        int totalLen = oldText.Length;
        int i = 0;
        int charsOnLine = 0;
        while (i < totalLen)
        {
            part = string.Empty + oldText[i];
            // Extends the part while the next char is separator punctuation or a special char, or
            // while both chars are Latin-1 letters or digits. For example, "漢字。ab12" splits into
            // "漢", "字。" and "ab12".
            while (i < totalLen - 1 &&
                // if next char is a separator
                  (Array.IndexOf(s_asianSep, oldText[i + 1]) >= 0 ||
                // or it is a Latin AND current char is a Latin's No.1 before-separator (or Latin Number) then combine...
                  (oldText[i] < 255 && (Char.IsLetterOrDigit(oldText[i]) || Array.IndexOf(s_latinNoBraker, oldText[i]) >= 0)
                      && oldText[i + 1] < 255 && Char.IsLetterOrDigit(oldText[i + 1])) ||
                // or next char is special
                  Array.IndexOf(s_latinNoBraker, oldText[i + 1]) >= 0
                  ))
            {
                part += oldText[i + 1];
                ++i;
            }

            tm.text += part;
            // charsOnLine is 0 only before the first part, which forces that part onto the first
            // line even when it is too wide; the value never returns to 0 after a break.
            if (tm.renderer.bounds.size.x < width || charsOnLine == 0)
            {
                charsOnLine = 1;
                buf += part;
            }
            else
            {
                buf = buf + "\n" + textOnEnter + part;
                tm.text = buf;
            }

            ++i;
        }

        tm.text = buf;
    }


    public static TextMesh CreateTextMesh(string text, string fontName, float fontSize, bool format, float width, string textOnEnter = "")
    {
        // An unknown font returns null before any GameObject is created.
        Font font = (Font)Resources.Load("gui/font/" + fontName);

        if (font == null)
        {
            return null;
        }

        GameObject textMesh = new GameObject("TextMeshObject");
        TextMesh tm = textMesh.AddComponent<TextMesh>();
        textMesh.transform.localPosition = new Vector3(0, 35, -30);

        tm.text = text;
        tm.font = font;
        tm.anchor = TextAnchor.MiddleCenter;
        tm.characterSize = fontSize;

        MeshRenderer renderer = textMesh.GetComponent<MeshRenderer>();
        if (renderer == null)
        {
            renderer = textMesh.AddComponent<MeshRenderer>();
        }

        renderer.castShadows = false;
        renderer.receiveShadows = false;

        // Uses the font's material, which carries its glyph texture.
        renderer.sharedMaterial = tm.font.material;

        if (format == true)
        {
            AlignWords(tm, width, textOnEnter);

        }

        return tm;
    }
}
