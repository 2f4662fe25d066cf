// Jobs of the GUI elements, each driven through App's own mouse code with the
// stand-in's mouse, buttons and touches.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A sprite that writes down the mouse calls App makes on it.</summary>
public class GuiProbe : Sprite
{
    public readonly List<string> calls = new List<string>();

    public override void MouseEntered(Vector2 mousePosition) { calls.Add("MouseEntered"); base.MouseEntered(mousePosition); }
    public override void MouseLeft(Vector2 mousePosition) { calls.Add("MouseLeft"); base.MouseLeft(mousePosition); }
    public override void LeftMouseDown(Vector2 mousePosition) { calls.Add("LeftMouseDown"); base.LeftMouseDown(mousePosition); }
    public override void LeftMouseUp(Vector2 mousePosition) { calls.Add("LeftMouseUp"); base.LeftMouseUp(mousePosition); }
    /// <summary>
    /// Unlike the calls above, the right mouse and zoom calls do not reach the base class, so they
    /// are only recorded.
    /// </summary>
    public override void RightMouseDown(Vector2 mousePosition) { calls.Add("RightMouseDown"); }
    public override void RightMouseUp(Vector2 mousePosition) { calls.Add("RightMouseUp"); }
    public override void BegamZoom() { calls.Add("BegamZoom"); }
    public override void Zoom(float factor) { calls.Add("Zoom " + factor); }
}

public class GuiTests : GameTest
{
    /// <summary>
    /// The 200 x 100 sprites centred here span x 860 to 1060 and y 490 to 590, so s_away is outside
    /// them.
    /// </summary>
    private static readonly Vector2 s_at = new Vector2(960f, 540f);
    private static readonly Vector2 s_away = new Vector2(500f, 900f);

    /// <summary>A 200 x 100 sprite centred on `at`, at depth z.</summary>
    private static T Place<T>(string name, Vector2 at, float z = 0f) where T : Sprite
    {
        T sprite = new GameObject(name).AddComponent<T>();
        sprite.width = 200f;
        sprite.height = 100f;
        // Setting the hot spot first makes the position below the sprite's centre.
        sprite.HotSpotToCenter();
        sprite.transform.position = new Vector3(at.x, at.y, z);
        return sprite;
    }

    private static void AssertNear(Vector2 expected, Vector2 actual)
    {
        Assert.True(Vector2.Distance(expected, actual) < 1f, "expected " + expected + ", was " + actual);
    }

    [Fact]
    public void Click_ReachesTheElementUnderTheMouse_AndMovingOffGivesMouseLeft()
    {
        StartApp();
        GuiProbe probe = Place<GuiProbe>("probe", s_at);
        probe.onMouseDown += m => probe.calls.Add("onMouseDown");
        probe.onMouseClick += m => probe.calls.Add("onMouseClick " + m.name);
        probe.onMouseLeave += m => probe.calls.Add("onMouseLeave");

        Click(s_at);
        MouseAt(s_away);

        // For each step, App's own handler runs before the event set on the sprite.
        Assert.Equal(new[] { "MouseEntered", "LeftMouseDown", "onMouseDown", "LeftMouseUp", "onMouseClick probe", "MouseLeft", "onMouseLeave" }, probe.calls);
    }

    [Fact]
    public void PressThenLeavingAndComingBack_IsNoClick()
    {
        StartApp();
        Button button = Place<Button>("button", s_at);
        int clicks = 0;
        button.onMouseClick = m => clicks++;

        MouseAt(s_at);
        Press();
        // Leaving while the button is pressed cancels the click, even when it is released back
        // over the button.
        MouseAt(s_away);
        MouseAt(s_at);
        Release();

        Assert.Equal(0, clicks);
    }

    [Fact]
    public void DisabledButton_CallsOnDisabledClickInsteadOfOnMouseClick()
    {
        StartApp();
        Button button = Place<Button>("button", s_at);
        List<string> calls = new List<string>();
        button.onMouseClick = m => calls.Add("click");
        button.onDisabledClick = m => calls.Add("disabled");

        button.Disable();
        Click(s_at);
        button.Enable();
        Click(s_at);

        Assert.Equal(new[] { "disabled", "click" }, calls);
    }

