using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.WindowsMobile.DirectX;
using Starcatcher;
using TDBase;
using TDGapiDraw;
using Xunit;
using ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation;

// The game's screens and world are singletons: the tests share one game and run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's form, as Program starts it, taking the tests' mouse and keys at 800x480 positions.
/// </summary>
public class TestForm : GameForm
{
    public TestForm(GameBase game) : base(game, ScreenOrientation.Angle270, false)
    {
    }

    private MouseEventArgs At(MouseButtons button, float x, float y)
    {
        // Tests give 800x480 positions. These are scaled to the form's pixels and rounded.
        return new MouseEventArgs(button, 1, (int)Math.Round(x * GameBase.WidthScale), (int)Math.Round(y * GameBase.HeightScale), 0);
    }

    public void Press(float x, float y)
    {
        OnMouseDown(At(MouseButtons.Left, x, y));
    }

    public void Move(float x, float y, MouseButtons button)
    {
        OnMouseMove(At(button, x, y));
    }

    public void Release(float x, float y)
    {
        OnMouseUp(At(MouseButtons.Left, x, y));
    }

    public void Key(Keys key)
    {
        // Keys reach the game as key-up only.
        OnKeyUp(new KeyEventArgs(key));
    }

    public void Resized()
    {
        OnResize(EventArgs.Empty);
    }
}

public static class TestGame
{
    /// <summary>
    /// One game and form serve every test.
    /// </summary>
    public static readonly SCGame Game = new SCGame();
    public static TestForm Form;

    public static string HighScoreFile
    {
        get { return Path.Combine(GameBase.Path, "highscore.mgf"); }
    }

    public static string ComboFile
    {
        get { return Path.Combine(GameBase.Path, "rec.mgf"); }
    }

    static TestGame()
    {
        // File.Delete does nothing when a file is missing, so the first run starts with no saved
        // high scores or combos.
        File.Delete(HighScoreFile);
        File.Delete(ComboFile);
        Show();
    }

    private static void Show()
    {
        Form = new TestForm(Game);
        Form.Show();
    }

    private static void SetStatic(Type type, string name, object value)
    {
        // The name must match a private static field exactly; otherwise GetField returns null and
        // this throws.
        type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }

    /// <summary>
    /// Ends the game as GameForm.Exit does, saving the high scores, unless its form has closed.
    /// </summary>
    public static void Stop()
    {
        // A closed form has already ended the game, and terminating again is skipped.
        if (!Form.IsDisposed)
        {
            Game.Terminate();
        }
    }

    /// <summary>
    /// Starts the game again as a new run of the program would, with the statics a new process starts with.
    /// </summary>
    public static void Start(bool keepSavedFiles)
    {
        if (!keepSavedFiles)
        {
            File.Delete(HighScoreFile);
            File.Delete(ComboFile);
        }
        // High scores are cleared so they come only from the file, as in a fresh process.
        // Resetting hasTerminated_ lets the game terminate again.
        SetStatic(typeof(SCGame), "highScores_", new List<int>());
        SetStatic(typeof(GameForm), "hasTerminated_", false);
        // A closed form cannot be reused, so a new one is shown, which starts the game.
        if (Form.IsDisposed)
        {
            Show();
        }
        else
        {
            Game.Init(Form);
        }
    }

    public static void Restart(bool keepSavedFiles)
    {
        Stop();
        Start(keepSavedFiles);
    }

    public static void Update(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // Each update moves the game on by one frame's time.
            Game.Update(TimeSpan.FromMilliseconds(Form.TimePerFrame));
        }
    }

    public static void Tap(float x, float y)
    {
        Form.Press(x, y);
        Form.Release(x, y);
        // The game acts on the tap in the next update.
        Update(1);
    }

    /// <summary>
    /// Moves the mouse onto a button, which makes it the active one, and presses it.
    /// </summary>
    public static void PressButton(float x, float y)
    {
        // A move with no button held is a hover.
        Form.Move(x, y, MouseButtons.None);
        Tap(x, y);
    }

    public static void ToMainMenu()
    {
        Game.SetScreen(MainMenuScreen.Instance);
        Update(1);
    }

    public static void StartNewGame()
    {
        ToMainMenu();
        PressButton(400, 280);
    }

    /// <summary>
    /// Takes every star and nebula out of the sky, so that a test places its own.
    /// </summary>
    public static void ClearSky()
    {
        World world = World.Instance;
        // The first update settles pending stars before they are listed; the second removes them.
        world.UpdateStarList();
        foreach (Star star in world.StarList)
        {
            world.ToBeRemovedStarList.AddLast(star);
        }
        foreach (FutureStar nebula in world.FutureStarList)
        {
            world.ToBeRemovedFutureStarList.AddLast(nebula);
        }
        world.UpdateStarList();
    }

    public static Star PlaceStar(int type, int shape, float x, float y)
    {
        Star star = World.Instance.CreateStar(type, shape, new Vector2(x, y));
        // The update puts the new star in StarList at once.
        World.Instance.UpdateStarList();
        return star;
    }

    /// <summary>
    /// Drags the mouse round a circle and releases it.
    /// </summary>
    public static void Lasso(float centerX, float centerY, float radius)
    {
        Form.Press(centerX + radius, centerY);
        DragCircle(centerX, centerY, radius);
        Form.Release(centerX + radius, centerY);
    }

    public static void DragCircle(float centerX, float centerY, float radius)
    {
        // Running to 360 inclusive closes the loop: 37 points 10 degrees apart, with the last on
        // the first.
        for (int angle = 0; angle <= 360; angle += 10)
        {
            double radians = angle * Math.PI / 180;
            Form.Move(centerX + radius * (float)Math.Cos(radians), centerY + radius * (float)Math.Sin(radians), MouseButtons.Left);
        }
    }

    public static List<string> RisingTexts()
    {
        // Pending texts join the list before it is read.
        World.Instance.UpdateTextRiseList();
        return World.Instance.TextRiseList.Select(text => text.Text).ToList();
    }

    public static List<int> HighScores()
    {
        return Enumerable.Range(0, SCGame.GetHighScoreCount()).Select(SCGame.GetHighScore).ToList();
    }

    public static T Field<T>(object owner, string name)
    {
        // GetField does not return private fields declared on a base class, so each base type is
        // searched in turn.
        for (Type type = owner.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            if (field != null)
            {
                return (T)field.GetValue(owner);
            }
        }
        throw new MissingFieldException(owner.GetType().Name, name);
    }

    public static System.Drawing.Color PixelAt(float x, float y)
    {
        // 800x480 units are turned into back buffer pixels, truncated.
        return System.Drawing.Color.FromArgb(GraphicsSystem.Display.BackBuffer.GetPixel((int)(x * GraphicsSystem.WidthScale), (int)(y * GraphicsSystem.HeightScale)));
    }

    public static void Draw()
    {
        Game.Draw(TimeSpan.FromMilliseconds(Form.TimePerFrame));
    }
}
