using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Fades the target's GameElement to full opacity.
    /// </summary>
    public class FadeIn : FadeTo
    {
        public static Actions.FadeIn Create(float time)
        {
            FadeIn fade = new FadeIn();
            fade.Init(time, 1);
            return fade;
        }
    }
}
