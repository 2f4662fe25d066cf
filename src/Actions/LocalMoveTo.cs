/*
 * Moves the target's local position from where it stands at start to a fixed point, using
 * SingleAction's progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Moves the target's local position in a straight line to a position.
    /// </summary>
    public class LocalMoveTo : SingleAction
    {
        private Vector3 m_position;
        private Vector3 m_start;

        public static Actions.LocalMoveTo Create(float time, Vector3 position)
        {
            LocalMoveTo move = new LocalMoveTo();
            move.m_duration = time;
            move.m_position = position;
            return move;
        }

        internal override void Start(GameObject target)
        {
            base.Start(target);
            m_start = target.transform.localPosition;
        }

        internal override void Apply(float progress)
        {
            // This sets the position outright, so a move made meanwhile by other code is
            // overwritten, and going from (0,0,0) to (4,2,0) gives (2,1,0) halfway.
            m_target.transform.localPosition = Vector3.Lerp(m_start, m_position, progress);
        }
    }
}