    [Fact]
    public void IgnoreMouse_PassesTheClickToTheElementBehind()
    {
        StartApp();
        Button back = Place<Button>("back", s_at, 0f);
        // At z -10 the front button is nearer and takes the first click.
        Button front = Place<Button>("front", s_at, -10f);
        List<string> clicked = new List<string>();
        back.onMouseClick = front.onMouseClick = m => clicked.Add(m.name);

        Click(s_at);
        front.ignoreMouse = true;
        MouseAt(s_away);
        Click(s_at);

        Assert.Equal(new[] { "front", "back" }, clicked);
    }

    [Fact]
    public void TargetResponder_LeavesOtherElementsWithoutEvents()
    {
        StartApp();
        Button target = Place<Button>("target", s_at);
        GuiProbe other = Place<GuiProbe>("other", s_away);
        List<string> clicked = new List<string>();
        target.onMouseClick = other.onMouseClick = m => clicked.Add(m.name);

        App.SetTargetResponder(target);
        try
        {
            Click(s_away);
            Click(s_at);
        }
        finally
        {
            // The target responder is App state, so it is cleared even when a click throws.
            App.SetTargetResponder(null);
        }

        // App still tells the element it left when the mouse moves from it to the target.
        Assert.DoesNotContain("MouseEntered", other.calls);
        Assert.DoesNotContain("LeftMouseDown", other.calls);
        Assert.Equal(new[] { "target" }, clicked);
    }

    [Fact]
    public void RightClick_ReachesTheElementUnderTheMouse()
    {
        StartApp();
        GuiProbe probe = Place<GuiProbe>("probe", s_at);

        // Button 1 is the right mouse button.
        Click(s_at, 1);

        Assert.Equal(new[] { "MouseEntered", "RightMouseDown", "RightMouseUp" }, probe.calls);
    }

    [Fact]
    public void Pinch_ZoomsTheElementUnderTheMouse()
    {
        StartApp();
        GuiProbe probe = Place<GuiProbe>("probe", s_at);
        MouseAt(s_at);

        UnityEngine.Input.SetTouches(new Touch(0, new Vector2(150f, 0f), TouchPhase.Began), new Touch(1, new Vector2(250f, 0f), TouchPhase.Began));
        Frames();
        // The fingers move apart: 100 pixels between them become 200.
        UnityEngine.Input.SetTouches(new Touch(0, new Vector2(100f, 0f), new Vector2(-50f, 0f), TouchPhase.Moved, 1),
            new Touch(1, new Vector2(300f, 0f), new Vector2(50f, 0f), TouchPhase.Moved, 1));
        Frames();
        // With no touches left the pinch ends; the factor is the new spread over the old, 200 /
        // 100 = 2.
        UnityEngine.Input.SetTouches();
        Frames();

        Assert.Equal(new[] { "MouseEntered", "BegamZoom", "Zoom 2" }, probe.calls);
    }

    [Fact]
    public void DragItem_FollowsTheMouse_AndReturnsWhenTheDropIsRefused()
    {
        StartApp();
        Sprite item = Place<Sprite>("item", s_at, -5f);
        Vector2? dropped = null;
        // The abort handler throws, so a refused drop that was taken as an abort would fail the
        // test.
        item.onMouseDown = m => App.DragItem(item, p => { dropped = p; return false; }, p => { throw new Exception("not aborted"); });

        MouseAt(s_at);
        Press();
        MouseAt(s_away);
        AssertNear(s_away, item.globalPos);
        // While dragged the item is raised to z -450, and it is put back to -5 afterwards.
        Assert.Equal(-450f, item.z);
        Release();

        AssertNear(s_away, dropped.Value);
        // A drop the handler refuses sends the item back to where it started.
        AssertNear(s_at, item.pos);
        Assert.Equal(-5f, item.z);
    }

