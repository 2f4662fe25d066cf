/*
 * Positions live in the transform's local coordinates. Visibility and opacity are kept in fields
 * and pushed to renderers and colliders by UpdateState, which first combines the ancestors' values
 * and then walks the subtree. Fades and moves run as coroutines through Tween. Each kind has a
 * counter, and a running coroutine stops once a newer tween of its kind has taken that counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A positioned element of the game's 2D layout (world units are the game's pixels). Visibility
/// and opacity pass down to child elements: an element is drawn only when it and every parent
/// element are visible, with its own opacity times theirs.
/// </summary>
public class GameElement : MouseResponder
{
    /// <summary>
    /// Length in seconds of every fade made through FadeIn, FadeOut and FadeOutAndHide.
    /// </summary>
    private const float FADE_TIME = 0.25f;

    private bool m_visible = true;
    private float m_opacity = 1f;
    /// <summary>
    /// These counters are bumped by each new fade or move. A DoTween coroutine compares its id with
    /// them to see whether it is still the latest.
    /// </summary>
    private int m_fadeId;
    private int m_moveId;

    public Vector2 pos
    {
        // This is the position in the parent's space; the setter leaves z unchanged.
        get { return new Vector2(this.transform.localPosition.x, this.transform.localPosition.y); }
        set { this.transform.localPosition = new Vector3(value.x, value.y, this.transform.localPosition.z); }
    }

    public Vector2 globalPos
    {
        // The world-space counterpart of pos, which also leaves z as it is.
        get { return new Vector2(this.transform.position.x, this.transform.position.y); }
        set { this.transform.position = new Vector3(value.x, value.y, this.transform.position.z); }
    }

    public float x
    {
        get { return this.transform.localPosition.x; }
        set { this.transform.localPosition = new Vector3(value, this.transform.localPosition.y, this.transform.localPosition.z); }
    }

    public float z
    {
        get { return this.transform.localPosition.z; }
        set { this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, value); }
    }

    /// <summary>
    /// The nearest element above this one in the hierarchy.
    /// </summary>
    public GameElement parentElement
    {
        get
        {
            // Plain transforms in between are skipped; the result is null when no ancestor carries
            // a GameElement.
            for (Transform parent = this.transform.parent; parent != null; parent = parent.parent)
            {
                GameElement element = parent.GetComponent<GameElement>();
                if (element != null)
                {
                    return element;
                }
            }
            return null;
        }
    }

    public bool visible
    {
        get { return this.m_visible; }
        set
        {
            // This goes through the virtual Show and Hide, so subclass overrides run too, such as
            // a Cursor starting its animation.
            if (value)
            {
                this.Show();
            }
            else
            {
                this.Hide();
            }
        }
    }

    public float opacity
    {
        get { return this.m_opacity; }
        set
        {
            // Each fade step sets this, so every step re-applies state to the whole subtree.
            this.m_opacity = value;
            this.UpdateState();
        }
    }

    public virtual void Show()
    {
        this.m_visible = true;
        this.UpdateState();
    }

    public virtual void Hide()
    {
        this.m_visible = false;
        this.UpdateState();
    }

    public void AttachTo(GameObject parent)
    {
        // State is applied again so the element takes on its new parents' visibility and opacity
        // at once.
        this.transform.parent = parent.transform;
        this.UpdateState();
    }

    /// <summary>
    /// A hidden element is shown from full transparency.
    /// </summary>
    public virtual void FadeIn(float to = 1)
    {
        // A visible element fades from its current opacity. A hidden one is set to 0 first, so
        // Show does not draw it at its old opacity.
        if (!this.m_visible)
        {
            this.m_opacity = 0f;
            this.Show();
        }
        this.FadeTo(to, null);
    }

    public virtual void FadeOut()
    {
        this.FadeTo(0f, null);
    }

    public void FadeOutAndHide()
    {
        // Hide runs only when the fade reaches its end. If a newer fade replaces this one, Hide is
        // never called.
        this.FadeTo(0f, this.Hide);
    }

    public void MoveTo(Vector2 position, float time)
    {
        this.MoveTo(position, this.z, time);
    }

    public void MoveTo(Vector2 position, float z, float time)
    {
        // The start is read when the move is asked for, so a move that replaces a running one
        // continues from where the element is.
        Vector3 from = this.transform.localPosition;
        Vector3 to = new Vector3(position.x, position.y, z);
        // For example, moving from (0,0) to (100,50) over 0.5 s puts the element at (50,25) after
        // 0.25 s, when t is 0.5.
        this.Tween(++this.m_moveId, false, time, t => this.transform.localPosition = Vector3.Lerp(from, to, t), null);
    }

    private void FadeTo(float to, System.Action onFinish)
    {
        float from = this.m_opacity;
        // For example, FadeOut from 0.8 gives 0.4 halfway through, after 0.125 s.
        this.Tween(++this.m_fadeId, true, FADE_TIME, t => this.opacity = Mathf.Lerp(from, to, t), onFinish);
    }

    /// <summary>
    /// A newer tween of the same kind (fade or move) replaces a running one.
    /// </summary>
    private void Tween(int id, bool fade, float time, Action<float> step, System.Action onFinish)
    {
        // A zero or negative time applies the end value at once and runs onFinish before
        // returning.
        if (time <= 0f)
        {
            step(1f);
            if (onFinish != null)
            {
                onFinish();
            }
            return;
        }
        this.StartCoroutine(this.DoTween(id, fade, time, step, onFinish));
    }

    private IEnumerator DoTween(int id, bool fade, float time, Action<float> step, System.Action onFinish)
    {
        float elapsed = 0f;
        while (elapsed < time)
        {
            // The coroutine waits one frame before its first step, so the starting state stays for
            // that frame.
            yield return null;
            // A newer tween of the same kind has bumped the counter, so this one ends without
            // another step or its onFinish.
            if (id != (fade ? this.m_fadeId : this.m_moveId))
            {
                yield break;
            }
            elapsed += Time.deltaTime;
            // Clamp01 lands the last step exactly on 1 when elapsed overshoots: with time 0.25 and
            // elapsed 0.26, t is 1.
            step(Mathf.Clamp01(elapsed / time));
        }
        if (onFinish != null)
        {
            onFinish();
        }
    }

    /// <summary>
    /// Applies this element's visibility and opacity, combined with its parents', to itself and
    /// everything below it.
    /// </summary>
    protected void UpdateState()
    {
        // Shown only if every parent element is visible; alpha is the product of their opacities,
        // so parents at 0.5 and 0.8 give 0.4.
        bool shown = true;
        float alpha = 1f;
        for (GameElement parent = this.parentElement; parent != null; parent = parent.parentElement)
        {
            shown = shown && parent.m_visible;
            alpha *= parent.m_opacity;
        }
        // The walk then goes down from this element, multiplying in its own values.
        this.ApplyTree(shown, alpha);
    }

    private void ApplyTree(bool parentShown, float parentAlpha)
    {
        bool shown = parentShown && this.m_visible;
        float alpha = parentAlpha * this.m_opacity;
        this.ApplyState(shown, alpha);
        foreach (Transform child in this.transform)
        {
            ApplyChildren(child, shown, alpha);
        }
    }

    private static void ApplyChildren(Transform child, bool shown, float alpha)
    {
        // A child element takes over its own subtree with the combined values passed in.
        GameElement element = child.GetComponent<GameElement>();
        if (element != null)
        {
            element.ApplyTree(shown, alpha);
            return;
        }
        // Plain objects only have their renderer switched; their material alpha and colliders are
        // left as they are, and alpha is passed on to elements further down.
        if (child.renderer != null)
        {
            child.renderer.enabled = shown;
        }
        foreach (Transform grandChild in child)
        {
            ApplyChildren(grandChild, shown, alpha);
        }
    }

    /// <summary>
    /// Shows or hides this object's renderer and collider and sets its material's alpha.
    /// </summary>
    protected virtual void ApplyState(bool shown, float alpha)
    {
        if (this.renderer != null)
        {
            this.renderer.enabled = shown;
            // renderer.material gives this renderer its own material copy, so changing alpha does
            // not touch a material that other renderers share.
            if (this.renderer.material != null)
            {
                Color color = this.renderer.material.color;
                color.a = alpha;
                this.renderer.material.color = color;
            }
        }
        if (this.collider != null)
        {
            this.collider.enabled = shown;
        }
    }
}
