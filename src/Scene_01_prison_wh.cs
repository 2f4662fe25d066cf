/*
 * Drives the prison hall scene. Awake wires up portals, zoom links and tip zones, then hides every
 * layer, zone and animation that depends on progress. Start adds the spoon, collar and push-collar
 * tasks and calls ValidateLayers, which reveals whatever the GameState flags say has already
 * happened. ValidateLayers runs again each time a zoom closes, so flags set inside zoom scenes
 * show up here. Flags such as 01_skeleton_gate_opening are set before their animation plays, so
 * later passes take the restore path without sound or zoom-out. Each pass ends in AddTutorial,
 * which builds the first tutorial steps once and moves the shared tutorial counter from the flags;
 * the top-change handlers and OnToolFoundFinish adjust the same steps and the input blocker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Analytics;

public class Scene_01_prison_wh : QuestScene
{
    /// <summary>
    /// Clickable zones wired in Awake and Start; most start hidden and are shown later by task
    /// callbacks or by ValidateLayers.
    /// </summary>
    [SerializeField] ActiveZone m_portalForwardFirstFloor;
    [SerializeField] ActiveZone m_portalForwardMg;
    [SerializeField] ActiveZone m_portalForwardSkeleton;
    [SerializeField] ActiveZone m_portalForwardStatue;
    [SerializeField] ActiveZone m_zoneApplyCollar;
    [SerializeField] ActiveZone m_zonePushCollar;
    [SerializeField] ActiveZone m_zoneTakeSpoon;
    [SerializeField] ActiveZone m_zoneTipDog;
    [SerializeField] ActiveZone m_zoneTipFlowers;
    [SerializeField] ActiveZone m_zoneTipSkeleton;
    [SerializeField] ActiveZone m_zoneZoomDog;
    [SerializeField] ActiveZone m_zoneZoomFloor;
    [SerializeField] ActiveZone m_zoneZoomHandbrake;
    
    /// <summary>
    /// Static layers; Awake hides the ones that belong to later states, and ValidateLayers swaps
    /// start/end pairs such as m_layerDogStart and m_layerDogEnd from GameState flags.
    /// </summary>
    [SerializeField] Sprite m_layerAquariumGlass;
    [SerializeField] Sprite m_layerAquariumGlassBroken;
    [SerializeField] Sprite m_layerDiamond;
    [SerializeField] Sprite m_layerDogCollar;
    [SerializeField] Sprite m_layerDogEnd;
    [SerializeField] Sprite m_layerDogStart;
    [SerializeField] Sprite m_layerDoorStart;
    [SerializeField] Sprite m_layerFork;
    [SerializeField] Sprite m_layerFrog;
    [SerializeField] Sprite m_layerHandleLeft;
    [SerializeField] Sprite m_layerHandleRightEnd;
    [SerializeField] Sprite m_layerHandleRightStart;
    [SerializeField] Sprite m_layerLevelCentralEnd;
    [SerializeField] Sprite m_layerLevelCentralStart;
    [SerializeField] Sprite m_layerLevelRightEnd;
    [SerializeField] Sprite m_layerLevelRightStart;
    [SerializeField] Sprite m_layerPaper;
    [SerializeField] Sprite m_layerPosterPart;
    [SerializeField] Sprite m_layerPuzzlePart;
    [SerializeField] Sprite m_layerPuzzlePartFront;
    [SerializeField] Sprite m_layerSpoon;
    [SerializeField] Sprite m_layerStatueEye;
    [SerializeField] Sprite m_layerStatueTeeth;
    [SerializeField] Sprite m_layerFrontPlaneEnd;
    [SerializeField] Sprite m_layerFrontPlaneStart;
    
    /// <summary>
    /// Gate and door sequences are stopped in Awake, then either played once or rewound by the code
    /// that reveals their state.
    /// </summary>
    [SerializeField] CompositionSequence m_animationApplyCollar;
    [SerializeField] CompositionSequence m_animationCollar;
    [SerializeField] CompositionSequence m_animationDiamondGlow;
    [SerializeField] CompositionSequence m_animationDoorLight;
    [SerializeField] CompositionSequence m_animationDoorOpen;
    [SerializeField] CompositionSequence m_animationGateOpen;
    [SerializeField] CompositionSequence m_animationGateSkeletonOpen;
    [SerializeField] CompositionSequence m_animationGateStatueOpen;
    [SerializeField] CompositionSequence m_animationPushCollar;
    
    /// <summary>
    /// Looping background animations handed to PlayRandomAnimations at the end of Awake.
    /// </summary>
    [SerializeField] List<CompositionSequence> m_animGlowLight;
    [SerializeField] List<CompositionSequence> m_animRandom;

    public override void Awake()
    {
        base.Awake();

        AudioSystem.PlayInternoise("01/01_idle");
        
        // Links are made even for zones hidden just below; those zones are shown later by task
        // callbacks or ValidateLayers.
        CreateLevelLink(m_portalForwardFirstFloor, "04_first_floor_wh", Cursor.Type.MoveUp);
        CreateMGLink(m_portalForwardMg, "01_mg_snake_puzzle_wh", Cursor.Type.Zoom);
        CreateLevelLink(m_portalForwardSkeleton, "02_skeleton_wh", Cursor.Type.Zoom);
        CreateLevelLink(m_portalForwardStatue, "03_statue_wh", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomDog, "01_zoom_dog");
        CreateZoomLink(m_zoneZoomFloor, "01_zoom_floor");
        CreateZoomLink(m_zoneZoomHandbrake, "01_zoom_handbrake");


        // m_zoneApplyCollar also carries the collar apply task from Start, and OnWrongTool gives
        // it a special reply for the fork.
        ShowTipOnClick(m_zoneApplyCollar, new string[] { "01_no_collar_1", "01_no_collar_2" });
        ShowTipOnClick(m_zoneTipDog, new string[] { "01_tip_dog" });
        ShowTipOnClick(m_zoneTipFlowers, new string[] { "01_tip_flowers" });
        ShowTipOnClick(m_zoneTipSkeleton, new string[] { "01_skeleton_gate_1", "01_skeleton_gate_2" });
        
        // Baseline: everything tied to progress is hidden here and revealed by ValidateLayers in
        // Start, so a reloaded scene rebuilds its look from flags alone.
        m_portalForwardFirstFloor.Hide();
        m_portalForwardMg.Hide();
        m_portalForwardSkeleton.Hide();
        m_portalForwardStatue.Hide();
        m_zonePushCollar.Hide(); 
        m_zoneTipDog.Hide();
        m_zoneTipFlowers.Hide();
        m_zoneTipSkeleton.Hide();
        m_zoneZoomHandbrake.Hide();

        m_layerAquariumGlassBroken.Hide();
        m_layerDogCollar.Hide();
        m_layerDogEnd.Hide();
        m_layerFork.Hide();
        m_layerHandleLeft.Hide();
        m_layerHandleRightEnd.Hide();
        m_layerHandleRightStart.Hide();
        m_layerLevelCentralEnd.Hide();
        m_layerLevelRightEnd.Hide();
        m_layerPuzzlePart.Hide();
        m_layerPuzzlePartFront.Hide();
        m_layerStatueEye.Hide();
        m_layerStatueTeeth.Hide();
        m_layerFrontPlaneEnd.Hide();
        
        // Gate and door sequences are stopped rather than hidden because ValidateLayers may later
        // Rewind them instead of playing them.
        m_animationApplyCollar.Stop();
        m_animationCollar.StopAndHide();
        m_animationDiamondGlow.StopAndHide();
        m_animationDoorLight.StopAndHide();
        m_animationDoorOpen.Stop();
        m_animationGateOpen.Stop();
        m_animationGateSkeletonOpen.Stop();
        m_animationGateStatueOpen.Stop();
        m_animationPushCollar.Hide();
        
        PlayRandomAnimations(m_animRandom);
        // Only the glow list is given the extra Vector2 argument.
        PlayRandomAnimations(m_animGlowLight, new Vector2(5.0f, 10.0f));
    }
    
    public override void Start()
    {
        base.Start();

        // Reveals saved progress first; OnZoomClose runs the same method again.
        ValidateLayers();

        // The spoon task needs no callback; during the tutorial, OnToolFoundFinish hides the input
        // blocker that the spoon click showed.
        AddFindToolTask("01_spoon", m_layerSpoon.gameObject, m_zoneTakeSpoon, task =>
        {
        });
        
        // Both branches hide the apply zone and show the collar animation. With task.complete
        // false the collar is being applied now; the else branch rebuilds the finished state with
        // no sound or animation.
        AddApplyToolTask("01_collar", m_zoneApplyCollar, task =>
        {
            m_zoneApplyCollar.Hide();
            m_animationCollar.Show();
            
            if (!task.complete)
            {
                PlaySound("01/01_apply_collar", close: false);

                m_animationApplyCollar.Play();
                // onFinish is assigned with = right after Play, replacing any earlier handler, so
                // the push zone appears only when the apply animation ends.
                m_animationApplyCollar.onFinish = a =>
                {
                    m_zonePushCollar.Show();
                    ShowTip("01_after_collar_apply");
                };
            }
            else
            {
                // No onFinish waits on this path, so the push zone is shown at once after
                // Rewind(true).
                m_animationApplyCollar.Rewind(true);
                m_zonePushCollar.Show();
            }
        }, Cursor.Type.Apply, false);
        
        // Pushing the collar opens the main gate. The live path zooms out, swaps the apply
        // animation for the push animation and plays the gate. Only after the gate finishes does
        // it show the handle, the statue and minigame portals, the handbrake zoom and the two tip
        // zones.
        AddTriggerTask(m_zonePushCollar, task =>
        {
            m_zonePushCollar.Hide();
            
            if (!task.complete)
            {
                PlaySound("01/01_push_collar", close: false);

                ZoomOut(() =>
                {
                    m_animationApplyCollar.Hide();
                    m_animationPushCollar.Show();

                    m_animationGateOpen.ShowAndPlay();
                    m_animationGateOpen.onFinish = a =>
                    {
                        m_layerHandleLeft.Show();
                        
                        // Both sequences are destroyed once the gate is open; ValidateLayers never
                        // touches m_animationApplyCollar or m_animationGateOpen, so later passes
                        // do not reach the destroyed objects.
                        Destroy(m_animationApplyCollar.gameObject);
                        Destroy(m_animationGateOpen.gameObject);
                        
                        m_portalForwardStatue.Show();
                        m_portalForwardMg.Show();
                        m_zoneZoomHandbrake.Show();
                        m_zoneTipSkeleton.Show();
                        m_zoneTipFlowers.Show();
                        
                        ShowTip("01_after_push_collar");
                    };
                });
            }
            else
            {
                m_layerHandleLeft.Show();
                        
                Destroy(m_animationApplyCollar.gameObject);
                Destroy(m_animationGateOpen.gameObject);
                        
                m_portalForwardStatue.Show();
                // On restore, zones for later steps stay hidden when their flags say those steps
                // are done. For example, with 01_mg_snake_puzzle_wh_complete set the minigame
                // portal is not shown again.
                if (!GameState.Has("01_mg_snake_puzzle_wh_complete")) { m_portalForwardMg.Show(); }
                if (!GameState.Has("01_zoom_handbrake_disabled")) { m_zoneZoomHandbrake.Show(); }
                if (!GameState.Has("01_push_middle_handle")) { m_zoneTipSkeleton.Show(); }
                m_zoneTipFlowers.Show();
            }
        }, Cursor.Type.HandAnimated);
    }
    
    void ValidateLayers()
    {
        // The flag is set at once, so the journal page and the tip delayed by AddTimer(1.0f)
        // happen only while it is absent.
        if (!GameState.Has("01_first_in"))
        {
            GameState.Set("01_first_in", true);
            Profiles.current.journal.AddPage("page_1");
            AddTimer(1.0f, t => ShowTip("01_first_in"));
        }
        
        // Blocks run in this order on every pass, so a later flag can undo an earlier reveal:
        // 01_open_floor shows the fork, and 01_take_fork then hides it again.
        if (GameState.Has("01_open_floor"))
        {
            m_layerFrontPlaneStart.Hide();
            m_layerFrontPlaneEnd.Show();
            
            m_layerFork.Show();
            m_layerPuzzlePartFront.Show();
        }

        if (GameState.Has("01_take_fork")) { m_layerFork.Hide(); }
        if (GameState.Has("01_take_paper")) { m_layerPaper.Hide(); }
        if (GameState.Has("01_take_puzzle_part")) { m_layerPuzzlePartFront.Hide(); }

        if (GameState.Has("01_push_dog"))
        {
            m_layerDogStart.Hide();
            m_layerDogEnd.Show();
            m_layerDogCollar.Show();
        }
        
        // The dog zoom sets 01_take_collar when the collar is taken, so once that zoom closes the
        // collar layer goes and the dog tip zone appears.
        if (GameState.Has("01_take_collar"))
        {
            m_layerDogCollar.Hide();
            m_zoneTipDog.Show();
        }

        if (GameState.Has("01_push_middle_handle"))
        {
            m_layerLevelCentralStart.Hide();
            m_layerLevelCentralEnd.Show();

            m_zoneTipSkeleton.Hide();
            
            // The opening flag is set before the sound and animation start, so a second pass, such
            // as one from another zoom closing, takes the else branch instead of replaying.
            if (!GameState.Has("01_skeleton_gate_opening"))
            {
                GameState.Set("01_skeleton_gate_opening", true);
                PlaySound("01/01_skeleton_gate_open", close: false);
                
                ZoomOut(() =>
                {
                    m_animationGateSkeletonOpen.Play();
                    m_animationGateSkeletonOpen.onFinish = a =>
                    {
                        m_portalForwardSkeleton.Show();
                        ShowTip("01_open_skeleton_gate");
                    };
                });
            }
            else
            {
                m_animationGateSkeletonOpen.Rewind(true);
                m_portalForwardSkeleton.Show();
            }
        }
        
        if (GameState.Has("01_apply_handle")) { m_layerHandleRightStart.Show(); }
        
        if (GameState.Has("01_push_right_handle"))
        {
            // With the right handle pushed and 06_take_ruby set, 03_mq_can_apply_ruby is set
            // through SetIfNot.
            if (GameState.Has("06_take_ruby")) { GameState.SetIfNot("03_mq_can_apply_ruby", true); }
            
            m_layerHandleRightStart.Hide();
            m_layerHandleRightEnd.Show();
            
            m_layerLevelRightStart.Hide();
            m_layerLevelRightEnd.Show();

            if (!GameState.Has("01_statue_gate_opening"))
            {
                GameState.Set("01_statue_gate_opening", true);
                PlaySound("01/01_statue_gate_open", close: false);
                
                ZoomOut(() =>
                {
                    m_animationGateStatueOpen.Play();
                    m_animationGateStatueOpen.onFinish = a =>
                    {
                        ShowTip("01_open_statue_gate");
                    };
                });
            }
            else
            {
                m_animationGateStatueOpen.Rewind(true);
            }
        }
        
        if (GameState.Has("01_puzzle_applied")) { m_layerDoorStart.Hide(); }
        
        // Finishing the minigame hides its portal. 01_door_open is set before the one-second
        // timer, so the door animation plays only on the first pass; later passes show the light
        // and the first-floor portal straight away.
        if (GameState.Has("01_mg_snake_puzzle_wh_complete"))
        {
            m_portalForwardMg.Hide();
            
            if (!GameState.Has("01_door_open"))
            {
                GameState.Set("01_door_open", true);
         
                AddTimer(1.0f, t => 
                {
                    m_animationDoorLight.ShowAndPlay();
                    
                    PlaySoundAt("01/01_door_open", 1.0f);
                    m_animationDoorOpen.Play();
                    m_animationDoorOpen.onFinish = a =>
                    {
                        m_portalForwardFirstFloor.Show();
                        ShowTip("01_after_mg_puzzle");
                    };
                });
            }
            else
            {
                m_animationDoorOpen.Rewind(false);
                m_animationDoorOpen.Rewind(true);
                
                m_animationDoorLight.ShowAndPlay();
                m_portalForwardFirstFloor.Show();
            }
        }

        // Order matters: 02_diamond_glow starts the glow, and 02_take_diamond, checked next, stops
        // and hides it, so with both flags set only the hidden state remains.
        if (GameState.Has("02_diamond_glow")) { m_animationDiamondGlow.ShowAndPlay(); }
        if (GameState.Has("02_take_diamond"))
        {
            m_animationDiamondGlow.StopAndHide();
            m_layerDiamond.Hide();
        }

        if (GameState.Has("02_break_poster"))
        {
            m_layerPosterPart.Hide();
            m_layerPuzzlePart.Show();
        }
        
        if (GameState.Has("02_take_puzzle_part")) { m_layerPuzzlePart.Hide(); }

        if (GameState.Has("03_ruby_applied"))
        {
            m_layerStatueEye.Show();
            m_layerStatueTeeth.Show();
        }

        if (GameState.Has("03_diamond_applied"))
        {
            m_layerAquariumGlass.Hide();
            m_layerAquariumGlassBroken.Show();
        }
        
        // The frog cutscene is guarded by 01_frog_getout. The fade is shown fully opaque before
        // the movie; onFinish fades it out, stops the movie's sound, marks the achievement and
        // shows the tip after the achievement screen.
        if (GameState.Has("03_frog_pink_getout"))
        {
            m_layerFrog.Hide();
            
            if (!GameState.Has("01_frog_getout"))
            {
                GameState.Set("01_frog_getout", true);
                
                m_movieFade.Show();
                m_movieFade.opacity = 1.0f;
                Movie movie = PlayMovie("01_frog_getout", 5.96f, () => { PlaySound("01/01_frog_getout", close: false); });
                movie.onFinish = () =>
                {
                    StopSound("01/01_frog_getout");
                    m_movieFade.FadeOutAndHide();
                    
                    Achievements.SetEarned("1");
                    AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.pink, 1, () => { ShowTip("01_frog_getout"); });
                };
            }
        }
        // Runs on every pass, including each zoom close; AddTutorial returns early once its step
        // range is over.
        AddTutorial();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        
        // Zoom scenes change GameState, so the whole layer pass runs again to reflect those
        // changes here.
        ValidateLayers();
    }
    
    public override void OnWrongTool(ApplyToolTask task)
    {
        // Using the fork on the collar zone gets its own tip and a DropActiveTool(true, true)
        // call; every other wrong tool falls back to the base handling.
        if (task.trigger == m_zoneApplyCollar && InventoryPanel.instance.activeTool.name == "01_fork")
        {
            ShowTip("01_wrong_fork");
            InventoryPanel.instance.DropActiveTool(true, true);
        }
        else
        {
            base.OnWrongTool(task);
        }
    }

    /// <summary>
    /// tutorial is set on the first AddTutorial call and serves as the build-once guard; step0 and
    /// step10 are kept as fields, while step2 stays local.
    /// </summary>
    private Tutorial tutorial;
    TutorialStep step0;
    TutorialStep step10;

    void AddTutorial()
    {
        // Skips all tutorial work while game info is being collected, after completion, or past
        // step 10, the highest step this scene registers.
        if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete || Tutorial.currentStep > 10)
            return;
        // The steps and their handlers are built once. A zoom that closes runs this again only
        // for the start and the reverts below.
        if (tutorial == null)
        {
            tutorial = Tutorial.instance;

            step0 = new TutorialStep
            {
                number = 0,
                actionText = "01_take_spoon_click",
                text = "01_take_spoon",
                position = new Vector2(598, 516),
                screen = this,
                arrowsPos = new List<Vector2> { m_zoneTakeSpoon.pos },
                availableObjects = new HashSet<TutorialStep.TutorialActionObject>
                {
                    new TutorialStep.TutorialActionObject
                    {
                        alredyUsed = false,
                        displayAction = TutorialStep.DisplayAction.Hide,
                        stepAction = TutorialStep.StepAction.AcivateAllResponders,
                        element = m_zoneTakeSpoon
                    }
                }
            };

            // The analytics event is sent only when AppState.SetIfNot returns true for its flag
            // name; steps 2 and 10 use the same pattern.
            step0.onStart += start =>
            {
                if (AppState.SetIfNot("0053_dialog_1_show", true))
                {
                    Debug.LogWarning("flurry event: 0053_dialog_1_show");
                    Debug.LogWarning("t_log_cal: " + App.LogCalTime());
                    Debug.LogWarning("t_log_play: " + App.LogPlayTime());
                    MonoSingleton<Flurry>.Instance.LogEvent("0053_dialog_1_show", new Dictionary<string, string>
                    {
                        {"t_log_cal", App.LogCalTime()},
                        {"t_log_play", App.LogPlayTime()}
                    });
                }
            };

            // While the tutorial runs, a spoon click shows the input blocker before step0 reacts;
            // OnToolFoundFinish hides it once the spoon is found.
            m_zoneTakeSpoon.onMouseClick += a =>
            {
                if (!Tutorial.isComplete)
                {
                    m_inputBlocker.Show();
                }
                step0.OnElementAction(m_zoneTakeSpoon);
            };

            var step2 = new TutorialStep
            {
                number = 2,
                actionText = "01_can_zoom_click",
                text = "01_can_zoom",
                position = new Vector2(960, 605),
                screen = this,
                arrowsPos = new List<Vector2> { m_zoneZoomFloor.pos },
                availableObjects = new HashSet<TutorialStep.TutorialActionObject>
                {
                    new TutorialStep.TutorialActionObject
                    {
                        alredyUsed = false,
                        displayAction = TutorialStep.DisplayAction.None,
                        stepAction = TutorialStep.StepAction.None,
                        element = m_zoneZoomFloor
                    }
                }
            };

            step2.onStart += start =>
            {
                if (AppState.SetIfNot("0054_dialog_2_show", true))
                {
                    Debug.LogWarning("flurry event: 0054_dialog_2_show");
                    Debug.LogWarning("t_log_cal: " + App.LogCalTime());
                    Debug.LogWarning("t_log_play: " + App.LogPlayTime());
                    MonoSingleton<Flurry>.Instance.LogEvent("0054_dialog_2_show", new Dictionary<string, string>
                    {
                        {"t_log_cal", App.LogCalTime()},
                        {"t_log_play", App.LogPlayTime()}
                    });
                }
            };

            m_zoneZoomFloor.onMouseClick += step2.OnElementAction;

            // Step 10 can be completed from two elements, the hint button or a click on the input
            // blocker, both with StepAction.Complete. Its positions add App.ScreenOffset, while
            // steps 0 and 2 use fixed positions.
            step10 = new TutorialStep
            {
                number = 10,
                actionText = "tutorial_default_click",
                text = "01_about_hint",
                position = new Vector2(640, 710) + App.ScreenOffset,
                screen = this,
                arrowsPos = new List<Vector2> { new Vector2(100, 1000) + App.ScreenOffset },
                availableObjects = new HashSet<TutorialStep.TutorialActionObject>
                {
                    new TutorialStep.TutorialActionObject
                    {
                        alredyUsed = false,
                        displayAction = TutorialStep.DisplayAction.Hide,
                        stepAction = TutorialStep.StepAction.Complete,
                        element = IngamePanel.instance.btnHint
                    },
                    new TutorialStep.TutorialActionObject
                    {
                        alredyUsed = false,
                        displayAction = TutorialStep.DisplayAction.Hide,
                        stepAction = TutorialStep.StepAction.Complete,
                        element = m_inputBlocker
                    }
                }
            };

            IngamePanel.instance.btnHint.onMouseClick += step10.OnElementAction;
            m_inputBlocker.onMouseClick += step10.OnElementAction;

            // Starting step 10 shows the input blocker and sets hintCooldown to 0. onFinish hides
            // the blocker and records tutorial_about_hint_done, which AddTutorial and OnBecameTop
            // read.
            step10.onStart += a =>
            {
                if (AppState.SetIfNot("0059_dialog_7_show", true))
                {
                    Debug.LogWarning("flurry event: 0059_dialog_7_show");
                    Debug.LogWarning("t_log_cal: " + App.LogCalTime());
                    Debug.LogWarning("t_log_play: " + App.LogPlayTime());
                    MonoSingleton<Flurry>.Instance.LogEvent("0059_dialog_7_show", new Dictionary<string, string>
                    {
                        {"t_log_cal", App.LogCalTime()},
                        {"t_log_play", App.LogPlayTime()}
                    });
                }
                m_inputBlocker.Show();
                IngamePanel.instance.hintCooldown = 0;
            };

            step10.onFinish += a =>
            {
                m_inputBlocker.Hide();
                GameState.Set("tutorial_about_hint_done", true);
            };

            // Registration sits inside the null guard, so each step and each += handler above is
            // added only once, even though every zoom close calls AddTutorial again.
            tutorial.RegisterTutorialStep(step0);
            tutorial.RegisterTutorialStep(step2);
            tutorial.RegisterTutorialStep(step10);
        }

        tutorial.Start(this, true);

        // At step 1, step 2 is reverted. At steps 4, 6 or 9, step 10 is reverted if neither
        // tutorial_about_hint_done nor 01_take_puzzle_part is set. With the hint done, the counter
        // jumps to 11, or to 12 once tutorial_portal_back_done is also set. With the puzzle part
        // taken but no hint yet, nothing changes here.
        if (Tutorial.currentStep == 1)
            tutorial.RevertStep(2);
        if (Tutorial.currentStep == 4 || Tutorial.currentStep == 6 || Tutorial.currentStep == 9)
        {
            if (!GameState.Has("tutorial_about_hint_done"))
            {
                if (!GameState.Has("01_take_puzzle_part"))
                    tutorial.RevertStep(10);
            }
            else if (!GameState.Has("tutorial_portal_back_done"))
                Tutorial.currentStep = 11;
            else
                Tutorial.currentStep = 12;
        }
    }

    public override void OnBecameTop()
    {
        base.OnBecameTop();
        // Returning to the top reapplies the step 2 revert. Once OnResignTop has recorded
        // tutorial_take_puzzle_done while the hint step is still open, step 10 is reverted.
        if (!Tutorial.isComplete && Tutorial.currentStep == 1)
            tutorial.RevertStep(2);
        if (!Tutorial.isComplete && !GameState.Has("tutorial_about_hint_done") && GameState.Has("tutorial_take_puzzle_done"))
            tutorial.RevertStep(10);
    }

    public override void OnResignTop()
    {
        base.OnResignTop();
        // Leaving the top after taking the puzzle part, with the hint step not done, records
        // tutorial_take_puzzle_done for OnBecameTop to act on.
        if (!Tutorial.isComplete && !GameState.Has("tutorial_about_hint_done") && GameState.Has("01_take_puzzle_part"))
            GameState.Set("tutorial_take_puzzle_done", true);
    }

    public override void OnLeave()
    {
        base.OnLeave();
        // Mouse input for the in-game panel is turned back on when leaving, unless the tutorial
        // choice window was shown.
        if (!Tutorial.choiseWindowShowed)
            Tutorial.SetIngamePanelIgnoreMouse(false);
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        // this != null uses Unity's overloaded comparison, so a scene whose object was destroyed
        // does not touch the input blocker.
        if (!Tutorial.isComplete && tool.name == "01_spoon" && this != null)
        {
            m_inputBlocker.Hide();
        }
    }
}
