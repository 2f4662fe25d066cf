using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite that is clicked. A disabled button answers a click with onDisabledClick instead of
/// onMouseClick.
/// </summary>
public class Button : Sprite
{
    private bool m_disabled;

    public Action<MouseResponder> onDisabledClick;

    public void Disable()
    {
        this.m_disabled = true;
    }

    public void Enable()
    {
        this.m_disabled = false;
    }

    protected override void Click()
    {
        if (!this.m_disabled)
        {
            base.Click();
        }
        else if (this.onDisabledClick != null)
        {
            this.onDisabledClick(this);
        }
    }
}
