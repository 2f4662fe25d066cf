/*
 * The right-hand kitchen scene, which chains several item steps and hosts a frog with its own
 * animation loop. Applying the hairpin reveals the hatch, opening the hatch reveals the crank, and
 * the crank reveals the sugar zone. Applying the scoops gives flour partway through their
 * animation. Start restores the frog and the scene layers from GameState before registering the
 * tasks. ValidateLayers runs again each time a zoom closes, so flags set inside the box, cooker or
 * furnace zooms show up here without reloading. The frog repeats idle and random "exp" animations,
 * plays "indicate" when clicked, jumps once after the shortcakes are taken and is destroyed after
 * they are applied.
 */
using System.Collections.Generic;
using UnityEngine;

/*
    Kitchen_r (142_kitchen_r)

    =====================================================================================================================
    Scene logics:
    -   Applying the hair pin ("140_hairpin") frees the hatch; opening it gives the crank ("142_crank"), after which
        the sugar ("142_sugar") can be taken.
    -   Applying the scoops ("142_scoops") gives the flour ("142_flour").
    -   The frog is here after "139_frog_getout"; it jumps away once the shortcakes are taken and is removed after
        they are applied.
    -   Here are three zooms: the box ("142_zoom_box"), the cooker ("142_zoom_cooker") and the furnace
        ("142_zoom_furnace").
 */
