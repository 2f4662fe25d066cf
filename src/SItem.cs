/*
 * Holds one draggable figure's state: its lazily cached sprite, the cell it occupies or null, its
 * linked figures, and the web springs attached to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SItem : MonoBehaviourEx
{
    private Sprite m_selfSprite;
    public Sprite selfSprite
    {
        get
        {
            if(m_selfSprite == null)
                m_selfSprite = gameObject.GetComponent<Sprite>();
            return m_selfSprite;
        }
    }
    public SCell occupiedCell;
    public List<SItem> closeinItems = new List<SItem>();
    public List<Spring> closeinWebs = new List<Spring>();
}
