using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    public class ActionManager : MonoBehaviour
    {
        public void RemoveAllActionByType<T>()
        {
            throw new NotImplementedException("issue 4");
        }

        public void RemoveAllActions()
        {
            throw new NotImplementedException("issue 4");
        }

        public void RunAction(Actions.Action action)
        {
            throw new NotImplementedException("issue 4");
        }

        public void RunAction(Actions.Action action, GameObject target)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
