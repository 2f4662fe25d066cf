using System;
using System.Collections.Generic;
using UnityEngine;

public class SymbolHOScene : HiddenObjectScene
{
    public virtual void OnComplete()
    {
        throw new NotImplementedException("issue 9");
    }

    public void RegisterItem(string itemName, List<Sprite> sprites, ActiveZone targetZone, Action<bool, int> onUseFinish)
    {
        throw new NotImplementedException("issue 9");
    }
}
