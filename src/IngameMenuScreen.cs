/*
 * Pause menu shown over gameplay. DoShow loads it only while the static m_showed flag is clear and
 * then sets the flag, and Destroy clears it, so only one menu is open at a time. Start saves the
 * current cursor override, clears it, and freezes the in-game and inventory panels. Close restores
 * the cursor, resumes a movie tagged android_movie and pops the screen; OnLeave unfreezes the
 * panels. The menu fades out while another screen is on top of it and fades back in when it
 * becomes top again.
 */
using UnityEngine;
using System;

public class IngameMenuScreen : Screen 
{    
    [SerializeField] private ColorPlane m_fade;
    [SerializeField] private TextButton m_btnContinue;
    [SerializeField] private TextButton m_btnOptions;
    [SerializeField] private TextButton m_btnHelp;
    [SerializeField] private TextButton m_btnMainMenu;

    private static bool m_showed = false;
    /// <summary>
    /// Nullable, so "no override" can be stored and restored as it was.
    /// </summary>
    private Cursor.Type? m_prevCursorOverride;

    public override void Awake()
    {
        base.Awake();

        m_btnContinue.onMouseClick += Close;
        m_btnMainMenu.onMouseClick += OnExitToMainMenu;
        m_btnOptions.onMouseClick += OnOptionsButton;
        m_btnHelp.onMouseClick += OnHelpButton;
    }
    
    public override void Start()
    {
        base.Start();
        z = -7000;

        m_prevCursorOverride = App.overridenCursor;
        App.OverrideCursor(null);

        if (IngamePanel.instance != null) IngamePanel.instance.Freeze();
        if (InventoryPanel.instance != null) InventoryPanel.instance.Freeze();
    }
    
    public void Close(MouseResponder closeZone) // MouseResponder just to satisfy Button
    {
        if (m_screenStack != null)
        {
            // Buttons and fade stop taking input before the pop, so further clicks are ignored
            // while the menu leaves.
            DisableAll();
            
            GameObject obj = GameObject.FindWithTag("android_movie");
            if (obj != null)
            {
                obj.GetComponent<AndroidMoviePlayer>().Pause(false);
            }
            
            m_screenStack.Pop(this);

            // Puts back the cursor override that was active before the menu opened.
            App.OverrideCursor(m_prevCursorOverride);
        }
    }
    
    public override void Destroy()
    {
        base.Destroy();
        m_showed = false;
    }

    public override void OnLeave()
    {
        if (IngamePanel.instance != null) IngamePanel.instance.UnFreeze();
        if (InventoryPanel.instance != null) InventoryPanel.instance.UnFreeze();

        base.OnLeave();
    }

    public override void OnResignTop()
    {
        FadeOut();
        base.OnResignTop();
    }
    
    public override void OnBecameTop()
    {
        FadeIn();
        base.OnBecameTop();
    }
    
    private void DisableAll()
    {
        m_btnContinue.Disable();
        m_btnOptions.Disable();
        m_btnHelp.Disable();
        m_btnMainMenu.Disable();
        m_fade.ignoreMouse = true;
    }

    /// <summary>
    /// Asks for confirmation in a yes/no dialog, using the mobile layout on phones. Only a yes
    /// hides the in-game and minigame panels and loads the main menu.
    /// </summary>
    private void OnExitToMainMenu(MouseResponder button)
    {
        string screen = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";
        RequestDialog<bool>.DoShow(screen, delegate(RequestDialog<bool> dialog)
        {
            if (dialog.result)
            {
                IngamePanel.Hide();
                MinigamePanel.Hide();
                App.LoadLevel("main_menu");
            }
        }, Localization.GetString("want_to_exit_to_mainmenu"));
    }

    private void OnOptionsButton(MouseResponder button)
    {
        App.LoadScreen("options_ios");
    }

    private void OnHelpButton(MouseResponder button)
    {
        App.LoadScreen("main_menu_help");
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        
        // Escape closes the menu only when it is on top, so it is left alone while options or help
        // are shown over it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (m_screenStack != null)
            {
                if (m_screenStack.Top() == this)
                {
                    Close(null);
                }
            }
        }
    }

    public static void DoShow()
    {
        if(!m_showed)
        {
            App.LoadScreen("ingame_menu");
            m_showed = true;
        }
    }
}
