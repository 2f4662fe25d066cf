using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialStep
{
    public string actionText;

    public List<Vector2> arrowsPos;

    public HashSet<TutorialStep.TutorialActionObject> availableObjects;

    public int number;

    public void OnElementAction(MouseResponder element)
    {
        throw new NotImplementedException("issue 7");
    }

    public void OnElementAction(string elementName)
    {
        throw new NotImplementedException("issue 7");
    }

    public Action<TutorialStep> onFinish;

    public Action<TutorialStep> onStart;

    public Vector2 position;

    public Screen screen;

    public string text;

    public enum DisplayAction
    {
        None,
        Hide
    }

    public enum StepAction
    {
        None,
        Complete,
        AcivateAllResponders
    }

    public class TutorialActionObject
    {
        public MouseResponder element;
        public string elementName;
        public StepAction stepAction;
        public DisplayAction displayAction;
        public bool alredyUsed;
    }
}
