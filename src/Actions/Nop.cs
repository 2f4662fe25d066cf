using System;
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
    /// <summary>
    /// Waits for its time and does nothing.
    /// </summary>
    public class Nop : SingleAction
    {
        public static Actions.Nop Create(float time)
        {
            Nop nop = new Nop();
            nop.m_duration = time;
            return nop;
        }
    }
}
