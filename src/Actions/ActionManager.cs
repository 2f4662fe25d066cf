using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Runs actions, each started at once on its target, stepped by Time.deltaTime every frame and
    /// dropped when done. Actions run from a callback start stepping on the next frame.
    /// </summary>
    public class ActionManager : MonoBehaviour
    {
        private List<Actions.Action> m_actions = new List<Actions.Action>();

        public void RemoveAllActionByType<T>()
        {
            m_actions.RemoveAll(action => action is T);
        }

        public void RemoveAllActions()
        {
            m_actions.Clear();
        }

        public void RunAction(Actions.Action action)
        {
            RunAction(action, gameObject);
        }

        public void RunAction(Actions.Action action, GameObject target)
        {
            action.Start(target);
            m_actions.Add(action);
        }

        private void Update()
        {
            foreach (Actions.Action action in m_actions.ToArray())
            {
                float timeDelta = Time.deltaTime;
                // An earlier action's callback may have removed this one.
                if (m_actions.Contains(action) && action.Step(ref timeDelta))
                {
                    m_actions.Remove(action);
                }
            }
        }
    }
}
