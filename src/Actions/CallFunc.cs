/*
 * Wraps a delegate as a SingleAction whose m_duration stays 0, so its first Step applies progress
 * 1, calls the function once and reports itself finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Calls a function once and finishes at once.
    /// </summary>
    public class CallFunc : SingleAction
    {
        private System.Action m_func;

        public static Actions.CallFunc Create(System.Action func)
        {
            CallFunc callFunc = new CallFunc();
            callFunc.m_func = func;
            return callFunc;
        }

        internal override void Apply(float progress)
        {
            m_func();
        }
    }
}
