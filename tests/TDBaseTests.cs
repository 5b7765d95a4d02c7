/*
 * Tests of TDBase's MathHelper geometry, GameBase's screen stack and UIManager event routing.
 * CountingScreen overrides only Update and OnMouseDown, so its two counters show exactly which
 * screens the game forwards frames and presses to.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.WindowsMobile.DirectX;
using TDBase;
using Xunit;

/// <summary>
/// The TDBase library's rules that the game rests on: MathHelper's geometry, the screen stack, UI routing.
/// </summary>
public class TDBaseTests
{
    [Fact]
    public void MathHelperGeometry()
    {
        List<Vector2> square = new List<Vector2> { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 10), new Vector2(0, 10) };
        Assert.True(MathHelper.PointInPoly(new Vector2(5, 5), square));
        Assert.False(MathHelper.PointInPoly(new Vector2(15, 5), square));
        // Two points do not form an area, so no point lies inside them.
        Assert.False(MathHelper.PointInPoly(new Vector2(5, 5), square.GetRange(0, 2)));

        // A point on the corner counts as within the box, so the bounds are inclusive.
        Assert.True(MathHelper.Within(new Vector2(10, 0), new Vector2(0, 0), new Vector2(10, 10)));
        Assert.False(MathHelper.Within(new Vector2(5, 11), new Vector2(0, 0), new Vector2(10, 10)));
        Assert.False(MathHelper.Within(-1, 5, 0, 0, 10, 10));
        // A distance of 4.24 is in range, but (3, 4) at exactly 5 is not, so the comparison is
        // strict.
        Assert.True(MathHelper.InRange(new Vector2(0, 0), new Vector2(3, 3), 5));
        Assert.False(MathHelper.InRange(new Vector2(0, 0), new Vector2(3, 4), 5));

        Assert.True(MathHelper.Intersect_2DLines(0, 0, 10, 10, 0, 10, 10, 0));
        // Parallel horizontal segments never meet.
        Assert.False(MathHelper.Intersect_2DLines(0, 0, 10, 0, 0, 5, 10, 5));
        // Segments that touch only at their shared endpoint (10, 10) are not counted as
        // intersecting.
        Assert.False(MathHelper.Intersect_2DLines(0, 0, 10, 10, 10, 10, 20, 0));
        Vector2 crossing = MathHelper.Intersect_2DLinesPoint(0, 0, 10, 10, 0, 10, 10, 0);
        Assert.Equal(5f, crossing.X, 3);
        Assert.Equal(5f, crossing.Y, 3);
        // These segments do not meet within their lengths, so the result is Vector2.Empty.
        Assert.Equal(Vector2.Empty, MathHelper.Intersect_2DLinesPoint(0, 0, 1, 1, 0, 10, 10, 0));
    }

    private class CountingScreen : ScreenBase
    {
        public int Updates;
        public int Presses;

        public override void Update(TimeSpan timeElapsed)
        {
            Updates++;
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            Presses++;
        }
    }

    [Fact]
    public void ModalScreenTakesTheUpdatesAndInputFromTheScreensBelow()
    {
        GameBase game = new GameBase();
        CountingScreen below = new CountingScreen();
        CountingScreen top = new CountingScreen();
        game.AddScreen(below);
        game.AddScreen(top);
        // Adding a screen on top disables the one below it.
        Assert.False(below.IsEnable);

        below.IsEnable = true;
        game.Update(TimeSpan.Zero);
        game.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        // With top modal, only top gets the frame and the press, even though below was re-enabled.
        Assert.Equal(new[] { 0, 1, 0, 1 }, new[] { below.Updates, top.Updates, below.Presses, top.Presses });

        top.IsModal = false;
        game.Update(TimeSpan.Zero);
        game.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        // Once top is not modal, both screens get each update and press.
        Assert.Equal(new[] { 1, 2, 1, 2 }, new[] { below.Updates, top.Updates, below.Presses, top.Presses });

        // Removing the top screen re-enables the one below it.
        game.RemoveScreen(top, true);
        Assert.True(below.IsEnable);
        Assert.False(game.ContainsScreen(top));
    }

    [Fact]
    public void UIManagerSendsEnterLeaveDoubleClickAndChildClicks()
    {
        UIManager manager = new UIManager();
        UIElement left = new UIElement(10, 10);
        UIElement right = new UIElement(10, 10);
        // right spans x 20 to 30, and left spans 0 to 10.
        right.Position = new Vector2(20, 0);
        UIElement child = new UIElement(5, 5);
        right.AddChild(child);
        manager.AddElement(left);
        manager.AddElement(right);
        List<string> events = new List<string>();
        left.MouseEnter += (sender, e) => events.Add("enter left");
        left.MouseLeave += (sender, e) => events.Add("leave left");
        right.MouseEnter += (sender, e) => events.Add("enter right");
        right.MouseDown += (sender, e) => events.Add("down right");
        right.DoubleClick += (sender, e) => events.Add("double right");
        child.MouseDown += (sender, e) => events.Add("down child");

        manager.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0));
        // Moving from (5, 5) to (28, 8) leaves left and enters right.
        manager.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, 28, 8, 0));
        manager.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 28, 8, 0));
        // A second press at the same point raises DoubleClick after its MouseDown.
        manager.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 28, 8, 0));
        // The press at (22, 2) reaches the child alone; right gets no MouseDown for it.
        manager.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 22, 2, 0));

        Assert.Equal(new[] { "enter left", "leave left", "enter right", "down right", "down right", "double right", "down child" }, events);
    }
}
