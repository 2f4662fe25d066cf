/*
 * Diary screen with two tabs sharing one page area. The diary tab shows journal pages loaded as
 * prefabs from Resources under diary/, and the achievement tab shows paper prefabs under
 * achievement/. One instance at a time is held in m_prefab under m_background, and each show
 * method destroys the previous one before loading the next. The left and right buttons step the
 * active tab's index; page and paper indices are cached in nullable fields and persisted to
 * GameState as floats. Start also runs tutorial step 8 when due, freezes the inventory panel, and
 * pulses the achievement tab when a new paper is flagged.
 */
using UnityEngine;
using System.Collections.Generic;
using Action = Actions.Action;

public class DiaryScreen : Screen {

    private enum Tab { diary, achievement }

    [SerializeField] private Button m_buttonClose;
    [SerializeField] private Button m_buttonLeft;
    [SerializeField] private Button m_buttonRight;
    [SerializeField] private Button m_buttonTabAchievement;
    [SerializeField] private Button m_buttonTabDiary;
    [SerializeField] private Sprite m_background;
    [SerializeField] private Sprite m_layerAchievement;
    [SerializeField] private ColorPlane m_fade;

    [SerializeField] private CompositionTool.CompositionSequence m_animationPageTurn;
    [SerializeField] private List<CompositionTool.CompositionSequence> m_animCaterpillar;

    private Journal m_journal;
    private GameObject m_prefab;
    /// <summary>
    /// Null means not yet read; the properties below fill these lazily on first access.
    /// </summary>
    private int? m_currentPage;
    private int? m_pagesCount;
    private int? m_currentPaper;
    private int? m_papersCount;
    private Tab m_currentTab;

    private int currentPage {
        get {
            if (!m_currentPage.HasValue) {
                // GameState holds the index as a float, hence the float default and the double
                // cast; a missing key gives page 0.
                m_currentPage = (int)(float)GameState.Get("diary_current_page", 0.0f);
            }
            return m_currentPage.Value;
        }
        set {
            m_currentPage = value;
            // Every change is written back, so the diary reopens on the same page.
            GameState.Set("diary_current_page", (float)m_currentPage.Value);
        }
    }

    private int pagesCount {
        get {
            if (!m_pagesCount.HasValue) {
                // Read once from the journal and kept for the rest of this screen's life.
                m_pagesCount = m_journal.pagesCount;
            }
            return m_pagesCount.Value;
        }
    }

    private int currentPaper {
        get {
            if (!m_currentPaper.HasValue) {
                m_currentPaper = (int)(float)GameState.Get("diary_current_paper", 0.0f);
            }
            return m_currentPaper.Value;
        }
        set {
            m_currentPaper = value;
            GameState.Set("diary_current_paper", (float)m_currentPaper.Value);
        }
    }

    private int papersCount {
        get {
            if (!m_papersCount.HasValue) {
                // Four papers once the standard game is complete, otherwise two (indices 0 and 1).
                m_papersCount = GameState.Has("STANDART_GAME_HAS_COMPLETE") ? 4 : 2;
            }
            return m_papersCount.Value;
        }
    }

    public override void Awake () {
        base.Awake();

        foreach (CompositionTool.CompositionSequence anim in m_animCaterpillar) {
            // All caterpillar animations start stopped and hidden; PlayAnimCaterpillar then shows
            // one at a time.
            anim.StopAndHide();
        }
        PlayAnimCaterpillar();

        // The diary tab starts as the active tab, so it ignores clicks, matching how
        // SwitchTabButton treats the shown tab.
        m_buttonTabDiary.ignoreMouse = true;
        m_layerAchievement.Hide();
        m_animationPageTurn.Stop();
    }

