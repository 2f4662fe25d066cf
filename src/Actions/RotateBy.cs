using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class RotateBy : SingleAction
    {
        public static Actions.RotateBy Create(float time, float angle)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
