using System;
using System.Collections.Generic;
using UnityEngine;

public class PromoScreen : Screen
{
    public static void Show(string from)
    {
        throw new NotImplementedException("issue 5");
    }
}
