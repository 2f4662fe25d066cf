/*
 * Shows a text window that closes on a click on the fade plane or the close button, or on Escape
 * when the window is top of its screen stack. Show stores the text and callback in static fields
 * and loads the screen. Start moves them into the instance and clears them, so only the most
 * recent Show before Start takes effect. Close pops the window and then calls the finish callback.
 */
using UnityEngine;
using System;


public class InfoWindowScreen : Screen 
{
    public ColorPlane m_fade;
    public Button m_closeButton;
    public TextMesh m_content;
    
    Action<InfoWindowScreen> onFinish;

    public override void Start()
    {
        PlaySound("common/show_window", false);

        base.Start();

        m_fade.onMouseClick += Close;
        m_closeButton.onMouseClick += Close;
        if (m_pendingText != null)
        {
            m_content.text = m_pendingText;
            // Wraps the text to a width of 530.
            m_content.AlignWords(530);
            m_pendingText = null;
        }

        if (m_pendingCallback != null)
        {
            onFinish += m_pendingCallback;
            m_pendingCallback = null;
        }
        // Moves the window forward to z -1250 when either of these screens is in the stack.
        if (App.screenStack.ScreenIsInStack("15_mg_sundial_sb") || App.screenStack.ScreenIsInStack("08_mg_medicine_door_sb"))
        {
            gameObject.transform.localPosition = new Vector3(0, 0, -1250);
        }
    }

    /// <summary>
    /// Input is disabled first so a second click cannot pop the window twice; onFinish runs after
    /// the pop.
    /// </summary>
    public void Close(MouseResponder closeZone)// MouseResponder just to satisfy Button
    {
        m_fade.ignoreMouse = true;
        m_closeButton.Disable();

        if (m_screenStack != null)
        {
            m_screenStack.Pop(this);
        }
        if (onFinish != null)
        {
            onFinish(this);
        }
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

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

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

    static string m_pendingText;
    static Action<InfoWindowScreen> m_pendingCallback;

    public static void Show(string text, Action<InfoWindowScreen> onFinishCallback = null)
    {
        m_pendingText = text;
        m_pendingCallback = onFinishCallback;
        App.LoadScreen("info_window");
    }
}
