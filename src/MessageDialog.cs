using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A message over the screens. DoShow keeps the text, the close callback and the auto-close time
/// for the dialog loaded by name, which takes them when it awakes. It closes on its button, on the
/// fade plane, on Escape when it is the top screen (taking the press, so the screen below does not
/// act on its key-up), or by itself after the auto-close time.
/// </summary>
public class MessageDialog : Screen
{
    public ColorPlane m_fade;
    public Button m_closeButton;
    public TextMesh m_content;

    private static string s_pendingText;
    private static Action<MessageDialog> s_pendingCallback;
    private static float s_pendingAutoCloseTime;

    private Action<MessageDialog> m_onClose;
    private bool m_closed;

    public override void Awake()
    {
        base.Awake();

        m_content.text = s_pendingText;
        m_onClose = s_pendingCallback;
        float autoCloseTime = s_pendingAutoCloseTime;
        s_pendingText = null;
        s_pendingCallback = null;
        s_pendingAutoCloseTime = 0f;

        m_fade.onMouseClick += Close;
        m_closeButton.onMouseClick += Close;
        if (autoCloseTime > 0f)
        {
            AddTimer(autoCloseTime, timer => Close(null));
        }
    }

    public void Close(MouseResponder closeZone)
    {
        if (m_closed)
        {
            return;
        }
        m_closed = true;
        m_fade.ignoreMouse = true;
        m_closeButton.Disable();
        m_screenStack.Pop(this);
        if (m_onClose != null)
        {
            m_onClose(this);
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (Input.GetKeyDown(KeyCode.Escape) && m_screenStack.Top() == this)
        {
            Input.TakeKey(KeyCode.Escape);
            Close(null);
        }
    }

    public static void DoShow(string screenName, string text, Action<MessageDialog> onClose, float autoCloseTime = 0)
    {
        s_pendingText = text;
        s_pendingCallback = onClose;
        s_pendingAutoCloseTime = autoCloseTime;
        App.LoadScreen(screenName);
    }
}
