using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A plain colored rectangle from its bottom-left corner (fades, margins, input blockers). One
/// placed in a scene without a size covers the whole layout.
/// </summary>
public class ColorPlane : SpriteBase
{
    [SerializeField] private Vector2 m_size;

    public static ColorPlane Create(string name, Vector2 size)
    {
        ColorPlane plane = new GameObject(name).AddComponent<ColorPlane>();
        plane.Build(size);
        return plane;
    }

    private void Awake()
    {
        this.Build(this.m_size != Vector2.zero ? this.m_size : new Vector2(App.ScreenWidth, App.ScreenHeight));
    }

    private void Build(Vector2 size)
    {
        this.m_size = size;
        if (this.renderer == null || this.renderer.sharedMaterial == null)
        {
            this.SetMaterial(null, null);
        }
        this.BuildQuad(size, Vector2.zero, new Rect(0f, 0f, 1f, 1f), true);
    }
}
