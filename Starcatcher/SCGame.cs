/*
 * Game root object. Init sets frame timing, loads one font at three sizes, reads the high-score
 * list, starts looping background music and opens the main menu. High scores live in a static list
 * kept in ascending order, so the best score is last. AddHighScore trims from the front to keep
 * the top five, and Terminate writes the scores back best first, each on its own line and
 * encrypted separately with a fixed passphrase.
 */
using System;
using System.Collections.Generic;
using TDGapiDraw;
using TDBase;
using System.IO;

namespace Starcatcher
{
    public class SCGame : GDGameBase
    {
        private string highScoreFile_ = System.IO.Path.Combine(TDBase.GameBase.Path, "highscore.mgf");
        private static List<int> highScores_ = new List<int>();

        /// <summary>
        /// The number of high scores stored in memory.
        /// </summary>
        public const int HighScoreCount = 5;

        private System.Media.SoundPlayer bgSound_;

        public override void Init(GameForm gameForm)
        {
            base.Init(gameForm);
            gameForm.TimePerFrame = 40;
            gameForm.MaxUpdateIteration = 4;

            GraphicsSystem.LoadFont("Resources/Fonts/default_font.png", System.Drawing.Color.FromArgb(225, 100, 50));
            GraphicsSystem.LoadFont("Resources/Fonts/default_font.png", System.Drawing.Color.FromArgb(225, 100, 50), 0.8f);
            GraphicsSystem.LoadFont("Resources/Fonts/default_font.png", System.Drawing.Color.FromArgb(225, 100, 50), 0.5f);

            //Set up Highscore data
            if (File.Exists(highScoreFile_))
            {
                using (StreamReader sr = new StreamReader(highScoreFile_))
                {
                    String line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        try
                        {
                            string decryptedString = EncryptionHandler.DecryptString(line, "HIGHSCORE_PASSPHRASE");
                            highScores_.Add(Int32.Parse(decryptedString));
                        }
                        catch (Exception)
                        {
                            // A line that fails to decrypt or parse counts as a zero score rather
                            // than stopping the load, so one bad line costs only one entry.
                            highScores_.Add(0);
                        }
                    }
                }
            }
            else
            {
                // Defaults used when no file exists; the loop below pads them with zeros up to
                // five entries.
                highScores_.Add(10000);
                highScores_.Add(5000);
                highScores_.Add(1000);
            }

            //fill in remaining highscores
            for (int i = highScores_.Count; i < HighScoreCount; i++)
            {
                highScores_.Add(0);
            }
            // Ascending order puts the lowest score at index 0 and the highest at Count-1.
            // AddHighScore and Terminate both rely on this.
            highScores_.Sort();      

            //Load the bg sound
            bgSound_ = new System.Media.SoundPlayer(System.IO.Path.Combine(GameBase.Path, "Resources/Audio/ingame.wav"));  
            bgSound_.Load();
            bgSound_.PlayLooping();

            AddScreen(MainMenuScreen.Instance);
        }

        public override void Terminate()
        {
            base.Terminate();
            bgSound_.Stop();
            //Save Highscores
            using (StreamWriter sw = new StreamWriter(highScoreFile_))
            {
                //Write the scores with highest first
                for (int i = highScores_.Count - 1, j = 0; j < HighScoreCount+2 && i >= 0; i--, j++)
                {
                    // Walks from the highest score downward and writes at most seven lines; with
                    // five stored scores, all five are written.
                    String prescoreStr = highScores_[i].ToString();
                    String encryptedString = EncryptionHandler.EncryptString(prescoreStr, "HIGHSCORE_PASSPHRASE");
                    sw.WriteLine(encryptedString);
                }
            }
        }

        public static void AddHighScore(int score)
        {
            highScores_.Add(score);
            highScores_.Sort();
            //keep only however many scores we are to store
            while (highScores_.Count > HighScoreCount)
            {
                // Removing index 0 drops the lowest score. For example, 0,0,1000,5000,10000 plus
                // 3000 sorts to six entries, and the first 0 is removed.
                highScores_.RemoveAt(0);
            }
        }

        public static int GetHighScore(int index)
        {
            // Index 0 is the lowest score; callers must keep the index below GetHighScoreCount.
            return highScores_[index];
        }

        public static int GetHighScoreCount()
        {
            return highScores_.Count;
        }

        public override void OnScreenOrientationChanged(Microsoft.WindowsCE.Forms.ScreenOrientation preferred, Microsoft.WindowsCE.Forms.ScreenOrientation current)
        {
            base.OnScreenOrientationChanged(preferred, current);
            // If we create a new screen orientation screen, it'll do the switching automatically.
            if (Graphics != null && !ContainsScreen(OrientationFlippedScreen.Instance))
            {
                // The ContainsScreen check stops a second flip screen from being stacked, and
                // nothing is added while Graphics is null.
                AddScreen(OrientationFlippedScreen.Instance);
            }
        }
    }
}
