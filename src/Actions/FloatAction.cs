using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Moves a named float property of any object (not the target the action runs on) in a
    /// straight line from one value to another.
    /// </summary>
    public class FloatAction : SingleAction
    {
        private UnityEngine.Object m_object;
        private PropertyInfo m_property;
        private float m_from;
        private float m_to;

        public static Actions.FloatAction Create(string propertyName, UnityEngine.Object target, float time, float from, float to)
        {
            FloatAction action = new FloatAction();
            action.m_object = target;
            action.m_property = target.GetType().GetProperty(propertyName);
            action.m_duration = time;
            action.m_from = from;
            action.m_to = to;
            return action;
        }

        internal override void Apply(float progress)
        {
            m_property.SetValue(m_object, Mathf.Lerp(m_from, m_to, progress), null);
        }
    }
}
