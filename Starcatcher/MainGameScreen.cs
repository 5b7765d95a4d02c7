/*
 * Runs the main play screen, plus a shooting-star effect and two overlay screens for high scores
 * and for an orientation notice. Init must run before Update, Draw or any input, because it
 * creates the score, the tosser and the static spline that mouse drags fill. Each Update advances
 * the tutorial, score, tosser, world and effects, then ends the round on completed objectives or
 * an empty timer. On mouse up the drawn points are checked against stars and the spline is
 * cleared. OnEnter and OnExit reset the world and the spline.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using TDBase;
using TDGapiDraw;
using Microsoft.WindowsMobile.DirectX;
using GapiDrawNet;

namespace Starcatcher
{
	/// <summary>
	/// A streak whose head, Trail[11], moves by Velocity while every earlier point chases its
	/// successor, so Trail[0] is the trailing end.
	/// </summary>
	public class ShootingStar
	{
		private Vector2[] Trail = new Vector2[12];
		public Vector2 Position;
		private Vector2 Velocity;
		public int Type;
		public int GUID;
		public int Life;

		public void Init()
		{
			// Life counts updates; Update decrements it once per call and queues removal when it
			// reaches zero.
			Life = (int)(MathHelper.RandomNo()*1000 + 1000);

			Velocity.X = MathHelper.RandomNo()*3 + 5;
			Velocity.Y = -MathHelper.RandomNo()*3 + 1;

			// Only the head is placed; the other trail points start at the zero vector and are
			// pulled toward the head by Update.
			Trail[11] = MathHelper.RandomOffset2D(50) - new Vector2(50,50);
		}

		public void Draw()
		{
			for (int i=0; i<11; i++)
			{
				// Used as a grey level for all three channels, rising from 0 at the tail segment
				// to 255 at i=10; for example, i=5 gives 127, so the streak brightens toward its
				// head.
				int alpha = (int)(i*255.0f/10.0f);
				// A segment is drawn only when its start point's Y is more than 30 less than the
				// ground level.
				if (Trail[i].Y < World.Instance.GroundLevel()- 30)
					GraphicsSystem.DrawLine (Trail[i], Trail[i+1],
				                         Color.FromArgb(alpha,alpha,alpha), 1, true, 1.0f);
			}
		}

		public void Update()
		{
			for (int i=0; i<11; i++)
			{
				// Points more than 10 apart move halfway toward the next point; a 40-pixel gap
				// becomes 20 on this update.
				if (!MathHelper.InRange(Trail[i], Trail[i+1], 10))
				{
					Vector2 length = Trail[i+1] - Trail[i];
					Trail [i] += length *0.5f;
				}
			}
			Trail[11] += Velocity;
			// Y speed grows by 0.05 per update, bending the path toward larger Y.
			Velocity.Y += 0.05f;

			// Once the tail reaches the ground, Life is forced to 0, so the decrement below queues
			// removal on this same update.
			if (Trail[0].Y >= World.Instance.GroundLevel()) {
				Life = 0;
			}
			
			Life--;				
			if (Life <= 0)
			{
				// Removal is deferred to the world's list rather than done here.
				World.Instance.ToBeRemovedShootingStarList.AddLast(this);
			}

		}
		public void Terminate()
		{
		}
	}

	public class MainGameScreen : GDMenuScreenBase
	{
		public static readonly MainGameScreen Instance = new MainGameScreen();
		
		private FastBitmapObject background_;
		public static Spline CirclingLine;
		public static Scoring score;
		public VillagerTosser VillagerToss;
		public static Vector2 MousePos;

		private List<UIPanel> helpMessages_ = new List<UIPanel>();
		private int helpCounter_ = 0;
		private float helpTimer_ = 0.0f;

		public AnimatedEffectManager EffectManager;

		public override bool IsEnable
		{
			get
			{
				return base.IsEnable;
			}
			set
			{
				base.IsEnable = value;
				// Clears the animated button whenever the screen is enabled.
				if (IsEnable)
				{
					animatedButton_ = null;
				}
			}
		}

		MainGameScreen() : base(20, "Resources/Audio/stars_clear.wav")
		{
			EffectManager = new AnimatedEffectManager(SceneManager);
		}

		public override void Init(GameBase game)
		{
			// Registers this screen with Cylaren and shows a waiting cursor while resources load;
			// the cursor is restored after the explosion types are added.
			Cylaren.SetCurrentScreenBase(this);
			Cylaren.SetCursorWaiting(true);


			base.Init(game);

			base.CreateButton(2, "Menu", 60, 40, new Vector2(40,20));



			// Messages are stored in call order and Update reveals them in that order, so the
			// order of these calls is the order shown; only the first starts visible.
			UIPanel tutorial = CreateTutorialMessage("Circle stars of the same colour or shape.");
			tutorial.IsVisible = true;
			CreateTutorialMessage("Collect stars to grow your village."); //1
			CreateTutorialMessage("Nebulae signal the birth of a star.");
			CreateTutorialMessage("The Time Totem stands at the bottom right.");
			CreateTutorialMessage("Collecting stars gives you more time.");//4
			CreateTutorialMessage("The story ends when the Time Totem runs out!");
			CreateTutorialMessage("Dream combos are displayed below the Time Totem.");
			CreateTutorialMessage("Circle a dream combo to gain extra time!");//7
			CreateTutorialMessage("Experiment with different star combinations!");
			CreateTutorialMessage("Circle red green and blue to make white stars.");//9
			
			CreateTutorialMessage("Try multiple pairs of similar shape and colour!");//10
			CreateTutorialMessage("Circle triples or more for extra points!");//11

			// Hands this screen's effect manager to Cylaren.
			Cylaren.EffectManager = EffectManager;

			World.Instance.FirstInit();

			background_ =
				Cylaren.CreateFastBitmapObjectFromFile("Resources/Background/sunset.jpg", Vector2.Empty, OriginEnum.TopLeft, 0);

			background_.Visible = true;

			CirclingLine = new Spline();
			score = new Scoring();
			score.Init();

			VillagerToss = new VillagerTosser();
			VillagerToss.Init();

			// Registers three explosion types under the names StarFade0 to StarFade2, all with the
			// same frame layout.
			Cylaren.AddExplosionType("StarFade0", "Resources/Effects/star_explode0.png", 12, 1,12, 1.0f, 4);
			Cylaren.AddExplosionType("StarFade1", "Resources/Effects/star_explode1.png", 12, 1,12, 1.0f, 4);
			Cylaren.AddExplosionType("StarFade2", "Resources/Effects/star_explode2.png", 12, 1,12, 1.0f, 4);

			Cylaren.SetCursorWaiting(false);

			// The combo file loaded here is written back in Terminate.
			ComboLogger.Instance.LoadComboFile();
		}
        /// <summary>
        /// Builds a hidden, disabled, half-opaque panel holding one line of left-aligned text at a
        /// fixed spot, registers it with UIManager, and appends it to helpMessages_ so Update can
        /// cycle through it.
        /// </summary>
        protected UIPanel CreateTutorialMessage(string text)
		{
			UIPanel tutorial = new UIPanel(600, 50);
			tutorial.Opacity = 0.5f;
			tutorial.AbsPosition = new Vector2(5,435);
			UIText tutorialText = new UIText(GraphicsSystem.GetFont(2),text, 600, 50);
			tutorialText.Alignment = DrawTextOptions.Left;
			tutorial.AddChild(tutorialText);
			tutorial.IsEnable = false;
			tutorial.IsVisible = false;
			UIManager.AddElement(tutorial);

			helpMessages_.Add(tutorial);
			return tutorial;
		}
		public override void Draw(TimeSpan timeElapsed)
		{
			base.Draw(timeElapsed);

			CirclingLine.Draw();
			World.Instance.Draw();
			score.Draw();

		}

		public override void Update(TimeSpan timeElapsed)
		{
			// Every time more than 10 seconds have built up, the current message is hidden and the
			// next one shown. Once helpCounter_ equals the count, no further message appears.
			helpTimer_ += (float)(timeElapsed.TotalSeconds);
			if (helpTimer_ > 10)
			{
				helpTimer_ = 0;
				if (helpCounter_ < helpMessages_.Count)
				{
					helpMessages_[helpCounter_].IsVisible = false;
					helpCounter_++;
					if (helpCounter_ < helpMessages_.Count)
						helpMessages_[helpCounter_].IsVisible = true;
				}
			}
			score.Update();
			VillagerToss.Update();
			World.Instance.Update();
			// Objectives are checked first, so a win takes priority over an expired timer on the
			// same frame.
			if (World.Instance.Objectives <= 0)
			{
				GameOver(true);
			}
			else if (score.TimerBarCountdown <= 0)
			{
				GameOver(false);
			}

			EffectManager.Update();

			base.Update(timeElapsed);

		}

		/// <summary>
		/// Records Scoring.Score as a high score, clears world text, then pushes the scoring screen
		/// for a win or the game-over screen otherwise.
		/// </summary>
		public void GameOver(bool allobjectivescompleted)
		{
			SCGame.AddHighScore(Scoring.Score);

			World.Instance.ClearText ();

			if (allobjectivescompleted) //winner!
			{
				Cylaren.screenbase.Game.AddScreen(ScoringScreen.Instance);
			}
			else
				Cylaren.screenbase.Game.AddScreen(GameOverScreen.Instance);
		}


		public override void Terminate()
		{
			score.Terminate();
			VillagerToss.Terminate();
			World.Instance.Terminate();

			ComboLogger.Instance.SaveComboFile();
			base.Terminate();
		}

		/// <summary>
		/// Runs on every entry, so each visit gets a freshly initialised world and an empty spline,
		/// while FirstInit runs only once, in Init.
		/// </summary>
		public override void OnEnter()
		{
			base.OnEnter();
			animatedButton_ = null;
			World.Instance.Init();

			CirclingLine.Clear();

		}

		public override void OnExit()
		{
			base.OnExit();
			World.Instance.Terminate();

			CirclingLine.Clear();
		}

		public override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			bool validkeypress = false;

			switch (e.KeyCode)
			{
			case Keys.F3:
			case Keys.F4:
				validkeypress = true;
				break;
			default:// check for modifiers on keys
				// Any other key counts only when bit 0x10 of its key code is clear.
				if ((((int)e.KeyCode & 0x10) != 0x10))//shift
					validkeypress = true;
				break;
			}


			if (validkeypress)
			{
				// A valid key clears world text and pushes the pause screen, the same path as the
				// Menu button.
				World.Instance.ClearText ();
				Game.AddScreen(PauseGameScreen.Instance);
			}
		}

		public override void HandleButtonDown(UIText button)
		{
			base.HandleButtonDown(button);
			World.Instance.ClearText ();
			Game.AddScreen(PauseGameScreen.Instance);

		}
		protected override void ButtonLeave(object sender, MouseEventArgs e)
		{
			base.ButtonLeave(sender, e);

			animatedButton_ = null;

		}
		public override void OnMouseDoubleClick(MouseEventArgs e)
		{	
			base.OnMouseDoubleClick(e);

		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			MousePos = new Vector2(e.X, e.Y);

			VillagerToss.MouseDown();
		}

		public override void OnMouseMove(MouseEventArgs e)
		{	
			base.OnMouseMove(e);

			MousePos = new Vector2(e.X, e.Y);

			// The tosser gets the first claim on a drag; when MouseMove returns true, no spline
			// point is added.
			if (VillagerToss.MouseMove())
				return;

			if (e.Button == MouseButtons.Left)
			{
				CirclingLine.AddPoint(new Vector2(e.X,e.Y));
			}
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			// The loop drawn during the drag is checked against the stars before the spline and
			// the tosser are reset.
			RewardDictionary.CheckStars(CirclingLine.PointList);
			CirclingLine.Clear();

			VillagerToss.Clear();

			base.OnMouseUp(e);
		}

	}

	/// <summary>
	/// Overlay at 0.2 opacity that lists high scores and closes on any tap.
	/// </summary>
	public class HighScoreScreen : GDScreenBase
	{
		public static readonly HighScoreScreen Instance = new HighScoreScreen();
					
		HighScoreScreen() : base(1)
		{
			Opacity = 0.2f;
		}
		
		public override void Init(GameBase game)
		{
			base.Init(game);

			// The scoreboard image is created with SceneManager and is not kept in a field.
			FastBitmapObject scoreboard = new FastBitmapObject(SceneManager,"Resources/UI/scoreboard.png",800,480);
			scoreboard.Origin = OriginEnum.TopLeft;
			scoreboard.SetColorKey(0,0);

		}
		public override void Draw(TimeSpan timeElapsed)
		{
			base.Draw(timeElapsed);
			int count = SCGame.GetHighScoreCount();
			// The highest index is drawn as the top entry, then the next one, then up to three
			// more counting down from count-3, 30 pixels apart. With count=5 the indices are 4, 3,
			// then 2, 1 and 0 at y 270, 300 and 330.
			GraphicsSystem.DrawText(0, SCGame.GetHighScore(count-1).ToString(), 400, 150, DrawTextOptions.Center);
			GraphicsSystem.DrawText(1, SCGame.GetHighScore(count-2).ToString(), 400, 213, DrawTextOptions.Center);
			int i,j;
			for (i= count -3, j=0; i >=0 && j < 3;i--,j++)
				GraphicsSystem.DrawText(2, SCGame.GetHighScore(i).ToString(), 400, 270+ j*30, DrawTextOptions.Center);
		
			GraphicsSystem.DrawText(2, "Tap to Continue", 400, 420, DrawTextOptions.Center);
		
		}
		

		public override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Game.RemoveScreen(this, false);

		}
	}
	/// <summary>
	/// Near-opaque overlay with a landscape-only notice, removed by any tap.
	/// </summary>
	public class OrientationFlippedScreen : GDScreenBase
	{
		public static readonly OrientationFlippedScreen Instance = new OrientationFlippedScreen();
					
		OrientationFlippedScreen() : base(1)
		{
			Opacity = 0.9f;
		}
		public override void Draw(TimeSpan timeElapsed)
		{
			base.Draw(timeElapsed);
			GraphicsSystem.DrawText(1, "Sorry, Dreamcatcher can only be", 400, 100, DrawTextOptions.Center);
			GraphicsSystem.DrawText(1, "played in Landscape mode", 400, 150, DrawTextOptions.Center);
			GraphicsSystem.DrawText(2, "Tap to Continue", 400, 420, DrawTextOptions.Center);
		}
		public override void Init(GameBase game)
		{
			base.Init(game);
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Game.RemoveScreen(this, false);

		}
	}
}
