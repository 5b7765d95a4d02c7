/*
 * Tests of the game's rules, all driven through the shared TestGame helper. The reward tests start
 * a new game from the main menu and empty the sky. They then place stars at chosen positions and
 * call RewardDictionary.CheckStars with a rectangular lasso path. Each test then reads the rising
 * texts and the world's pending star lists. Score and high score tests work on
 * MainGameScreen.score and SCGame directly. The world and screens are singletons, so each test
 * resets the state it needs before acting.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsMobile.DirectX;
using Starcatcher;
using Xunit;

/// <summary>
/// The rules the game's play rests on: what a lasso earns, score levels, high scores.
/// </summary>
public class GameRuleTests
{
    /// <summary>
    /// A star's type is its letter's index here, so R is 0 and Y is 5, and an expected new star
    /// type of 6 is the index of W.
    /// </summary>
    private const string Colours = "RGBCMYW";

    /// <summary>
    /// Corners run top-left, top-right, bottom-right, bottom-left, giving CheckStars a closed
    /// four-point lasso polygon.
    /// </summary>
    private static List<Vector2> Square(float left, float top, float right, float bottom)
    {
        return new List<Vector2> { new Vector2(left, top), new Vector2(right, top), new Vector2(right, bottom), new Vector2(left, bottom) };
    }

    /// <summary>
    /// Stars are given as a colour letter (lower case: about to fade) and a shape digit, laid in a row and lassoed.
    /// </summary>
    [Theory]
    [InlineData("R0 R0", "SUPER MATCH!", "+1100", -1)]
    [InlineData("r0 R0", "FADE SAVE!", "+1500", -1)]
    [InlineData("R0 G1 B2", "PRIMARY!", "+2400", 6)]
    [InlineData("C0 M1 Y2", "SECONDARY!", "+2400", 6)]
    [InlineData("R0 R1 B0 B1", "PAIR x 2!", "+3300", -1)]
    [InlineData("R0 G1 B2 C3 M4", "ALL SHAPES!", "+3900", -1)]
    [InlineData("R0 G0 B0 C0 M0 Y0", "SUPER RAINBOW!", "+3450", 6)]
    [InlineData("C0 M1", null, null, 2)]
    public void LassoRewardsCombinations(string stars, string text, string points, int newStarType)
    {
        TestGame.StartNewGame();
        TestGame.ClearSky();
        // This star lies at (400, 400), outside every lasso below, so the removal count matching
        // the number of specs shows that only enclosed stars are taken.
        TestGame.PlaceStar(0, 0, 400, 400);
        string[] specs = stars.Split(' ');
        for (int i = 0; i < specs.Length; i++)
        {
            // Star i sits at x = 100 + 50i on the row y = 200, and its shape is the digit's
            // character code minus '0'; for "G1" at i = 1 that is type 1, shape 1, x 150.
            Star star = TestGame.PlaceStar(Colours.IndexOf(char.ToUpper(specs[i][0])), specs[i][1] - '0', 100 + 50 * i, 200);
            if (char.IsLower(specs[i][0]))
            {
                star.Life = 40;
            }
        }

        // The lasso spans x 70 to 80 + 50n and y 170 to 230; with three stars it runs 70 to 230,
        // enclosing stars at 100, 150 and 200.
        RewardDictionary.CheckStars(Square(70, 170, 80 + 50 * specs.Length, 230));

        Assert.Equal(specs.Length, World.Instance.ToBeRemovedStarList.Count);
        List<string> texts = TestGame.RisingTexts();
        if (text != null)
        {
            Assert.Contains(text, texts);
            Assert.Contains(points, texts);
        }
        else
        {
            // "C0 M1" earns no text, yet that case still expects a new star of type 2.
            Assert.Empty(texts);
        }
        if (newStarType >= 0)
        {
            Assert.Contains(World.Instance.ToBeAddedStarList, star => star.Type == newStarType);
        }
    }

    [Fact]
    public void LassoingTheObjectiveStarsScoresAndDealsTheNextObjective()
    {
        TestGame.StartNewGame();
        TestGame.ClearSky();
        World world = World.Instance;
        TestGame.PlaceStar(world.Objective[0], 0, 100, 200);
        TestGame.PlaceStar(world.Objective[1], 1, 150, 200);

        RewardDictionary.CheckStars(Square(70, 170, 180, 230));

        Assert.Contains("OBJECTIVE!", TestGame.RisingTexts());
        // After one objective is lassoed in a fresh game, the counter reads 14.
        Assert.Equal(14, world.Objectives);
        Assert.True(Scoring.Score >= 1000);
    }

    [Fact]
    public void ScoreAddsACappedBonusAndRewardsEveryLevelPassed()
    {
        TestGame.StartNewGame();
        World world = World.Instance;
        int village = world.BuildingList.Count + world.VillagerList.Count;

        // Each call returns the running score (100, 200, 300, 400) while the bonus builds
        // separately to 300.
        Assert.Equal(new[] { 100, 200, 300, 400 }, Enumerable.Range(0, 4).Select(i => MainGameScreen.score.AddScore(100)));
        Assert.Equal(300, MainGameScreen.score.Bonus);
        MainGameScreen.score.AddScore(3000);
        // The lists are refreshed so that buildings and villagers added by level rewards are
        // counted below.
        world.UpdateBuildingList();
        world.UpdateVillagerList();

        // 4300 is more than 3400, the sum of the amounts added, so the bonus is credited to
        // Scoring.Score.
        Assert.Equal(4300, Scoring.Score);
        Assert.Equal(5846, MainGameScreen.score.NextLevel);
        Assert.Equal(village + 4, world.BuildingList.Count + world.VillagerList.Count);
    }

    /// <summary>
    /// Adding ScoringScreen makes it compute its rating, and TestGame.Field reads the private
    /// message_ by reflection, searching base types too.
    /// </summary>
    private static string ScoreMessage(int score)
    {
        Scoring.Score = score;
        SCGame.AddHighScore(score);
        TestGame.Game.AddScreen(ScoringScreen.Instance);
        return TestGame.Field<string>(ScoringScreen.Instance, "message_");
    }

    [Fact]
    public void HighScoresKeepTheFiveBestAndTheScoringScreenRatesTheScore()
    {
        // Restart(false) deletes the saved files and empties highScores_, so the first score below
        // meets an empty table.
        TestGame.Restart(false);
        Assert.Equal("New Record!!!", ScoreMessage(20000));
        Assert.Equal("New High Score!", ScoreMessage(2000));
        // At this point the table holds 20000, 2000 and 500.
        Assert.Equal("Try again!", ScoreMessage(500));
        foreach (int score in new[] { 30000, 40000, 50000, 60000 })
        {
            SCGame.AddHighScore(score);
        }
        // After seven scores the table keeps only the five best, so 9000 is outside it and gets
        // the lower rating.
        Assert.Equal("Good Job!", ScoreMessage(9000));
        Assert.Equal(new[] { 20000, 30000, 40000, 50000, 60000 }, TestGame.HighScores());
    }
}
