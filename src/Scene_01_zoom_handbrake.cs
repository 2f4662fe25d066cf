/*
 * Runs the handbrake close-up, where applying the handle tool reveals the right lever. Pushing the
 * right or middle lever plays its animation and then closes or disables the zoom through
 * CloseAtTime, depending on which lever flags are already set. The left lever only shows a tip and
 * replays its animation on each click. The cockroach animation re-triggers itself from its own
 * onFinish.
 */
using UnityEngine;

public class Scene_01_zoom_handbrake : ZoomSceneTall
{
    [SerializeField] private ActiveZone m_zoneApplyHandle;
    [SerializeField] private ActiveZone m_zonePushLeverLeft;
    [SerializeField] private ActiveZone m_zonePushLeverMiddle;
    [SerializeField] private ActiveZone m_zonePushLeverRight;

    [SerializeField] private CompositionSequence m_animationApplyHandle;
    [SerializeField] private CompositionSequence m_animationPushLeverLeft;
    [SerializeField] private CompositionSequence m_animationPushLeverMiddle;
    [SerializeField] private CompositionSequence m_animationPushLeverRight;
    [SerializeField] private CompositionSequence m_animationCockroach;
    public override void Awake()
	{
		base.Awake();
        ShowTipOnClick(m_zoneApplyHandle, "01_no_handle_1", "01_no_handle_2");

        // The right lever zone and its animation stay hidden until the handle task shows them.
        m_zonePushLeverRight.Hide();

        m_animationApplyHandle.Stop();
        m_animationPushLeverLeft.Stop();
        m_animationPushLeverMiddle.Stop();
        m_animationPushLeverRight.StopAndHide();

        m_zonePushLeverLeft.onMouseClick = OnLevelLeftClick;
        m_zonePushLeverLeft.cursor = Cursor.Type.HandAnimated;

        // Subscribing before the first call makes the cockroach loop: each finish calls PlayAt
        // again with a random value from 10 to 15.
        m_animationCockroach.onFinish += RandomAnimation;
        RandomAnimation(m_animationCockroach);
    }

    public override void Start()
    {
        base.Start();
        AddApplyToolTask("05_handle", m_zoneApplyHandle, (task) =>
        {
            m_zoneApplyHandle.Hide();
            if(!task.complete)
            {
                GameState.Set("01_apply_handle");
                PlaySound("01/01_apply_handle");
                m_animationApplyHandle.Play();
                m_animationApplyHandle.onFinish = (a) =>
                {
                    m_animationApplyHandle.Hide();
                    m_animationPushLeverRight.Show();
                    m_zonePushLeverRight.Show();
                    ShowTip("01_after_handle_apply");
                };
            }
            else
            {
                m_animationApplyHandle.Hide();
                m_animationPushLeverRight.Show();
                m_zonePushLeverRight.Show();
            }
        }, Cursor.Type.Apply);

        AddTriggerTask(m_zonePushLeverRight, (task) =>
        {
            Debug.Log("AddTriggerTask m_zonePushLeverRight");
            m_zonePushLeverRight.Hide();
            if (!task.complete)
            {
                Debug.Log("!task.complete");
                // The flag is set before CloseAtTime so that its check already sees this push.
                GameState.Set("01_push_right_handle");
                PlaySound("01/01_push_lever");
                m_animationPushLeverRight.Play();
                CloseAtTime(m_animationPushLeverRight.duration);
            }
            else
            {
                Debug.Log("task.complete");
                m_animationPushLeverRight.Rewind();
            }
        }, Cursor.Type.HandAnimated);

        AddTriggerTask(m_zonePushLeverMiddle, (task) =>
        {
            m_zonePushLeverMiddle.Hide();
            if (!task.complete)
            {
                GameState.Set("01_push_middle_handle");
                PlaySound("01/01_push_lever");
                m_animationPushLeverMiddle.Play();
                CloseAtTime(m_animationPushLeverMiddle.duration);
            }
            else
            {
                m_animationPushLeverMiddle.Rewind();
            }
        }, Cursor.Type.HandAnimated);
    }

    private void CloseAtTime(float time)
    {
        // Once both the middle and right flags are set, the zoom is disabled after the animation
        // instead of being closed. Example: pushing middle first closes the zoom after its
        // animation, and pushing right later finds both flags and calls DisableAt. Otherwise a
        // timer closes the zoom after the given time if the screen stack has a top screen.
        if (GameState.Has("01_push_middle_handle") && GameState.Has("01_push_right_handle"))
        {
            DisableAt(time);
            return;
        }

        AddTimer(time, (t) =>
        {
            if(App.screenStack.Top() != null)
            {
                CloseAt(0.01f);
            }
        });
    }

    private void OnLevelLeftClick(MouseResponder m)
    {
        // Hiding the zone until the animation finishes stops a second click from restarting it,
        // and rewinding first lets the animation replay from the start on every click.
        m_zonePushLeverLeft.Hide();
        ShowTip("01_left_level");
        PlaySound("01/01_done_lever");
        m_animationPushLeverLeft.Rewind(pingPong:false);
        m_animationPushLeverLeft.Play();
        m_animationPushLeverLeft.onFinish = (a) =>
        {
            m_zonePushLeverLeft.Show();
        };

    }

    private void RandomAnimation(CompositionSequence seq)
    {
        seq.PlayAt(Randomizer.Float(10.0f, 15.0f));
    }
}