    public override void Start () {
        base.Start();

        AddTutorial();

        z = -8000f;

        if (GenericPanel<InventoryPanel>.instance != null) {
            GenericPanel<InventoryPanel>.instance.Freeze();
        }

        m_buttonLeft.onMouseClick = OnLeftButtonClick;
        m_buttonRight.onMouseClick = OnRightButtonClick;
        m_buttonClose.onMouseClick = OnCloseButtonClick;
        m_buttonTabAchievement.onMouseClick = OnTabAchievementClick;
        m_buttonTabDiary.onMouseClick = OnTabDiaryClick;

        m_journal = Profiles.current.journal;
        m_journal.currentTab = Journal.TabType.Story;

        // A lastAddedPage of -1 means nothing new. Otherwise the diary jumps once to the newly
        // added page, clears the marker, and copies the journal's resulting page into the
        // persisted index.
        if (m_journal.lastAddedPage >= 0) {
            m_journal.GoToPage(m_journal.lastAddedPage);
            m_journal.lastAddedPage = -1;
            currentPage = m_journal.currentPage;
        }

        ShowCurrentPage();
        CheckNewPaper();

        IngamePanel.instance.m_blocked = false;
    }

    public override void OnLeave () {
        base.OnLeave();
        // Unfreezes InventoryPanel, which Start froze.
        if (GenericPanel<InventoryPanel>.instance != null) {
            GenericPanel<InventoryPanel>.instance.UnFreeze();
        }
    }

    private void OnLeftButtonClick (MouseResponder m) {
        if (m_currentTab == Tab.diary) {
            RewindLeft();
        } else {
            ShowPrevPaper();
        }
    }

    private void OnRightButtonClick (MouseResponder m) {
        if (m_currentTab == Tab.diary) {
            RewindRight();
        } else {
            ShowNextPaper();
        }
    }

    private void OnCloseButtonClick (MouseResponder m) {
        if (m_prefab != null) {
            // The loaded page or paper is destroyed before the pop so it does not outlive the
            // screen. UnloadUnusedAssets then frees assets that are no longer referenced.
            Destroy(m_prefab);
        }
        screenStack.Pop(this);
        Resources.UnloadUnusedAssets();
    }

    private void OnTabAchievementClick (MouseResponder m) {
        // When not signed in, the board opens from the authentication callback only on success,
        // and the callback clears itself so it runs once. The local tab switch below happens
        // either way.
        if (!GameCenter.instance.authenticated) {
            GameCenter.instance.authenticateFinish = success => {
                if (success) {
                    GameCenter.instance.ShowAchievementsBoard();
                }
                GameCenter.instance.authenticateFinish = null;
            };
            GameCenter.instance.TryAuthenticate();
        } else {
            GameCenter.instance.ShowAchievementsBoard();
        }
        SwitchTabButton(m_buttonTabDiary, m_buttonTabAchievement);
        m_currentTab = Tab.achievement;
        m_layerAchievement.Show();
        ResetNewPaper();
        ShowCurrentPaper();
    }

    private void OnTabDiaryClick (MouseResponder m) {
        SwitchTabButton(m_buttonTabAchievement, m_buttonTabDiary);
        m_currentTab = Tab.diary;
        m_layerAchievement.Hide();
        ShowCurrentPage();
    }

    private void RewindLeft () {
        // There is no range check here: ValidateButtons hides the left arrow on page 0 and the
        // right arrow on the last page, which keeps button clicks within 0..pagesCount-1.
        currentPage--;
        ShowCurrentPage();
    }

    private void RewindRight () {
        currentPage++;
        ShowCurrentPage();
    }

