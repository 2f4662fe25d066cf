using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class FloatAction : SingleAction
    {
        public static Actions.FloatAction Create(string propertyName, UnityEngine.Object target, float time, float from, float to)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
