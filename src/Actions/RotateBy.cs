/*
 * Turns the target about its local z by adding a share of the angle to the z it had at start, and
 * x and y stay as they were read then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Turns the target about its local z axis by an angle in degrees.
    /// </summary>
    public class RotateBy : SingleAction
    {
        private float m_angle;
        private Vector3 m_start;

        public static Actions.RotateBy Create(float time, float angle)
        {
            RotateBy rotate = new RotateBy();
            rotate.m_duration = time;
            rotate.m_angle = angle;
            return rotate;
        }

        internal override void Start(GameObject target)
        {
            base.Start(target);
            m_start = target.transform.localEulerAngles;
        }

        internal override void Apply(float progress)
        {
            // With a start z of 30, an angle of 90 and a progress of 0.5, z becomes 75, and an
            // angle of 720 gives two full turns.
            m_target.transform.localEulerAngles = new Vector3(m_start.x, m_start.y, m_start.z + m_angle * progress);
        }
    }
}
