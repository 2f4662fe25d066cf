using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public abstract class SingleAction : Action
    {
        public Actions.SingleAction Clone()
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
