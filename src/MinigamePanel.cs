using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The panel over a minigame: its help and skip buttons (the minigame scene hooks them). Skip
/// waits for skipCooldown seconds before it can be used.
/// </summary>
public class MinigamePanel : GenericPanel<MinigamePanel>
{
    [SerializeField] private Button m_btnHelp;
    [SerializeField] private Button m_btnSkip;

    private bool m_skipDisabled;

    public Button btnHelp
    {
        get { return m_btnHelp; }
    }

    public Button btnSkip
    {
        get { return m_btnSkip; }
    }

    public static float skipCooldown { get; set; }

    void Awake()
    {
        s_instance = this;
    }

    public override void DoUpdate(float timeDelta)
    {
        bool cooling = skipCooldown > 0f;
        if (cooling)
        {
            skipCooldown = Mathf.Max(0f, skipCooldown - timeDelta);
        }
        if (cooling != m_skipDisabled)
        {
            m_skipDisabled = cooling;
            if (cooling)
            {
                m_btnSkip.Disable();
            }
            else
            {
                m_btnSkip.Enable();
            }
        }
    }
}
