using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class Nop : SingleAction
    {
        public static Actions.Nop Create(float time)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
