/*
 * Tests of the TDGapiDraw GraphicsSystem rules the game's drawing relies on: texture loading and
 * scaling, text placement, mirrored frames, scene draw order, effects and image origins. Positions
 * are given in 800x480 units and converted to back buffer pixels through WidthScale and
 * HeightScale, either in TestGame.PixelAt or in the tests themselves. DrawScene installs a scene
 * on the shared Graphics object and draws it, so each test builds its own SceneManager and
 * inspects the back buffer afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using GapiDrawNet;
using Microsoft.WindowsMobile.DirectX;
using TDBase;
using TDGapiDraw;
using Xunit;

/// <summary>
/// The rules of TDGapiDraw's GraphicsSystem that the game's drawing rests on.
/// </summary>
public class GraphicsSystemTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test begins with the main menu as the
    /// current screen.
    /// </summary>
    public GraphicsSystemTests()
    {
        TestGame.ToMainMenu();
    }

    private static void DrawScene(SceneManager scene)
    {
        // The scene stays installed after drawing, so each later DrawScene call replaces whatever
        // scene an earlier test left.
        GDGameBase.Graphics.SceneManager = scene;
        GDGameBase.Graphics.Draw();
    }

    private static int PixelAt(float x, float y)
    {
        return TestGame.PixelAt(x, y).ToArgb();
    }

    /// <summary>
    /// The leftmost and rightmost columns, in 800x480 units, that text drawn between top and bottom
    /// has lit on the black back buffer.
    /// </summary>
    private static float[] TextExtent(float top, float bottom)
    {
        // If nothing is lit, the result stays {MaxValue, MinValue}, which fails any InRange check.
        float left = float.MaxValue, right = float.MinValue;
        // Rows are converted to pixels with HeightScale, and each lit column is converted back to
        // 800-wide units by dividing by WidthScale.
        for (int y = (int)(top * GraphicsSystem.HeightScale); y < (int)(bottom * GraphicsSystem.HeightScale); y++)
        {
            for (int x = 0; x < GraphicsSystem.Display.BackBuffer.Width; x++)
            {
                if (GraphicsSystem.Display.BackBuffer.GetPixel(x, y) != Color.Black.ToArgb())
                {
                    left = Math.Min(left, x / GraphicsSystem.WidthScale);
                    // The x + 1 makes the right value the right edge of the last lit pixel, not
                    // its left edge.
                    right = Math.Max(right, (x + 1) / GraphicsSystem.WidthScale);
                }
            }
        }
        return new[] { left, right };
    }

    [Fact]
    public void BitmapTexturesFromEitherPathFormAndTextScaleToTheDisplay()
    {
        float widthScale = GraphicsSystem.WidthScale;
        float heightScale = GraphicsSystem.HeightScale;

        // The asserts show that a relative path loads dream.png scaled from 360x130 units to
        // display pixels, and that a leading slash loads the same texture.
        GapiSurface scaled = GraphicsSystem.LoadTexture("Resources/UI/dream.png");
        Assert.Equal((int)(360 * widthScale), scaled.Width);
        Assert.Equal((int)(130 * heightScale), scaled.Height);
        GapiSurface rooted = GraphicsSystem.LoadTexture("/Resources/UI/dream.png");
        Assert.Equal(scaled.Width, rooted.Width);

        // With an explicit size, the texture is stretched to that size in 800x480 units and then
        // scaled to the display.
        GapiSurface sized = GraphicsSystem.LoadTexture("Resources/UI/dream.png", 800, 480);
        Assert.Equal((int)(800 * widthScale), sized.Width);
        Assert.Equal((int)(480 * heightScale), sized.Height);

        // LoadAbsSizeTexture keeps the file's own 360-pixel width without scaling.
        Assert.Equal(360, GraphicsSystem.LoadAbsSizeTexture("Resources/UI/dream.png").Width);
        Assert.Equal(100, GraphicsSystem.LoadAlphaTexture("Resources/UI/lite.png").Height);

        // The buffer is cleared to black so that TextExtent sees only the text drawn next.
        GraphicsSystem.Display.BackBuffer.Fill(Color.Black);
        GraphicsSystem.DrawText(2, "Circle stars of the same colour or shape.", 100, 100, DrawTextOptions.Left);
        float[] tutorialLine = TextExtent(100, 140);
        // Left-aligned text starts at its x of 100, within about ten units.
        Assert.InRange(tutorialLine[0], 99, 110);
        Assert.InRange(tutorialLine[1], 400, 700);
        GraphicsSystem.DrawText(1, "Sorry, Dreamcatcher can only be", 400, 200, DrawTextOptions.Center);
        float[] centered = TextExtent(200, 240);
        Assert.InRange(centered[0], 100, 400);
        // Centred text must straddle x 400, with its midpoint within ten units of it.
        Assert.InRange((centered[0] + centered[1]) / 2, 390, 410);
    }

    [Fact]
    public void FlippedBitmapDrawsItsFrameMirroredInItsCell()
    {
        string file = Path.Combine(GameBase.Path, "strip_test.png");
        // The strip holds four one-pixel columns (red, blue, lime, yellow), and the file is
        // deleted once loaded.
        using (Bitmap strip = new Bitmap(4, 1))
        {
            strip.SetPixel(0, 0, Color.Red);
            strip.SetPixel(1, 0, Color.Blue);
            strip.SetPixel(2, 0, Color.Lime);
            strip.SetPixel(3, 0, Color.Yellow);
            strip.Save(file);
        }
        GapiSurface surface = GraphicsSystem.LoadAbsSizeTexture("strip_test.png");
        File.Delete(file);
        GraphicsSystem.CreateMirrorLeftRightTexture("strip_test_flipped", surface, 2, 1);

        SceneManager scene = new SceneManager(1);
        FastBitmapObject frame = new FastBitmapObject(scene, surface, GraphicsSystem.GetTexture("strip_test_flipped"));
        frame.Origin = OriginEnum.TopLeft;
        // Texture coordinates 0.5 to 1 select the right half, lime then yellow; flipped, yellow
        // lands at pixel 100 and lime at 101.
        frame.Texcoord = new Vector4(0.5f, 0, 1, 1);
        // Dividing by the scales makes the frame land exactly on back buffer pixel (100, 100),
        // which GetPixel reads directly.
        frame.Position = new Vector2(100 / GraphicsSystem.WidthScale, 100 / GraphicsSystem.HeightScale);
        frame.IsFlipped = true;
        DrawScene(scene);
        Assert.Equal(Color.Yellow.ToArgb(), GraphicsSystem.Display.BackBuffer.GetPixel(100, 100));
        Assert.Equal(Color.Lime.ToArgb(), GraphicsSystem.Display.BackBuffer.GetPixel(101, 100));

        frame.IsFlipped = false;
        DrawScene(scene);
        Assert.Equal(Color.Lime.ToArgb(), GraphicsSystem.Display.BackBuffer.GetPixel(100, 100));
    }

    private static FilledRectangleObject Rectangle(SceneManager scene, int renderQueue, Color color)
    {
        // Each rectangle covers 300 to 400 by 200 to 300, so all of them overlap at (350, 250).
        FilledRectangleObject rectangle = new FilledRectangleObject(scene, 100, 100);
        rectangle.Position = new Vector2(300, 200);
        rectangle.BackgroundColor = color;
        rectangle.Opacity = 1f;
        rectangle.RenderQueue = renderQueue;
        return rectangle;
    }

    [Fact]
    public void SceneDrawsVisibleObjectsQueueZeroFirstEachQueueInOrder()
    {
        SceneManager scene = new SceneManager(2);
        FilledRectangleObject top = Rectangle(scene, 1, Color.Red);
        Rectangle(scene, 0, Color.Blue);
        Rectangle(scene, 0, Color.Lime);
        Rectangle(scene, 1, Color.White).Visible = false;

        DrawScene(scene);
        // Red in queue 1 draws over both queue-0 rectangles, and the hidden white one is not
        // drawn.
        Assert.Equal(Color.Red.ToArgb(), PixelAt(350, 250));
        top.Visible = false;
        DrawScene(scene);
        // With red hidden, lime, the later of the two queue-0 rectangles, is the one left on top.
        Assert.Equal(Color.Lime.ToArgb(), PixelAt(350, 250));
    }

    [Fact]
    public void PlayingAnEffectLeavesTheOriginalsAnimationsOnItsGraphics()
    {
        SceneManager scene = new SceneManager(1);
        AnimatedEffectManager effects = new AnimatedEffectManager(scene);
        FilledRectangleObject rectangle = Rectangle(scene, 0, Color.Red);
        AnimatedEffect effect = effects.CreateEffect("fade", rectangle, 0);
        effect.Add(new AnimationController(new AnimationSet(2, 1).CreateAnimation("fade", 0, 2, 0.1f)));

        // The effect played at (100, 100) gets its own graphics object, while the original
        // rectangle keeps the template's animation.
        AnimatedEffect played = effects.PlayEffect("fade", 100, 100);
        effect.Update(TimeSpan.FromMilliseconds(60));
        // Updating the template effect by 60 ms still moves the original rectangle's texture X to
        // 0.5.
        Assert.Equal(0.5f, rectangle.Texcoord.X);
        Assert.NotSame(rectangle, played.GraphicsObject);
    }

    [Fact]
    public void CenterRightOriginPutsTheRightEdgeAtThePosition()
    {
        SceneManager scene = new SceneManager(1);
        GraphicsSystem.Display.BackBuffer.Fill(Color.Black);
        FastAlphaImageObject image = new FastAlphaImageObject(scene, GraphicsSystem.LoadAlphaTexture("Resources/UI/lite.png"));
        image.Origin = OriginEnum.CenterRight;
        image.Position = new Vector2(600, 240);

        DrawScene(scene);
        // The image extends left from x 600, lighting 590 and 410, while 610 past the right edge
        // stays black.
        Assert.Equal(Color.LightSkyBlue.ToArgb(), PixelAt(590, 200));
        Assert.Equal(Color.LightSkyBlue.ToArgb(), PixelAt(410, 280));
        Assert.Equal(Color.Black.ToArgb(), PixelAt(610, 240));
        Assert.Equal(Color.Black.ToArgb(), PixelAt(390, 240));
    }
}
