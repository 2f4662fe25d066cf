/*
 * Moves a float shader property of the target's Renderer material from the value it has at start
 * to a set value, using SingleAction's progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Changes the "_Shininess" of the target's material (the illumination of its shader) to a
    /// value.
    /// </summary>
    public class IlluminateTo : SingleAction
    {
        private float m_value;
        private float m_start;
        private Material m_material;

        public static Actions.IlluminateTo Create(float time, float value)
        {
            IlluminateTo illuminate = new IlluminateTo();
            illuminate.m_duration = time;
            illuminate.m_value = value;
            return illuminate;
        }

        internal override void Start(GameObject target)
        {
            base.Start(target);
            // The target needs a Renderer, and the start value is read when the action starts, not
            // when it is created.
            m_material = target.GetComponent<Renderer>().material;
            m_start = m_material.GetFloat("_Shininess");
        }

        internal override void Apply(float progress)
        {
            // Going from 0.1 toward 0.5, a progress of 0.5 sets 0.3.
            m_material.SetFloat("_Shininess", Mathf.Lerp(m_start, m_value, progress));
        }
    }
}
