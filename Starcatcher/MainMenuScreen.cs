/*
 * Main menu with three buttons and an intro animation. Init places the title pieces off-screen:
 * dream to the left, catcher to the right and the light far above. Update slides them toward fixed
 * rest positions with a decaying speed and clamps them there. Leaving the menu snaps them to those
 * rest positions. Button presses are dispatched by label text to start the game, overlay the
 * high-score screen or switch to the splash screen.
 */
using System;
using TDBase;
using TDGapiDraw;

namespace Starcatcher
{
    public class MainMenuScreen : GDMenuScreenBase
    {
        /// <summary>
        /// These labels also act as identifiers in HandleButtonDown's switch, so renaming one
        /// changes which case matches.
        /// </summary>
        private const string StartText = "Start";
        private const string HighScoresText = "High Scores";
        private const string QuitText = "Quit";

        public static readonly MainMenuScreen Instance = new MainMenuScreen();

        private FastBitmapObject background_;
        private FastBitmapObject dream_;
        private FastBitmapObject catcher_;
        private FastAlphaImageObject lite_;

        private MainMenuScreen() : base(1, "Resources/Audio/stars_clear.wav") { }

        public override void Draw(TimeSpan timeElapsed)
        {
            base.Draw(timeElapsed);
            GraphicsSystem.DrawText(GraphicsSystem.Display.SystemFontBorder, "Example Studios 2009", 795, 465, GapiDrawNet.DrawTextOptions.Right);
        }


        /// <summary>
        /// Enabling the menu makes the UI visible again, because the high-scores button hides it
        /// before overlaying its own screen.
        /// </summary>
        public override bool IsEnable
        {
            get
            {
                return base.IsEnable;
            }
            set
            {
                base.IsEnable = value;
                if (value)
                {
                    UIManager.IsVisible = true;
                }
            }
        }

        public override void Init(GameBase game)
        {
            base.Init(game);

            // Create the menu entries
            CreateButton(1, StartText,     300, 60, new Microsoft.WindowsMobile.DirectX.Vector2(400, 280)).DisplayBackground = true;
            CreateButton(1, HighScoresText, 300, 60, new Microsoft.WindowsMobile.DirectX.Vector2(400, 340)).DisplayBackground = true;
            CreateButton(1, QuitText,  300, 60, new Microsoft.WindowsMobile.DirectX.Vector2(400, 400)).DisplayBackground = true;

            background_ = new FastBitmapObject(SceneManager, "Resources/UI/mainmenu.jpg", 800, 480);
            background_.Origin = OriginEnum.TopLeft;

            dream_ = new FastBitmapObject(SceneManager, GraphicsSystem.LoadTexture("Resources/UI/dream.png"));
            dream_.Origin = OriginEnum.TopLeft;
            dream_.SetColorKey(0, 0);

            catcher_ = new FastBitmapObject(SceneManager, GraphicsSystem.LoadTexture("Resources/UI/catcher.png"));
            catcher_.Origin = OriginEnum.TopLeft;
            catcher_.SetColorKey(0, 0);

            lite_ = new FastAlphaImageObject(SceneManager, GraphicsSystem.LoadAlphaTexture("Resources/UI/lite.png"));
            lite_.Origin = OriginEnum.TopLeft;

            dream_.Position = new Microsoft.WindowsMobile.DirectX.Vector2(-380, 46);
            catcher_.Position = new Microsoft.WindowsMobile.DirectX.Vector2(800, 50);
            lite_.Position = new Microsoft.WindowsMobile.DirectX.Vector2(550, -1000);

        }

        public override void OnExit()
        {
            base.OnExit();
            // These match the clamps in Update, so on a later visit the pieces appear already in
            // place.
            dream_.Position.X = 37;
            catcher_.Position.X = 373;
            lite_.Position.Y = 180;
        }

        /// <summary>
        /// Speed in pixels per second, shared by the three intro pieces. It is never reset, so the
        /// slide-in runs only once.
        /// </summary>
        float introvelocity = 600;

        public override void Update(TimeSpan timeElapsed)
        {
            base.Update (timeElapsed);
            float time = (float)timeElapsed.TotalSeconds;

            if (introvelocity > 1.0f)
            {
                // The decay is per update, not per second. If updates run 40 ms apart, 25 updates
                // take 600 down to about 600 × 0.95^25 ≈ 166.
                introvelocity *= 0.95f;
            }

            float movement = time * introvelocity;
            dream_.Position.X += movement;
            catcher_.Position.X -= movement;
            // The light also falls a constant 300 per second on top of the shared movement, so it
            // still reaches 180 after the intro speed has died away.
            lite_.Position.Y += movement + time * 300.0f;

            if (dream_.Position.X > 37)
            {
                dream_.Position.X = 37;
            }
            if (catcher_.Position.X < 373)
            {
                catcher_.Position.X = 373;
            }

            if (lite_.Position.Y > 180)
            {
                lite_.Position.Y = 180;
            }
       }

        public override void HandleButtonDown(UIText button)
        {
            base.HandleButtonDown(button);

            // This starts the game.
            switch (button.Text)
            {
                case StartText:
                    Game.RemoveScreen(this, false);
                    Game.AddScreen(MainGameScreen.Instance);
                    break;
                case HighScoresText:
                    // The menu buttons are hidden while the high-score screen overlays this one;
                    // the IsEnable setter shows them again.
                    UIManager.IsVisible = false;
                    Game.AddScreen(HighScoreScreen.Instance);
                    break;
                case QuitText:
                    Game.SetScreen(SplashScreen.Instance);
                    break;
                default:
                    break;
            }
        }        
    }
}
