using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite stretched between two objects, like a thread: while isStretchable it runs from the
/// first edge to the second each frame, turned along them and scaled to their distance.
/// </summary>
public class Spring : MonoBehaviourEx
{
    private GameObject m_from;
    private GameObject m_to;
    private Sprite m_selfSprite;

    public bool isStretchable { get; set; }

    public Sprite selfSprite
    {
        get
        {
            if (m_selfSprite == null)
            {
                m_selfSprite = GetComponent<Sprite>();
            }
            return m_selfSprite;
        }
    }

    public void SetEdges(GameObject from, GameObject to)
    {
        m_from = from;
        m_to = to;
    }

    public void ResetEdges()
    {
        m_from = null;
        m_to = null;
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (isStretchable && m_from != null && m_to != null)
        {
            Stretch(m_from.transform.position, m_to.transform.position);
        }
    }

    /// <summary>
    /// The sprite's left edge goes to `from` and its right edge to `to`.
    /// </summary>
    private void Stretch(Vector3 from, Vector3 to)
    {
        Vector2 line = to - from;
        float length = line.magnitude;
        float scale = selfSprite.width > 0 ? length / selfSprite.width : 1f;
        Vector2 direction = length > 0 ? line / length : Vector2.right;

        transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
        transform.localScale = new Vector3(scale, 1f, 1f);
        Vector2 start = (Vector2)from + direction * selfSprite.hotSpot.x * scale;
        transform.position = new Vector3(start.x, start.y, transform.position.z);
    }
}
