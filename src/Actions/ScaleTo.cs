/*
 * Changes the target's local scale from its scale at start to a uniform scale, using
 * SingleAction's progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Scales the target evenly on all axes to a scale.
    /// </summary>
    public class ScaleTo : SingleAction
    {
        private float m_scale;
        private Vector3 m_start;

        public static Actions.ScaleTo Create(float time, float scale)
        {
            ScaleTo scaleTo = new ScaleTo();
            scaleTo.m_duration = time;
            scaleTo.m_scale = scale;
            return scaleTo;
        }

        internal override void Start(GameObject target)
        {
            base.Start(target);
            m_start = target.transform.localScale;
        }

        internal override void Apply(float progress)
        {
            // A non-uniform start still ends uniform, so (2,1,1) heading for a scale of 1 gives
            // (1.5,1,1) halfway and (1,1,1) at the end.
            m_target.transform.localScale = Vector3.Lerp(m_start, Vector3.one * m_scale, progress);
        }
    }
}
