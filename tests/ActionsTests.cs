// Tests of MonoBehaviourEx services, actions, timers, compositions and the
// animated logo, the light flicker, AlphaFill and the text/transform/generic helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CompositionTool;
using UnityEngine;
using Xunit;

public class ActionsTests : GameTest
{
    /// <summary>
    /// Collects the text of every error or exception message logged while a test runs, so tests can
    /// assert that nothing failed quietly inside an update.
    /// </summary>
    private readonly List<string> m_errors = new List<string>();

    public ActionsTests()
    {
        // Subscribed in the constructor, so each test's new instance starts with an empty list.
        Debug.messageLogged += (type, message) =>
        {
            if (type == LogType.Exception || type == LogType.Error)
            {
                m_errors.Add(message);
            }
        };
    }

    /// <summary>
    /// Test component that counts calls. Ping is private and is reached only by name through Invoke
    /// and InvokeRepeating. DoUpdate counts updates, which Freeze is expected to suspend.
    /// </summary>
    private class Probe : MonoBehaviourEx
    {
        public int pings;
        public int updates;

        private void Ping()
        {
            pings++;
        }

        public override void DoUpdate(float timeDelta)
        {
            updates++;
        }
    }

    /// <summary>
    /// Creates a named object under the given component's transform. A Transform is itself a
    /// Component, so it also works as the parent, as the nested child below uses.
    /// </summary>
    private static GameObject Child(Component parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// Compares by distance within 0.001, since eased and interpolated positions rarely land on
    /// exact floats.
    /// </summary>
    private static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.001f, "expected " + expected + " but was " + actual);
    }

    /// <summary>
    /// In one second the 0.5 s one-shot timer fires once, and the 0.3 s cyclic timer fires at 0.3,
    /// 0.6 and 0.9 s, three times. Ping gets one call from Invoke and three from InvokeRepeating, 4
    /// in all. Invoking a method that does not exist must log a line starting "failed to call
    /// Missing" and raise no error.
    /// </summary>
    [Fact]
    public void MonoBehaviourExTimersAndInvokeFireOnTime()
    {
        Probe probe = Build<Probe>("probe");
        int once = 0;
        int cyclic = 0;
        probe.AddTimer(0.5f, t => once++);
        probe.AddTimer(0.3f, t => cyclic++, true);
        probe.Invoke("Ping", 0.5f);
        probe.InvokeRepeating("Ping", 0.3f);
        probe.Invoke("Missing", 0.1f);

        Seconds(1f);

        Assert.Equal(1, once);
        Assert.Equal(3, cyclic);
        Assert.Equal(1 + 3, probe.pings);
        Assert.Contains(m_log, line => line.StartsWith("failed to call Missing"));
        // The one-shot timers removed themselves; the two cyclic ones remain.
        Assert.Equal(2, probe.GetComponents<Timer>().Length);
        Assert.Empty(m_errors);
    }

    /// <summary>
    /// Three frames give three DoUpdate calls. While the probe is frozen the count must not move,
    /// and once it is unfrozen the 0.5 s move must end at its target.
    /// </summary>
    [Fact]
    public void MonoBehaviourExFreezeStopsDoUpdateButNotItsActions()
    {
        Probe probe = Build<Probe>("probe");
        probe.RunAction(Actions.LocalMoveTo.Create(0.5f, new Vector3(100, 50, 0)));
        Frames(3);
        int updates = probe.updates;
        Assert.Equal(3, updates);

        probe.Freeze();
        Frames(3);
        Assert.Equal(updates, probe.updates);
        probe.UnFreeze();
        Seconds(0.5f);

        Assert.True(probe.updates > updates);
        AssertNear(new Vector3(100, 50, 0), probe.transform.localPosition);
    }

    /// <summary>
    /// Both direct children are named "x", but only the second holds a Light. The by-name component
    /// lookup must skip the first, while the plain object lookup returns the first. "deep" is a
    /// grandchild, found only when the recursive flag is true, and Root must climb to the topmost
    /// object.
    /// </summary>
    [Fact]
    public void MonoBehaviourExFindsChildrenDirectlyOrRecursively()
    {
        Probe probe = Build<Probe>("root");
        GameObject first = Child(probe, "x");
        GameObject second = Child(probe, "x");
        Light light = second.AddComponent<Light>();
        GameObject deep = Child(second.transform, "deep");
        Light deepLight = deep.AddComponent<Light>();
        Probe deepProbe = deep.AddComponent<Probe>();

        Assert.Same(light, probe.GetComponentInChild<Light>("x"));
        Assert.Same(light, MonoBehaviourEx.GetComponentInChild<Light>(probe.gameObject, "x"));
        Assert.Same(first, probe.GetObjectInChild("x"));
        Assert.Null(probe.GetChild("deep"));
        Assert.Same(deep, probe.GetChild("deep", true));
        Assert.Equal(new[] { light }, probe.GetObjects<Light>());
        Assert.Equal(new[] { light, deepLight }, probe.GetObjects<Light>(true));
        Assert.Null(probe.GetObject<Light>("deep"));
        Assert.Same(deepLight, probe.GetObject<Light>("deep", true));
        Assert.Same(light, probe.GetObject<Light>());
        // The root's own component is not among its objects.
        Assert.Equal(new[] { deepProbe }, probe.GetObjects<Probe>(true));
        Assert.Same(probe.gameObject, deepProbe.Root);
    }

    /// <summary>
    /// After 0.4 s the 0.5 s Nop still holds back the CallFunc. Removing the LocalMoveTo by type
    /// freezes x where it is, while the rotation keeps going. At 1.1 s in all, the call has fired
    /// once and the 1 s rotation has reached 90 degrees.
    /// </summary>
    [Fact]
    public void ActionsRunInSequenceAndCanBeRemovedByType()
    {
        Probe probe = Build<Probe>("probe");
        int calls = 0;
        probe.RunAction(Actions.Sequence.Create(Actions.Nop.Create(0.5f), Actions.CallFunc.Create(() => calls++)));
        probe.RunAction(Actions.LocalMoveTo.Create(1f, new Vector3(30, 0, 0)));
        probe.RunAction(Actions.RotateBy.Create(1f, 90));
        Seconds(0.4f);
        Assert.Equal(0, calls);

        probe.actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();
        float x = probe.transform.localPosition.x;
        Seconds(0.7f);

        Assert.Equal(1, calls);
        Assert.Equal(x, probe.transform.localPosition.x);
        Assert.Equal(90, probe.transform.localEulerAngles.z, 2);
    }

    /// <summary>
    /// The clone lets one action definition run on two objects at once. MoveBy is relative, so the
    /// title starting at (5, 5, 0) ends at (17, 5, 0). The three-frame check reads three frames as
    /// 0.1 s, half of the move: with rate 2, 12 × 0.5² = 3.
    /// </summary>
    [Fact]
    public void EasedMoveAndItsCloneMoveTwoObjectsByTheSameDelta()
    {
        Probe icon = Build<Probe>("icon");
        Probe title = Build<Probe>("title");
        title.transform.localPosition = new Vector3(5, 5, 0);
        Actions.SingleAction move = Actions.EaseIn.Create(Actions.MoveBy.Create(0.2f, new Vector3(12, 0, 0)), 2f);
        icon.RunAction(move);
        title.RunAction(move.Clone());
        Frames(3);

        // Eased in: a half of the time covers a quarter of the way.
        Assert.Equal(3f, icon.transform.localPosition.x, 3);
        Seconds(0.2f);
        AssertNear(new Vector3(12, 0, 0), icon.transform.localPosition);
        AssertNear(new Vector3(17, 5, 0), title.transform.localPosition);
    }

    /// <summary>
    /// Fifteen frames are read here as 0.5 s, one step of each sequence. At 15 frames the shininess
    /// has risen to 0.5 and the fade has reached 0. At 30 the shininess is back at 0 and the
    /// opacity is at 0.6. At 45 the cyclic wrapper has restarted the pair, so the shininess is 0.5
    /// again.
    /// </summary>
    [Fact]
    public void CyclicIlluminationAndFadesChangeTheirTargets()
    {
        Probe tab = Build<Probe>("tab");
        Material material = tab.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("any"));
        tab.RunAction(Actions.Cyclic.Create(Actions.Sequence.Create(
            Actions.IlluminateTo.Create(0.5f, 0.5f),
            Actions.IlluminateTo.Create(0.5f, 0))));
        GameElement element = Build<GameElement>("element");
        element.opacity = 1;
        element.RunAction(Actions.Sequence.Create(Actions.FadeOut.Create(0.5f), Actions.FadeTo.Create(0.5f, 0.6f)));

        Frames(15);
        Assert.Equal(0.5f, material.GetFloat("_Shininess"), 3);
        Assert.Equal(0f, element.opacity, 3);
        Frames(15);
        Assert.Equal(0f, material.GetFloat("_Shininess"), 3);
        Assert.Equal(0.6f, element.opacity, 3);
        Frames(15);
        Assert.Equal(0.5f, material.GetFloat("_Shininess"), 3);
    }

    /// <summary>
    /// After 3 s the time reads about 3. After 9 s in all, the 8 s loop has finished once and
    /// wrapped to about 1 s, and the inner sequence must show the same time.
    /// </summary>
    [Fact]
    public void AnimatedLogoIsCentredAndLoopsEvery8Seconds()
    {
        StartApp();
        CompositionSequence logo = AnimatedLogo.Create();
        int loops = 0;
        logo.onFinish = s => loops++;
        List<CompositionElement> layers = logo.GetObjects<CompositionElement>(true);
        CompositionSequence inner = (CompositionSequence)layers[0];
        CompositionElement web = layers.Single(l => l.name == "web_3");

        Assert.Equal(4, layers.Count);
        Assert.Equal(new Vector2(1722, 926), new Vector2(logo.width, logo.height));
        // The logo's globalPos is its centre. The canvas corner therefore lies half its size, 861
        // by 463, away from the screen centre, which the web check below uses.
        Assert.Equal(new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2), logo.globalPos);
        // The web sits at (888, 565) of the 1722x926 canvas centred on the screen.
        Assert.Equal(new Vector2(App.ScreenWidth / 2 - 861 + 888, App.ScreenHeight / 2 - 463 + 565), web.globalPos);

        Seconds(3f);
        Assert.InRange(logo.currentTime, 3f, 3.1f);
        Seconds(6f);
        Assert.Equal(1, loops);
        Assert.InRange(logo.currentTime, 1f, 1.2f);
        Assert.Equal(logo.currentTime, inner.currentTime, 3);
        Assert.All(layers, l => Assert.True(l.visible));
    }

    /// <summary>
    /// Besides having the right text, the label must sit below the lowest layer, with its y under
    /// every layer's globalPos.y.
    /// </summary>
    [Fact]
    public void AnimatedLogoOfACollectorsEditionHasItsEditionLabelUnderIt()
    {
        StartApp();
        CompositionSequence logo = AnimatedLogo.Create();
        TextMesh label = logo.GetComponentInChildren<TextMesh>();
        Assert.Equal("Platinum Edition", label.text);
        Assert.True(label.transform.position.y < logo.GetObjects<CompositionElement>(true).Min(layer => layer.globalPos.y));
    }

    /// <summary>
    /// The timeline is 6 s and the item's lifetime is 2 to 4 s. The item is hidden at 1 s, shown at
    /// 3 s and hidden again at 5 s. At 7 s the sequence has finished once, paused, and held its
    /// time at 6 rather than running past it.
    /// </summary>
    [Fact]
    public void CompositionShowsItsChildrenOnlyInsideTheirLifetime()
    {
        CompositionSequence sequence = CompositionSequence.Create();
        sequence.manualUpdate = false;
        sequence.duration = 6;
        CompositionElement item = ZoomBorderAnimation.CreateCompositionItem("none", "item", new Dictionary<string, string>());
        item.transform.parent = sequence.transform;
        item.GetComponent<Animator>().SetLifeTime(2, 4);
        item.GetComponent<Animator>().Play();
        int finished = 0;
        sequence.onFinish = s => finished++;

        sequence.Play();
        Seconds(1f);
        Assert.False(item.visible);
        Seconds(2f);
        Assert.True(item.renderer.enabled);
        Seconds(2f);
        Assert.False(item.visible);
        Seconds(2f);
        Assert.Equal(1, finished);
        Assert.True(sequence.paused);
        Assert.Equal(6f, sequence.currentTime);

        // Played backwards from the end, the child comes back at 4 s of the timeline.
        sequence.PlayBackwards();
        // Played backwards from 6, after 2.5 s the time is 3.5, which is inside the 2 to 4 s
        // lifetime.
        Seconds(2.5f);
        Assert.True(item.visible);
        sequence.Rewind(false);
        Assert.False(item.visible);

        // The test expects ShowAndPlay to start at time 0 even after Rewind(3f). At time 0 the
        // item's lifetime has not begun, so its renderer stays off.
        sequence.StopAndHide();
        Assert.False(item.renderer.enabled);
        sequence.Rewind(3f);
        sequence.ShowAndPlay();
        Assert.Equal(0f, sequence.currentTime);
        Assert.False(item.renderer.enabled);
    }

    /// <summary>
    /// With a duration of 2 at speed 2, the sequence ends after 1 s of real time, and the handler
    /// then calls PlayAt(1). At 1.1 s the wait holds the time at 0. At 2.5 s it has played about
    /// 0.5 s at double speed, a time near 1, and the next finish is still ahead.
    /// </summary>
    [Fact]
    public void PlayAtWaitsThenReplaysFromTheStartAtItsSpeed()
    {
        CompositionSequence sequence = CompositionSequence.Create();
        sequence.manualUpdate = false;
        sequence.duration = 2;
        sequence.speed = 2;
        int finished = 0;
        sequence.onFinish = s =>
        {
            finished++;
            s.PlayAt(1);
        };
        sequence.Play();

        Seconds(1.1f);
        Assert.Equal(1, finished);
        Assert.Equal(0f, sequence.currentTime);
        Seconds(1.4f);
        Assert.Equal(1, finished);
        Assert.InRange(sequence.currentTime, 1f, 1.3f);
    }

    /// <summary>
    /// The inner sequence's lifetime is 1 to 2 s of the 3 s cyclic outer one. At 1.5 s it has run
    /// about 0.5 s of its own time. At 4.5 s the outer loop is at 1.5 s again, and the inner time
    /// must be back near 0.5 instead of carrying on to 3.5, so re-entering its lifetime restarts
    /// it.
    /// </summary>
    [Fact]
    public void NestedSequenceRestartsWhenItsLifetimeComesBack()
    {
        CompositionSequence inner = CompositionSequence.Create();
        inner.gameObject.AddComponent<Reactivator>();
        inner.duration = 5;
        inner.Play();
        CompositionSequence outer = CompositionSequence.Create();
        outer.manualUpdate = false;
        outer.duration = 3;
        outer.cyclic = true;
        inner.transform.parent = outer.transform;
        inner.GetComponent<Animator>().SetLifeTime(1, 2);
        inner.GetComponent<Animator>().Play();
        outer.Play();

        Seconds(0.5f);
        Assert.False(inner.visible);
        Assert.Equal(0f, inner.currentTime);
        Seconds(1f);
        Assert.True(inner.visible);
        Assert.InRange(inner.currentTime, 0.4f, 0.65f);
        Seconds(3f);
        Assert.InRange(inner.currentTime, 0.4f, 0.65f);
    }

    /// <summary>
    /// The light starts at 3 and must stay between its bounds of 2 and 4.
    /// </summary>
    [Fact]
    public void LightControlerFlickersWithinItsBoundsWithoutJumps()
    {
        Light light = null;
        Build<LightControler>("light", c =>
        {
            light = c.gameObject.AddComponent<Light>();
            light.intensity = 3;
        });
        // Ramps of at least 0.1 s across at most the 2 units between the bounds.
        float maxStep = 2f / 0.1f * Player.FrameTime + 0.001f;
        float last = 3;
        int changes = 0;
        // Over 300 frames each value must stay in bounds and within maxStep of the last; with a
        // frame of 1/30 s that bound is about 0.668. More than 250 changes show that the light
        // keeps flickering rather than settling.
        for (int i = 0; i < 300; i++)
        {
            Frames();
            Assert.InRange(light.intensity, 2f - 0.001f, 4f + 0.001f);
            Assert.True(Math.Abs(light.intensity - last) <= maxStep, "jump at frame " + i);
            changes += light.intensity != last ? 1 : 0;
            last = light.intensity;
        }
        Assert.True(changes > 250);
        Assert.Empty(m_errors);
    }

    /// <summary>
    /// The callback puts the fire at 5, inside its bounds of 1 and 10. The scene must also register
    /// itself as the current quest room.
    /// </summary>
    [Fact]
    public void Scene999FireFlickersWithinItsBoundsWithoutJumps()
    {
        StartApp();
        Profiles.AddProfile("player", true);
        Light fire = null;
        Scene_999_test scene = Build<Scene_999_test>("999_test", s =>
        {
            fire = s.transform.Find("m_lightFire").GetComponent<Light>();
            fire.intensity = 5;
        });
        // Ramps of at least 0.1 s between 1 and 10.
        float maxStep = 9f / 0.1f * Player.FrameTime + 0.001f;
        float last = 5;
        int changes = 0;
        // With a frame of 1/30 s, the step bound here is 90/30 + 0.001, about 3.001 per frame.
        for (int i = 0; i < 300; i++)
        {
            Frames();
            Assert.InRange(fire.intensity, 1f - 0.001f, 10f + 0.001f);
            Assert.True(Math.Abs(fire.intensity - last) <= maxStep, "jump at frame " + i);
            changes += fire.intensity != last ? 1 : 0;
            last = fire.intensity;
        }
        Assert.True(changes > 250);
        Assert.Same(scene, QuestScene.room);
    }

    /// <summary>
    /// Two frames are enough for the scene to become the quest room and to record its name as the
    /// profile's last level.
    /// </summary>
    [Fact]
    public void Scene998StartsAsAQuestScene()
    {
        StartApp();
        Profiles.AddProfile("player", true);
        Scene_998_test scene = Build<Scene_998_test>("998_test");
        Frames(2);

        Assert.Same(scene, QuestScene.room);
        Assert.Equal("998_test", Profiles.current.lastLevel);
    }

    /// <summary>
    /// m_material is static, so it is cleared through reflection first. Otherwise a material left
    /// by another test would pass the check without this camera creating one. After two frames the
    /// post-render pass must have made a material on the "Hidden/SetAlpha" shader.
    /// </summary>
    [Fact]
    public void AlphaFillRunsItsPostRenderPass()
    {
        FieldInfo materialField = typeof(AlphaFill).GetField("m_material", BindingFlags.NonPublic | BindingFlags.Static);
        materialField.SetValue(null, null);
        GameObject camera = new GameObject("camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AlphaFill>();
        Frames(2);

        Assert.Equal("Hidden/SetAlpha", ((Material)materialField.GetValue(null)).shader.name);
        Assert.Empty(m_errors);
    }

    /// <summary>
    /// With characterSize 10, a width of 80 is expected to hold two three-letter words per line,
    /// leaving "e" alone on the last line. The old-way fades then take alpha to 0 in 0.25 s and
    /// back up to 0.8 in another 0.25 s.
    /// </summary>
    [Fact]
    public void TextMeshWrapsWordsToAWidthAndFadesTheOldWay()
    {
        TextMesh text = new GameObject("text").AddComponent<TextMesh>();
        text.characterSize = 10;
        text.text = "aaa bbb ccc ddd e";
        text.AlignWords(80);
        Assert.Equal("aaa bbb\nccc ddd\ne", text.text);

        text.FadeOutOldWay(0.25f);
        Seconds(0.25f);
        Assert.Equal(0f, text.color.a);
        text.FadeInOldWay(0.8f, 0.25f);
        Seconds(0.25f);
        Assert.Equal(0.8f, text.color.a, 3);
    }

    /// <summary>
    /// The parent sits at x 10 with scale (2, 4, 1). A world x of 30 gives a local x of (30 − 10) /
    /// 2 = 10, and SetLocalY writes 3 directly. A world scale of 4 on each axis divides to a local
    /// scale of (4/2, 4/4, 4/1) = (2, 1, 4).
    /// </summary>
    [Fact]
    public void TransformExtensionsSetWorldAndLocalValues()
    {
        Transform parent = new GameObject("parent").transform;
        parent.position = new Vector3(10, 0, 0);
        parent.localScale = new Vector3(2, 4, 1);
        Transform child = new GameObject("child").transform;
        child.parent = parent;

        TransformExtensions.SetX(child, 30);
        TransformExtensions.SetLocalY(child, 3);
        TransformExtensions.SetGlobalScale(child, new Vector3(4, 4, 4));

        AssertNear(new Vector3(10, 3, 0), child.localPosition);
        AssertNear(new Vector3(2, 1, 4), child.localScale);
        AssertNear(new Vector3(4, 4, 4), child.lossyScale);
    }

    /// <summary>
    /// Each key maps a child to its parent. The chains c→b→a and d→a end at the root a, while x and
    /// y point at each other with no root. The sorted list starts at a, puts b ahead of its child
    /// c, and holds only a to d. The sorted info keeps only the entries b, c and d, with c ahead of
    /// b, and drops the x–y loop.
    /// </summary>
    [Fact]
    public void GenericExtensionsSortParentsFirstAndLeaveOrphanChainsOut()
    {
        Dictionary<string, string> info = new Dictionary<string, string>
        {
            { "c", "b" }, { "x", "y" }, { "b", "a" }, { "y", "x" }, { "d", "a" }
        };

        List<string> list = GenericExtensions.GetSortedList(info);
        List<string> children = GenericExtensions.GetSortedInfo(info).Select(p => p.Key).ToList();

        Assert.Equal("a", list[0]);
        Assert.True(list.IndexOf("b") < list.IndexOf("c"));
        Assert.Equal(new[] { "a", "b", "c", "d" }, list.OrderBy(s => s));
        Assert.True(children.IndexOf("c") < children.IndexOf("b"));
        Assert.Equal(new[] { "b", "c", "d" }, children.OrderBy(s => s));
    }
}
