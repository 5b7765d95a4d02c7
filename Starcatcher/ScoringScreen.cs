/*
 * Shows the final score over the game at 70% opacity, picks a verdict message when the screen is
 * entered, and returns to the main menu on any tap. OnEnter compares Scoring.Score against the
 * high-score table and caches both strings, so Draw only renders them each frame.
 */
using System;
using System.Windows.Forms;

using GapiDrawNet;

using Microsoft.WindowsMobile.DirectX;

using TDBase;
using TDGapiDraw;

namespace Starcatcher
{
	public class ScoringScreen : GDScreenBase
	{
        /// <summary>
        /// The only instance; the private constructor puts the screen on the UI layer.
        /// </summary>
        public static readonly ScoringScreen Instance = new ScoringScreen();
        private ScoringScreen()
            : base((int)GDLayerEnum.UILayer)
        {
            this.Opacity = 0.7f;
        }

		public override void Init(GameBase game)
		{
			base.Init(game);

			FastAlphaImageObject score = new FastAlphaImageObject(SceneManager, GraphicsSystem.LoadAlphaTexture("Resources/UI/score.png"));
			score.Origin = OriginEnum.Center;
			score.Position = new Vector2(400,120);
		}

        string score_;
        string message_;
		public override void OnEnter()
		{
			base.OnEnter();
            // The checks run in order and the first match wins: equal to the table's last entry,
            // then at least entry 0, then above 8000. A score of 9000 that matches neither entry
            // gives Good Job!
            if (Scoring.Score == SCGame.GetHighScore(SCGame.GetHighScoreCount() - 1))
            {
                this.message_ = "New Record!!!";
            }
            else if (Scoring.Score >= SCGame.GetHighScore(0))
            {
                this.message_ = "New High Score!";
            }
            else if (Scoring.Score > 8000)
            {
                this.message_ = "Good Job!";
            }
            else
            {
                this.message_ = "Try again!";
            }
            score_ = Scoring.Score.ToString();
		}

		public override void Draw(TimeSpan timeElapsed)
		{
			base.Draw(timeElapsed);
			GraphicsSystem.DrawText(0, score_, 400, 200, DrawTextOptions.Center);
			GraphicsSystem.DrawText(1, message_, 400, 300, DrawTextOptions.Center);
			// The prompt sits at y 420 (480 - 60), below the score at 200 and the message at 300.
			GraphicsSystem.DrawText(2, "Tap to Continue", 400, 480-60, DrawTextOptions.Center);
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			Game.SetScreen(MainMenuScreen.Instance);
		}

	}
}
