using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class Sequence : SingleAction
    {
        public static Actions.Sequence Create(params Actions.Action[] actions)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
