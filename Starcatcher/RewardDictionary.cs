/*
 * Scores one lasso. Every star inside the polygon is queued on World's removal list, and the
 * queued stars are tallied by colour index and shape index along with their average position.
 * Fixed rules then add points, log combos, raise floating labels and sometimes spawn new stars:
 * the objective match, single colour or single shape runs, equal-count multipliers and exact
 * colour sets. Per-star extras, the double for a super match and the triple for a cluster follow,
 * and the total feeds the score and the timer bar. A lasso that earns no points and no colour
 * combine is rejected by clearing the removal list, so those stars stay in play.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsMobile.DirectX;
using TDBase;

namespace Starcatcher
{
    public class RewardDictionary
    {

        public static void CheckStars(List<Vector2> PointList)
        {
            // A lasso with no stars returns early, before any counting.
            Scoring score = MainGameScreen.score;
            Vector2 effectiveNorm = new Vector2(0, 1);

            //Mark stars that are currently inside the polygon for removal
            foreach (Star currentStar in World.Instance.StarList)
            {
                // Stars are only queued here; removal happens later from ToBeRemovedStarList. A
                // rejected lasso clears that list near the end.
                if (MathHelper.PointInPoly(currentStar.Position, PointList))
                {
                    World.Instance.ToBeRemovedStarList.AddLast(currentStar);
                }
            }

            // Eight colour slots are indexed directly by Star.Type. The comment rules below use 0
            // red, 1 green, 2 blue, 3 cyan, 4 magenta and 5 yellow, plus slots 6 and 7.
            int[] colorCount = new int[8];
            int colorsSelected = 0;

            //Shapes of stars selected
            int[] shapeCount = new int[(int)StarShapes.Count];
            int shapesSelected = 0;

            //Last selected star color
            int lastSelectedColor = -1;

            //Last selected star shape
            int lastSelectedShape = -1;

            //Average position of selected stars
            Vector2 averagePosition = Vector2.Empty;
            if (World.Instance.ToBeRemovedStarList.Count > 0)
            {
                foreach (Star currentStar in World.Instance.ToBeRemovedStarList)
                {
                    // A slot that is still zero means a new colour or shape, so colorsSelected and
                    // shapesSelected count distinct values rather than stars.
                    if (colorCount[currentStar.Type] == 0) colorsSelected++;
                    if (shapeCount[currentStar.Shape] == 0) shapesSelected++;

                    colorCount[currentStar.Type]++;
                    shapeCount[currentStar.Shape]++;
                    lastSelectedColor = currentStar.Type;
                    lastSelectedShape = currentStar.Shape;

                    averagePosition += currentStar.Position;
                }
                // This scales by the inverse of the count; the early return below keeps the count
                // from ever being zero here.
                averagePosition *= (1.0f / World.Instance.ToBeRemovedStarList.Count);
            }
            else
            {
                return;
            }

            //Reward points
            int rewardPoints = 0;
            
            //Colour combine bonus
            bool colorBonus = false;

            // Each label shown adds one to this factor and places the next label 40 units further
            // up, since averagePosition - (0,1)*40*k lowers Y. The first label sits 40 above the
            // average position, the second 80 above it, and so on.
            int effectiveYOffset = 1;

            // Each filled objective slot subtracts one from a copy of the colour counts. The
            // objective counts as met only when slots 0 to 6 reach exactly zero, so the lasso must
            // hold exactly the objective's colours, no more and no fewer. Slot 7 is not checked.
            int[] remainingItems = (int[])colorCount.Clone();
            for (int i = 0; i < 5; i++)
            {
                if (World.Instance.ObjectiveStar[i] != null)
                {
                    remainingItems[World.Instance.Objective[i]]--;
                }
            }
            bool objectiveComplete = true;
            for (int i = 0; i < 7; i++)
            {
                if (remainingItems[i] != 0)
                {
                    objectiveComplete = false;
                    break;
                }
            }

            //Pay objective cost
            if (objectiveComplete)
            {
                ComboLogger.Instance.AddCombo("ObjectiveComplete", 1);
                World.Instance.CreateTextRise("OBJECTIVE!", new Vector2(400, 374.4f), 40);
                rewardPoints += 1000;
                World.Instance.ScrambleObjective();

                // This adds 0.005 to the timer bar; the cap of 1.0 is applied further down.
                score.TimerBarCountdown += 0.0005f * 10.0f;
            }

            //SPECIAL REWARDS
            //Matching Colour Bonus
            bool matchingColour = false;

            // Every star shares one colour and there are at least two. The base points are
            // (n-1)^2*100, so 4 red stars give 9*100 = 900 and log "LassoColour4" with a GREAT!
            // label.
            if (colorsSelected == 1 && colorCount[lastSelectedColor] > 1)
            {
                matchingColour = true;

                // n here is the whole removal list count. Because only one colour was selected, it
                // equals colorCount[lastSelectedColor].
                rewardPoints += (World.Instance.ToBeRemovedStarList.Count - 1) * (World.Instance.ToBeRemovedStarList.Count - 1) * 100;

                switch (colorCount[lastSelectedColor])
                {
                    case 4:
                        ComboLogger.Instance.AddCombo("LassoColour4", 1);
                        World.Instance.CreateTextRise("GREAT!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                        effectiveYOffset++;
                        break;
                    case 5:
                        ComboLogger.Instance.AddCombo("LassoColour5", 1);
                        World.Instance.CreateTextRise("SUPER!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                        effectiveYOffset++;
                        break;
                    default:
                        if (colorCount[lastSelectedColor] >= 6)
                        {
                            ComboLogger.Instance.AddCombo("LassoColourAbove6", 1);
                            World.Instance.CreateTextRise("AWESOME!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                            effectiveYOffset++;
                        }
                        else
                        {
                            ComboLogger.Instance.AddCombo("LassoColourBelow4", 1);
                        }
                        break;
                }
            }
            //Matching Shape Bonus
            bool shapeBonus = false;
            // This is the same rule for shape at half the rate, (n-1)^2*50, and its label
            // thresholds start one higher (5, 6, 7 or more). For example, 5 stars of one shape
            // give 16*50 = 800.
            if (shapesSelected == 1 && shapeCount[lastSelectedShape] > 1)
            {
                shapeBonus = true;
                
                rewardPoints += (World.Instance.ToBeRemovedStarList.Count - 1) * (World.Instance.ToBeRemovedStarList.Count - 1) * 50;

                switch (shapeCount[lastSelectedShape])
                {
                    case 5:
                        ComboLogger.Instance.AddCombo("LassoShape5", 1);
                        World.Instance.CreateTextRise("GREAT!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                        effectiveYOffset++;
                        break;
                    case 6:
                        ComboLogger.Instance.AddCombo("LassoShape6", 1);
                        World.Instance.CreateTextRise("SUPER!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                        effectiveYOffset++;
                        break;
                    default:
                        if (shapeCount[lastSelectedShape] >= 7)
                        {
                            ComboLogger.Instance.AddCombo("LassoShapeAbove7", 1);
                            World.Instance.CreateTextRise("AWESOME!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                            effectiveYOffset++;
                        }
                        else
                        {
                            ComboLogger.Instance.AddCombo("LassoShapeBelow5", 1);
                        }
                        break;
                }
            }

            //All five shapes
            if (shapeCount[0] == 1 && shapeCount[1] == 1 && shapeCount[2] == 1 && shapeCount[3] == 1 && shapeCount[4] == 1)
            {
                rewardPoints += 300;
                ComboLogger.Instance.AddCombo("AllShapes", 1);
                World.Instance.CreateTextRise("ALL SHAPES!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                effectiveYOffset++;
            }
            // This fires only when 2 to 6 distinct shapes were taken and every present shape
            // appears the same number of times, at least twice. The points are multiValue*(c-1)^3.
            // For example, 2 shapes with 3 stars each is a PAIR worth 100*2*2*2 = 800.
            for (int i = 2; i < 7; i++)
            {
                //Matching shape multiplier
                if (shapesSelected == i)
                {
                    bool sameShape = true;
                    int comparison = 0;
                    for (int j = 0; j < (int)StarShapes.Count; j++)
                    {
                        if (shapeCount[j] > 0)
                        {
                            if (comparison == 0)
                            {
                                comparison = shapeCount[j];
                            }
                            else if (comparison != shapeCount[j])
                            {
                                sameShape = false;
                                break;
                            }
                        }
                    }
                    if (sameShape && comparison >= 2)
                    {
                        string multiDescr = "MULTI";
                        int multiValue = 100;

                        switch (i)
                        {
                            case 2: multiDescr = "PAIR"; multiValue = 100; break;
                            case 3: multiDescr = "TRIPLE"; multiValue = 300; break;
                            case 4: multiDescr = "QUAD"; multiValue = 600; break;
                            case 5: multiDescr = "PENTA"; multiValue = 1000; break;
                            case 6: multiDescr = "HEX"; multiValue = 1500; break;
                        }

                        ComboLogger.Instance.AddCombo("SHAPE " + multiDescr + comparison, 1);
                        World.Instance.CreateTextRise("SHAPE " + multiDescr + " x " + comparison + "!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                        rewardPoints += multiValue * (comparison - 1) * (comparison - 1) * (comparison - 1);
                        effectiveYOffset++;
                    }
                }
            }

            //Matching colour multiplier
            for (int i = 2; i < 7; i++)
            {
                if (colorsSelected == i)
                {
                    bool sameColor = true;
                    int comparison = 0;
                    for (int j = 0; j < 7; j++)
                    {
                        if (colorCount[j] > 0)
                        {
                            if (comparison == 0)
                            {
                                comparison = colorCount[j];
                            }
                            else if (comparison != colorCount[j])
                            {
                                sameColor = false;
                                break;
                            }
                        }
                    }
                    if (sameColor && comparison >= 2)
                    {
                        string multiDescr = "MULTI";
                        int multiValue = 200;

                        switch (i)
                        {
                            case 2: multiDescr = "PAIR"; multiValue = 200; break;
                            case 3: multiDescr = "TRIPLE"; multiValue = 500; break;
                            case 4: multiDescr = "QUAD"; multiValue = 900; break;
                            case 5: multiDescr = "PENTA"; multiValue = 1400; break;
                            case 6: multiDescr = "HEX"; multiValue = 2000; break;
                        }

                        ComboLogger.Instance.AddCombo(multiDescr + comparison, 1);
                        World.Instance.CreateTextRise(multiDescr + " x " + comparison + "!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                        rewardPoints += multiValue * (comparison - 1) * (comparison - 1) * (comparison - 1);
                        effectiveYOffset++;
                    }
                }
            }


            //Red + Green + Blue = Primary Stars
            if (colorCount[0] == 1 && colorCount[1] == 1 && colorCount[2] == 1 && colorCount[3] == 0 && colorCount[4] == 0 && colorCount[5] == 0 && colorCount[6] == 0 && colorCount[7] == 0)
            {
                ComboLogger.Instance.AddCombo("Primary", 1);
                World.Instance.CreateTextRise("PRIMARY!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                World.Instance.CreateStar((int)StarTypeEnum.White, (int)(MathHelper.RandomNo() * (int)StarShapes.Count), averagePosition);
                rewardPoints += 200;
                effectiveYOffset++;
            }
            //Cyan + Magenta + Yellow = Secondary Stars
            if (colorCount[0] == 0 && colorCount[1] == 0 && colorCount[2] == 0 && colorCount[3] == 1 && colorCount[4] == 1 && colorCount[5] == 1 && colorCount[6] == 0 && colorCount[7] == 0)
            {
                ComboLogger.Instance.AddCombo("Secondary", 1);
                World.Instance.CreateTextRise("SECONDARY!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                World.Instance.CreateStar((int)StarTypeEnum.White, (int)(MathHelper.RandomNo() * (int)StarShapes.Count), averagePosition);
                rewardPoints += 200;
                effectiveYOffset++;
            }
            //Red + Green + Blue + Cyan + Magenta + Yellow = Rainbow Star
            if (colorCount[0] == 1 && colorCount[1] == 1 && colorCount[2] == 1 && colorCount[3] == 1 && colorCount[4] == 1 && colorCount[5] == 1 && colorCount[6] == 0 && colorCount[7] == 0)
            {
                ComboLogger.Instance.AddCombo("SuperRainbow", 1);
                World.Instance.CreateTextRise("SUPER RAINBOW!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                World.Instance.CreateStar((int)StarTypeEnum.White, (int)(MathHelper.RandomNo() * (int)StarShapes.Count), averagePosition + MathHelper.RandomOffset2D(50));
                World.Instance.CreateStar((int)StarTypeEnum.White, (int)(MathHelper.RandomNo() * (int)StarShapes.Count), averagePosition + MathHelper.RandomOffset2D(50));
                rewardPoints += 1000;
                effectiveYOffset++;
            }
            if (colorCount[0] == 1 && colorCount[1] == 1 && colorCount[2] == 1 && colorCount[3] == 1 && colorCount[4] == 1 && colorCount[5] == 1 && colorCount[6] == 1 && colorCount[7] == 0)
            {
                ComboLogger.Instance.AddCombo("UltimateRainbow", 1);
                World.Instance.CreateTextRise("ULTIMATE RAINBOW!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                World.Instance.CreateStar((int)StarTypeEnum.White, (int)(MathHelper.RandomNo() * (int)StarShapes.Count), averagePosition + MathHelper.RandomOffset2D(50));
                World.Instance.CreateStar((int)StarTypeEnum.White, (int)(MathHelper.RandomNo() * (int)StarShapes.Count), averagePosition + MathHelper.RandomOffset2D(50));
                rewardPoints += 1500;
                effectiveYOffset++;
            }

            //Red + Blue = Magenta
            if (colorCount[0] == 1 && colorCount[1] == 0 && colorCount[2] == 1 && colorCount[3] == 0 && colorCount[4] == 0 && colorCount[5] == 0 && colorCount[6] == 0 && colorCount[7] == 0)
            {
                ComboLogger.Instance.AddCombo("RedBlue", 1);
                ComboLogger.Instance.AddCombo("PrimaryCombine", 1);
                ComboLogger.Instance.AddCombo("Combine", 1);
                World.Instance.CreateStar((int)StarTypeEnum.Magenta, (int)(MathHelper.RandomNo() * (int)StarShapes.Count), averagePosition);
                colorBonus = true;
            }
            //Red + Green = Yellow
            if (colorCount[0] == 1 && colorCount[1] == 1 && colorCount[2] == 0 && colorCount[3] == 0 && colorCount[4] == 0 && colorCount[5] == 0 && colorCount[6] == 0 && colorCount[7] == 0)
            {
                ComboLogger.Instance.AddCombo("RedGreen", 1);
                ComboLogger.Instance.AddCombo("PrimaryCombine", 1);
                ComboLogger.Instance.AddCombo("Combine", 1);
                World.Instance.CreateStar((int)StarTypeEnum.Yellow, (int)(MathHelper.RandomNo() * (int)StarShapes.Count), averagePosition);
                colorBonus = true;
            }
            //Blue + Green = Cyan
            if (colorCount[0] == 0 && colorCount[1] == 1 && colorCount[2] == 1 && colorCount[3] == 0 && colorCount[4] == 0 && colorCount[5] == 0 && colorCount[6] == 0 && colorCount[7] == 0)
            {
                ComboLogger.Instance.AddCombo("BlueGreen", 1);
                ComboLogger.Instance.AddCombo("PrimaryCombine", 1);
                ComboLogger.Instance.AddCombo("Combine", 1);
                World.Instance.CreateStar((int)StarTypeEnum.Cyan, (int)(MathHelper.RandomNo() * (int)StarShapes.Count), averagePosition);
                colorBonus = true;
            }
            //Cyan + Magenta = Blue
            if (colorCount[0] == 0 && colorCount[1] == 0 && colorCount[2] == 0 && colorCount[3] == 1 && colorCount[4] == 1 && colorCount[5] == 0 && colorCount[6] == 0 && colorCount[7] == 0)
            {
                ComboLogger.Instance.AddCombo("CyanMagenta", 1);
                ComboLogger.Instance.AddCombo("SecondaryCombine", 1);
                ComboLogger.Instance.AddCombo("Combine", 1);
                World.Instance.CreateStar((int)StarTypeEnum.Blue, (int)(MathHelper.RandomNo() * (int)StarShapes.Count), averagePosition);
                colorBonus = true;
            }
            //Magenta + Yellow = Red
            if (colorCount[0] == 0 && colorCount[1] == 0 && colorCount[2] == 0 && colorCount[3] == 0 && colorCount[4] == 1 && colorCount[5] == 1 && colorCount[6] == 0 && colorCount[7] == 0)
            {
                ComboLogger.Instance.AddCombo("YellowMagenta", 1);
                ComboLogger.Instance.AddCombo("SecondaryCombine", 1);
                ComboLogger.Instance.AddCombo("Combine", 1);
                World.Instance.CreateStar((int)StarTypeEnum.Red, (int)(MathHelper.RandomNo() * (int)StarShapes.Count), averagePosition);
                colorBonus = true;
            }
            //Yellow + Cyan = Green
            if (colorCount[0] == 0 && colorCount[1] == 0 && colorCount[2] == 0 && colorCount[3] == 1 && colorCount[4] == 0 && colorCount[5] == 1 && colorCount[6] == 0 && colorCount[7] == 0)
            {
                ComboLogger.Instance.AddCombo("YellowCyan", 1);
                ComboLogger.Instance.AddCombo("SecondaryCombine", 1);
                ComboLogger.Instance.AddCombo("Combine", 1);
                World.Instance.CreateStar((int)StarTypeEnum.Green, (int)(MathHelper.RandomNo() * (int)StarShapes.Count), averagePosition);
                colorBonus = true;
            }

            // The per-star extras apply only when some other rule already earned points. Each star
            // gets +200 if it is newly appeared and +200 if its Life is below 50, so one star can
            // earn both.
            if (rewardPoints > 0)
            {
                //New stars if any
                int newStarCount = 0;
                int fadeSaveCount = 0;

                foreach (Star currentStar in World.Instance.ToBeRemovedStarList)
                {
                    if (currentStar.NewlyAppeared > 0)
                    {
                        newStarCount++;
                        rewardPoints += 200;
                    }
                    //Fade save bonus
                    if (currentStar.Life < 50)
                    {
                        fadeSaveCount++;
                        rewardPoints += 200;
                    }
                }

                if (newStarCount > 0)
                {
                    ComboLogger.Instance.AddCombo("NewStar", 1);
                    string starString = "NEW STAR!";
                    if (newStarCount > 1)
                    {
                        starString += " x " + newStarCount;
                    }
                    World.Instance.CreateTextRise(starString, averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                    effectiveYOffset++;
                }

                if (fadeSaveCount > 0)
                {
                    ComboLogger.Instance.AddCombo("FadeSave", 1);
                    string starString = "FADE SAVE!";
                    if (fadeSaveCount > 1)
                    {
                        starString += " x " + fadeSaveCount;
                    }
                    World.Instance.CreateTextRise(starString, averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                    effectiveYOffset++;
                }
            }

            // This doubles everything gathered so far, including the per-star extras.
            if (matchingColour)
            {
                if (shapeBonus)
                {
                    ComboLogger.Instance.AddCombo("SameColorSameShape", 1);
                    rewardPoints = rewardPoints * 2;
                    World.Instance.CreateTextRise("SUPER MATCH!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                    effectiveYOffset++;
                }
            }

            //Check for cluster bonus
            if (World.Instance.ToBeRemovedStarList.Count >= 3 && rewardPoints > 0)
            {
                bool clusterCheck = true;
                foreach (Star currentStar in World.Instance.ToBeRemovedStarList)
                {
                    if (!MathHelper.InRange(currentStar.Position, averagePosition, 120))
                        clusterCheck = false;
                }

                if (clusterCheck)
                {
                    rewardPoints = (int)(rewardPoints * 3f);
                    ComboLogger.Instance.AddCombo("Cluster", 1);
                    World.Instance.CreateTextRise("CLUSTER!", averagePosition - effectiveNorm * 40 * effectiveYOffset, 12);
                    effectiveYOffset++;
                }
            }

            if (rewardPoints > 0)
            {
                // AddScore returns the amount actually added, which may differ from rewardPoints,
                // so the label shows that returned value. Its Life is 50 + value/20, so a +2000
                // label lasts 150 updates.
                int actualReward = score.AddScore(rewardPoints);

                TextRise scoreText = World.Instance.CreateTextRise("+" + actualReward, averagePosition, 8);

                scoreText.Life = 50 + (actualReward / 20);
                // This clamps the earlier objective boost before the final timer update.
                if (score.TimerBarCountdown > 1.0f)
                    score.TimerBarCountdown = 1.0f;
            }

            
            // A rejected lasso empties the removal list. As a result the All Clear test below
            // cannot fire and no star explosions are played.
            if (rewardPoints <= 0 && !colorBonus)
            {
                World.Instance.ToBeRemovedStarList.Clear();
                ComboLogger.Instance.AddCombo("Lasso failed", 1);
            }
            else
            {
                ComboLogger.Instance.AddCombo("Lasso accepted", 1);
                World.Instance.PlayScoringSound();
            }

            ComboLogger.Instance.AddCombo("LassoAttempts", 1);

            // This fires only when the accepted lasso takes every remaining star. The 1000 goes
            // straight into the score, while adding it to rewardPoints only affects the timer bar
            // update at the end.
            if (World.Instance.StarList.Count - World.Instance.ToBeRemovedStarList.Count == 0)
            {
                ComboLogger.Instance.AddCombo("All clear", 1);
                World.Instance.CreateTextRise("ALL CLEAR!", new Vector2(400, 240), 40);
                rewardPoints += 1000;
                score.AddScore(1000);
            }

            //Immediately create particle explosion due to star removal for responsiveness
            //And randomize the explosion effect to give some variety
            foreach (Star currentStar in World.Instance.ToBeRemovedStarList)
            {
                // This picks effect "StarFade0", "StarFade1" or "StarFade2" from the random value
                // scaled by 3 and truncated. The effects must already be registered under those
                // names with EffectManager.
                int emitterSelection = (int)(MathHelper.RandomNo() * 3);
                Cylaren.EffectManager.PlayEffect("StarFade" + emitterSelection, (int)(currentStar.Position.X), (int)(currentStar.Position.Y));
            }

            // The timer gains rewardPoints/70000 and is capped at 1.0. For example, 7000 points
            // add 0.1.
            score.TimerBarCountdown = Math.Min(1.0f, score.TimerBarCountdown + rewardPoints / 70000f);
        }
    }
}
