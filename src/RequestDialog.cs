using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A question over the screens. Each answer button gives the answer at the same index; the
/// dialog closes and hands itself, with its result, to the callback kept by DoShow. The text, when
/// given, replaces the dialog's own.
/// </summary>
public class RequestDialog<T> : Screen
{
    public TextMesh m_content;
    public List<Button> m_buttons;
    public List<T> m_answers;

    private static string s_pendingText;
    private static Action<RequestDialog<T>> s_pendingCallback;

    private Action<RequestDialog<T>> m_onResult;
    private bool m_answered;

    public T result { get; private set; }

    public override void Awake()
    {
        base.Awake();

        if (s_pendingText != null)
        {
            m_content.text = s_pendingText;
        }
        m_onResult = s_pendingCallback;
        s_pendingText = null;
        s_pendingCallback = null;

        for (int i = 0; i < m_buttons.Count; i++)
        {
            T answer = m_answers[i];
            m_buttons[i].onMouseClick += button => Answer(answer);
        }
    }

    public void Answer(T answer)
    {
        if (m_answered)
        {
            return;
        }
        m_answered = true;
        result = answer;
        m_buttons.ForEach(button => button.Disable());
        m_screenStack.Pop(this);
        if (m_onResult != null)
        {
            m_onResult(this);
        }
    }

    public static void DoShow(string screenName, Action<RequestDialog<T>> onResult, string text = null, bool flag = false)
    {
        s_pendingText = text;
        s_pendingCallback = onResult;
        App.LoadScreen(screenName);
    }
}
