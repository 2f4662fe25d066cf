using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class FadeTo : SingleAction
    {
        public static Actions.FadeTo Create(float time, float opacity)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
