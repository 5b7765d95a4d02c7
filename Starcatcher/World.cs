/*
 * Keeps the whole game world in one instance: villagers, buildings, stars, queued future stars,
 * shooting stars and rising text. Each kind has a live list plus pending add and remove lists.
 * Create calls only queue, and the matching Update*List call merges the queues inside
 * World.Update, so objects can be queued while lists are being walked. World also spawns stars and
 * shooting stars on countdowns and sets colour objectives. The expected order is FirstInit to load
 * textures, Init to seed a round, Update each frame, and Terminate to tear down.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;

using GapiDrawNet;

using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.DirectX;

using TDBase;
using TDGapiDraw;

namespace Starcatcher
{
	/// <summary>
	/// A character on the ground line. While above ground, Update moves it by Velocity under a
	/// gravity of 1 per update. On the ground it picks a new random action whenever Timer runs out.
	/// </summary>
	public class Villager
	{
		public Vector2 Position, Velocity;
        public int Type;
        public int GUID;
		FastBitmapObject CharacterGraphic;
        public AnimationController CharacterAnimation;

        /// <summary>
        /// A 7 by 1 sheet, matching the "Villager" texture that FirstInit loads with 7 and 1. Run
        /// and Walk share the same frame arguments and differ only in the last value.
        /// </summary>
        public static AnimationSet VillagerAnimation = new AnimationSet(7, 1);
        public static Animation Run = VillagerAnimation.CreateAnimation("run", 0, 7, 0.1f);
        public static Animation Walk = VillagerAnimation.CreateAnimation("walk", 0, 7, 0.5f);
        public static Animation Idle = VillagerAnimation.CreateAnimation("idle", 2, 1, 1f);

        public int Action;
        public int Timer;
		public void Init()
		{
			// The graphic is created at the current Position, so Position must be set before Init,
			// as CreateVillager does.
			this.CharacterGraphic = Cylaren.CreateFastFlippedBitmapObject("Villager", Position, OriginEnum.BottomCenter, 2);

			this.CharacterGraphic.SetColorKey(0,0);
			this.CharacterAnimation = Cylaren.screenbase.SceneManager.StartAnimation(this.CharacterGraphic, Idle);
		}

		public void Update()
		{
			// Copied before the move below, so the sprite shows the position from the start of
			// this update.
			this.CharacterGraphic.Position = Position;

			Position += Velocity;

			// A smaller Y is higher up, so any point above GroundLevel keeps falling.
			if (Position.Y < World.Instance.GroundLevel())
			{
				Velocity.Y += 1.0f;
			}
			else
			{
				// Landing below ground snaps back to the ground, stops all motion and zeroes
				// Timer, so the decrement below forces a new action at once. A Y exactly at ground
				// level skips this reset.
				if (Position.Y > World.Instance.GroundLevel())
				{
					Velocity.X = 0.0f;
					Velocity.Y = 0.0f;
					Position.Y = World.Instance.GroundLevel();
					Timer = 0;
				}

				Timer--;
				if (Timer <= 0)
				{
					// Truncation turns the random value into an action index. If RandomNo returns
					// values in [0,1), actions are 0 to 2 and Timer is 10 to 49 updates.
					Action = (int)(MathHelper.RandomNo() * 3.0f);
					Timer = (int)(MathHelper.RandomNo() * 40.0f + 10.0f);

					// Any action other than Idle plays Walk.
					if (Action == (int)VillagerActions.Idle)
                    {
                        this.CharacterAnimation.Animation = Idle;
					}
					else
                    {
                        this.CharacterAnimation.Animation = Walk;
					}
				}

				switch ((VillagerActions)Action)
				{
					// Walkers bounce between x 10 and 790. At an edge the direction flips without
					// moving that update, and the sprite's IsFlipped tracks the heading.
					case VillagerActions.WalkLeft:
						if (Position.X < 10.0f)
						{
							Action = (int)VillagerActions.WalkRight;
						}
						else
						{
							if (this.CharacterGraphic.IsFlipped == false)
							{
								this.CharacterGraphic.IsFlipped = true;
							}
							Position.X -= 1.5f;
						}
						break;
					case VillagerActions.WalkRight:
						if (Position.X > 790.0f)
						{
							Action = (int)VillagerActions.WalkLeft;
						}
						else
						{
							if (this.CharacterGraphic.IsFlipped == true)
							{
								this.CharacterGraphic.IsFlipped = false;
							}
							Position.X += 1.5f;
						}
						break;
					default:
						break;
				}
			}
		}

        /// <summary>
        /// Releases both the bitmap and its animation from the screen's SceneManager.
        /// </summary>
        public void Terminate()
		{
			Cylaren.DestroyFastBitmapObject(CharacterGraphic);
            Cylaren.screenbase.SceneManager.RemoveAnimatable(this.CharacterAnimation);
		}
	}

	/// <summary>
	/// The single world instance, reached through Instance.
	/// </summary>
	public class World
	{
        public LinkedList<Villager> VillagerList = new LinkedList<Villager>();
        public LinkedList<Villager> ToBeAddedVillagerList = new LinkedList<Villager>();
        public LinkedList<Villager> ToBeRemovedVillagerList = new LinkedList<Villager>();
        /// <summary>
        /// The villager is queued, so VillagerList shows it only after the next UpdateVillagerList.
        /// Its GUID comes from the counter shared by every object kind.
        /// </summary>
        public Villager CreateVillager(int Type, Vector2 Position)
		{
			Villager TheVillager = new Villager();
			this.ToBeAddedVillagerList.AddLast(TheVillager);
			TheVillager.Type = Type;
			TheVillager.Position = Position;
			TheVillager.Init();
            TheVillager.GUID = GUIDCounter;
            GUIDCounter++;
			return TheVillager;
		}

		/// <summary>
		/// Removals are applied before additions. Exceptions from Remove or Terminate are swallowed
		/// so that one entry cannot stop the rest of the queue. The other Update*List methods
		/// follow the same pattern.
		/// </summary>
		public void UpdateVillagerList()
		{
			foreach (Villager TheVillager in this.ToBeRemovedVillagerList)
			{
				try
				{
                    this.VillagerList.Remove(TheVillager);
					TheVillager.Terminate();
				}
				catch (Exception)
				{
				}
			}
			this.ToBeRemovedVillagerList.Clear();

			foreach (Villager TheVillager in this.ToBeAddedVillagerList)
			{
				this.VillagerList.AddLast(TheVillager);
			}
			this.ToBeAddedVillagerList.Clear();
		}

        public LinkedList<ShootingStar> ShootingStarList = new LinkedList<ShootingStar>();
        public LinkedList<ShootingStar> ToBeAddedShootingStarList = new LinkedList<ShootingStar>();
        public LinkedList<ShootingStar> ToBeRemovedShootingStarList = new LinkedList<ShootingStar>();
        public ShootingStar CreateShootingStar(int Type, int Shape, Vector2 Position)
		{
			ShootingStar TheStar = new ShootingStar();
			this.ToBeAddedShootingStarList.AddLast(TheStar);
			TheStar.Type = Type;
			TheStar.Position = Position;
			TheStar.Init();
            TheStar.GUID = GUIDCounter;
            GUIDCounter++;
			return TheStar;
		}

		public void UpdateShootingStarList()
		{
			foreach (ShootingStar TheStar in this.ToBeRemovedShootingStarList)
			{
				try
				{
                    this.ShootingStarList.Remove(TheStar);
					TheStar.Terminate();
				}
				catch (Exception)
				{
				}
			}
			this.ToBeRemovedShootingStarList.Clear();

			foreach (ShootingStar TheStar in this.ToBeAddedShootingStarList)
			{
				this.ShootingStarList.AddLast(TheStar);
			}
			this.ToBeAddedShootingStarList.Clear();
		}

		/// <summary>
		/// Half the side of the square exclusion box around each star, giving 70 by 70.
		/// </summary>
		private const float STAR_SEPARATION_DISTANCE = 35.0f;

        /// <summary>
        /// Future stars have no add queue: CreateFutureStar appends directly.
        /// </summary>
        public LinkedList<FutureStar> FutureStarList = new LinkedList<FutureStar>();
        public LinkedList<FutureStar> ToBeRemovedFutureStarList = new LinkedList<FutureStar>();

        public LinkedList<Star> StarList = new LinkedList<Star>();
        public LinkedList<Star> ToBeAddedStarList = new LinkedList<Star>();
        public LinkedList<Star> ToBeRemovedStarList = new LinkedList<Star>();

        /// <summary>
        /// Countdowns measured in Update calls. Both start at 0, so the first Update fires each
        /// spawn check.
        /// </summary>
        int TimeToNextStar;
        int TimeToNextShootingStar;

		/// <summary>
		/// Tries up to 20 positions: the original first, then random offsets from
		/// RandomOffset2D(70). A try fails if it lies inside the box of any live star not queued
		/// for removal, any queued new star, or any non-fading future star, or if it is above y 48.
		/// If every try fails, the last position tried is returned anyway.
		/// </summary>
		public Vector2 FindUnoccupiedStarPosition(Vector2 originalposition)
		{
			Vector2 TestPosition = originalposition;

			for (int NumTries = 0; NumTries < 20; NumTries++)
			{
				if (NumTries > 0)
				{
					TestPosition = originalposition + MathHelper.RandomOffset2D(70.0f);
				}
				bool haveconflict = false;
				foreach (Star TheStar in this.StarList)
				{
					if (this.ToBeRemovedStarList.Contains(TheStar) == false &&
						MathHelper.Within(TestPosition, 
										TheStar.Position + new Vector2(-STAR_SEPARATION_DISTANCE, -STAR_SEPARATION_DISTANCE),
										TheStar.Position + new Vector2(STAR_SEPARATION_DISTANCE, STAR_SEPARATION_DISTANCE)) == true)
					{
						haveconflict = true;
						break;
					}
				}

				if (haveconflict == false)
				{
					foreach (Star TheStar in this.ToBeAddedStarList)
					{
						if (MathHelper.Within(TestPosition,
											TheStar.Position + new Vector2(-STAR_SEPARATION_DISTANCE,-STAR_SEPARATION_DISTANCE),
											TheStar.Position + new Vector2(STAR_SEPARATION_DISTANCE,STAR_SEPARATION_DISTANCE)) == true)
						{
							haveconflict = true;
							break;
						}
					}
					if (haveconflict == false)
					{
						foreach (FutureStar TheStar in this.FutureStarList)
						{
							if (TheStar.isFading == false &&
								MathHelper.Within(TestPosition, 
												TheStar.Position + new Vector2(-STAR_SEPARATION_DISTANCE,-STAR_SEPARATION_DISTANCE),
												TheStar.Position + new Vector2(STAR_SEPARATION_DISTANCE,STAR_SEPARATION_DISTANCE)) == true)
							{
								haveconflict = true;
								break;
							}
						}	

						// Rejects positions too near the top. For example, (400, 30) with no
						// conflicts still triggers another random try.
						if (haveconflict == false && TestPosition.Y >= 24+24)
						{
							break;
						}
					}
				}
			}
			return TestPosition;
		}

		/// <summary>
		/// Rolls a shape and colour for a new future star, then promotes a future star to a real
		/// star. Because the scan starts at the front of FutureStarList, the promoted star is the
		/// earliest non-fading one, not the star just queued, so the future list works as a preview
		/// queue.
		/// </summary>
		public Star CreateRandomStar(Vector2 position)
		{
			int Type = 0;
			int Shape = (int)(MathHelper.RandomNo() * (int)StarShapes.Count);
			// Guards the case where RandomNo() * Count truncates to Count itself.
			if (Shape == (int)StarShapes.Count)
			{
				Shape = (int)StarShapes.EightPoint;
			}

			// Rolls 0 to 99 into six bands of 16 each for the first six colours; 96 to 99 gives
			// White, a 4% chance.
			int temp = (int)(MathHelper.RandomNo() * 100);
			if (temp < 16)
			{
				Type = (int)StarTypeEnum.Red;
			}
			else if (temp < 32)
			{
				Type = (int)StarTypeEnum.Blue;
			}
			else if (temp < 48)
			{
				Type = (int)StarTypeEnum.Green;
			}
			else if (temp < 64)
			{
				Type = (int)StarTypeEnum.Yellow;
			}
			else if (temp < 80)
			{
				Type = (int)StarTypeEnum.Cyan;
			}
			else if (temp < 96)
			{
				Type = (int)StarTypeEnum.Magenta;
			}
			else
			{
				Type = (int)StarTypeEnum.White;
			}

            this.CreateFutureStar(Type, Shape, position);
			FutureStar newbie = null;
			foreach (FutureStar TheStar in this.FutureStarList)
			{
				if (TheStar.isFading == false)
				{
					newbie = TheStar;
					// Marked fading, so this future star is skipped by later promotions and by
					// FindUnoccupiedStarPosition.
					TheStar.isFading = true;
					break;
				}
			}
			return this.CreateStar(newbie.Type,newbie.Shape, newbie.Position);
		}

		public Star CreateStar(int Type, int Shape, Vector2 Position)
		{
			Star TheStar = new Star();
			this.ToBeAddedStarList.AddLast(TheStar);
			TheStar.Type = Type;
			TheStar.Shape = Shape;
			// The position is searched again here. The promoted future star is already fading, so
			// its own box does not block it.
			TheStar.Position = this.FindUnoccupiedStarPosition(Position);
			TheStar.Init();
            TheStar.GUID = GUIDCounter;
            GUIDCounter++;
			return TheStar;
		}

		public FutureStar CreateFutureStar(int Type, int Shape, Vector2 Position)
		{
			FutureStar TheStar = new FutureStar();
			this.FutureStarList.AddLast(TheStar);
			TheStar.Type = Type;
			TheStar.Shape = Shape;
			// Future stars get no GUID.
			TheStar.Position = this.FindUnoccupiedStarPosition(Position);
			TheStar.Init();
			return TheStar;
		}

		/// <summary>
		/// Future stars are terminated before being unlinked, while live stars are unlinked first
		/// and then terminated.
		/// </summary>
		public void UpdateStarList()
		{
			foreach (FutureStar TheStar in this.ToBeRemovedFutureStarList)
			{
				try
				{
					TheStar.Terminate();
                    this.FutureStarList.Remove(TheStar);
				}
				catch ( Exception )
				{
				}
			}
			this.ToBeRemovedFutureStarList.Clear();

			foreach (Star TheStar in this.ToBeRemovedStarList)
			{
				try
				{
                    this.StarList.Remove(TheStar); 
					TheStar.Terminate();
				}
				catch ( Exception )
				{
				}
			}
			this.ToBeRemovedStarList.Clear();

			foreach (Star TheStar in this.ToBeAddedStarList)
			{
				this.StarList.AddLast(TheStar);
			}
			this.ToBeAddedStarList.Clear();
		}

        public LinkedList<TextRise> TextRiseList = new LinkedList<TextRise>();
        public LinkedList<TextRise> ToBeAddedTextRiseList = new LinkedList<TextRise>();
        public LinkedList<TextRise> ToBeRemovedTextRiseList = new LinkedList<TextRise>();
        /// <summary>
        /// Same queue pattern as the other Create methods; Text and FontSize are set before Init.
        /// </summary>
        public TextRise CreateTextRise(string text, Vector2 Position, int fontsize)
		{
			TextRise TheTextRise = new TextRise();
			this.ToBeAddedTextRiseList.AddLast(TheTextRise);
            TheTextRise.Text = text;
            TheTextRise.FontSize = fontsize;
			TheTextRise.Position = Position;
			TheTextRise.Init();
            TheTextRise.GUID = GUIDCounter;
            GUIDCounter++;
			return TheTextRise;
		}

		public void UpdateTextRiseList()
		{
			foreach (TextRise TheTextRise in this.ToBeRemovedTextRiseList)
			{
				try
				{
                    this.TextRiseList.Remove(TheTextRise);
					TheTextRise.Terminate();
				}
				catch (Exception)
				{
				}
			}
			this.ToBeRemovedTextRiseList.Clear();

			foreach (TextRise TheTextRise in this.ToBeAddedTextRiseList)
			{
				this.TextRiseList.AddLast(TheTextRise);
			}
			this.ToBeAddedTextRiseList.Clear();
		}

        /// <summary>
        /// Created once, when the class is first used; the private constructor blocks any other
        /// instance.
        /// </summary>
        static readonly World instance = new World();
        private World()
        {
        }
        public static World Instance
        {
            get
            {
                return instance;
            }
        }
		/// <summary>
		/// Texture keys are numbered by colour and shape, so later code builds names such as "Star"
		/// + Objective[i] and can index them directly.
		/// </summary>
		public void FirstInit()
		{
			Cylaren.LoadAlphaTexture("Star0","Resources/Stars/redstar.png");
			Cylaren.LoadAlphaTexture("Star1","Resources/Stars/greenstar.png");
			Cylaren.LoadAlphaTexture("Star2","Resources/Stars/bluestar.png");
			Cylaren.LoadAlphaTexture("Star3","Resources/Stars/cyanstar.png");
			Cylaren.LoadAlphaTexture("Star4","Resources/Stars/magentastar.png");
			Cylaren.LoadAlphaTexture("Star5","Resources/Stars/yellowstar.png");
			Cylaren.LoadAlphaTexture("Star6","Resources/Stars/whitestar.png");
			Cylaren.LoadAlphaTexture("Star7","Resources/Stars/blackstar.png");

			Cylaren.LoadAlphaTexture("StarShape0","Resources/Stars/roundstar.png");
			Cylaren.LoadAlphaTexture("StarShape1","Resources/Stars/threepointstar.png");
			Cylaren.LoadAlphaTexture("StarShape2","Resources/Stars/fourpointstar.png");
			Cylaren.LoadAlphaTexture("StarShape3","Resources/Stars/fivepointstar.png");
			Cylaren.LoadAlphaTexture("StarShape4","Resources/Stars/eightpointstar.png");

			Cylaren.LoadAlphaTexture("NewlyAppeared0","Resources/Stars/NewlyAppeared.png");
			Cylaren.LoadAlphaTexture("NewlyAppeared1","Resources/Stars/NewlyAppeared1.png");
			Cylaren.LoadAlphaTexture("NewlyAppeared2","Resources/Stars/NewlyAppeared2.png");

			Cylaren.LoadAlphaTexture("Nebula0", "Resources/Stars/nebulared.png");
			Cylaren.LoadAlphaTexture("Nebula1", "Resources/Stars/nebulagreen.png");
			Cylaren.LoadAlphaTexture("Nebula2", "Resources/Stars/nebulablue.png");
			Cylaren.LoadAlphaTexture("Nebula3", "Resources/Stars/nebulacyan.png");
			Cylaren.LoadAlphaTexture("Nebula4", "Resources/Stars/nebulamagenta.png");
			Cylaren.LoadAlphaTexture("Nebula5", "Resources/Stars/nebulayellow.png");
			Cylaren.LoadAlphaTexture("Nebula6", "Resources/Stars/nebulawhite.png");

            // Building.BuildingName is static and grows by these nine names on each call, and each
            // name also serves as its texture key.
            Building.BuildingName.Add("totem1");
            Building.BuildingName.Add("totem2");
            Building.BuildingName.Add("rock1");
            Building.BuildingName.Add("rock2");
            Building.BuildingName.Add("foliage1");
            Building.BuildingName.Add("tepee2");
            Building.BuildingName.Add("torch");
            Building.BuildingName.Add("well");
            Building.BuildingName.Add("crops");

            foreach (string buildingname in Building.BuildingName)
            {
                Cylaren.LoadTexture(buildingname, "Resources/Buildings/"+buildingname+".png");
            }

			Cylaren.LoadAndCreateFlippedTexture("Villager", "Resources/Characters/indianstrip.png", 7, 1);
		}

		/// <summary>
		/// Seeds a round. Three future stars are made first so that every CreateRandomStar has a
		/// queued star to promote; the ten stars that follow are flagged NewlyAppeared. One farmer
		/// villager is placed on the ground, and the objective counter is set to 16 so the first
		/// ScrambleObjective drops it to 15.
		/// </summary>
		public void Init()
		{
            MainGameScreen.score.Reset();

            ComboLogger.Instance.AddCombo("PlayedVersion" + this.VersionNumber, 1);

			for (int i = 0; i < 3; i++)
			{
                // A type from RandomNo() * 7 covers keys Star0 to Star6; Star7 is never picked
                // here.
                Instance.CreateFutureStar((int)(MathHelper.RandomNo() * 7),
                                        (int)(MathHelper.RandomNo() * (int)StarShapes.Count),
										new Vector2(Instance.HorizontalRandom(),
													Instance.VerticalSkyRandom()));
			}

			for (int i = 0; i < 10; i++)
			{
                Star star = Instance.CreateRandomStar(new Vector2(Instance.HorizontalRandom(), Instance.VerticalSkyRandom()));
				star.NewlyAppeared = 1;
			}

            Instance.CreateVillager((int)Villagers.Farmer, new Vector2(Instance.HorizontalRandom(), Instance.GroundLevel()));

			Instance.Objectives = 16;
			this.ScrambleObjective();

			// Needs GameBase.Path set, and must run before PlayScoringSound or Terminate, both of
			// which use scoringSound_.
			this.scoringSound_ = new System.Media.SoundPlayer(Path.Combine(GameBase.Path, "Resources/Audio/stars_clear.wav"));
			this.scoringSound_.Load();
		}

		public void PlayScoringSound()
		{
			// Stopping first makes a repeated score restart the clip from its beginning.
			this.scoringSound_.Stop();
			this.scoringSound_.Play();
		}

		/// <summary>
		/// Sized for the longest objective, five colours.
		/// </summary>
		public int[] Objective = new int[5];
		public FastAlphaImageObject[] ObjectiveStar = new FastAlphaImageObject[5];
        public int Objectives;
        private string VersionNumber = "1.0";
        private System.Media.SoundPlayer scoringSound_;
        /// <summary>
        /// Replaces the objective and its icons, then steps the level down: 15 gives two distinct
        /// colours from 0 to 2, 14 two distinct from 3 to 5, 13 the fixed 0, 1, 2 and 12 the fixed
        /// 3, 4, 5. Values 11 to 9 give four random colours, repeats allowed. At 8 the last branch
        /// picks five and adds 1 back, so from 16 the counter settles at 9 and every later call
        /// gives five colours.
        /// </summary>
        public void ScrambleObjective()
		{
			for (int i = 0; i < 5; i++)
			{
				if (ObjectiveStar[i] != null)
				{
					Cylaren.DestroyFastAlphaImageObject(ObjectiveStar[i]);
					ObjectiveStar[i] = null;
				}
			}

            Instance.Objectives--;

			// Icons end near the right edge at 735 on y 460, spaced 20 apart. Each branch shifts
			// the start left by 10 per icon, so two icons sit at 715 and 735.
			float offsetX = 800.0f-30-35.0f;

			if (this.Objectives == 15)
			{
				offsetX -= 20;

				// Rerolls until the two colours differ. Each try rebuilds the icons, which is why
				// the old icon is destroyed inside the loop as well.
				do
				{
					for (int i = 0; i < 2; i++)
					{
						Objective[i] = (int)(MathHelper.RandomNo() * 3);
						if (Objectives > 0)
						{
							if (ObjectiveStar[i] != null)
							{
								Cylaren.DestroyFastAlphaImageObject(ObjectiveStar[i]);
							}
							ObjectiveStar[i] = Cylaren.CreateFastAlphaImageObject("Star"+Objective[i], new Vector2(offsetX+i*20,480-20), OriginEnum.CenterRight);
						}
					}
				}
				while (Objective[0] == Objective[1]);
			}
			else if (this.Objectives == 14)
			{
				offsetX -= 20;

				do
				{
					for (int i = 0; i < 2; i++)
					{
						Objective[i] = (int)(MathHelper.RandomNo() * 3) + 3;
						if (Objectives > 0)
						{
							if (ObjectiveStar[i] != null)
							{
								Cylaren.DestroyFastAlphaImageObject(ObjectiveStar[i]);
							}
							ObjectiveStar[i] = Cylaren.CreateFastAlphaImageObject("Star"+Objective[i], new Vector2(offsetX+i*20,480-20), OriginEnum.CenterRight);
						}
					}
				}
				while (Objective[0] == Objective[1]);
			}
			else if (this.Objectives == 13)
			{
				offsetX -= 30;
				
				for (int i = 0; i < 3; i++)
				{
					Objective[i] = i;
					if (Objectives > 0)
					{
						ObjectiveStar[i] = Cylaren.CreateFastAlphaImageObject("Star"+Objective[i], new Vector2(offsetX+i*20,480-20), OriginEnum.CenterRight);
					}
				}
			}
			else if (this.Objectives == 12)
			{
				offsetX -= 30;
				
				for (int i = 0; i < 3; i++)
				{
					Objective[i] = i + 3;
					if (Objectives > 0)
					{
						ObjectiveStar[i] = Cylaren.CreateFastAlphaImageObject("Star"+Objective[i], new Vector2(offsetX+i*20,480-20), OriginEnum.CenterRight);
					}
				}
			}
			else if (this.Objectives > 8)
			{
				offsetX -= 40;

				for (int i = 0; i < 4; i++)
				{
					Objective[i] = (int)(MathHelper.RandomNo() * 7);
					if (Objectives > 0)
					{
						ObjectiveStar[i] = Cylaren.CreateFastAlphaImageObject("Star"+Objective[i], new Vector2(offsetX+i*20,480-20), OriginEnum.CenterRight);
					}
				}
			}
			else
			{
				offsetX -= 50;

				for (int i = 0; i < 5; i++)
				{
					Objective[i] = (int)(MathHelper.RandomNo() * 7);
					if (Objectives > 0)
					{
						ObjectiveStar[i] = Cylaren.CreateFastAlphaImageObject("Star"+Objective[i], new Vector2(offsetX+i*20,480-20), OriginEnum.CenterRight);
					}
				}
				this.Objectives++;
			}
		}

		/// <summary>
		/// Each list is flushed just before its objects update. Stars queued by the spawn code
		/// above are therefore live in this same frame, but objects created during later updates
		/// wait for the next frame.
		/// </summary>
		public void Update()
		{
			this.TimeToNextShootingStar--;
			if (this.TimeToNextShootingStar < 0)
			{
				// If RandomNo returns values in [0,1), the next wave comes after 300 to 599
				// updates and holds 0 to 3 shooting stars.
				this.TimeToNextShootingStar = (int)(MathHelper.RandomNo() * 300 + 300);
				int count = (int)(MathHelper.RandomNo() * 4);
				for (int i = 0; i < count; i++)
				{
					Instance.CreateShootingStar(1, 1, Vector2.Empty);
				}
			}

			this.TimeToNextStar--;
			// Stars spawn only while fewer than 10 are live, and the delay grows by 2 per live
			// star. At 5 stars it is 20 to 49 updates for RandomNo in [0,1).
			if (this.TimeToNextStar < 0 && Instance.StarList.Count < 10)
			{
				this.TimeToNextStar = (int)(MathHelper.RandomNo() * 30 + Instance.StarList.Count * 2 + 10);
				// The position is checked here and again inside CreateFutureStar and CreateStar.
				Instance.CreateRandomStar(Instance.FindUnoccupiedStarPosition(new Vector2(Instance.HorizontalRandom(), Instance.VerticalSkyRandom())));
			}

			this.UpdateVillagerList();
			foreach (Villager TheVillager in this.VillagerList)
			{
				TheVillager.Update();
			}

            this.UpdateBuildingList();

			this.UpdateStarList();
			foreach (Star TheStar in this.StarList)
			{
				TheStar.Update();
			}
			foreach (FutureStar TheStar in this.FutureStarList)
			{
				TheStar.Update();
			}
        
			this.UpdateShootingStarList();
			foreach (ShootingStar TheStar in this.ShootingStarList)
			{
				TheStar.Update();
			}

			this.UpdateTextRiseList();
			foreach (TextRise TheTextRise in this.TextRiseList)
			{
				TheTextRise.Update();
			}
		}

		/// <summary>
		/// Only text rises and shooting stars are drawn from here.
		/// </summary>
		public void Draw()
		{
			foreach (TextRise TheTextRise in this.TextRiseList)
			{
				TheTextRise.Draw();
			}

			foreach (ShootingStar TheStar in this.ShootingStarList)
			{
				TheStar.Draw();
			}
		}

		/// <summary>
		/// Disposes the sound, terminates and clears every live list, and destroys the objective
		/// icons.
		/// </summary>
		public void Terminate()
		{
			this.scoringSound_.Dispose();

			foreach (Villager TheVillager in this.VillagerList)
			{
				TheVillager.Terminate();
			}
			this.VillagerList.Clear();

            foreach (Building TheBuilding in this.BuildingList)
            {
                TheBuilding.Terminate();
            }
            this.BuildingList.Clear();

			foreach (Star TheStar in this.StarList)
			{
				TheStar.Terminate();
			}
			this.StarList.Clear();
			
			foreach (FutureStar TheStar in this.FutureStarList)
			{
				TheStar.Terminate();
			}
			this.FutureStarList.Clear();

			foreach (ShootingStar TheStar in this.ShootingStarList)
			{
				TheStar.Terminate();
			}
			this.ShootingStarList.Clear();
			
			foreach (TextRise TheTextRise in this.TextRiseList)
			{
				TheTextRise.Terminate();
			}
			this.TextRiseList.Clear();

			for (int i = 0; i < 5; i++)
			{
				if (ObjectiveStar[i] != null)
				{
					Cylaren.DestroyFastAlphaImageObject(ObjectiveStar[i]);
					ObjectiveStar[i] = null;
				}
			}
		}

		

		/// <summary>
		/// Terminates text rises immediately, without going through the removal queue.
		/// </summary>
		public void ClearText()
		{
			foreach (TextRise TheTextRise in this.TextRiseList)
			{
				TheTextRise.Terminate();
			}
			this.TextRiseList.Clear();
		}

		/// <summary>
		/// 80 to 720 across the 800-wide field, if RandomNo returns values in [0,1).
		/// </summary>
		public float HorizontalRandom()
		{
			return MathHelper.RandomNo() * 800.0f * 0.8f + 800.0f * 0.1f;
		}
		/// <summary>
		/// 24 to 312 down from the top, the upper 60% of the 480-high screen plus 24.
		/// </summary>
		public float VerticalSkyRandom()
		{
			return MathHelper.RandomNo() * 480.0f * 0.6f + 24.0f;
		}

        private static float groundlevel = 0.0f;
        /// <summary>
        /// Zero marks "not yet set", and the first call fixes the static value at 436.8 for every
        /// later call.
        /// </summary>
        public float GroundLevel()
        {
            if (groundlevel == 0.0f)
            {
                groundlevel = 436.8f;
            }
            return groundlevel;
        }
		// Common list used to keep track of all buildings in the game
		public LinkedList<Building> BuildingList = new LinkedList<Building>();
		 
		// Temporary list to be used for adding building owned by the manager
		public LinkedList<Building> ToBeAddedBuildingList = new LinkedList<Building>();
		
		// Temporary list to be used for removing building owned by the manager 
		public LinkedList<Building> ToBeRemovedBuildingList = new LinkedList<Building>();
	
		/// <summary>
		/// Same queue pattern: the building joins BuildingList at the next UpdateBuildingList.
		/// </summary>
		public Building CreateBuilding(int Type, Vector2 Position) 
		{
			Building TheBuilding = new Building();
			ToBeAddedBuildingList.AddLast(TheBuilding);
			TheBuilding.Type = Type;
			TheBuilding.Position = Position;
			TheBuilding.Init();
			TheBuilding.GUID = GUIDCounter;
			GUIDCounter++;
			return TheBuilding;
		}

		public void UpdateBuildingList() 
		{
			foreach (Building TheBuilding in ToBeRemovedBuildingList)
			{
				try
				{
                    BuildingList.Remove(TheBuilding);
					TheBuilding.Terminate();
				}
				catch (Exception)
				{
				}
			}
			ToBeRemovedBuildingList.Clear();

			foreach (Building TheBuilding in ToBeAddedBuildingList)
			{
				BuildingList.AddLast(TheBuilding);
			}
			ToBeAddedBuildingList.Clear();
		}

        /// <summary>
        /// One counter shared by villagers, buildings, stars, shooting stars and text rises. It is
        /// incremented after each assignment and is not reset by Init or Terminate.
        /// </summary>
        public int GUIDCounter;
	}
}
