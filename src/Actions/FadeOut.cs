using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Fades the target's GameElement to transparent.
    /// </summary>
    public class FadeOut : FadeTo
    {
        public static Actions.FadeOut Create(float time)
        {
            FadeOut fade = new FadeOut();
            fade.Init(time, 0);
            return fade;
        }
    }
}
