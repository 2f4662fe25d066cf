/*
 * Chains actions on one target by overriding Step itself, so SingleAction's duration and Apply
 * play no part here. Each action starts only when it is reached, so it reads the target as the
 * previous action left it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Runs its actions one after another on the same target; time left over when one finishes
    /// goes to the next.
    /// </summary>
    public class Sequence : SingleAction
    {
        private Actions.Action[] m_actions;
        private int m_index;

        public static Actions.Sequence Create(params Actions.Action[] actions)
        {
            Sequence sequence = new Sequence();
            sequence.m_actions = actions;
            return sequence;
        }

        internal override void Start(GameObject target)
        {
            base.Start(target);
            // Resetting the index lets a restarted sequence, as inside Cyclic, begin again from
            // its first action.
            m_index = 0;
            if (m_actions.Length > 0)
            {
                // An empty sequence starts nothing, and its first Step reports it finished at
                // once.
                m_actions[0].Start(target);
            }
        }

        internal override bool Step(ref float timeDelta)
        {
            while (m_index < m_actions.Length)
            {
                // Leftover time carries on: with actions of 0.3 s and 0.5 s and a frame of 0.4 s,
                // the first ends with 0.1 s left, and the second gets that time at once.
                if (!m_actions[m_index].Step(ref timeDelta))
                {
                    return false;
                }

                m_index++;
                if (m_index < m_actions.Length)
                {
                    m_actions[m_index].Start(m_target);
                }
            }

            return true;
        }

        public override Actions.SingleAction Clone()
        {
            Sequence sequence = (Sequence)base.Clone();
            sequence.m_actions = new Actions.Action[m_actions.Length];
            for (int i = 0; i < m_actions.Length; i++)
            {
                // Every action must be a SingleAction for this cast, and each copy gets its own
                // cloned action.
                sequence.m_actions[i] = ((SingleAction)m_actions[i]).Clone();
            }
            return sequence;
        }
    }
}
