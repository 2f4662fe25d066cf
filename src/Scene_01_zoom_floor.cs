/*
 * Runs the floor close-up, where the spoon opens the floor and then the fork, a paper page and a
 * puzzle part are taken in turn. Each zone is shown only by the callback of the step before it.
 * Every task callback has two branches: a fresh action sets a GameState flag and plays sound or
 * animation, and an already complete task jumps straight to the end state. While the tutorial
 * runs, AddTutorial also builds tutorial steps 3, 5 and 7 (spoon, inventory, diary) and wires the
 * buttons that feed them. The paper callback and OnBecameTop can send the tutorial back to step 7
 * or step 5, depending on saved flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_01_zoom_floor : ZoomSceneQuadrateBig
{
    [SerializeField] private ActiveZone m_zoneApplySpoon;
    [SerializeField] private ActiveZone m_zoneTakeFork;
    [SerializeField] private ActiveZone m_zoneTakePaper;
    [SerializeField] private ActiveZone m_zoneTakePuzzlePart;
    [SerializeField] private Sprite m_layerFork;
    [SerializeField] private Sprite m_layerPuzzlePart;

    [SerializeField] private GameContainer m_layerPaper;
    [SerializeField] private Sprite m_layerPaperBig;

    [SerializeField] private CompositionSequence m_animationApplySpoon;
    [SerializeField] private CompositionSequence m_animationScolopendra;

    /// <summary>
    /// Set only when AddTutorial builds the tutorial steps. It stays null on the early-return path,
    /// which is why ShowTutorialDiaryStep and OnBecameTop test it before use.
    /// </summary>
    private Tutorial tutorial;

	public override void Awake()
	{
		base.Awake();
        ShowTipOnClick(m_zoneApplySpoon, "01_no_spoon");
        // Zones and animations that depend on progress start hidden or stopped, and the task
        // callbacks in Start and AddTutorial reveal them in order.
        m_zoneTakeFork.Hide();
        m_zoneTakePaper.Hide();
        m_zoneTakePuzzlePart.Hide();
        m_layerPaperBig.Hide();
        m_animationApplySpoon.Stop();
        m_animationScolopendra.Stop();
    }

    public override void Start()
    {
        base.Start();
        // AddTutorial registers the spoon task on both of its paths, so the spoon task exists
        // before the fork, paper and puzzle tasks below.
        AddTutorial();
        // The fork callback reveals the paper zone in both branches. The 01_take_fork flag is
        // written only for a fresh pickup, and AddTutorial and OnBecameTop read it to decide
        // whether to revert to step 5.
        AddFindToolTask("01_fork", m_layerFork.gameObject, m_zoneTakeFork, (task) =>
        {
            m_zoneTakePaper.Show();
            if(!task.complete)
                GameState.Set("01_take_fork");
        });
        AddTriggerTask(m_zoneTakePaper, (task) => 
        {
            m_zoneTakePaper.Hide();
            if(!task.complete)
            {
                GameState.Set("01_take_paper");
                ShowTip("01_snake_paper");
                CheckTutorialDiaryStep();
                // The puzzle zone appears only from the postcard's callback, after the paper has
                // flown to the diary as page_2, so the puzzle part stays hidden while the big
                // paper is on screen.
                ShowPostCard(
                    m_layerPaperBig,
                    () =>
                    {
                        FlyToDiary(m_layerPaper, "page_2", false);
                        ShowTutorialDiaryStep();
                        m_zoneTakePuzzlePart.Show();
                    });
            }
            else
            {
                // For a task that is already complete, the paper layer is destroyed and the field
                // nulled, and page_2 is added to the journal directly instead of through the fly
                // animation.
                Destroy(m_layerPaper.gameObject);
                m_layerPaper = null;
                Profiles.current.journal.AddPage("page_2");
                m_zoneTakePuzzlePart.Show();
            }
        }, Cursor.Type.HandAnimated);
        // Both branches call Disable once the puzzle part is taken; only the fresh branch records
        // 01_take_puzzle_part.
        AddFindToolTask("01_triangular_puzzle#1", m_layerPuzzlePart.gameObject, m_zoneTakePuzzlePart, (task) => 
        {
            if(!task.complete)
            {
                GameState.Set("01_take_puzzle_part");
                Disable();
            }
            else
            {
                Disable();
            }
        });
    }

    private void AddTutorial()
    {
        // When game-info collection is active or the tutorial is finished, only the spoon task is
        // registered and the method returns before any tutorial step is built, which leaves the
        // tutorial field null.
        if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete)
        {
            AddApplyToolTask("01_spoon", m_zoneApplySpoon, (task) =>
            {
                m_zoneApplySpoon.Hide();
                m_zoneTakeFork.Show();
                if (!task.complete)
                {
                    GameState.Set("01_open_floor");
                    PlaySound("01/01_apply_spoon");

                    // The input blocker stays up for the 2.5 seconds before the scolopendra
                    // animation starts. The scolopendra layer then hides itself when its own
                    // animation finishes.
                    m_animationApplySpoon.Play();
                    m_inputBlocker.Show();
                    AddTimer(2.5f, (t) =>
                    {
                        m_animationScolopendra.Play();
                        m_animationScolopendra.onFinish = (a) =>
                        {
                            m_animationScolopendra.Hide();
                        };
                        m_inputBlocker.Hide();
                    });
                }
                else
                {
                    m_animationApplySpoon.Rewind(false);
                    m_animationApplySpoon.Rewind(true);
                    m_animationScolopendra.Hide();
                    m_zoneTakeFork.Show();
                }
                
            }, Cursor.Type.Apply);
            return;
        }

        tutorial = Tutorial.instance;

        // Positions differ by device: on a phone the text sits at (390, 520) and the arrow at
        // (960, 540), otherwise at (350, 240) and (850, 540), each shifted by App.ScreenOffset.
        Vector2 textPoint = new Vector2(390, 520) + App.ScreenOffset;

        if(!App.isPhone)
            textPoint = new Vector2(350, 240) + App.ScreenOffset;

		Vector2 arrowPoint = new Vector2(960, 540) + App.ScreenOffset;

        if(!App.isPhone)
            arrowPoint = new Vector2(850, 540) + App.ScreenOffset;

        TutorialStep step3 = new TutorialStep
        {
            number = 3,
            actionText = "01_apply_spoon_click",
            text = "01_apply_spoon",
            position = textPoint,
            screen = this,
            arrowsPos = new List<Vector2>()
            {
                arrowPoint
            },
            availableObjects = new HashSet<TutorialStep.TutorialActionObject>()
            {
                new TutorialStep.TutorialActionObject{
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.Hide,
                    stepAction = TutorialStep.StepAction.AcivateAllResponders,
                    element = m_zoneApplySpoon
                }
            }
        };

        // This is the same spoon task as on the early-return path, except that a fresh use also
        // passes the spoon zone to step3.OnElementAction so the tutorial step can react.
        AddApplyToolTask("01_spoon", m_zoneApplySpoon, (task) =>
            {
                m_zoneApplySpoon.Hide();
                m_zoneTakeFork.Show();
                if (!task.complete)
                {
                    step3.OnElementAction (m_zoneApplySpoon);
                    GameState.Set("01_open_floor");
                    PlaySound("01/01_apply_spoon");
                    m_animationApplySpoon.Play();
                    m_inputBlocker.Show();
                    AddTimer(2.5f, (t) =>
                        {
                            m_animationScolopendra.Play();
                            m_animationScolopendra.onFinish = (a) =>
                                {
                                    m_animationScolopendra.Hide();
                                };
                            m_inputBlocker.Hide();
                        });
                }
                else
                {
                    m_animationApplySpoon.Rewind(false);
                    m_animationApplySpoon.Rewind(true);
                    m_animationScolopendra.Hide();
                    m_zoneTakeFork.Show();
                }
            }, Cursor.Type.Apply);

        // The analytics event is sent only when AppState.SetIfNot returns true for its flag. The
        // inventory is locked for the length of step 3 and unlocked again, with the panel closed,
        // in onFinish.
        step3.onStart += (step) =>
        {
            if (AppState.SetIfNot ("0055_dialog_3_show", true))
            {
                Debug.LogWarning ("flurry event: 0055_dialog_3_show");
                Debug.LogWarning ("t_log_cal: " + App.LogCalTime ());
                Debug.LogWarning ("t_log_play: " + App.LogPlayTime ());
                Analytics.Flurry.Instance.LogEvent ("0055_dialog_3_show",
                    new System.Collections.Generic.Dictionary<string, string> () {
                        { "t_log_cal", App.LogCalTime () },
                        { "t_log_play", App.LogPlayTime () }
                    });
            }
            GenericPanel<InventoryPanel>.instance.LockInventory();
        };
        
        step3.onFinish += (a) => {
            GenericPanel<InventoryPanel>.instance.UnlockInventory();
            InventoryPanel.DoClose ();
        };
        
        // Looks for the inventory slot holding the spoon; if several match, the last one wins.
        // When a slot is found, its local position becomes a second arrow for step 3 and the slot
        // joins the tutorial's available responders. Without the spoon in inventory, step 3 keeps
        // only the floor arrow.
        MouseResponder toolRes = null;
        foreach (var item in GenericPanel<InventoryPanel>.instance.slots)
        {
            if (item.tool != null && item.tool.name == "01_spoon")
            {
                toolRes = item;
            }
        }

        if (toolRes != null)
        {
            step3.arrowsPos.Add (toolRes.transform.localPosition);
            tutorial.availablesResponders.Add(toolRes);
        }
        
        // Step 5 points its arrow at the locked inventory button but is fed by clicks on the
        // unlocked one, which are wired below.
        TutorialStep step5 = new TutorialStep
        {
            number = 5,
            actionText = "01_inventory_lock_click",
            text = "01_inventory_lock",
            position = new Vector2(1155, 715) - App.ScreenOffset,
            screen = this,
            arrowsPos = new List<Vector2>(){
				GenericPanel<InventoryPanel>.instance.btnInventoryLocked.transform.position
            },
            availableObjects = new HashSet<TutorialStep.TutorialActionObject>
            {
                new TutorialStep.TutorialActionObject{
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.Hide,
                    stepAction = TutorialStep.StepAction.AcivateAllResponders,
                    element = GenericPanel<InventoryPanel>.instance.btnInventoryUnlocked
                }
            }
        };

        step5.onStart += (step) =>
        {
            if (AppState.SetIfNot ("0056_dialog_4_show", true))
            {
                Debug.LogWarning ("flurry event: 0056_dialog_4_show");
                Debug.LogWarning ("t_log_cal: " + App.LogCalTime ());
                Debug.LogWarning ("t_log_play: " + App.LogPlayTime ());
                Analytics.Flurry.Instance.LogEvent ("0056_dialog_4_show",
                    new System.Collections.Generic.Dictionary<string, string> () {
                        { "t_log_cal", App.LogCalTime () },
                        { "t_log_play", App.LogPlayTime () }
                    });
            }
            GenericPanel<InventoryPanel>.instance.UnlockInventory();
        };

        // Each click on the unlocked inventory button is passed to step 5. While the tutorial is
        // incomplete, the click also sets tutorial_inventory_done, the flag that blocks the revert
        // to step 5 at the end of this method.
        GenericPanel<InventoryPanel>.instance.btnInventoryUnlocked.onMouseClick += (a) =>
            {
                step5.OnElementAction (GenericPanel<InventoryPanel>.instance.btnInventoryUnlocked);
                if(!Tutorial.isComplete)
                    GameState.Set("tutorial_inventory_done");
            };

        Button diaryBtn = IngamePanel.instance.btnDiaryRecord;

        // On step 7 the diary-record button is used unless it is hidden, in which case the plain
        // diary button becomes both the arrow target and the action element.
        if (Tutorial.currentStep == 7 && !diaryBtn.visible)
            diaryBtn = IngamePanel.instance.btnDiary;

        TutorialStep step7 = new TutorialStep
        {
            number = 7,
            actionText = "01_open_diary_click",
            text = "01_open_diary",
            position = new Vector2(670, 695) + App.ScreenOffset,
            screen = this,
            arrowsPos = new List<Vector2>(){
                diaryBtn.transform.position
            },
            availableObjects = new HashSet<TutorialStep.TutorialActionObject>
            {
                new TutorialStep.TutorialActionObject{
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.Hide,
                    stepAction = TutorialStep.StepAction.AcivateAllResponders,
                    element = diaryBtn
                }
            }
        };

        step7.onStart += (step) =>
            {
                if (AppState.SetIfNot ("0057_dialog_5_show", true))
                {
                    Debug.LogWarning ("flurry event: 0057_dialog_5_show");
                    Debug.LogWarning ("t_log_cal: " + App.LogCalTime ());
                    Debug.LogWarning ("t_log_play: " + App.LogPlayTime ());
                    Analytics.Flurry.Instance.LogEvent ("0057_dialog_5_show",
                        new System.Collections.Generic.Dictionary<string, string> () {
                            { "t_log_cal", App.LogCalTime () },
                            { "t_log_play", App.LogPlayTime () }
                        });
                }
            };

        diaryBtn.onMouseClick += step7.OnElementAction;

        // All three steps are registered before Start, and the revert check below runs only after
        // the tutorial has started.
        tutorial.RegisterTutorialStep(step3);
        tutorial.RegisterTutorialStep(step5);
        tutorial.RegisterTutorialStep(step7);
        tutorial.Start(this, false);

        // Example: coming back at step 11 with the fork already taken but the inventory button
        // never clicked sends the tutorial back to step 5.
        if (Tutorial.currentStep == 11 && GameState.Has("01_take_fork") && !GameState.Has("tutorial_inventory_done"))
        {
            tutorial.RevertStep(5);
        }
        
    }

	private void CheckTutorialDiaryStep()
	{
		// While the tutorial is incomplete, the big paper becomes the target responder as soon as
		// the paper is taken, before the postcard is shown.
		if(!Tutorial.isComplete)
		{
			App.SetTargetResponder(m_layerPaperBig);
		}
	}

	private void ShowTutorialDiaryStep()
    {
        // Called once the paper has flown to the diary. It sends a running tutorial back to step
        // 7, the diary step.
        if (tutorial != null && !Tutorial.isComplete)
        {
			tutorial.RevertStep(7);
        }
    }

	public override void OnBecameTop ()
	{
		base.OnBecameTop ();
		if (tutorial != null && !Tutorial.isComplete)
		{
			// Whenever this zoom returns to the top with the fork taken and the tutorial at step 4
			// or 11, step 5 is replayed.
			if(GameState.Has ("01_take_fork") && (Tutorial.currentStep == 4 || Tutorial.currentStep == 11))
			{
				tutorial.RevertStep(5);
			}
		}
	}
}
