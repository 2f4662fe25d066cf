using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The promotion screen, shown over the current screen; it closes on its button or on the fade
/// plane.
/// </summary>
public class PromoScreen : Screen
{
    public ColorPlane m_fade;
    public Button m_closeButton;

    public override void Awake()
    {
        base.Awake();
        m_fade.onMouseClick += Close;
        m_closeButton.onMouseClick += Close;
    }

    private void Close(MouseResponder closeZone)
    {
        m_fade.ignoreMouse = true;
        m_closeButton.Disable();
        m_screenStack.Pop(this);
    }

    public static void Show(string from)
    {
        App.LoadScreen("promo_screen");
    }
}
