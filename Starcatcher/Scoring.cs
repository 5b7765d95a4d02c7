/*
 * Tracks the score, a decaying combo bonus and a countdown timer shown as a shrinking bar on a
 * totem. Init loads and places the totem sprites, then calls Reset to set starting values. Update
 * runs once per tick, lowering the bonus, counting down the timer and cropping the bar. AddScore
 * adds points plus the bonus, then pays out rewards each time the score passes a threshold that
 * grows 1.7 times per level. A reward spawns random stars and either a building or a farmer in the
 * shared World.
 */
using System;

using TDBase;
using TDGapiDraw;

using Microsoft.WindowsMobile.DirectX;

namespace Starcatcher
{
    public class Scoring
    {
        /// <summary>
        /// Static, so it is readable without an instance and shared by all of them; Reset sets it
        /// back to zero.
        /// </summary>
        public static int Score = 0;

        public float TimerBarCountdown = 1.0f;
        public int Bonus = 0;
        public int NextLevel = 700;
        public FastBitmapObject TimerTotem;
        private FastBitmapObject TimerTotemBar;
        /// <summary>
        /// Counts down by one per Update. While it is above zero, reward messages are skipped, but
        /// the rewards themselves still spawn.
        /// </summary>
        private static int VillagerRewardTextSuppression = 0; // will not print more than once until this reaches zero.

        public void Init()
        {
            Cylaren.LoadTexture("TimerTotem", "/Resources/InGameUI/totem.png");
            Cylaren.LoadTexture("TimerTotemBar", "/Resources/InGameUI/bar.png");

            TimerTotem = Cylaren.CreateFastBitmapObject("TimerTotem", new Vector2(650, 300), OriginEnum.TopLeft, 18);
            TimerTotem.SetColorKey(0, 0);

            TimerTotemBar = Cylaren.CreateFastBitmapObject("TimerTotemBar", new Vector2(650, 300), OriginEnum.TopLeft, 19);
            TimerTotemBar.SetColorKey(0, 0);

            Reset();
        }

        public void Reset()
        {
            TimerBarCountdown = 1.0f;
            Score = 0;
            Bonus = 0;
            NextLevel = 700;
        }

        public void Draw()
        {
            GraphicsSystem.DrawText(1, "Score: " + Score, 780, 10, GapiDrawNet.DrawTextOptions.Right, 1.0f);
            GraphicsSystem.DrawText(2, "Bonus: " + Bonus, 620, 50, GapiDrawNet.DrawTextOptions.HorizontalCenter, 1.0f);
            // Below 0.15, the remaining time is shown as a whole percentage; for example, 0.123
            // shows 12.
            if (TimerBarCountdown < 0.15f)
            {
                GraphicsSystem.DrawText(2, "Time ending... " + (int)(TimerBarCountdown * 100), 400, 40, GapiDrawNet.DrawTextOptions.Center, 1.0f);
            }
        }

        public void Update()
        {
            if (VillagerRewardTextSuppression > 0) VillagerRewardTextSuppression--;

            if (Bonus > 0) Bonus--;
            if (TimerBarCountdown > 0)
            {
                // A fixed step per call, so the bar empties after about 10,000 updates, however
                // long each frame is.
                TimerBarCountdown -= 0.0001f;
                float time = 1f - TimerBarCountdown;

                if (time < 0f) time = 0f;
                if (time > 1f) time = 1f;
                // As time goes from 0 to 1, the bar moves down by its full height scaled by
                // HeightScale. Texcoord starts the texture at the same fraction, so the bar
                // shrinks from the top.
                TimerTotemBar.Position.Y = 300 + TimerTotemBar.Height * time / GraphicsSystem.HeightScale;

                TimerTotemBar.Texcoord = new Vector4(0, time, 1, 1);
            }
        }

        public void Terminate()
        {
            Cylaren.DestroyFastBitmapObject(TimerTotem);
            Cylaren.DestroyFastBitmapObject(TimerTotemBar);
        }

        public int AddScore(int amount)
        {
            // The bonus is added before it is raised. With a bonus of 100, a 50-point catch scores
            // 150 and the bonus becomes 200, capped at 300.
            int scored = amount + Bonus;
            Score += scored;
            Bonus += 100;
            if (Bonus > 300)
            {
                Bonus = 300;
            }
            ProduceReward();
            return scored;
        }

        private void ProduceReward()
        {
            // This is a loop, so one large gain can cross several thresholds (700, 1190, 2023,
            // 3439), and each crossing gives one reward round. A score exactly equal to the
            // threshold does not count.
            while (Score > NextLevel)
            {
                NextLevel = (int)(NextLevel * 1.7f);

                //star reward
                int starReward = (int)(MathHelper.RandomNo() * 3.0f);
                // The number of stars is RandomNo times 3, truncated.
                for (int i = 0; i < starReward; ++i)
                {
                    World.Instance.CreateRandomStar(World.Instance.FindUnoccupiedStarPosition(new Microsoft.WindowsMobile.DirectX.Vector2(World.Instance.HorizontalRandom(), World.Instance.VerticalSkyRandom())));
                }

                //villager or building reward
                if (MathHelper.RandomNo() < 0.7f || World.Instance.VillagerList.Count > 10)
                {
                    // Reached when RandomNo is below 0.7 or more than ten villagers exist, so
                    // rewards add no villagers past that point. The index spans the entries in
                    // BuildingName.
                    int BuildingChoice = (int)(MathHelper.RandomNo() * Building.BuildingName.Count);

                    if (VillagerRewardTextSuppression <= 0)
                    {
                        VillagerRewardTextSuppression = 20;
                        // Messages exist only for the first nine building indices; any other index
                        // still builds but shows no text.
                        switch (BuildingChoice)
                        {
                            case 0:
                                World.Instance.CreateTextRise("A totem has been raised!", new Vector2(400, 336), 10);
                                break;

                            case 1:
                                World.Instance.CreateTextRise("A new totem grants us good hunting!", new Vector2(400, 336), 10);
                                break;

                            case 2:
                                World.Instance.CreateTextRise("We have found a special rock.", new Vector2(400, 336), 10);
                                break;

                            case 3:
                                World.Instance.CreateTextRise("The Spirits have granted us a rock!", new Vector2(400, 336), 10);
                                break;

                            case 4:
                                World.Instance.CreateTextRise("We have grown a cactus!", new Vector2(400, 336), 10);
                                break;

                            case 5:
                                World.Instance.CreateTextRise("A tepee provides us with shelter.", new Vector2(400, 336), 10);
                                break;

                            case 6:
                                World.Instance.CreateTextRise("This fire brings warmth to our tribe!", new Vector2(400, 336), 10);
                                break;

                            case 7:
                                World.Instance.CreateTextRise("This well provides water to our people.", new Vector2(400, 336), 10);
                                break;

                            case 8:
                                World.Instance.CreateTextRise("A cornfield yields a bountiful harvest.", new Vector2(400, 336), 10);
                                break;

                            default:
                                break;
                        }
                    }

                    World.Instance.CreateBuilding(BuildingChoice, new Vector2(World.Instance.HorizontalRandom(), World.Instance.GroundLevel()));
                }
                else
                {
                    if (VillagerRewardTextSuppression <= 0)
                    {
                        VillagerRewardTextSuppression = 20;
                        World.Instance.CreateTextRise("Our tribe has grown!", new Vector2(400, 336), 10);
                    }
                    // Villager rewards are always farmers.
                    World.Instance.CreateVillager((int)Villagers.Farmer, new Vector2(World.Instance.HorizontalRandom(), World.Instance.GroundLevel()));
                }
            }
        }
    }
}
