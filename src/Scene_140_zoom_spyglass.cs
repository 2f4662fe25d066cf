/*
 * A zoom puzzle that becomes active once "140_take_paper" is set. Three digit sprites each advance
 * one frame per click, wrapping after 9, until every frame equals the matching entry of
 * m_winNumber. A match reveals the vegetable chip zone, and taking the chip plays the eyeglass
 * animation and closes the zoom. Digits are saved to GameState under "140_number_N" on leave and
 * restored when the game starts, so progress survives reopening the zoom. The global hint points
 * at the first digit that is still wrong.
 */
using System.Collections.Generic;
using UnityEngine;

/*
    Zoom_spyglass (140_zoom_spyglass)

    =====================================================================================================================
    Scene logics:
    -   After the paper is taken ("140_take_paper"), player changes the numbers until they match the code; then the
        vegetable chip ("138_vegetable_chip#3") can be taken.
    -   Taking the vegetable chip shows the spyglass and closes the zoom.
 */
public class Scene_140_zoom_spyglass : ZoomSceneBig {

    [SerializeField] private ActiveZone m_zoneTakeVegetableChip;
    [SerializeField] private ActiveZone m_zoneTipCode;

    [SerializeField] private List<Sprite> m_layerNumber;
    [SerializeField] private Sprite m_layerVegetableChip;

    [SerializeField] private CompositionSequence m_animationEyeglassShow;
    [SerializeField] private CompositionSequence m_animationPaper;
    [SerializeField] private CompositionSequence m_animationResolve;

    [SerializeField] private ActiveZone m_zoneNumber1;
    [SerializeField] private ActiveZone m_zoneNumber2;
    [SerializeField] private ActiveZone m_zoneNumber3;
    [SerializeField] private List<int> m_winNumber;

    /// <summary>
    /// Everything that depends on progress starts hidden or stopped; Start and StartGame reveal
    /// what the saved state allows.
    /// </summary>
    public override void Awake() {
        base.Awake();
        AddMiniQuest();
        ShowTipOnClick(m_zoneTipCode, "140_tip_code");
        m_zoneTakeVegetableChip.Hide();
        m_animationEyeglassShow.Stop();
        m_animationPaper.Stop();
        m_animationResolve.Stop();
        m_zoneNumber1.Hide();
        m_zoneNumber2.Hide();
        m_zoneNumber3.Hide();
    }

    public override void Start() {
        base.Start();
        if (GameState.Has("140_take_paper")) {
            isNeededVisit = true;
            m_zoneTipCode.Hide();
            // The flag is set before the animation plays, so later openings take the rewind branch
            // instead of replaying the paper.
            if (!GameState.Has("140_show_code")) {
                GameState.Set("140_show_code", true);
                m_animationPaper.PlayAt(0.5f);
                // The callback is assigned right after playback starts, so the digits become
                // clickable only once the paper animation finishes.
                m_animationPaper.onFinish = _ => { StartGame(); };
            } else {
                // On repeat visits the paper is rewound rather than animated, and the game starts
                // at once.
                m_animationPaper.Rewind();
                StartGame();
            }
        }

        // An incomplete task means the chip was just taken, so the flag is recorded. An already
        // complete task on a later opening makes the zoom disable itself straight away.
        AddFindToolTask(
            "138_vegetable_chip#3",
            m_layerVegetableChip.gameObject,
            m_zoneTakeVegetableChip,
            task => {
                if (!task.complete) {
                    GameState.Set("140_take_vegetable_chip", true);
                } else {
                    Disable();
                }
            }
        );
    }

    /// <summary>
    /// The name compared here has no "#3" suffix, unlike the task id registered in Start.
    /// </summary>
    protected override void OnToolFoundFinish(Tool tool) {
        base.OnToolFoundFinish(tool);

        if (tool.name == "138_vegetable_chip") {
            // Unity makes a destroyed object compare equal to null, so this skips the effects if
            // the zoom no longer exists when the callback arrives.
            if (this != null) {
                PlaySound("140/140_eyeglass_show");
                m_animationEyeglassShow.Play();
                // The zoom closes only after the full eyeglass animation has played.
                DisableAt(m_animationEyeglassShow.duration);
            }
        }
    }

    public override void OnLeave() {
        // Digits are stored before the base leave logic runs, so the current frames are what
        // SetNumber restores next time.
        SaveNumber();
        base.OnLeave();
    }

