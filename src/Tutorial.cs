using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The first-game tutorial. Its progress is kept in GameState: a finished step n leaves
/// currentStep at n + 1, and the next step starts when a screen registers it, or when a scene
/// reverts to it. While a step runs, only its elements and availablesResponders take the mouse.
/// </summary>
public class Tutorial
{
    const string STEP_KEY = "tutorial_current_step";
    const string COMPLETE_KEY = "tutorial_complete";
    const string CHOISE_KEY = "tutorial_choise_done";
    const string CHOISE_DIALOG = "tutorial_dialog";

    static Tutorial s_instance;
    static bool s_choiseAsked;

    Dictionary<int, TutorialStep> m_steps = new Dictionary<int, TutorialStep>();
    List<MouseResponder> m_availablesResponders = new List<MouseResponder>();
    TutorialStep m_current;
    GameObject m_display;
    List<GameObject> m_arrows = new List<GameObject>();

    public static Tutorial instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new Tutorial();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// True while the question whether to take the tutorial is on the screen.
    /// </summary>
    public static bool choiseWindowShowed
    {
        get { return s_choiseAsked && App.screenStack.ScreenIsInStack(CHOISE_DIALOG); }
    }

    public static int currentStep
    {
        get { return Convert.ToInt32(GameState.Get(STEP_KEY, 0)); }
        set { GameState.Set(STEP_KEY, value); }
    }

    public static bool isComplete
    {
        get
        {
            return GameState.Has(COMPLETE_KEY);
        }
        set
        {
            if (value)
            {
                GameState.Set(COMPLETE_KEY, true);
                if (s_instance != null)
                {
                    s_instance.StopCurrent();
                }
                SetIngamePanelIgnoreMouse(false);
            }
            else
            {
                GameState.Remove(COMPLETE_KEY);
            }
        }
    }

    /// <summary>
    /// Responders besides the step's own elements that stay usable during its steps (an inventory
    /// slot, a panel button).
    /// </summary>
    public List<MouseResponder> availablesResponders
    {
        get
        {
            m_availablesResponders.RemoveAll(r => r == null);
            return m_availablesResponders;
        }
    }

    public void RegisterTutorialStep(TutorialStep step)
    {
        List<int> gone = new List<int>();
        foreach (KeyValuePair<int, TutorialStep> pair in m_steps)
        {
            if (pair.Value.screen == null)
            {
                gone.Add(pair.Key);
            }
        }
        foreach (int number in gone)
        {
            m_steps.Remove(number);
        }

        m_steps[step.number] = step;
    }

    /// <summary>
    /// Starts the registered step the tutorial is at, if any. With askChoise, on a game that has
    /// not answered it yet, the player is first asked whether to take the tutorial; the in-game
    /// panel takes no clicks while the question is shown.
    /// </summary>
    public void Start(Screen screen, bool askChoise = true)
    {
        if (m_current != null && m_current.screen == null)
        {
            StopCurrent();
        }

        if (isComplete || choiseWindowShowed)
        {
            return;
        }

        if (askChoise && !GameState.Has(CHOISE_KEY))
        {
            s_choiseAsked = true;
            SetIngamePanelIgnoreMouse(true);
            RequestDialog<bool>.DoShow(CHOISE_DIALOG, dialog =>
            {
                s_choiseAsked = false;
                SetIngamePanelIgnoreMouse(false);
                GameState.Set(CHOISE_KEY, true);
                if (dialog.result)
                {
                    Start(screen, false);
                }
                else
                {
                    isComplete = true;
                }
            }, Localization.GetString(CHOISE_DIALOG, "tutorial"));
            return;
        }

        TutorialStep step;
        if (screen != null && m_steps.TryGetValue(currentStep, out step) && step.screen == screen && m_current != step)
        {
            StartStep(step);
        }
    }

