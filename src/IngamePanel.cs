using System;
using System.Collections.Generic;
using UnityEngine;

public class IngamePanel : GenericPanel<IngamePanel>
{
    public Button btnDiary { get; set; }

    public Button btnDiaryRecord { get; set; }

    public Button btnHint { get; set; }

    public Button btnReturn { get; set; }

    public static bool HideDynamically()
    {
        throw new NotImplementedException("issue 5");
    }

    public void HideReturnShadowCollider()
    {
        throw new NotImplementedException("issue 5");
    }

    public static void HideTip()
    {
        throw new NotImplementedException("issue 5");
    }

    public float hintCooldown { get; set; }

    public bool m_blocked;

    public static void MovieFadeOut()
    {
        throw new NotImplementedException("issue 5");
    }

    public static void ShowTip(string text)
    {
        throw new NotImplementedException("issue 5");
    }

    public void ValidateStartState()
    {
        throw new NotImplementedException("issue 5");
    }
}
