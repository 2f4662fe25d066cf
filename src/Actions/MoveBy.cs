using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class MoveBy : SingleAction
    {
        public static Actions.MoveBy Create(float time, Vector3 delta)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