    private void ShowCurrentPage () {
        if (m_prefab != null) {
            Destroy(m_prefab);
            m_prefab = null;
        }
        // With an empty journal the index is reset, both arrows are hidden and nothing is loaded.
        if (pagesCount == 0) {
            currentPage = 0;
            m_buttonLeft.Hide();
            m_buttonRight.Hide();
            return;
        }
        // The journal entry names a prefab under Resources/diary; if it is missing, this only logs
        // and leaves the area empty.
        Object prefab = Resources.Load("diary/" + m_journal.pages[currentPage]);
        if (prefab != null) {
            m_prefab = Instantiate(prefab) as GameObject;
            m_prefab.transform.parent = m_background.transform;
            m_prefab.transform.localPosition = new Vector3(0, 0, -10);
            m_prefab.transform.localEulerAngles = Vector3.zero;
            m_prefab.transform.localScale = Vector3.one;
            foreach (TextMesh tm in m_prefab.GetComponentsInChildren<TextMesh>()) {
                // Text meshes take their font's material, then get a per-renderer material
                // instance (Unity's renderer.material) tinted (27, 1, 48).
                tm.renderer.sharedMaterial = tm.font.material;
                tm.renderer.material.color = new Color32(27, 1, 48, 255);
            }
            foreach (var localizedText in m_prefab.GetComponentsInChildren<LocalizedText>()) {
                // Localized texts are built and aligned after instantiation, once they sit under
                // the background.
                localizedText.Build();
                localizedText.Autoalign();
            }

            Sprite[] prefabSprites = m_prefab.GetComponentsInChildren<Sprite>();
            foreach (Sprite s in prefabSprites) {
                // Diary page sprites are set to z -1; the paper view below does not do this.
                s.z = -1;
            }
        } else {
            Debug.Log("Cannot load prefab " + m_journal.pages[currentPage]);
        }
        ValidateButtons();
    }

    private void ValidateButtons () {
        if (currentPage == 0) {
            m_buttonLeft.Hide();
        } else {
            m_buttonLeft.Show();
        }
        // With a single page both arrows hide, since index 0 is both first and last.
        if (currentPage == pagesCount - 1) {
            m_buttonRight.Hide();
        } else {
            m_buttonRight.Show();
        }
    }

    private void ShowPrevPaper () {
        currentPaper--;
        ShowCurrentPaper();
    }

    private void ShowNextPaper () {
        currentPaper++;
        ShowCurrentPaper();
    }

    private void ShowCurrentPaper () {
        if (m_prefab != null) {
            Destroy(m_prefab);
            m_prefab = null;
        }
        // Papers are named by index, e.g. paper 3 loads achievement/paper_frog_3.
        string path = "achievement/paper_frog_" + currentPaper;
        Object prefab = Resources.Load(path);
        if (prefab != null) {
            m_prefab = Instantiate(prefab) as GameObject;
            m_prefab.transform.parent = m_background.transform;
            m_prefab.transform.localPosition = new Vector3(0, 0, -10);
            m_prefab.transform.localEulerAngles = Vector3.zero;
            m_prefab.transform.localScale = Vector3.one;
            foreach (TextMesh tm in m_prefab.GetComponentsInChildren<TextMesh>()) {
                tm.renderer.sharedMaterial = tm.font.material;
                tm.renderer.material.color = new Color32(27, 1, 48, 255);
            }
            foreach (var localizedText in m_prefab.GetComponentsInChildren<LocalizedText>()) {
                localizedText.Build();
                localizedText.Autoalign();
            }
        } else {
            Debug.Log("Cannot load prefab " + path);
        }
        ValidatePaperButtons();
    }

    private void ValidatePaperButtons () {
        if (currentPaper == 0) {
            m_buttonLeft.Hide();
        } else {
            m_buttonLeft.Show();
        }
        if (currentPaper == papersCount - 1) {
            m_buttonRight.Hide();
        } else {
            m_buttonRight.Show();
        }
    }

    private void SwitchTabButton (Button btnHide, Button btnShow) {
        // The shown tab's frame sprite goes to z -106 and stops taking clicks; the other goes to
        // -103 and becomes clickable.
        btnHide.transform.parent.GetComponent<Sprite>().z = -103;
        btnHide.ignoreMouse = false;
        btnShow.transform.parent.GetComponent<Sprite>().z = -106;
        btnShow.ignoreMouse = true;
    }

