using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class ScaleTo : SingleAction
    {
        public static Actions.ScaleTo Create(float time, float scale)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
