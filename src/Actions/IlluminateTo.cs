using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class IlluminateTo : SingleAction
    {
        public static Actions.IlluminateTo Create(float time, float value)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
