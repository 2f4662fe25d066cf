/*
 * A box zoom that opens when the tail is applied. The first apply sets "142_tail_applied", which
 * the kitchen scene reads to swap its cover sprites. Opening the box reveals three take zones, and
 * their find tasks are grouped into a composite task. When all three tasks are done, the zoom
 * disables itself. Taking the butter and the milk sets flags that the kitchen uses to hide its own
 * butter and milk layers.
 */
using UnityEngine;
/*
    Zoom_box (142_zoom_box)

    =====================================================================================================================
    Scene logics:
    -   Applying the tail ("142_tail") opens the box; then the butter ("142_butter"), the milk ("142_milk") and the
        toy kitchen boy ("142_toy_kitchen_boy") can be taken.
    -   The zoom closes when all three are taken.
 */
public class Scene_142_zoom_box : ZoomSceneQuadrateBig {

    [SerializeField] private ActiveZone m_zoneApplyTail;
    [SerializeField] private ActiveZone m_zoneTakeButter;
    [SerializeField] private ActiveZone m_zoneTakeMilk;
    [SerializeField] private ActiveZone m_zoneTakeToyKitchenBoy;

    [SerializeField] private Sprite m_layerButter;
    [SerializeField] private Sprite m_layerMilk;
    [SerializeField] private Sprite m_layerToyKitchenBoy;

    [SerializeField] private CompositionSequence m_animationApplyTail;

    public override void Awake() {
        base.Awake();
        ShowTipOnClick(m_zoneApplyTail, "142_no_tail_1", "142_no_tail_2");
        m_zoneTakeButter.Hide();
        m_zoneTakeMilk.Hide();
        m_zoneTakeToyKitchenBoy.Hide();
        m_animationApplyTail.Stop();
    }

    public override void Start() {
        base.Start();
        AddApplyToolTask(
            "142_tail",
            m_zoneApplyTail,
            task => {
                // The apply zone is hidden in both branches, because the box stays open either
                // way.
                m_zoneApplyTail.Hide();
                if (!task.complete) {
                    // The flag is set before the animation, so the kitchen sees it on the next
                    // zoom close even if the animation is cut short.
                    GameState.Set("142_tail_applied", true);
                    PlaySound("142/142_apply_tail");
                    m_animationApplyTail.Play();
                    m_animationApplyTail.onFinish = a =>
                    {
                        m_zoneTakeButter.Show();
                        m_zoneTakeMilk.Show();
                        m_zoneTakeToyKitchenBoy.Show();
                        ShowTip("142_after_apply_tail");
                    };
                } else {
                    // On revisits the open state is restored at once by rewinding, with no tip.
                    m_animationApplyTail.Rewind();
                    m_zoneTakeButter.Show();
                    m_zoneTakeMilk.Show();
                    m_zoneTakeToyKitchenBoy.Show();
                }
            },
            Cursor.Type.Apply,
            false
        );
        // The composite's onComplete fires once all three find tasks are complete; the toy kitchen
        // boy sets no flag of its own.
        MakeCompositeTask(
            "142_zoom_box_unused",
            AddFindToolTask(
                "142_butter",
                m_layerButter.gameObject,
                m_zoneTakeButter,
                task => { if (!task.complete) { GameState.Set("142_take_butter"); } }
            ),
            AddFindToolTask(
                "142_milk",
                m_layerMilk.gameObject,
                m_zoneTakeMilk,
                task => { if (!task.complete) { GameState.Set("142_take_milk"); } }
            ),
            AddFindToolTask(
                "142_toy_kitchen_boy",
                m_layerToyKitchenBoy.gameObject,
                m_zoneTakeToyKitchenBoy,
                task => { if (!task.complete) {} }
            )
        ).onComplete += _ => { Disable(); };
    }
}
