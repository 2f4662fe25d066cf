using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class CallFunc : SingleAction
    {
        public static Actions.CallFunc Create(System.Action func)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
