using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class FadeIn : SingleAction
    {
        public static Actions.FadeIn Create(float time)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
