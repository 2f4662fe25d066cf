using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class Cyclic : SingleAction
    {
        public static Actions.Cyclic Create(Actions.SingleAction action)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
