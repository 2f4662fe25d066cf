using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Put on an element that shows a camera's picture: App casts the mouse on through that camera
/// (m_camera) to find the element under it in the pictured scene.
/// </summary>
public class RayCaster : MonoBehaviour
{
    [SerializeField] private Camera m_camera;

    public new Camera camera
    {
        get { return this.m_camera; }
    }
}
