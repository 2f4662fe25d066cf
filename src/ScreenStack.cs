using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screens shown one above the other, the top one last. A screen joins when its level loads;
/// the screen below it resigns the top and becomes top again when the one above is popped.
/// </summary>
public class ScreenStack
{
    private List<Screen> m_screens = new List<Screen>();

    public void Push(Screen screen)
    {
        Screen top = Top();
        m_screens.Add(screen);
        if (top != null)
        {
            top.OnResignTop();
        }
    }

    /// <summary>
    /// The popped screen leaves and is destroyed; when it was the top, the screen below is unfrozen
    /// and becomes top again.
    /// </summary>
    public void Pop(Screen screen)
    {
        bool wasTop = Top() == screen;
        if (!m_screens.Remove(screen))
        {
            return;
        }

        screen.OnLeave();
        screen.Destroy();

        Screen top = Top();
        if (wasTop && top != null)
        {
            top.UnFreeze();
            top.OnBecameTop();
        }
    }

    public void Clear()
    {
        List<Screen> screens = m_screens;
        m_screens = new List<Screen>();
        for (int i = screens.Count - 1; i >= 0; i--)
        {
            if (screens[i] != null)
            {
                screens[i].OnLeave();
                screens[i].Destroy();
            }
        }
    }

    public bool ScreenIsInStack(string screenName)
    {
        return m_screens.Exists(screen => screen != null && screen.name == screenName);
    }

    /// <summary>
    /// Screens destroyed without being popped are dropped here.
    /// </summary>
    public Screen Top()
    {
        m_screens.RemoveAll(screen => screen == null);
        return m_screens.Count > 0 ? m_screens[m_screens.Count - 1] : null;
    }
}