    /// <summary>
    /// While the puzzle is open, this returns the first mismatching digit. For example, frames
    /// [3,7,1] against a code of [3,5,1] give the second digit's position. The loop assumes
    /// m_winNumber has at least as many entries as m_layerNumber.
    /// </summary>
    public override Vector2? GlobalHintCandidate() {
        if (GameState.Has("140_take_paper") && !GameState.Has("140_code_done")) {
            for (int index = 0; index < m_layerNumber.Count; ++index) {
                if (m_layerNumber[index].frame != m_winNumber[index]) {
                    return m_layerNumber[index].transform.position;
                }
            }
        }
        return base.GlobalHintCandidate();
    }

    /// <summary>
    /// Saved digits are restored before the check, so a code already entered skips wiring the click
    /// handlers and goes straight to IfWin.
    /// </summary>
    void StartGame() {
        SetNumber();

        if (!CheckWinPos()) {
            m_zoneNumber1.Show();
            m_zoneNumber2.Show();
            m_zoneNumber3.Show();
            ShowTip("140_tip_use_code");
            m_zoneNumber1.cursor = Cursor.Type.HandAnimated;
            m_zoneNumber1.onMouseClick = OnNumber1Click;
            m_zoneNumber2.cursor = Cursor.Type.HandAnimated;
            m_zoneNumber2.onMouseClick = OnNumber2Click;
            m_zoneNumber3.cursor = Cursor.Type.HandAnimated;
            m_zoneNumber3.onMouseClick = OnNumber3Click;
        } else {
            IfWin();
        }
    }

    void OnNumber1Click(MouseResponder r) { OnNumberClick(1); }
    void OnNumber2Click(MouseResponder r) { OnNumberClick(2); }
    void OnNumber3Click(MouseResponder r) { OnNumberClick(3); }

    /// <summary>
    /// n is 1-based and is turned into a list index in SetNextNumber; the win check runs after
    /// every change.
    /// </summary>
    void OnNumberClick(int n) {
        PlaySound("140/140_change_number");
        SetNextNumber(n);
        if (CheckWinPos()) {
            IfWin();
        }
    }

    /// <summary>
    /// Stops at the first mismatch. An empty digit list counts as a match.
    /// </summary>
    bool CheckWinPos() {
        bool result = true;

        for (int index = 0; index < m_layerNumber.Count; ++index) {
            if (m_layerNumber[index].frame != m_winNumber[index]) {
                result = false;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// The first solve plays the reveal and sets "140_code_done"; later calls jump to the solved
    /// layout.
    /// </summary>
    void IfWin() {
        isNeededVisit = false;
        m_zoneNumber1.Hide();
        m_zoneNumber2.Hide();
        m_zoneNumber3.Hide();

        if (!GameState.Has("140_code_done")) {
            GameState.Set("140_code_done", true);
            // The StartGame callback from Start is cleared before the paper plays backwards, so it
            // cannot run again.
            m_animationPaper.onFinish = null;
            m_animationPaper.PlayBackwards();
            PlaySound("140/140_resolve");
            m_animationResolve.Play();
            // The chip zone appears only after the resolve animation ends.
            m_animationResolve.onFinish = _ => { m_zoneTakeVegetableChip.Show(); };
        } else {
            m_animationPaper.Rewind(false);
            m_animationResolve.Rewind();
            m_zoneTakeVegetableChip.Show();
        }
    }

    void SetNextNumber(int n) {
        Sprite number = m_layerNumber[n - 1];
        // Each click adds one and wraps 9 to 0, for example 4→5 and 9→0.
        number.frame = number.frame == 9 ? 0 : (number.frame + 1);
    }

    void SetNumber() {
        // Key "140_number_0" exists only after SaveNumber has run once, so a first visit keeps the
        // sprites' own frames.
        if (GameState.Has("140_number_0")) {
            for (int index = 0; index < m_layerNumber.Count; ++index) {
                // Values are stored as float, so they are unboxed as float before being cast to
                // int.
                m_layerNumber[index].frame = (int)(float)GameState.Get("140_number_" + index);
            }
        }
    }

    void SaveNumber() {
        for (int index = 0; index < m_layerNumber.Count; ++index) {
            GameState.Set("140_number_" + index, (float)m_layerNumber[index].frame);
        }
    }

    void AddMiniQuest() {
        GlobalHint.RegisterMiniQuestInfo(
            name,
            m_layerNumber[0].name,
            "140_mq_can_input_code",
            true
        );
        // After registering the mini quest, the flag is reset to false if it was true.
        if ((bool)GameState.Get("140_mq_can_input_code", false)) {
            GameState.Set("140_mq_can_input_code", false);
        }
    }
}
