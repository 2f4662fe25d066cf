/*
 * Wraps another SingleAction and bends its timing: SingleAction.Step runs this action's own clock,
 * and Apply passes the inner action a curved progress, so the inner action's own clock is never
 * stepped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Runs its action over the same time with progress raised to rate: slow start, fast end.
    /// </summary>
    public class EaseIn : SingleAction
    {
        private Actions.SingleAction m_action;
        private float m_rate;

        public static Actions.EaseIn Create(Actions.SingleAction action, float rate)
        {
            EaseIn easeIn = new EaseIn();
            easeIn.m_action = action;
            easeIn.m_rate = rate;
            easeIn.m_duration = action.duration;
            return easeIn;
        }

        internal override void Start(GameObject target)
        {
            base.Start(target);
            m_action.Start(target);
        }

        internal override void Apply(float progress)
        {
            // Pow keeps both ends at 0 and 1, and a rate of 2 turns progress 0.5 into 0.25.
            m_action.Apply(Mathf.Pow(progress, m_rate));
        }

        public override Actions.SingleAction Clone()
        {
            EaseIn easeIn = (EaseIn)base.Clone();
            easeIn.m_action = m_action.Clone();
            return easeIn;
        }
    }
}
