/*
 * Shows a time-up image over the game that fades in from 0.2 opacity at one unit per second. A tap
 * removes it and opens the scoring screen with the current opacity, so the fade carries over
 * there.
 */
using System;
using TDGapiDraw;
using GapiDrawNet;

namespace Starcatcher
{
    public class GameOverScreen : GDScreenBase
    {
        public static readonly GameOverScreen Instance = new GameOverScreen();

        private GameOverScreen() : base(1)
        {
            Opacity = 0.2f;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Reset on each entry because the single instance keeps its last opacity from the
            // previous game.
            Opacity = 0.2f;
        }

        public override void Draw(TimeSpan timeElapsed)
        {
            // Starting from 0.2, the screen reaches full opacity after 0.8 seconds of drawing and
            // then stays clamped at 1.
            Opacity += (float)timeElapsed.TotalSeconds;
            if (Opacity > 1.0f)
            {
                Opacity = 1.0f;
            }
            base.Draw(timeElapsed);
            GraphicsSystem.DrawText(2, "Tap to Continue", 400, 420, DrawTextOptions.Center);
        }

        public override void Init(TDBase.GameBase game)
        {
            base.Init(game);

            FastAlphaImageObject back = new FastAlphaImageObject(SceneManager, GraphicsSystem.LoadAlphaTexture("Resources/UI/timeup.png"));
            back.Origin = OriginEnum.Center;
            back.Position = new Microsoft.WindowsMobile.DirectX.Vector2(400, 240);
        }

        public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Game.RemoveScreen(this, false);
            ScoringScreen.Instance.Opacity = Opacity;
            Game.AddScreen(ScoringScreen.Instance);
       }

    }
}