    [Fact]
    public void DragItem_RightClickAbortsAndCallsOnDragAbort()
    {
        StartApp();
        Sprite item = Place<Sprite>("item", s_at);
        Vector2? aborted = null;
        item.onMouseDown = m => App.DragItem(item, p => { throw new Exception("not dropped"); }, p => aborted = p);

        MouseAt(s_at);
        Press();
        MouseAt(s_away);
        // Pressing the right button during a drag aborts it.
        Press(1);

        AssertNear(s_away, aborted.Value);
        AssertNear(s_at, item.pos);
    }

    [Fact]
    public void DragItem_ShortPress_CarriesTheItemUntilTheNextClick()
    {
        StartApp();
        Sprite item = Place<Sprite>("item", s_at);
        int drops = 0;
        item.onMouseDown = m => App.DragItem(item, p => { drops++; return true; }, null);

        // A short click starts carrying the item, and the next press drops it where it is.
        Click(s_at);
        MouseAt(s_away);
        AssertNear(s_away, item.globalPos);
        Assert.Equal(0, drops);
        Press();

        Assert.Equal(1, drops);
        AssertNear(s_away, item.globalPos);
    }

    [Fact]
    public void TrackMouse_ReportsEachPositionUntilTheRelease()
    {
        StartApp();
        Sprite slider = Place<Sprite>("slider", s_at);
        List<Vector2> track = new List<Vector2>();
        Vector2? finish = null;
        slider.onMouseDown = m => App.TrackMouse(p => track.Add(p), p => finish = p);

        MouseAt(s_at);
        Press();
        MouseAt(s_away);
        Release();
        // The count is taken at the release, so any move after it must add nothing.
        int count = track.Count;
        MouseAt(s_at);

        Assert.Contains(track, p => Vector2.Distance(p, s_at) < 1f);
        AssertNear(s_away, track[count - 1]);
        AssertNear(s_away, finish.Value);
        Assert.Equal(count, track.Count);
    }

    [Fact]
    public void HiddenContainer_HidesItsChildrenFromTheMouse_AndShowKeepsAChildsOwnHide()
    {
        StartApp();
        GameContainer layer = new GameObject("layer").AddComponent<GameContainer>();
        Button first = Place<Button>("first", s_at);
        Button second = Place<Button>("second", s_away);
        first.AttachTo(layer.gameObject);
        second.AttachTo(layer.gameObject);
        List<string> clicked = new List<string>();
        first.onMouseClick = second.onMouseClick = m => clicked.Add(m.name);

        // Second is hidden before the layer, so showing the layer again leaves it hidden.
        second.Hide();
        layer.Hide();
        Click(s_at);
        layer.Show();
        Click(s_away);
        Click(s_at);

        Assert.Equal(new[] { "first" }, clicked);
        Assert.False(second.renderer.enabled);
    }

    [Fact]
    public void FadeOutAndHide_EndsTransparentAndHidden()
    {
        StartApp();
        Button button = Place<Button>("button", s_at);
        int clicks = 0;
        button.onMouseClick = m => clicks++;
        // Gray is (0.5, 0.5, 0.5, 1); the fade should lower only the alpha.
        button.renderer.material.color = Color.gray;

        button.FadeOutAndHide();
        Frames(2);
        // Two frames in, the fade is still running and the button is still shown.
        Assert.True(button.visible);
        Seconds(0.5f);
        Click(s_at);

        Assert.False(button.visible);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0f), button.renderer.material.color);
        Assert.Equal(0, clicks);
    }

    [Fact]
    public void Cursor_PlaysItsFramesWhileShown()
    {
        StartApp();
        // The default cursor: 20 frames in 5 columns and 4 rows at 30 frames a second.
        Cursor cursor = App.cursors[Cursor.Type.Default].GetComponent<Cursor>();

        cursor.Show();
        Frames(26);
        cursor.Hide();
        Frames(10);

        // 6 is 26 mod 20: the shown frames wrap once, and the ten hidden frames add none.
        Assert.Equal(6, cursor.frame);
        Vector2[] uv = cursor.GetComponent<MeshFilter>().sharedMesh.uv;
        // Frame 6 is column 1, row 1 of the 5 x 4 grid, whose corner is at u = 1/5 = 0.2 and v = 1
        // - 2/4 = 0.5.
        Assert.Equal(new Vector2(0.2f, 0.5f), uv[0]);
    }
}
