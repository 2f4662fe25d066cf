using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class FadeOut : SingleAction
    {
        public static Actions.FadeOut Create(float time)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
