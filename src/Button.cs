using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite that is clicked. A disabled button answers a click with onDisabledClick instead of
/// onMouseClick.
/// </summary>
public class Button : Sprite
{
    public Action<MouseResponder> onDisabledClick;

    public void Disable()
    {
        this.enabled = false;
    }

    public void Enable()
    {
        this.enabled = true;
    }

    protected override void Click()
    {
        if (this.enabled)
        {
            base.Click();
        }
        else if (this.onDisabledClick != null)
        {
            this.onDisabledClick(this);
        }
    }
}
