using System;
using System.Collections.Generic;
using UnityEngine;

public class MessageDialog : Screen
{
    public static void DoShow(string screenName, string text, Action<MessageDialog> onClose, float autoCloseTime = 0)
    {
        throw new NotImplementedException("issue 5");
    }
}
