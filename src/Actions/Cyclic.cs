using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Repeats its action for ever, restarting it on the same target each time it finishes.
    /// </summary>
    public class Cyclic : SingleAction
    {
        private Actions.SingleAction m_action;

        public static Actions.Cyclic Create(Actions.SingleAction action)
        {
            Cyclic cyclic = new Cyclic();
            cyclic.m_action = action;
            return cyclic;
        }

        internal override void Start(GameObject target)
        {
            base.Start(target);
            m_action.Start(target);
        }

        /// <summary>
        /// At most one restart per frame, so an action that takes no time cannot hang the frame.
        /// </summary>
        internal override bool Step(ref float timeDelta)
        {
            if (m_action.Step(ref timeDelta))
            {
                m_action.Start(m_target);
                m_action.Step(ref timeDelta);
            }
            return false;
        }

        public override Actions.SingleAction Clone()
        {
            Cyclic cyclic = (Cyclic)base.Clone();
            cyclic.m_action = m_action.Clone();
            return cyclic;
        }
    }
}
