using System;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial
{
    public List<MouseResponder> availablesResponders { get; set; }

    public static bool choiseWindowShowed { get; set; }

    public static int currentStep { get; set; }

    public static void HideArrow(int index)
    {
        throw new NotImplementedException("issue 7");
    }

    public static Tutorial instance { get; set; }

    public static bool isComplete { get; set; }

    public void RegisterTutorialStep(TutorialStep step)
    {
        throw new NotImplementedException("issue 7");
    }

    public void RevertStep(int step)
    {
        throw new NotImplementedException("issue 7");
    }

    public static void SetIngamePanelIgnoreMouse(bool ignore)
    {
        throw new NotImplementedException("issue 7");
    }

    public void Start(Screen screen, bool flag = true)
    {
        throw new NotImplementedException("issue 7");
    }
}
