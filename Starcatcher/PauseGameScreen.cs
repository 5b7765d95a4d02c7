/*
 * A single shared pause overlay, drawn at 0.7 opacity, that offers Continue and Quit buttons.
 * Continue simply removes the overlay. Quit records the current score as a high score, removes the
 * overlay and pushes the scoring screen with the same opacity.
 */
using TDBase;
using TDGapiDraw;
using Microsoft.WindowsMobile.DirectX;
using System.Windows.Forms;

namespace Starcatcher
{
    public class PauseGameScreen : GDMenuScreenBase
    {
        /// <summary>
        /// The constructor is private, so this field is the only instance.
        /// </summary>
        public static readonly PauseGameScreen Instance = new PauseGameScreen();

        private const string ContinueText = "Continue";

        private const string QuitText = "Quit";

        private PauseGameScreen()
            : base(20, "Resources/Audio/stars_clear.wav")
        {
            Opacity = 0.7f;
        }

        public override void Init(GameBase game)
        {
            base.Init(game);
            
            CreateButton(1, ContinueText, 300, 80,
                new Vector2(
                    400,
                    200
                )
            );
            
            CreateButton(1, QuitText, 300, 80,
                new Vector2(
                    400,
                    280
                )
            );
        }
        public override void HandleButtonDown(UIText button)
        {
            base.HandleButtonDown(button);

            // The switch matches on the displayed label text; the same constants create and match
            // the buttons, so a label must be changed through its constant.
            switch (button.Text)
            {
                case ContinueText:
                    Game.RemoveScreen(this, false);
                    break;

                case QuitText:
                    // The score is recorded before the screen changes. The scoring screen takes
                    // this overlay's opacity so the swap keeps the same translucency.
                    SCGame.AddHighScore(Scoring.Score);
                    Game.RemoveScreen(this, false);
                    ScoringScreen.Instance.Opacity = this.Opacity;
                    Game.AddScreen(ScoringScreen.Instance);
                    break;
            }

        }
    }
}
