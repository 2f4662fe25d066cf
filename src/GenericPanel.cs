using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A HUD panel loaded once with its own level and kept over the screens; s_instance is set by the
/// panel when it awakes. A hidden panel keeps running but draws nothing and takes no clicks: the
/// renderers and colliders that were on are switched off, and back on when it is shown.
/// </summary>
public class GenericPanel<T> : MonoBehaviourEx where T : GenericPanel<T>
{
    protected static T s_instance;

    private bool m_visible = true;
    private List<Renderer> m_hiddenRenderers = new List<Renderer>();
    private List<Collider> m_hiddenColliders = new List<Collider>();

    public static T instance
    {
        get { return s_instance; }
    }

    public static bool visible
    {
        get { return s_instance != null && s_instance.m_visible; }
    }

    public static void Show()
    {
        if (s_instance != null)
        {
            s_instance.ShowThis();
        }
    }

    public static void Hide()
    {
        if (s_instance != null)
        {
            s_instance.HideThis();
        }
    }

    public virtual void ShowThis()
    {
        if (m_visible)
        {
            return;
        }
        m_visible = true;
        foreach (Renderer hidden in m_hiddenRenderers)
        {
            if (hidden != null)
            {
                hidden.enabled = true;
            }
        }
        foreach (Collider hidden in m_hiddenColliders)
        {
            if (hidden != null)
            {
                hidden.enabled = true;
            }
        }
        m_hiddenRenderers.Clear();
        m_hiddenColliders.Clear();
    }

    public virtual void HideThis()
    {
        if (!m_visible)
        {
            return;
        }
        m_visible = false;
        m_hiddenRenderers = new List<Renderer>(GetComponentsInChildren<Renderer>()).FindAll(shown => shown.enabled);
        m_hiddenColliders = new List<Collider>(GetComponentsInChildren<Collider>()).FindAll(shown => shown.enabled);
        m_hiddenRenderers.ForEach(shown => shown.enabled = false);
        m_hiddenColliders.ForEach(shown => shown.enabled = false);
    }
}