    private void CheckNewPaper () {
        if (GameState.Has("take_achievement")) {
            // Stored values 2 and 3 are swapped (2 opens paper 3, 3 opens paper 2); any other
            // value is used as is.
            currentPaper = (int)(float)GameState.Get("take_achievement");
            switch (currentPaper) {
                case 2:
                    currentPaper = 3;
                    break;
                case 3:
                    currentPaper = 2;
                    break;
            }
            // Endless pulse on the tab frame: 0.5 s up to illumination 0.5, then 0.5 s back to 0,
            // giving a one-second cycle until ResetNewPaper removes it.
            var fade = Actions.Cyclic.Create(Actions.Sequence.Create(
                    Actions.IlluminateTo.Create(0.5f, 0.5f),
                    Actions.IlluminateTo.Create(0.5f, 0)
                ));
            m_buttonTabAchievement.parentElement.RunAction(fade);
        }
    }

    private void ResetNewPaper () {
        // Stops the pulse and zeroes the material's _Shininess. It also removes the flag, so the
        // pulse does not restart the next time the diary opens.
        m_buttonTabAchievement.parentElement.actionManager.RemoveAllActions();
        m_buttonTabAchievement.parentElement.renderer.material.SetFloat("_Shininess", 0);
        GameState.Remove("take_achievement");
    }

    private void PlayAnimCaterpillar () {
        // Picks one animation at random. Its onFinish is replaced rather than added to, so each
        // finish hides it and makes a new pick, looping while the screen lives.
        int v = Randomizer.Int(0, m_animCaterpillar.Count - 1);
        m_animCaterpillar[v].ShowAndPlay();
        m_animCaterpillar[v].onFinish = a => {
            m_animCaterpillar[v].Hide();
            PlayAnimCaterpillar();
        };
    }

    private TutorialStep step8;

    private void AddTutorial () {
        // Runs only while the tutorial is in progress at step 8 and GlobalHint is not collecting
        // game info.
        if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete || Tutorial.currentStep != 8) {
            return;
        }
        Tutorial tutorial = Tutorial.instance;
        this.step8 = new TutorialStep {
            number = 8,
            actionText = "tutorial_default_click",
            text = "01_about_diary",
            position = new Vector2(960f, 540f),
            screen = this,
            availableObjects = new HashSet<TutorialStep.TutorialActionObject> {
                new TutorialStep.TutorialActionObject {
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.Hide,
                    stepAction = TutorialStep.StepAction.AcivateAllResponders,
                    element = m_fade
                }
            }
        };

        this.step8.onStart += delegate (TutorialStep step) {
            // The analytics event, with calendar and play times, is logged only when SetIfNot
            // reports the flag as newly set.
            if (AppState.SetIfNot("0058_dialog_6_show", true)) {
                Debug.LogWarning("flurry event: 0058_dialog_6_show");
                Debug.LogWarning("t_log_cal: " + App.LogCalTime());
                Debug.LogWarning("t_log_play: " + App.LogPlayTime());
                Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0058_dialog_6_show", new Dictionary<string, string> {
                            {
                                "t_log_cal",
                                App.LogCalTime()
                            },
                            {
                                "t_log_play",
                                App.LogPlayTime()
                            }
                        });
            }
        };

        // Clicking the fade sets it back to z 0 at 0.75 opacity and reports the click to step 8,
        // whose action activates all responders.
        this.m_fade.onMouseClick += delegate(MouseResponder a) {
            this.m_fade.z = 0f;
            this.m_fade.opacity = 0.75f;
            this.step8.OnElementAction(this.m_fade);
        };

        // When the step starts, the fade moves to z -500 at half opacity.
        this.step8.onStart += delegate(TutorialStep a) {
            this.m_fade.z = -500f;
            this.m_fade.opacity = 0.5f;
        };

        tutorial.RegisterTutorialStep(this.step8);
        tutorial.Start(this);
    }

    public override void DoUpdate (float timeDelta) {
        base.DoUpdate(timeDelta);
        if (Input.GetKeyUp(KeyCode.Escape)) {
            // Escape closes the diary the same way as the close button; the handler never reads
            // its MouseResponder argument, so null is passed.
            OnCloseButtonClick(null);
        }
    }
}
