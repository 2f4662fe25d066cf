using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A puzzle level entered from a room. The minigame panel's help tells how to play and its skip,
/// once skipCooldown has run out, solves the puzzle. A completed puzzle is kept in GameState as
/// "name_complete" and the player goes back to m_returnLocationID.
/// </summary>
public class MinigameScene : Scene
{
    public const float SKIP_COOLDOWN = 60f;

    /// <summary>
    /// Optional zone that leads back to m_returnLocationID.
    /// </summary>
    public ActiveZone m_returnPortal;

    public override void Start()
    {
        base.Start();
        MinigamePanel.instance.btnHelp.onMouseClick += OnHelpClick;
        MinigamePanel.instance.btnSkip.onMouseClick += OnSkipClick;
        MinigamePanel.skipCooldown = SKIP_COOLDOWN;
        if (m_returnPortal != null)
        {
            CreateLevelLink(m_returnPortal, m_returnLocationID, Cursor.Type.MoveDown);
        }
    }

    /// <summary>
    /// The panel outlives the scene: its buttons are unhooked and the inventory comes back.
    /// </summary>
    public override void OnLeave()
    {
        if (MinigamePanel.instance != null)
        {
            MinigamePanel.instance.btnHelp.onMouseClick -= OnHelpClick;
            MinigamePanel.instance.btnSkip.onMouseClick -= OnSkipClick;
        }
        MinigamePanel.Hide();
        InventoryPanel.Show();
        base.OnLeave();
    }

    void OnHelpClick(MouseResponder button)
    {
        InfoWindowScreen.Show(Localization.GetString(name + "_help", "tips"));
    }

    void OnSkipClick(MouseResponder button)
    {
        if (MinigamePanel.skipCooldown <= 0f)
        {
            MinigamePanel.skipCooldown = SKIP_COOLDOWN;
            OnSkip();
        }
    }

    public virtual void OnComplete()
    {
        GameState.Set(name + "_complete", true);
        App.LoadLevel(m_returnLocationID);
    }

    /// <summary>
    /// A skipped puzzle counts as solved.
    /// </summary>
    public virtual void OnSkip()
    {
        OnComplete();
    }
}
