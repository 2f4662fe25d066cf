/*
 * Represents one snap target of the puzzle: the figure now sitting in it, its lazily fetched zone,
 * and its linked cells.
 */
using System.Collections.Generic;
using UnityEngine;

public class SCell : MonoBehaviourEx
{
    public SItem currentItem;
    private ActiveZone m_selfZone;
    public ActiveZone selfZone
    {
        get
        {
            if(m_selfZone == null)
                m_selfZone = gameObject.GetComponent<ActiveZone>();
            return m_selfZone;
        }
    }

    public List<SCell> closeinCells = new List<SCell>();
}
