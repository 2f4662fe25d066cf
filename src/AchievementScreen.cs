using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shown over a screen when a frog achievement is taken: the frog of its colour (m_frogs in the
/// order of Frog) and the achievement's number. A click closes it, then onFinish runs.
/// </summary>
public class AchievementScreen : Screen
{
    public ColorPlane m_fade;
    public TextMesh m_number;
    public List<Sprite> m_frogs;

    private static Frog s_pendingFrog;
    private static int s_pendingNumber;
    private static System.Action s_pendingFinish;

    private System.Action m_onFinish;

    public override void Awake()
    {
        base.Awake();
        m_onFinish = s_pendingFinish;
        s_pendingFinish = null;
        for (int i = 0; i < m_frogs.Count; i++)
        {
            if (i == (int)s_pendingFrog)
            {
                m_frogs[i].Show();
            }
            else
            {
                m_frogs[i].Hide();
            }
        }
        m_number.text = s_pendingNumber.ToString();
        m_fade.onMouseClick += Close;
    }

    private void Close(MouseResponder closeZone)
    {
        m_fade.ignoreMouse = true;
        m_screenStack.Pop(this);
        if (m_onFinish != null)
        {
            m_onFinish();
        }
    }

    /// <summary>
    /// The achievement screen is loaded over the given screen, which is frozen meanwhile. The number
    /// joins its frog's paper ("achievement_frog_" + paper, numbers joined by '_'; the yellow frog's
    /// paper is the last, 3) and the diary opens that paper next ("take_achievement"). A number
    /// already taken shows nothing; onFinish runs at once.
    /// </summary>
    public static void TakeAchievement(Screen screen, AchievementScreen.Frog frog, int number, System.Action onFinish = null)
    {
        string key = "achievement_frog_" + (frog == Frog.yellow ? 3 : (int)frog);
        List<string> taken = new List<string>(((string)GameState.Get(key, string.Empty)).Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries));
        if (taken.Contains(number.ToString()))
        {
            if (onFinish != null)
            {
                onFinish();
            }
            return;
        }
        taken.Add(number.ToString());
        GameState.Set(key, string.Join("_", taken.ToArray()));
        GameState.Set("take_achievement", (float)frog);
        s_pendingFrog = frog;
        s_pendingNumber = number;
        s_pendingFinish = onFinish;
        App.LoadScreen("achievement_screen");
    }

    public enum Frog
    {
        blue,
        pink,
        yellow
    }
}