    /// <summary>
    /// Goes back (or on) to step n and runs it again if it is registered.
    /// </summary>
    public void RevertStep(int step)
    {
        StopCurrent();
        currentStep = step;

        TutorialStep tutorialStep;
        if (m_steps.TryGetValue(step, out tutorialStep) && tutorialStep.screen != null)
        {
            StartStep(tutorialStep);
        }
    }

    void StartStep(TutorialStep step)
    {
        StopCurrent();
        currentStep = step.number;
        m_current = step;

        List<MouseResponder> responders = new List<MouseResponder>(availablesResponders);
        foreach (TutorialStep.TutorialActionObject actionObject in step.availableObjects)
        {
            actionObject.alredyUsed = false;
            if (actionObject.element != null)
            {
                responders.Add(actionObject.element);
            }
        }

        m_display = new GameObject("tutorial_step_" + step.number);
        m_display.transform.parent = step.screen.transform;
        m_display.transform.position = new Vector3(step.position.x, step.position.y, step.screen.transform.position.z - 500);
        TextMesh text = m_display.AddComponent<TextMesh>();
        text.text = Localization.GetString(step.text, "tutorial") + "\n" + Localization.GetString(step.actionText, "tutorial");

        if (step.arrowsPos != null)
        {
            foreach (Vector2 pos in step.arrowsPos)
            {
                GameObject arrow = new GameObject("tutorial_arrow");
                arrow.transform.parent = m_display.transform;
                arrow.transform.position = new Vector3(pos.x, pos.y, m_display.transform.position.z);
                m_arrows.Add(arrow);
            }
        }

        App.SetTargetResponders(responders);

        if (step.onStart != null)
        {
            step.onStart(step);
        }
    }

    void StopCurrent()
    {
        m_current = null;
        HideDisplay();
        App.SetTargetResponder(null);
    }

    void HideDisplay()
    {
        if (m_display != null)
        {
            UnityEngine.Object.Destroy(m_display);
        }
        m_display = null;
        m_arrows.Clear();
    }

    /// <summary>
    /// An element of the running step was used: Complete ends the step at once, otherwise it ends
    /// when all its elements are used.
    /// </summary>
    internal void OnAction(TutorialStep step, TutorialStep.TutorialActionObject actionObject)
    {
        if (step != m_current || actionObject.alredyUsed)
        {
            return;
        }

        actionObject.alredyUsed = true;
        if (actionObject.displayAction == TutorialStep.DisplayAction.Hide)
        {
            HideDisplay();
        }

        if (actionObject.stepAction == TutorialStep.StepAction.AcivateAllResponders)
        {
            App.SetTargetResponder(null);
        }

        bool allUsed = true;
        foreach (TutorialStep.TutorialActionObject other in step.availableObjects)
        {
            allUsed = allUsed && other.alredyUsed;
        }

        if (actionObject.stepAction == TutorialStep.StepAction.Complete || allUsed)
        {
            Finish(step);
        }
    }

    void Finish(TutorialStep step)
    {
        StopCurrent();
        currentStep = step.number + 1;

        if (step.onFinish != null)
        {
            step.onFinish(step);
        }

        TutorialStep next;
        if (!isComplete && m_current == null && m_steps.TryGetValue(currentStep, out next) && next.screen != null)
        {
            StartStep(next);
        }
    }

    public static void HideArrow(int index)
    {
        if (s_instance != null && index < s_instance.m_arrows.Count && s_instance.m_arrows[index] != null)
        {
            s_instance.m_arrows[index].SetActive(false);
        }
    }

    /// <summary>
    /// The in-game panel's own buttons (not the inventory's) take no clicks while ignored.
    /// </summary>
    public static void SetIngamePanelIgnoreMouse(bool ignore)
    {
        if (IngamePanel.instance == null)
        {
            return;
        }

        foreach (Button button in IngamePanel.instance.GetObjects<Button>(true))
        {
            Transform parent = button.transform;
            while (parent != null && parent.GetComponent<InventoryPanel>() == null)
            {
                parent = parent.parent;
            }

            if (parent == null)
            {
                button.ignoreMouse = ignore;
            }
        }
    }
}
