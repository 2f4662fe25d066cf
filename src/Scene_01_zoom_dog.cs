/*
 * Runs the dog close-up. Applying the fork pushes the dog and reveals the collar to take; both
 * steps set GameState flags (01_push_dog, 01_take_collar) that the prison scene reads when this
 * zoom closes. Until 01_push_dog is set, a glow repeats after a random pause, and a caterpillar
 * sequence restarts after each finish.
 */
using UnityEngine;

public class Scene_01_zoom_dog : ZoomSceneBig
{
    [SerializeField] ActiveZone m_zoneApplyFork;
    [SerializeField] ActiveZone m_zoneTakeCollar;

    [SerializeField] Sprite m_layerCollar;

    [SerializeField] CompositionSequence m_animationApplyFork;
    [SerializeField] CompositionSequence m_animationGlowLight;
    [SerializeField] CompositionSequence m_animationCaterpillar;

    public override void Awake()
    {
        base.Awake();
        
        ShowTipOnClick(m_zoneApplyFork, new string[] { "01_no_fork" });
        
        m_zoneTakeCollar.Hide();
        m_animationApplyFork.Stop();
        m_animationGlowLight.StopAndHide();
        
        RandomGlow();
        
        // The handler is added with += and RandomAnimation is also called once, so the caterpillar
        // restarts after every finish with a new Randomizer.Float(10.0f, 20.0f) value passed to
        // PlayAt.
        m_animationCaterpillar.onFinish += RandomAnimation;
        RandomAnimation(m_animationCaterpillar);
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("01_fork", m_zoneApplyFork, task =>
        {
            m_zoneApplyFork.Hide();
            
            if (!task.complete)
            {
                // The flag is set first, and the glow is stopped here because RandomGlow checks
                // the flag only on its next call.
                GameState.Set("01_push_dog", true);
                m_animationGlowLight.StopAndHide();
                PlaySound("01/01_apply_fork", close: false);
                
                m_animationApplyFork.Play();
                m_animationApplyFork.onFinish = a =>
                {
                    m_zoneTakeCollar.Show();
                    ShowTip("01_after_push_dog");
                };
            }
            else
            {
                m_animationApplyFork.Rewind(true);
                m_zoneTakeCollar.Show();
            }
        }, Cursor.Type.Apply, false);

        AddFindToolTask("01_collar", m_layerCollar.gameObject, m_zoneTakeCollar, task =>
        {
            if (!task.complete)
            {
                GameState.Set("01_take_collar", true);
                // Disable runs in both branches once the collar has been taken.
                Disable();
            }
            else
            {
                Disable();
            }
        });
    }
    
    public override void OnWrongTool(ApplyToolTask task)
    {
        if (task.trigger == m_zoneApplyFork && InventoryPanel.instance.activeTool.name == "01_spoon")
        {
            ShowTip("01_wrong_spoon");
            InventoryPanel.instance.DropActiveTool(true, true);
        }
        else
        {
            base.OnWrongTool(task);
        }
    }
    
    void RandomGlow()
    {        
        // Each cycle rechecks 01_push_dog, so the loop stops on the first call after the fork is
        // applied.
        if (!GameState.Has("01_push_dog"))
        {
            m_animationGlowLight.ShowAndPlay();
            m_animationGlowLight.onFinish = a =>
            {
                m_animationGlowLight.Hide();
                AddTimer(Randomizer.Int(2, 4), t => RandomGlow());
            };
        }
    }
    
    void RandomAnimation(CompositionSequence seq)
    {
        seq.PlayAt(Randomizer.Float(10.0f, 20.0f));
    }
}