public class Scene_142_kitchen_r : QuestScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyHairpin;
    [SerializeField]
    private ActiveZone m_zoneApplyScoops;
    [SerializeField]
    private ActiveZone m_zoneClickFrog;
    [SerializeField]
    private ActiveZone m_zoneOpenHatch;
    [SerializeField]
    private ActiveZone m_zoneTakeCrank;
    [SerializeField]
    private ActiveZone m_zoneTakeMopStick;
    [SerializeField]
    private ActiveZone m_zoneTakeSugar;
    [SerializeField]
    private ActiveZone m_zoneZoomBox;
    [SerializeField]
    private ActiveZone m_zoneZoomCooker;
    [SerializeField]
    private ActiveZone m_zoneZoomFurnace;
    [SerializeField]
    private Sprite m_layerButter;
    [SerializeField]
    private Sprite m_layerCoverClose;
    [SerializeField]
    private Sprite m_layerCoverOpen;
    [SerializeField]
    private Sprite m_layerCow;
    [SerializeField]
    private Sprite m_layerCrank;
    [SerializeField]
    private Sprite m_layerFurnaceClose;
    [SerializeField]
    private Sprite m_layerMilk;
    [SerializeField]
    private Sprite m_layerMopStick;
    [SerializeField]
    private CompositionSequence m_animationApplyHairpin;
    [SerializeField]
    private CompositionSequence m_animationApplyScoops;
    [SerializeField]
    private CompositionSequence m_animationOpenHatch;
    /// <summary>
    /// Handed to PlayRandomAnimations in Awake.
    /// </summary>
    [SerializeField]
    private List<CompositionSequence> m_animRandom;
    [SerializeField]
    private Animator m_animatorFrog;
    [SerializeField]
    private Animator m_animatorFrogShadow;
    /// <summary>
    /// These lights are switched off while any zoom is open and back on when it closes.
    /// </summary>
    [SerializeField]
    private List<Light> m_lightFrog;

    /// <summary>
    /// Holds the pending timer for the next random frog expression, or null once it has fired.
    /// OnFrogClick uses it to postpone that expression.
    /// </summary>
    private Timer m_frogTimer;

    public override void Awake() {
        base.Awake();
        scrolled = true;
        AudioSystem.PlayInternoise("142/142_idle");
        m_returnLocationID = "139_tower_r";
        CreateLevelLink(
            "portal_back",
            "139_tower_r",
            Cursor.Type.MoveDown
        );
        CreateZoomLink(m_zoneZoomBox, "142_zoom_box");
        CreateZoomLink(m_zoneZoomCooker, "142_zoom_cooker");
        CreateZoomLink(m_zoneZoomFurnace, "142_zoom_furnace");
        ShowTipOnClick(m_zoneApplyHairpin, "142_no_hairpin_1", "142_no_hairpin_2");
        ShowTipOnClick(m_zoneApplyScoops, "142_no_scoops");
        m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
        // The click handler is wired for every visit; ValidateFrogVisible hides the zone again
        // when there is no frog.
        m_zoneClickFrog.onMouseClick = OnFrogClick;
        // These zones and the open cover appear only as the tasks progress.
        m_zoneOpenHatch.Hide();
        m_zoneTakeCrank.Hide();
        m_zoneTakeSugar.Hide();
        m_layerCoverOpen.Hide();
        m_animationApplyHairpin.Stop();
        m_animationApplyScoops.StopAndHide();
        m_animationOpenHatch.Stop();
        PlayRandomAnimations(m_animRandom);
    }

    public override void Start() {
        base.Start();
        ValidateFrogVisible();
        ValidateLayers();

        // Taking the mop stick needs no extra scene change; the callback is empty.
        AddFindToolTask(
            "142_mop_stick",
            m_layerMopStick.gameObject,
            m_zoneTakeMopStick,
            task => { if (!task.complete) {} }
        );
        AddApplyToolTask(
            "140_hairpin",
            m_zoneApplyHairpin,
            task => {
                // The first apply plays the hairpin animation and then shows the hatch zone with a
                // tip. A revisit skips straight to the hatch.
                m_zoneApplyHairpin.Hide();
                if (!task.complete) {
                    PlaySound("142/142_apply_hairpin");
                    m_animationApplyHairpin.Play();
                    m_animationApplyHairpin.onFinish = _ =>
                    {
                        m_animationApplyHairpin.Hide();
                        m_zoneOpenHatch.Show();
                        ShowTip("142_after_apply_hairpin");
                    };
                } else {
                    m_animationApplyHairpin.Hide();
                    m_zoneOpenHatch.Show();
                }
            },
            Cursor.Type.Apply,
            false
        );
        AddTriggerTask(
            m_zoneOpenHatch,
            task => {
                // Same pattern as the hairpin: the animation plays once, and a revisit rewinds it
                // and shows the crank.
                m_zoneOpenHatch.Hide();
                if (!task.complete) {
                    PlaySound("142/142_open_hatch");
                    m_animationOpenHatch.Play();
                    m_animationOpenHatch.onFinish = _ => { m_zoneTakeCrank.Show(); };
                } else {
                    m_animationOpenHatch.Rewind();
                    m_zoneTakeCrank.Show();
                }
            },
            Cursor.Type.HandAnimated
        );
        AddFindToolTask(
            "142_crank",
            m_layerCrank.gameObject,
            m_zoneTakeCrank,
            task => { m_zoneTakeSugar.Show(); if (!task.complete) {} }
        );
        AddTriggerTask(
            m_zoneTakeSugar,
            task => {
                // Sugar is added only the first time; on a revisit the zone is simply hidden.
                m_zoneTakeSugar.Hide();
                if (!task.complete) {
                    ToolFoundScreen.Show(Tools.Add("142_sugar"), tfs => { InventoryPanel.Reload(true); });
                }
            },
            Cursor.Type.HandAnimated
        );
        AddApplyToolTask(
            "142_scoops",
            m_zoneApplyScoops,
            task => {
                m_zoneApplyScoops.Hide();
                if (!task.complete) {
                    m_animationApplyScoops.ShowAndPlay();
                    m_animationApplyScoops.onFinish = _ => { m_animationApplyScoops.Hide(); };
                    // Flour is handed over halfway through the scoops animation, on its own timer
                    // and not on onFinish.
                    AddTimer(
                        m_animationApplyScoops.duration / 2,
                        t => {
                            ToolFoundScreen.Show(Tools.Add("142_flour"), tfs => { InventoryPanel.Reload(true); });
                        }
                    );
                } else if (!Tools.Have("142_flour")) {
                    ToolFoundScreen.Show(Tools.Add("142_flour"), tfs => { InventoryPanel.Reload(true); });
                }
            },
            Cursor.Type.Apply,
            false
        );
    }

    /// <summary>
    /// The frog is hidden only for the cooker zoom, and only after the shortcakes have been taken.
    /// </summary>
    protected override void OnZoomOpen(ZoomScene zoom) {
        base.OnZoomOpen(zoom);
        SetLightEnable(m_lightFrog, false);

        if (m_animatorFrog != null && GameState.Has("142_take_shortcakes")) {
            if (zoom.name == "142_zoom_cooker") {
                m_animatorFrog.gameObject.SetActive(false);
                m_animatorFrogShadow.gameObject.SetActive(false);
            }
        }
    }

    public override void OnZoomClose(ZoomScene zoom) {
        base.OnZoomClose(zoom);
        SetLightEnable(m_lightFrog, true);

        if (m_animatorFrog != null && GameState.Has("142_take_shortcakes")) {
            if (zoom.name == "142_zoom_cooker") {
                m_animatorFrog.gameObject.SetActive(true);
                m_animatorFrogShadow.gameObject.SetActive(true);
            }
        }
        // Zooms can set "142_tail_applied", "142_take_butter" and similar flags, so the layers are
        // checked again on every close.
        ValidateLayers();
    }

    /// <summary>
    /// Each flag is checked on its own and can run any number of times. The frog jump is the only
    /// one-time action, guarded by "142_frog_jump".
    /// </summary>
    void ValidateLayers() {
        if (GameState.Has("142_toy_kitchen_boy_applied")) {
            m_layerFurnaceClose.Hide();
        }
        if (GameState.Has("142_take_shortcakes")) {
            m_zoneClickFrog.Hide();

            if (!GameState.Has("142_frog_jump")) {
                GameState.Set("142_frog_jump", true);
                StopSound("142/142_frog_idle");
                StopSound("142/142_frog_exp");
                StopSound("142/142_frog_indicate");
                PlaySound("142/142_frog_jump");

                // 2.46 s is half of the 4.92 s jump, so "idles" switches to 1 midway through the
                // jump.
                AddTimer(
                    2.46f,
                    t => {
                        if (m_animatorFrog != null) {
                            m_animatorFrog.SetFloat("idles", 1);
                            m_animatorFrogShadow.SetFloat("idles", 1);
                        }
                    }
                );
                PlayFrogAnimation(
                    m_animatorFrog,
                    m_animatorFrogShadow,
                    "jump",
                    4.92f,
                    () => PlaySound("142/142_frog_idle", true)
                );
            } else if (m_animatorFrog != null) {
                m_animatorFrog.SetFloat("idles", 1);
                m_animatorFrogShadow.SetFloat("idles", 1);
            }
        }
        // Destroyed animators compare equal to null on later calls, so the idle sound is stopped
        // and the frog removed only once.
        if (GameState.Has("142_shortcakes_applied") && m_animatorFrog != null) {
            StopSound("142/142_frog_idle");
            Destroy(m_animatorFrog.gameObject);
            Destroy(m_animatorFrogShadow.gameObject);
        }
        if (GameState.Has("142_tail_applied")) {
            // The applied tail swaps the closed cover and the cow for the open cover.
            m_layerCoverClose.Hide();
            m_layerCow.Hide();
            m_layerCoverOpen.Show();
        }
        if (GameState.Has("142_take_butter")) {
            m_layerButter.Hide();
        }
        if (GameState.Has("142_take_milk")) {
            m_layerMilk.Hide();
        }
    }

    void ValidateFrogVisible() {
        // The frog exists only after "139_frog_getout"; otherwise its objects and click zone are
        // removed.
        if (GameState.Has("139_frog_getout")) {
            PlayRandomAnimFrog();
        } else {
            Destroy(m_animatorFrog.gameObject);
            Destroy(m_animatorFrogShadow.gameObject);
            m_zoneClickFrog.Hide();
        }
    }

    /// <summary>
    /// A self-repeating loop: each expression animation's completion calls this method again. It
    /// stops once the shortcakes are applied, and the timer skips the animation once they are
    /// taken.
    /// </summary>
    void PlayRandomAnimFrog() {
        if (!GameState.Has("142_shortcakes_applied")) {
            PlaySound("142/142_frog_idle", true);

            m_frogTimer = AddTimer(
                Randomizer.Int(7, 15),
                t =>
                {
                    // Cleared first, so OnFrogClick does not push back a timer that has already
                    // fired.
                    m_frogTimer = null;
                    if (!GameState.Has("142_take_shortcakes")) {
                        StopSound("142/142_frog_idle");
                        PlaySound("142/142_frog_exp");

                        PlayFrogAnimation(
                            m_animatorFrog,
                            m_animatorFrogShadow,
                            "exp",
                            348 / 50.0f, // 6.96
                            () => PlayRandomAnimFrog()
                        );
                    }
                }
            );
        }
    }

    /// <summary>
    /// The zone is hidden so clicks cannot repeat during the animation. It comes back only if the
    /// shortcakes are still not taken.
    /// </summary>
    void OnFrogClick(MouseResponder m) {
        m_zoneClickFrog.Hide();

        float animDuration = 4.4f;
        if (m_frogTimer != null) {
            // Pushes the pending expression back by the indicate length, for example 3 s left
            // becomes 7.4 s, so the two animations do not overlap.
            m_frogTimer.timeToFire += animDuration;
        }

        StopSound("142/142_frog_idle");
        StopSound("142/142_frog_exp");
        PlaySound("142/142_frog_indicate");

        PlayFrogAnimation(
            m_animatorFrog,
            m_animatorFrogShadow,
            "indicate",
            animDuration,
            () => {
                if (!GameState.Has("142_take_shortcakes")) {
                    PlaySound("142/142_frog_idle", true);
                    m_zoneClickFrog.Show();
                }
            }
        );
        ShowTip("142_tip_frog");
    }
}
