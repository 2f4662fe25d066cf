/*
 * Builds the animated game logo as a nested composition: an outer 8-second cyclic sequence holds
 * one inner sequence of three textured items, each with a running Animator. Create is the entry
 * point. It takes the outer sequence from CreateCompositionLogo, centres its hot spot and places
 * it at screen centre. In collectors edition builds it then adds an edition caption below the
 * logo. The caption is chosen by publisher and cached in a static field, so Localization is
 * queried once per process.
 */
using UnityEngine;
using System.Collections.Generic;
using CompositionTool;

public class AnimatedLogo
{
    /// <summary>
    /// Null means the caption has not been looked up yet; GetCollectorsEditionText fills it on
    /// first use.
    /// </summary>
    private static string s_collectors_edition_text = null;

    public static CompositionSequence Create()
    {
        CompositionSequence logo = AnimatedLogo.CreateCompositionLogo();

        logo.name = "animated_logo";
        // The composition is 1722x926, so the hot spot is (861, 463), and pos below puts the
        // logo's middle at the middle of the screen.
        logo.hotSpot = new Vector2(logo.width / 2, logo.height / 2);
        logo.pos = new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2);
        logo.z = -300f;
        logo.manualUpdate = false;
        // Runs after hotSpot is set so children are shifted for the new hot spot; calling it
        // earlier would correct against the old one.
        logo.CorrectChildPosForHotSpot();

        // The caption is parented to the logo, so it moves and scales with it, as in Credits where
        // the logo is scaled to 0.4.
        AnimatedLogo.CreateCETextIfNeeded(logo.transform);
        return logo;
    }

    private static void CreateCETextIfNeeded(Transform parent)
    {
        if (App.COLLECTORS_EDITION)
        {
            TextMesh text = TextMeshExtensions.CreateTextMesh(AnimatedLogo.GetCollectorsEditionText(), "psicopatologia", 11, false, 0);
            text.transform.parent = parent;
            text.transform.localPosition = new Vector3(0, -300, -30);
        }
    }

    private static string GetCollectorsEditionText()
    {
        // Only the first call picks and localizes the string; later calls return the stored value.
        if (AnimatedLogo.s_collectors_edition_text == null)
        {
            // One publisher value gets platinum_edition, two get premium_edition, and any other
            // value falls to collectors_edition.
            switch (App.PUBLISHER)
            {
                case (App.Publisher.PellaNo):
                    AnimatedLogo.s_collectors_edition_text = Localization.GetString("platinum_edition");
                    break;

                case (App.Publisher.ixviRen):
                    AnimatedLogo.s_collectors_edition_text = Localization.GetString("premium_edition");
                    break;

                case (App.Publisher.Valdefen):
                    AnimatedLogo.s_collectors_edition_text = Localization.GetString("premium_edition");
                    break;

                default:
                    AnimatedLogo.s_collectors_edition_text = Localization.GetString("collectors_edition");
                    break;
            }
        }

        return AnimatedLogo.s_collectors_edition_text;
    }

    // CompositionTool generated code begin
    public static CompositionTool.CompositionSequence CreateCompositionLogo()
    {
        CompositionTool.CompositionSequence composition = CompositionTool.CompositionSequence.Create();

        float duration = 8.000f;

        composition.duration = duration;
        composition.width = 1722.000f;
        composition.height = 926.000f;
        composition.cyclic = true;

        CompositionTool.CompositionElement element = null;
        Animator animator = null;
        // Depth counter: each child takes the current z, then z drops by that child's nested
        // CompositionElement count plus one. Later siblings, and everything inside earlier ones,
        // therefore get distinct, increasingly negative depths.
        float z = -1.0f;

        // CreateCompositionItem fills this only in the inner builder; here no item is created, so
        // it reaches ResolveParentInfo empty.
        Dictionary<string, string> parents = new Dictionary<string, string>();

        element = CreateCompositionlogo_animation();
        element.name = "logo_animation_1";

        element.transform.parent = composition.transform;

        element.z = z;
        z -= element.GetObjects<CompositionTool.CompositionElement>(true).Count + 1;

        // Hot spot and pos are both the frame centre (861, 463), so the inner sequence sits
        // centred in the outer one, and its Animator runs for the full 8 seconds.
        element.hotSpot = new Vector2(861.000f, 463.000f);

        element.pos = new Vector2(861.000f, 463.000f);

        animator = element.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.000f, 8.000f);
        animator.Play();

        ZoomBorderAnimation.ResolveParentInfo(parents, composition);

        composition.Play();
        return composition;
    }

    public static CompositionTool.CompositionSequence CreateCompositionlogo_animation()
    {
        CompositionTool.CompositionSequence composition = CompositionTool.CompositionSequence.Create();

        composition.gameObject.AddComponent<Reactivator>();

        float duration = 8.000f;

        composition.duration = duration;
        composition.width = 1722.000f;
        composition.height = 926.000f;
        composition.cyclic = true;

        CompositionTool.CompositionElement element = null;
        Animator animator = null;
        float z = -1.0f;

        Dictionary<string, string> parents = new Dictionary<string, string>();

        // Each item loads a texture path under animated_logo/texture and records itself in
        // parents. ResolveParentInfo at the end reads that dictionary, so it must run after all
        // three items exist and are parented.
        element = CompositionTool.ZoomBorderAnimation.CreateCompositionItem("animated_logo/texture/web", "web_3", parents);
        element.name = "web_3";


        element.transform.parent = composition.transform;

        element.z = z;
        z -= element.GetObjects<CompositionTool.CompositionElement>(true).Count + 1;
        element.hotSpot = new Vector2(723.000f, 389.000f);

        element.Resize();

        element.pos = new Vector2(888.000f, 565.000f);

        animator = element.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.000f, 12.012f);
        animator.Play();

        element = CompositionTool.ZoomBorderAnimation.CreateCompositionItem("animated_logo/texture/text_2", "text_2_2", parents);
        element.name = "text_2_2";


        element.transform.parent = composition.transform;

        element.z = z;
        z -= element.GetObjects<CompositionTool.CompositionElement>(true).Count + 1;
        element.hotSpot = new Vector2(375.000f, 87.000f);

        element.Resize();

        element.pos = new Vector2(843.000f, 300.000f);

        animator = element.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.000f, 12.012f);
        animator.Play();

        element = CompositionTool.ZoomBorderAnimation.CreateCompositionItem("animated_logo/texture/text_1", "text_1_1", parents);
        element.name = "text_1_1";


        element.transform.parent = composition.transform;

        element.z = z;
        z -= element.GetObjects<CompositionTool.CompositionElement>(true).Count + 1;
        element.hotSpot = new Vector2(530.500f, 197.000f);

        element.Resize();

        element.pos = new Vector2(909.500f, 527.000f);

        animator = element.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0.000f, 12.012f);
        animator.Play();

        ZoomBorderAnimation.ResolveParentInfo(parents, composition);

        composition.Play();
        return composition;
    }
    // CompositionTool generated code end
}
