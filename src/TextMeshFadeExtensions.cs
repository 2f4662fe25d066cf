/*
 * Both public calls go through Fade, which clears the ActionManager's AlphaTo actions and runs a
 * new one; AlphaTo takes its starting alpha when it starts and lerps toward the target as progress
 * grows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades a TextMesh by the alpha of its colour, run by the ActionManager of its GameObject; a new
/// fade replaces one still running.
/// </summary>
public static class TextMeshFadeExtensions
{
    public static void FadeInOldWay(this TextMesh textMesh, float to, float time)
    {
        Fade(textMesh, to, time);
    }

    public static void FadeOutOldWay(this TextMesh textMesh, float time)
    {
        Fade(textMesh, 0, time);
    }

    private static void Fade(TextMesh textMesh, float to, float time)
    {
        Actions.ActionManager actionManager = textMesh.transform.GetActionManager();
        actionManager.RemoveAllActionByType<AlphaTo>();
        actionManager.RunAction(new AlphaTo(textMesh, time, to));
    }

    private class AlphaTo : Actions.SingleAction
    {
        private TextMesh m_textMesh;
        private float m_start;
        private float m_alpha;

        public AlphaTo(TextMesh textMesh, float time, float alpha)
        {
            m_textMesh = textMesh;
            m_duration = time;
            m_alpha = alpha;
        }

        internal override void Start(GameObject target)
        {
            base.Start(target);
            // Read at start, not in the constructor, so the fade begins from the current alpha.
            m_start = m_textMesh.color.a;
        }

        internal override void Apply(float progress)
        {
            // Color is a struct, so the changed copy must be assigned back.
            Color color = m_textMesh.color;
            // With start 1, target 0 and progress 0.25, alpha becomes 0.75.
            color.a = Mathf.Lerp(m_start, m_alpha, progress);
            m_textMesh.color = color;
        }
    }
}
