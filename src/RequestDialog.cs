using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A question over the screens. Each answer button gives the answer at the same index; the
/// dialog hands itself, with its result, to the callback kept by DoShow, then closes. The text, when
/// given, replaces the dialog's own. A dialog shown with textEntry takes the typed text in its
/// content: Return or its first (OK) button answers it.
/// </summary>
public class RequestDialog<T> : Screen
{
    public TextMesh m_content;
    public List<Button> m_buttons;
    public List<T> m_answers;

    private static string s_pendingText;
    private static Action<RequestDialog<T>> s_pendingCallback;
    private static bool s_pendingTextEntry;

    private Action<RequestDialog<T>> m_onResult;
    private bool m_answered;
    private bool m_textEntry;
    private string m_typed = string.Empty;

    public T result { get; private set; }

    public override void Awake()
    {
        base.Awake();

        if (s_pendingText != null)
        {
            m_content.text = s_pendingText;
        }
        m_onResult = s_pendingCallback;
        m_textEntry = s_pendingTextEntry;
        s_pendingText = null;
        s_pendingCallback = null;
        s_pendingTextEntry = false;

        for (int i = 0; i < m_buttons.Count; i++)
        {
            T answer = m_answers[i];
            bool typed = m_textEntry && i == 0;
            m_buttons[i].onMouseClick += button => Answer(typed ? (T)(object)m_typed : answer);
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (!m_textEntry || UnityEngine.Input.inputString.Length == 0)
        {
            return;
        }
        m_typed = Input.EditLine(m_typed, typed => Answer((T)(object)typed));
        if (!m_answered)
        {
            m_content.text = m_typed;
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
        if (m_onResult != null)
        {
            m_onResult(this);
        }
        m_screenStack.Pop(this);
    }

    public static void DoShow(string screenName, Action<RequestDialog<T>> onResult, string text = null, bool textEntry = false)
    {
        s_pendingText = text;
        s_pendingCallback = onResult;
        s_pendingTextEntry = textEntry;
        App.LoadScreen(screenName);
    }
}
