using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mouse cursor picture. It follows the mouse, so it never takes a collider itself; an animated
/// cursor plays its frames (autoPlayType) while shown.
/// </summary>
public class Cursor : Sprite
{
    private bool m_autoPlay;
    private ChangeType m_autoPlayType;

    public ChangeType autoPlayType
    {
        get { return this.m_autoPlayType; }
        set
        {
            this.m_autoPlayType = value;
            this.m_autoPlay = true;
        }
    }

    public void Init(Shader shader, Texture texture)
    {
        this.omitColliderAutoCreation = true;
        this.SetTexture(shader, texture);
    }

    public override void Show()
    {
        base.Show();
        if (this.m_autoPlay)
        {
            this.PlayAnimation(this.m_autoPlayType);
        }
    }

    public override void Hide()
    {
        this.StopAnimation();
        base.Hide();
    }

    public enum Type
    {
        Default,
        Zoom,
        Apply,
        MoveLeft,
        MoveRight,
        MoveUp,
        MoveDown,
        MoveLeftUp,
        MoveRightUp,
        MoveLeftDown,
        MoveRightDown,
        Hand,
        HandAnimated
    }
}
