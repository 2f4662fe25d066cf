using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The panel of a symbol hidden-object scene: the slots the found symbols go to, in order.
/// </summary>
public class SymbolHOPanel : GenericPanel<SymbolHOPanel>
{
    [SerializeField] private List<MouseResponder> m_slots;

    public List<MouseResponder> slots
    {
        get { return m_slots; }
    }

    void Awake()
    {
        s_instance = this;
    }
}
