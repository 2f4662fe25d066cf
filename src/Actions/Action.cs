using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Base of all actions. An ActionManager starts an action on a target GameObject, then steps it
    /// every frame until it reports that it is done.
    /// </summary>
    public abstract class Action
    {
        protected GameObject m_target;

        internal virtual void Start(GameObject target)
        {
            m_target = target;
        }

        /// <summary>
        /// Consumes up to timeDelta seconds and leaves the unused rest in it; true once finished.
        /// </summary>
        internal abstract bool Step(ref float timeDelta);
    }
}
