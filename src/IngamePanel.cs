using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game HUD: menu, diary, diary record, hint and return buttons and a tip line. The menu
/// button opens the in-game menu; a diary button blocks the panel until the diary has opened.
/// The hint button waits for hintCooldown seconds, kept in GameState "hint_cooldown".
/// </summary>
public class IngamePanel : GenericPanel<IngamePanel>
{
    public const float HINT_COOLDOWN = 60f;

    [SerializeField] private Button m_btnMenu;
    [SerializeField] private Button m_btnDiary;
    [SerializeField] private Button m_btnDiaryRecord;
    [SerializeField] private Button m_btnHint;
    [SerializeField] private Button m_btnReturn;
    [SerializeField] private Sprite m_returnShadow;
    [SerializeField] private TextMesh m_tip;
    [SerializeField] private Sprite m_hintMarker;

    /// <summary>Set while a screen opened from the panel is loading; its buttons do nothing.</summary>
    public bool m_blocked;

    private bool m_hintDisabled;

    public Button btnDiary
    {
        get { return m_btnDiary; }
    }

    public Button btnDiaryRecord
    {
        get { return m_btnDiaryRecord; }
    }

    public Button btnHint
    {
        get { return m_btnHint; }
    }

    public Button btnReturn
    {
        get { return m_btnReturn; }
    }

    public float hintCooldown { get; set; }

    void Awake()
    {
        s_instance = this;
        m_btnMenu.onMouseClick += OnMenuClick;
        m_btnDiary.onMouseClick += OnDiaryClick;
        m_btnDiaryRecord.onMouseClick += OnDiaryClick;
        m_btnHint.onMouseClick += OnHintClick;
        m_tip.text = string.Empty;
        m_hintMarker.ignoreMouse = true;
        m_hintMarker.Hide();
    }

    /// <summary>Hides the panel if it is shown; tells whether it was.</summary>
    public static bool HideDynamically()
    {
        bool shown = visible;
        Hide();
        return shown;
    }

    /// <summary>The shadow under the return button stops taking the clicks it catches for it.</summary>
    public void HideReturnShadowCollider()
    {
        m_returnShadow.ignoreMouse = true;
    }

    public static void ShowTip(string text)
    {
        if (s_instance != null)
        {
            s_instance.m_tip.text = text;
        }
    }

    public static void HideTip()
    {
        if (s_instance != null)
        {
            s_instance.m_tip.text = string.Empty;
        }
    }

    /// <summary>Hides the panel at once, as when a movie starts.</summary>
    public static void MovieFadeOut()
    {
        Hide();
    }

    /// <summary>The panel as a game starts: shown, unblocked, no tip and no new diary record.</summary>
    public void ValidateStartState()
    {
        ShowThis();
        m_blocked = false;
        m_tip.text = string.Empty;
        m_btnDiaryRecord.Hide();
    }

    public override void DoUpdate(float timeDelta)
    {
        bool cooling = hintCooldown > 0f;
        if (cooling)
        {
            hintCooldown = Mathf.Max(0f, hintCooldown - timeDelta);
            GameState.Set("hint_cooldown", hintCooldown);
        }
        if (cooling != m_hintDisabled)
        {
            m_hintDisabled = cooling;
            if (cooling)
            {
                m_btnHint.Disable();
            }
            else
            {
                m_btnHint.Enable();
            }
        }
    }

    private void OnMenuClick(MouseResponder button)
    {
        if (!m_blocked)
        {
            IngameMenuScreen.DoShow();
        }
    }

    /// <summary>
    /// Points at where to act in the top scene: a mini quest of it that still stands (with its
    /// tip), else its hint candidate. The marker shows there for a moment and the cooldown
    /// restarts; with nothing to point at, nothing happens.
    /// </summary>
    private void OnHintClick(MouseResponder button)
    {
        Scene scene = App.screenStack.Top() as Scene;
        if (m_blocked || scene == null)
        {
            return;
        }

        string tipKey;
        Vector2? point = GlobalHint.StandingMiniQuest(scene, out tipKey) ?? scene.GlobalHintCandidate();
        if (point == null)
        {
            return;
        }

        if (tipKey != null)
        {
            scene.ShowTip(tipKey);
        }
        m_hintMarker.transform.position = new Vector3(point.Value.x, point.Value.y, m_hintMarker.transform.position.z);
        m_hintMarker.Show();
        AddTimer(2f, t => m_hintMarker.Hide());
        hintCooldown = HINT_COOLDOWN;
    }

    private void OnDiaryClick(MouseResponder button)
    {
        if (!m_blocked)
        {
            m_blocked = true;
            App.LoadScreen("diary_screen");
        }
    }
}
