using System;
using System.Collections.Generic;
using UnityEngine;

namespace CompositionTool
{
    /// <summary>
    /// Restarts the sequence on its GameObject from the beginning whenever it is shown again
    /// after being hidden or deactivated, e.g. when its owner's timeline brings it back to life.
    /// </summary>
    public class Reactivator : MonoBehaviour
    {
        private CompositionSequence m_sequence;
        private bool m_wasVisible;

        private void Start()
        {
            m_sequence = GetComponent<CompositionSequence>();
            m_wasVisible = m_sequence.visible;
        }

        private void Update()
        {
            bool visible = m_sequence.visible;
            if (visible && !m_wasVisible)
            {
                m_sequence.PlayFrom(0);
            }
            m_wasVisible = visible;
        }

        private void OnDisable()
        {
            m_wasVisible = false;
        }
    }
}
