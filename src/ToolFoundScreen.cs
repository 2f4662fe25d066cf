using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the name of a tool just found; a click closes it and hands it to the callback kept by
/// Show.
/// </summary>
public class ToolFoundScreen : Screen
{
    public ColorPlane m_fade;
    public TextMesh m_content;

    private static Tool s_pendingTool;
    private static Action<ToolFoundScreen> s_pendingCallback;

    private Action<ToolFoundScreen> m_onClose;

    public override void Awake()
    {
        base.Awake();
        m_content.text = s_pendingTool.localizedName;
        m_onClose = s_pendingCallback;
        s_pendingTool = null;
        s_pendingCallback = null;
        m_fade.onMouseClick += Close;
    }

    private void Close(MouseResponder closeZone)
    {
        m_fade.ignoreMouse = true;
        m_screenStack.Pop(this);
        if (m_onClose != null)
        {
            m_onClose(this);
        }
    }

    public static void Show(Tool tool, Action<ToolFoundScreen> onClose)
    {
        s_pendingTool = tool;
        s_pendingCallback = onClose;
        App.LoadScreen("tool_found");
    }
}
