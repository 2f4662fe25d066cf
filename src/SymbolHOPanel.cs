using System;
using System.Collections.Generic;
using UnityEngine;

public class SymbolHOPanel : GenericPanel<SymbolHOPanel>
{
    public List<MouseResponder> slots { get; set; }
}
