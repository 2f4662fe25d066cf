using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class EaseIn : SingleAction
    {
        public static Actions.EaseIn Create(Actions.SingleAction action, float rate)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
