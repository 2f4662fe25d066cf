/*
 * Fades the target's GameElement from the opacity it has when the action starts to the stored
 * opacity, using SingleAction's progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Changes the opacity of the target's GameElement to a value.
    /// </summary>
    public class FadeTo : SingleAction
    {
        private float m_opacity;
        private float m_start;
        private GameElement m_element;

        public static Actions.FadeTo Create(float time, float opacity)
        {
            FadeTo fade = new FadeTo();
            fade.Init(time, opacity);
            return fade;
        }

        /// <summary>
        /// FadeIn and FadeOut share this setup and fix the opacity at 1 or 0.
        /// </summary>
        protected void Init(float time, float opacity)
        {
            m_duration = time;
            m_opacity = opacity;
        }

        internal override void Start(GameObject target)
        {
            base.Start(target);
            m_element = target.GetComponent<GameElement>();
            // The target must carry a GameElement, and its opacity is read here, so a fade that
            // starts at 0.2 and heads for 1 shows 0.6 halfway.
            m_start = m_element.opacity;
        }

        internal override void Apply(float progress)
        {
            m_element.opacity = Mathf.Lerp(m_start, m_opacity, progress);
        }
    }
}
