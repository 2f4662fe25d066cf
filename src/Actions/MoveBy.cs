using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Moves the target's local position by a delta. Only the part of the delta due since the last
    /// step is added, so other moves of the target at the same time are kept.
    /// </summary>
    public class MoveBy : SingleAction
    {
        private Vector3 m_delta;
        private float m_progress;

        public static Actions.MoveBy Create(float time, Vector3 delta)
        {
            MoveBy move = new MoveBy();
            move.m_duration = time;
            move.m_delta = delta;
            return move;
        }

        internal override void Start(GameObject target)
        {
            base.Start(target);
            m_progress = 0;
        }

        internal override void Apply(float progress)
        {
            m_target.transform.localPosition += m_delta * (progress - m_progress);
            m_progress = progress;
        }
    }
}
