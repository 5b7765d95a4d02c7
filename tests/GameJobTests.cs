/*
 * Plays the game end to end through its window, one test per feature. Each test drives the shared
 * TestGame with presses, drags, taps and keys given in 800x480 game units, and advances frames
 * with Update. It then checks which screens are held and enabled, world and score state, saved
 * files and pixels of the drawn back buffer. The game, its screens and scores are static and
 * shared, so each test first brings the game to a known screen. Tests that start another form or
 * stop the game put GameForm.GameBase or the running game back in a finally block, even when an
 * assertion fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.DirectX;
using Starcatcher;
using TDBase;
using TDGapiDraw;
using Xunit;
using ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation;

/// <summary>
/// One test for each thing the game does, played through its form with the mouse and keys.
/// </summary>
public class GameJobTests
{
    /// <summary>
    /// Colour of the menu image's top-left pixel. Tests compare drawn pixels with it to tell bare
    /// menu background from something drawn over it, so they rely on the image having this colour
    /// where they sample.
    /// </summary>
    private static readonly Color MenuBackground = new Bitmap(Path.Combine(GameBase.Path, "Resources/UI/mainmenu.jpg")).GetPixel(0, 0);

    /// <summary>
    /// True when the game holds the screen and the screen is enabled. A held screen that is
    /// disabled, as the game screen is under the pause screen, does not count.
    /// </summary>
    private static bool OnTop(ScreenBase screen)
    {
        return TestGame.Game.ContainsScreen(screen) && screen.IsEnable;
    }

    /// <summary>
    /// Finds a menu button by its label in the screen's private buttons_ list; Single fails the
    /// test when no button, or more than one, carries the label.
    /// </summary>
    private static UIText Button(GDMenuScreenBase screen, string text)
    {
        return TestGame.Field<List<UIText>>(screen, "buttons_").Single(button => button.Text == text);
    }

    [Fact]
    public void StartOpensTheMainMenuWithFontsAndDefaultHighScores()
    {
        // Restarts the game so the checks see a fresh start, not the state earlier tests left.
        TestGame.Restart(false);
        TestGame.Update(50);
        TestGame.Draw();

        Assert.True(OnTop(MainMenuScreen.Instance));
        Assert.Equal(new[] { 0, 0, 1000, 5000, 10000 }, TestGame.HighScores());
        // LoadFont makes a font image.Height * scale * HeightScale tall, truncated. Font 2 is
        // expected from a 40-pixel image at scale 0.5: 20 pixels at HeightScale 1, 30 at 1.5.
        Assert.Equal((int)(40 * 0.5f * GraphicsSystem.HeightScale), GraphicsSystem.GetFont(2).Height);
        Assert.Equal(MenuBackground.ToArgb(), TestGame.PixelAt(100, 240).ToArgb());
        Assert.Equal(Color.LightSkyBlue.ToArgb(), TestGame.PixelAt(560, 200).ToArgb());
        // Range(700, 90) covers x 700 to 789. At least one pixel of row 476 there must have red
        // above 200, so something bright is drawn near the bottom right corner.
        Assert.Contains(Enumerable.Range(700, 90), x => TestGame.PixelAt(x, 476).R > 200);
    }

    [Fact]
    public void SecondStartWhileOneRunsOpensNothing()
    {
        // Reaches GameForm's private static CreateMutex by reflection and takes, with initial
        // ownership, the mutex named after the game's assembly, so the test itself holds it when
        // the second start runs.
        MethodInfo createMutex = typeof(GameForm).GetMethod("CreateMutex", BindingFlags.NonPublic | BindingFlags.Static);
        IntPtr running = (IntPtr)createMutex.Invoke(null, new object[] { IntPtr.Zero, true, typeof(GameForm).Assembly.GetName().Name });
        try
        {
            SCGame second = new SCGame();
            // StartGame runs on a background thread, so a call that blocks cannot keep the test
            // process alive; Join waits at most 10 seconds and fails the test if the call has not
            // returned.
            Thread start = new Thread(() => GameForm.StartGame(second, ScreenOrientation.Angle270, false));
            start.IsBackground = true;
            start.Start();
            Assert.True(start.Join(10000));
            Assert.Null(second.GameForm);
        }
        finally
        {
            // Releasing the mutex and resetting the static GameBase to the shared game keep later
            // tests working whether or not the asserts passed.
            GameForm.ReleaseMutex(running);
            GameForm.GameBase = TestGame.Game;
        }
    }

    [Fact]
    public void MenuButtonAnimatesOnHoverAndActsWhenPressedActive()
    {
        TestGame.ToMainMenu();
        UIText highScores = Button(MainMenuScreen.Instance, "High Scores");

        // Hovering over the High Scores button with no mouse button held, then updating five
        // frames, must move its text; the offset changes only after updates.
        TestGame.Form.Move(400, 340, MouseButtons.None);
        TestGame.Update(5);
        Assert.NotEqual(0f, highScores.TextOffset.Y);

        // Moving off the button resets its text offset at once, with no update in between.
        TestGame.Form.Move(400, 400, MouseButtons.None);
        Assert.Equal(0f, highScores.TextOffset.Y);
        // The first tap, made after the pointer rested elsewhere, must not open the screen; the
        // second tap at the same point must.
        TestGame.Tap(400, 340);
        Assert.False(TestGame.Game.ContainsScreen(HighScoreScreen.Instance));
        TestGame.Tap(400, 340);
        Assert.True(OnTop(HighScoreScreen.Instance));
    }

    [Fact]
    public void StartingAGameFillsTheSkyAndRunsTheTotemDown()
    {
        TestGame.StartNewGame();

        Assert.True(OnTop(MainGameScreen.Instance));
        Assert.False(TestGame.Game.ContainsScreen(MainMenuScreen.Instance));
        World world = World.Instance;
        // A new game must start with at least 10 stars in the sky, more waiting, one villager and
        // 15 objectives, the first two objective stars anchored at their centre right.
        Assert.True(world.StarList.Count >= 10);
        Assert.NotEmpty(world.FutureStarList);
        Assert.Single(world.VillagerList);
        Assert.Equal(15, world.Objectives);
        Assert.All(world.ObjectiveStar.Take(2), star => Assert.Equal(OriginEnum.CenterRight, star.Origin));

        // The tutorial panels sit in a private list. After 260 frames the first has closed and the
        // second opened, and the timer bar has fallen below full.
        List<UIPanel> tutorial = TestGame.Field<List<UIPanel>>(MainGameScreen.Instance, "helpMessages_");
        Assert.True(tutorial[0].IsVisible);
        TestGame.Update(260);
        Assert.False(tutorial[0].IsVisible);
        Assert.True(tutorial[1].IsVisible);
        Assert.True(MainGameScreen.score.TimerBarCountdown < 1f);
        // Runs at most 5000 single frames until a shooting star appears, so a game that never
        // sends one fails rather than hangs.
        for (int frame = 0; frame < 5000 && world.ShootingStarList.Count == 0; frame++)
        {
            TestGame.Update(1);
        }
        Assert.NotEmpty(world.ShootingStarList);
    }

    [Fact]
    public void LassoScoresMatchingStarsAndLeavesStarsThatScoreNothing()
    {
        TestGame.StartNewGame();
        // Clears the sky so only the two placed red stars can be caught. The timer is set to half
        // so that a refill shows as a value above 0.5.
        TestGame.ClearSky();
        Star red = TestGame.PlaceStar((int)StarTypeEnum.Red, 0, 300, 200);
        Star otherRed = TestGame.PlaceStar((int)StarTypeEnum.Red, 1, 350, 200);
        MainGameScreen.score.TimerBarCountdown = 0.5f;

        // The press at (400, 200) lies on the circle dragged next, centre (325, 200) and radius
        // 75, since 325 + 75 = 400. The draw before the release checks the lasso line at the
        // circle's top, (325, 125), as 200 - 75 = 125.
        TestGame.Form.Press(400, 200);
        TestGame.DragCircle(325, 200, 75);
        TestGame.Draw();
        Assert.Equal(Color.FromArgb(217, 144, 29).ToArgb(), TestGame.PixelAt(325, 125).ToArgb());
        TestGame.Form.Release(400, 200);

        Assert.True(MainGameScreen.score.TimerBarCountdown > 0.5f);
        List<string> texts = TestGame.RisingTexts();
        Assert.Contains("ALL CLEAR!", texts);
        // The sky is clear: 1000 more, with the 100 bonus that the pair's award earned.
        Assert.Contains("+" + (Scoring.Score - 1100), texts);
        Assert.NotEmpty(MainGameScreen.Instance.SceneManager[4]);
        // The scored stars leave the star list only after one more update.
        TestGame.Update(1);
        Assert.DoesNotContain(red, World.Instance.StarList);
        Assert.DoesNotContain(otherRed, World.Instance.StarList);

        int score = Scoring.Score;
        // A cyan and a red star lassoed together must leave the score unchanged and both stay in
        // the sky.
        Star cyan = TestGame.PlaceStar((int)StarTypeEnum.Cyan, 1, 300, 300);
        Star redAgain = TestGame.PlaceStar((int)StarTypeEnum.Red, 0, 350, 300);
        TestGame.Lasso(325, 300, 75);
        TestGame.Update(1);
        Assert.Equal(score, Scoring.Score);
        Assert.Contains(cyan, World.Instance.StarList);
        Assert.Contains(redAgain, World.Instance.StarList);
    }

    [Fact]
    public void PassingAScoreLevelBringsABuildingOrAVillagerWithItsMessage()
    {
        TestGame.StartNewGame();
        // Twenty-five frames pass before the village is counted as buildings plus villagers.
        TestGame.Update(25);
        World world = World.Instance;
        int village = world.BuildingList.Count + world.VillagerList.Count;

        // Adding 800 points passes a score level. After one update the next level is expected at
        // 1190, and the village has grown by exactly one, announced by a rising text ending in !
        // or a full stop.
        MainGameScreen.score.AddScore(800);
        TestGame.Update(1);

        Assert.Equal(1190, MainGameScreen.score.NextLevel);
        Assert.Equal(village + 1, world.BuildingList.Count + world.VillagerList.Count);
        Assert.Contains(TestGame.RisingTexts(), text => text.EndsWith("!") || text.EndsWith("."));
    }

    [Fact]
    public void TossedVillagerFliesAndFallsBackToTheGround()
    {
        TestGame.StartNewGame();
        Villager villager = World.Instance.VillagerList.First.Value;
        float ground = World.Instance.GroundLevel();
        // Puts the villager on the ground at x 400, so the press 30 pixels above the ground at
        // that x lands on it.
        villager.Position = new Vector2(400, ground);

        TestGame.Form.Press(400, ground - 30);
        // Dragging 50 right and 70 up with the left button held, then releasing, tosses the
        // villager. One update later it must be higher than the point of release.
        TestGame.Form.Move(450, ground - 100, MouseButtons.Left);
        TestGame.Update(1);
        TestGame.Form.Release(450, ground - 100);
        TestGame.Update(1);
        Assert.True(villager.Position.Y < ground - 100);

        // Runs at most 100 frames until the villager lands. It must stop exactly at ground level,
        // right of x 460, carried on by the toss.
        for (int frame = 0; frame < 100 && villager.Position.Y < ground; frame++)
        {
            TestGame.Update(1);
        }
        Assert.Equal(ground, villager.Position.Y);
        Assert.True(villager.Position.X > 460);
    }

    [Fact]
    public void PauseContinuesOrQuitsToTheScoringScreen()
    {
        TestGame.StartNewGame();
        // F3 opens the pause screen after one update and disables the game screen beneath it.
        TestGame.Form.Key(Keys.F3);
        TestGame.Update(1);
        Assert.True(OnTop(PauseGameScreen.Instance));
        Assert.False(MainGameScreen.Instance.IsEnable);

        // A tap at (400, 200) on the pause screen continues the game.
        TestGame.Tap(400, 200);
        Assert.False(TestGame.Game.ContainsScreen(PauseGameScreen.Instance));
        Assert.True(OnTop(MainGameScreen.Instance));

        // With a score of 2500, the button at (40, 20) pauses again. The pause screen's button at
        // (400, 280) then quits to the scoring screen, entering 2500 among the high scores.
        Scoring.Score = 2500;
        TestGame.PressButton(40, 20);
        Assert.True(OnTop(PauseGameScreen.Instance));
        TestGame.PressButton(400, 280);
        Assert.True(OnTop(ScoringScreen.Instance));
        Assert.Contains(2500, TestGame.HighScores());
    }

    [Fact]
    public void TimeUpOrWinningLeadsThroughTheScoresBackToAFreshGame()
    {
        TestGame.StartNewGame();
        // A timer set to 0.00005 runs out in one update; the score of 99999 must then top the high
        // scores.
        Scoring.Score = 99999;
        MainGameScreen.score.TimerBarCountdown = 0.00005f;
        TestGame.Update(1);
        Assert.True(OnTop(GameOverScreen.Instance));
        Assert.Equal(99999, TestGame.HighScores().Last());

        TestGame.Update(1);
        TestGame.Tap(400, 240);
        Assert.True(OnTop(ScoringScreen.Instance));
        // The scoring screen's private message_ field must read New Record!!! after a top score.
        Assert.Equal("New Record!!!", TestGame.Field<string>(ScoringScreen.Instance, "message_"));

        TestGame.Tap(400, 240);
        Assert.True(OnTop(MainMenuScreen.Instance));
        Assert.False(TestGame.Game.ContainsScreen(MainGameScreen.Instance));

        // On the menu the button at (400, 280) starts a new game, which must reset score, timer
        // and objectives.
        TestGame.PressButton(400, 280);
        Assert.Equal(0, Scoring.Score);
        Assert.True(MainGameScreen.score.TimerBarCountdown > 0.99f);
        Assert.Equal(15, World.Instance.Objectives);

        // No objectives left counts as a win: one update leads to the scoring screen.
        World.Instance.Objectives = 0;
        TestGame.Update(1);
        Assert.True(OnTop(ScoringScreen.Instance));
    }

    [Fact]
    public void HighScoresShowOverTheMenuUntilTapped()
    {
        TestGame.ToMainMenu();
        TestGame.PressButton(400, 340);
        Assert.True(OnTop(HighScoreScreen.Instance));
        // The high scores screen hides the menu's UI while shown, and one draw is made with it on
        // top; a tap restores the menu's UI.
        Assert.False(MainMenuScreen.Instance.UIManager.IsVisible);
        TestGame.Draw();

        TestGame.Tap(400, 240);
        Assert.False(TestGame.Game.ContainsScreen(HighScoreScreen.Instance));
        Assert.True(OnTop(MainMenuScreen.Instance));
        Assert.True(MainMenuScreen.Instance.UIManager.IsVisible);
    }

    [Fact]
    public void HighScoresAndCombosAreSavedAndReadBackAtTheNextRun()
    {
        TestGame.Restart(false);
        TestGame.StartNewGame();
        // A high score and a combo are added before the game is stopped and started again with
        // true, so both must come back from the files.
        SCGame.AddHighScore(7000);
        ComboLogger.Instance.AddCombo("TestCombo", 3);

        TestGame.Stop();
        TestGame.Start(true);
        // 7000 joins the defaults 0, 0, 1000, 5000, 10000 and the list stays five long, so one 0
        // is dropped. The file must not hold 7000 as plain text, and the combo file holds a name =
        // count line.
        Assert.Equal(new[] { 0, 1000, 5000, 7000, 10000 }, TestGame.HighScores());
        Assert.DoesNotContain("7000", File.ReadAllText(TestGame.HighScoreFile));
        Assert.Contains("TestCombo = 3", File.ReadAllLines(TestGame.ComboFile));

        // A combo file written by hand with LoadedCombo = 4 is loaded, 1 is added and the file
        // saved: counts add to those read, giving 5.
        File.WriteAllText(TestGame.ComboFile, "LoadedCombo = 4\n");
        ComboLogger.Instance.LoadComboFile();
        ComboLogger.Instance.AddCombo("LoadedCombo", 1);
        ComboLogger.Instance.SaveComboFile();
        Assert.Contains("LoadedCombo = 5", File.ReadAllLines(TestGame.ComboFile));

        TestGame.Stop();
        // A line that is not a score must not stop the load. Six scores are expected back, an
        // extra 0 among them: 0, 0, 1000, 5000, 7000, 10000.
        File.AppendAllText(TestGame.HighScoreFile, "not a score\n");
        TestGame.Start(true);
        Assert.Equal(new[] { 0, 0, 1000, 5000, 7000, 10000 }, TestGame.HighScores());
    }

    [Fact]
    public void QuitShowsTheCompanyLogoWhoseTapClosesTheProgramSavingTheScores()
    {
        TestGame.ToMainMenu();
        SCGame.AddHighScore(8888);
        // The score file is deleted after 8888 is added, so its existence after the tap shows that
        // the quit wrote it.
        File.Delete(TestGame.HighScoreFile);
        TestGame.PressButton(400, 400);
        Assert.True(OnTop(SplashScreen.Instance));
        Assert.False(TestGame.Game.ContainsScreen(MainMenuScreen.Instance));
        // After 30 frames the logo screen is drawn with a dark slate grey background at the
        // centre.
        TestGame.Update(30);
        TestGame.Draw();
        Assert.Equal(Color.DarkSlateGray.ToArgb(), TestGame.PixelAt(400, 240).ToArgb());

        // The tap must close the form. Restart(true) in finally brings the game back for later
        // tests even on failure, and the restarted game must read 8888 back from the file.
        try
        {
            TestGame.Tap(400, 240);
            Assert.True(TestGame.Form.IsDisposed);
            Assert.True(File.Exists(TestGame.HighScoreFile));
        }
        finally
        {
            TestGame.Restart(true);
        }
        Assert.Contains(8888, TestGame.HighScores());
    }

    [Fact]
    public void PortraitOrientationShowsTheLandscapeOnlyScreenUntilTapped()
    {
        TestGame.ToMainMenu();
        // Sets the screen orientation to portrait, then focuses and resizes the form.
        SystemSettings.ScreenOrientation = ScreenOrientation.Angle0;
        TestGame.Form.Focus();
        TestGame.Form.Resized();
        // Pumps the Windows message loop for up to 100 rounds of 10 ms, about one second, so
        // messages queued by the resize are handled until the screen appears.
        for (int i = 0; i < 100 && !TestGame.Game.ContainsScreen(OrientationFlippedScreen.Instance); i++)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }

        Assert.True(OnTop(OrientationFlippedScreen.Instance));
        // The game must have set the orientation to Angle270. A tap after an update returns to the
        // menu.
        Assert.Equal(ScreenOrientation.Angle270, SystemSettings.ScreenOrientation);
        TestGame.Update(1);
        TestGame.Tap(400, 240);
        Assert.True(OnTop(MainMenuScreen.Instance));
    }

    [Fact]
    public void DrawingAndMouseScaleFrom800x480ToTheWindow()
    {
        TestGame.StartNewGame();
        Size client = TestGame.Form.ClientSize;
        // The scales are the window's client size over 800 by 480; for a 1200 by 720 client both
        // are 1.5.
        Assert.Equal(client.Width / 800f, GameBase.WidthScale);
        Assert.Equal(client.Height / 480f, GameBase.HeightScale);

        // A press and release at (400, 150) must read back as 400, 150 in MainGameScreen.MousePos,
        // in 800x480 units whatever the window size.
        TestGame.Form.Press(400, 150);
        TestGame.Form.Release(400, 150);
        Assert.Equal(400, MainGameScreen.MousePos.X);
        Assert.Equal(150, MainGameScreen.MousePos.Y);

        TestGame.ToMainMenu();
        TestGame.Draw();
        // On the menu, (255, 255) must be lower in blue than the background, while (240, 255) is
        // still bare background.
        Color buttonBackground = TestGame.PixelAt(255, 255);
        Assert.True(buttonBackground.B < MenuBackground.B);
        Assert.Equal(MenuBackground.ToArgb(), TestGame.PixelAt(240, 255).ToArgb());
    }

    [Fact]
    public void GSensorOptionReadsTheSensorEvery100ms()
    {
        // A separate form with the sensor option on, not the shared game. The loop pumps messages
        // for about one second until the sensor has been read.
        GameForm form = new GameForm(new GameBase(), ScreenOrientation.Angle270, true);
        try
        {
            form.Show();
            for (int i = 0; i < 100 && form.GVector.Z == 0; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // The sensor reports a device lying face up, Z = -9.8; that double converts to the
            // float -9.8f.
            Assert.Equal(-9.8f, form.GVector.Z);
        }
        finally
        {
            // Disposing the form and restoring the static GameForm.GameBase to the shared game
            // keep later tests on that game.
            form.Dispose();
            GameForm.GameBase = TestGame.Game;
        }
    }
}
