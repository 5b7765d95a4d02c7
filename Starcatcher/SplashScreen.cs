/*
 * Shows the logo with a one-shot animation and exits the whole application on the first tap. The
 * main menu's Quit button switches here, so this screen is the way out of the game.
 */
using TDBase;
using TDGapiDraw;

namespace Starcatcher
{
    public class SplashScreen : GDScreenBase
    {
        private ExtendedBitmapObject background_;

        public static readonly SplashScreen Instance = new SplashScreen();

        private SplashScreen() : base(1) { }

        public override void Init(GameBase game)
        {
            base.Init(game);

            //Load background and start its animation.
            background_ = new ExtendedBitmapObject(SceneManager, GraphicsSystem.LoadAbsSizeTexture("Resources/UI/company_logo.png"));
            AnimationSet animationSet = new AnimationSet(11, 2);

            Animation animation = animationSet.CreateDefaultAnimation(1);
            animation.IsLooping = false;
            // IsLooping is false, so the logo animation plays once.
            SceneManager.StartAnimation(background_, animation);
        }


        public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Ends the application instead of returning to the menu.
            GameForm.Exit();
        }

    }
}
