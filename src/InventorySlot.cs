using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cell of the inventory bar. Setting its tool puts the tool's icon in it, resting at z -25;
/// a tool in pieces shows how many are found until it is complete.
/// </summary>
public class InventorySlot : GameElement
{
    [SerializeField] TextMesh m_title;
    [SerializeField] TextMesh m_count;

    Tool m_tool;
    Sprite m_toolIcon;
    Vector2? m_destination;
    int m_moves;

    public Tool tool
    {
        get
        {
            return m_tool;
        }
        set
        {
            if (m_toolIcon != null && (value != m_tool || m_toolIcon.transform.parent != transform))
            {
                // An icon still held elsewhere (dragged) goes with its old tool.
                m_toolIcon.Destroy();
                m_toolIcon = null;
            }

            m_tool = value;

            if (m_tool != null && m_toolIcon == null)
            {
                m_toolIcon = Sprite.Create(m_tool.name, Shader.Find("vexillum/Sprites/Normal"), WebPTexturesCache.GetTextureEx(m_tool.iconPath));
                m_toolIcon.HotSpotToCenter();
                m_toolIcon.ignoreMouse = true;
                m_toolIcon.transform.parent = transform;
                m_toolIcon.transform.localPosition = new Vector3(0, 0, -25);
            }

            if (m_title != null)
            {
                m_title.text = m_tool != null ? m_tool.localizedName : string.Empty;
            }

            if (m_count != null)
            {
                bool inPieces = m_tool != null && m_tool.pieces > 1 && m_tool.piecesFound < m_tool.pieces;
                m_count.text = inPieces ? m_tool.piecesFound + "/" + m_tool.pieces : string.Empty;
            }
        }
    }

    public Sprite toolIcon
    {
        get { return m_toolIcon; }
    }

    /// <summary>
    /// The template of the tool's title; the panel shows a copy of it for the chosen tool.
    /// </summary>
    public TextMesh title
    {
        get { return m_title; }
    }

    /// <summary>
    /// Where the slot is moving to, while it moves.
    /// </summary>
    public Vector2? destination
    {
        get { return m_destination; }
    }

    public new void MoveTo(Vector2 position, float time)
    {
        Track(position, time);
        base.MoveTo(position, time);
    }

    public new void MoveTo(Vector2 position, float z, float time)
    {
        Track(position, time);
        base.MoveTo(position, z, time);
    }

    void Track(Vector2 position, float time)
    {
        m_destination = position;
        int move = ++m_moves;
        AddTimer(time, t =>
        {
            if (move == m_moves)
            {
                m_destination = null;
            }
        });
    }
}
