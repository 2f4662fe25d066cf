using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One step of the tutorial: its text at position, arrows at arrowsPos, and the elements the
/// player may use meanwhile, each with what its use does to the display and to the step.
/// </summary>
public class TutorialStep
{
    public string actionText;

    public List<Vector2> arrowsPos;

    public HashSet<TutorialStep.TutorialActionObject> availableObjects;

    public int number;

    /// <summary>
    /// The element was used; it counts only while this step runs.
    /// </summary>
    public void OnElementAction(MouseResponder element)
    {
        foreach (TutorialActionObject actionObject in new List<TutorialActionObject>(availableObjects))
        {
            if (actionObject.element != null && actionObject.element == element)
            {
                Tutorial.instance.OnAction(this, actionObject);
            }
        }
    }

    public void OnElementAction(string elementName)
    {
        foreach (TutorialActionObject actionObject in new List<TutorialActionObject>(availableObjects))
        {
            if (actionObject.elementName == elementName)
            {
                Tutorial.instance.OnAction(this, actionObject);
            }
        }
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
