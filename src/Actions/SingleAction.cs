using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// An action that lasts a fixed time and applies its progress (0 to 1) to the target.
    /// </summary>
    public abstract class SingleAction : Action
    {
        protected float m_duration;
        private float m_elapsed;

        internal float duration
        {
            get { return m_duration; }
        }

        internal override void Start(GameObject target)
        {
            base.Start(target);
            m_elapsed = 0;
        }

        internal override bool Step(ref float timeDelta)
        {
            float left = m_duration - m_elapsed;
            if (timeDelta < left)
            {
                m_elapsed += timeDelta;
                timeDelta = 0;
                Apply(m_elapsed / m_duration);
                return false;
            }

            timeDelta -= left;
            m_elapsed = m_duration;
            Apply(1);
            return true;
        }

        internal virtual void Apply(float progress)
        {
        }

        /// <summary>
        /// A copy that has not been started, so it can run on another target.
        /// </summary>
        public virtual Actions.SingleAction Clone()
        {
            return (SingleAction)MemberwiseClone();
        }
    }
}
