using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class LocalMoveTo : SingleAction
    {
        public static Actions.LocalMoveTo Create(float time, Vector3 position)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
