using System;
using System.Collections.Generic;
using UnityEngine;

public class ToolFoundScreen : Screen
{
    public static void Show(Tool tool, Action<ToolFoundScreen> onClose)
    {
        throw new NotImplementedException("issue 5");
    }
}
