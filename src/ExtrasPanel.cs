/*
 * Hosts a row of tab buttons laid over extras screens, each of which is loaded as a separate
 * level. DoLoad loads the bonus gameplay level with tab index 1 and adds the panel's own level on
 * top of it. Awake registers the single static instance, hides the in-game panel, starts the
 * "hero" music, records each button's home x and wires the clicks. Clicking a tab stores its index
 * in the static m_currentScreen, rearranges the tabs and loads the level at that index in
 * m_panelScreen, so the two lists pair by index. Close or Escape destroys the panel and loads the
 * main menu.
 */
using UnityEngine;
using System.Collections.Generic;


public class ExtrasPanel : MonoBehaviourEx
{
    private const float POS_DIF = 45f;
    
	[SerializeField] private Button m_buttonClose;
	[SerializeField] private List<TextButton> m_panelButton;
	[SerializeField] private List<string> m_panelScreen;
    
    private List<float> m_buttonPosX = new List<float>();
	
    private static ExtrasPanel s_instance;

    /// <summary>
    /// Static so the index set in DoLoad is still there when Awake runs; ValidateButtons indexes
    /// both lists with it, so it must already hold a valid tab index by then.
    /// </summary>
    private static int m_currentScreen = -1;
    
    public static ExtrasPanel instance
    {
        get
        {
            return s_instance;
        }
    }
	
    void Awake()
    {
        s_instance = this;

        transform.position = new Vector3(0, 0, -1000);
        
        IngamePanel.Hide();
        IngamePanel.HideTip();
        
        AudioSystem.StopInternoise();
        AudioSystem.PlayMusic("hero");
        
		PanelButtonInit();
		ValidateButtons();
		
		m_buttonClose.x -= App.ScreenOffset.x;
		m_buttonClose.onMouseClick = OnCloseClick;

    }

    void Start()
    {
    }

    void OnApplicationQuit()
    {
        DoDestroy();
    }

    private void OnCloseClick(MouseResponder m)
    {
        DoDestroy();
        App.LoadLevel("main_menu");
    }
    
	/// <summary>
	/// Shrinks every tab to 0.75 scale and enables it, then draws the current tab at full scale,
	/// disabled, at its home x. Tabs before it move 45 left of home and tabs after it move 45
	/// right, which opens a gap around it. With three tabs and current 1: tab 0 sits at home-45,
	/// tab 1 at home, tab 2 at home+45.
	/// </summary>
	private void ValidateButtons()
	{
		for(int i = 0; i < m_panelButton.Count; i++)
		{
			m_panelButton[i].transform.localScale = new Vector3(0.75f, 0.75f, 1);
			m_panelButton[i].Enable();
		}
		
		m_panelButton[m_currentScreen].Disable();
		m_panelButton[m_currentScreen].transform.localScale = Vector3.one;
		m_panelButton[m_currentScreen].x = m_buttonPosX[m_currentScreen];
		
		for(int i = m_currentScreen - 1; i >= 0; i--)
		{
			m_panelButton[i].x = m_buttonPosX[i] - POS_DIF;
		}
		
		for(int i = m_currentScreen + 1; i < m_panelButton.Count; i++)
		{
			m_panelButton[i].x = m_buttonPosX[i] + POS_DIF;
		}
	}
	
	/// <summary>
	/// Must run before ValidateButtons, which reads the home positions stored here.
	/// </summary>
	private void PanelButtonInit()
	{
		for(int i = 0; i < m_panelButton.Count; i++)
		{
			m_buttonPosX.Add(m_panelButton[i].transform.localPosition.x);
			
			// Copies i so each delegate captures its own index instead of the shared loop
			// variable.
			int index = i;
			
			m_panelButton[index].onMouseClick = delegate(MouseResponder m){
				
				m_currentScreen = index;
				ValidateButtons();
                App.LoadLevel(m_panelScreen[index]);
			};
		}
	}

    /// <summary>
    /// Acts only when no instance exists; the extras_panel level is added additively so it sits
    /// over the bonus gameplay level.
    /// </summary>
    public static void DoLoad()
    {
        if (instance == null)
        {
            m_currentScreen = 1;
            App.LoadLevel("bonus_gameplay_screen");

            Application.LoadLevelAdditive(App.GetLevelName("extras_panel"));
        }
        else
        {
            Debug.Log("Extras panel already exists!");
        }
    }

    /// <summary>
    /// Clearing s_instance lets a later DoLoad build the panel again.
    /// </summary>
    public static void DoDestroy()
    {
        if (s_instance != null)
        {
            Destroy(s_instance.gameObject);
            s_instance = null;
        }
    }

    void OnDrawGizmos()
    {      
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0), new Vector3(App.ScreenWidth, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(0, App.ScreenHeight), Vector2.zero);          
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        
        // Escape behaves like the close button, leaving for the main menu.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnCloseClick(null);
        }
    }
}
