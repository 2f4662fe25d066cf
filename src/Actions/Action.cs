using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public abstract class Action
    {

    }
}
