using System;
using System.Collections.Generic;
using System.Text;
using TDGapiDraw;
using System.Security.Cryptography;
using System.IO;

namespace Starcatcher
{
    /// <summary>
    /// Symmetric helpers: EncryptString returns Base64 text that DecryptString turns back into the
    /// message when given the same passphrase.
    /// </summary>
    public class EncryptionHandler
    {
        public static string EncryptString(string Message, string Passphrase)
        {
            byte[] Results;
            System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding();

            // Step 1. We hash the passphrase using MD5
            // We use the MD5 hash generator as the result is a 128 bit byte array
            // which is a valid length for the TripleDES encoder we use below

            MD5CryptoServiceProvider HashProvider = new MD5CryptoServiceProvider();
            // The key depends only on the UTF-8 bytes of the passphrase, so both methods must
            // derive it the same way or earlier output can no longer be read.
            byte[] TDESKey = HashProvider.ComputeHash(UTF8.GetBytes(Passphrase));

            // Step 2. Create a new TripleDESCryptoServiceProvider object
            TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();

            // Step 3. Setup the encoder
            TDESAlgorithm.Key = TDESKey;
            TDESAlgorithm.Mode = CipherMode.ECB;
            // PKCS7 pads to the 8-byte block size. A 5-byte message becomes 8 bytes, or 12 Base64
            // characters. An 8-byte message gains a whole extra block: 16 bytes, or 24 characters.
            // An empty message still yields one block.
            TDESAlgorithm.Padding = PaddingMode.PKCS7;

            // Step 4. Convert the input string to a byte[]
            byte[] DataToEncrypt = UTF8.GetBytes(Message);

            // Step 5. Attempt to encrypt the string
            try
            {
                ICryptoTransform Encryptor = TDESAlgorithm.CreateEncryptor();
                Results = Encryptor.TransformFinalBlock(DataToEncrypt, 0, DataToEncrypt.Length);
            }
            finally
            {
                // Clear the TripleDes and Hashprovider services of any sensitive information
                TDESAlgorithm.Clear();
                HashProvider.Clear();
            }

            // Step 6. Return the encrypted string as a base64 encoded string
            return Convert.ToBase64String(Results);
        }

        public static string DecryptString(string Message, string Passphrase)
        {
            byte[] Results;
            System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding();

            // Step 1. We hash the passphrase using MD5
            // We use the MD5 hash generator as the result is a 128 bit byte array
            // which is a valid length for the TripleDES encoder we use below

            MD5CryptoServiceProvider HashProvider = new MD5CryptoServiceProvider();
            byte[] TDESKey = HashProvider.ComputeHash(UTF8.GetBytes(Passphrase));

            // Step 2. Create a new TripleDESCryptoServiceProvider object
            TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();

            // Step 3. Setup the decoder
            TDESAlgorithm.Key = TDESKey;
            // Mode and padding must stay identical to EncryptString.
            TDESAlgorithm.Mode = CipherMode.ECB;
            TDESAlgorithm.Padding = PaddingMode.PKCS7;

            // Step 4. Convert the input string to a byte[]
            byte[] DataToDecrypt = Convert.FromBase64String(Message);

            // Step 5. Attempt to decrypt the string
            try
            {
                ICryptoTransform Decryptor = TDESAlgorithm.CreateDecryptor();
                // A wrong passphrase either throws CryptographicException on the padding check or
                // returns unreadable text. The exception reaches the caller after the finally
                // block has run.
                Results = Decryptor.TransformFinalBlock(DataToDecrypt, 0, DataToDecrypt.Length);
            }
            finally
            {
                // Clear the TripleDes and Hashprovider services of any sensitive information
                TDESAlgorithm.Clear();
                HashProvider.Clear();
            }

            // Step 6. Return the decrypted string in UTF8 format
            return UTF8.GetString(Results, 0, Results.Length);
        }

    }

    /// <summary>
    /// One shared instance counts named combo events and persists them as "name = count" lines in
    /// rec.mgf under the game base path.
    /// </summary>
    public class ComboLogger
    {        
        /// <summary>
        /// Evaluated when the static constructor builds the instance, so TDBase.GameBase.Path must
        /// be set before Instance is first used.
        /// </summary>
        String filename = Path.Combine(TDBase.GameBase.Path, "rec.mgf");

        private Dictionary<string, int> ComboLog = new Dictionary<string, int>();
        
        // Note: In the .NET Framework, all static variable initializers are executed 
        // before the first access of the class, so instance exists already and will 
        // always be to the same value.

        private static readonly ComboLogger instance;

        static ComboLogger()
        {
            instance = new ComboLogger();
        }

        private ComboLogger()
        {
        }

        public static ComboLogger Instance
        {
            get
            {
                return instance;
            }
        }

        public void LoadComboFile()
        {
            try
            {
                if (File.Exists(filename))
                {
                    StreamReader sr = new StreamReader(filename);
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // A line without '=' makes parse[1] throw inside the inner try, so the
                        // name is kept with a count of 0. Text after a second '=' is ignored.
                        string[] parse = line.Split('=');
                        string name = parse[0].Trim();
                        int number = 0;
                        try
                        {
                            number = Int32.Parse(parse[1].Trim());
                        }
                        catch (System.Exception) { }
                        // A name already present makes Add throw. The outer catch then ends the
                        // load and keeps the entries read so far.
                        ComboLog.Add(name, number);
                    }
                    sr.Close();
                }
            }
            catch (System.Exception) 
            { 
            }
        }

        /// <summary>
        /// Overwrites the file. Errors are not caught here. The " = " separator is trimmed away
        /// again by LoadComboFile.
        /// </summary>
        public void SaveComboFile()
        {
            StreamWriter sw = new StreamWriter(filename);

            String write;
            foreach (KeyValuePair<string, int> p in ComboLog)
            {
                write = p.Key + " = " + p.Value;
                sw.WriteLine(write);
            }

            sw.Close();
        }

        /// <summary>
        /// Adds to an existing count or creates the entry with numbertoadd. Negative values are
        /// accepted.
        /// </summary>
        public void AddCombo(string comboname, int numbertoadd)
        {
            int value;
            if (ComboLog.TryGetValue(comboname, out value))
            {
                ComboLog[comboname] = value + numbertoadd;
            }
            else
            {
                ComboLog.Add(comboname, numbertoadd);
            }
        }
    }

    /// <summary>
    /// Count must be last so it equals the number of types (10). Red to Black (0–7) index the
    /// colour counters in RewardDictionary.
    /// </summary>
    public enum StarTypeEnum
    {
        Red = 0,
        Green,
        Blue,
        Cyan,
        Magenta,
        Yellow,
        White,
        Black,

        SpellRain,
        SpellInvulnerability,

        Count // must be last
    };

    /// <summary>
    /// Count (5) sizes shape counters and random shape picks.
    /// </summary>
    public enum StarShapes
    {
        Round = 0,
        ThreePoint,
        FourPoint,
        FivePoint,
        EightPoint,

        Count // must be last
    };

    public enum VillagerActions
    {
        Idle,
        WalkLeft,
        WalkRight
    };

    /// <summary>
    /// Count (3) must stay last so it equals the number of villager kinds.
    /// </summary>
    public enum Villagers
    {
        Farmer,
        Hunter,
        Warrior,
        Count // must be last
    };

}
