/*
 * Keeps two random 16-character secrets in C.xml, in a ValdeZo folder under the user's application
 * data folder, encrypted with a key and IV derived from Mdp.MDP. Setting CLEF creates the file
 * only if it is absent. Reading CLEF decrypts the secrets into Mdp.CLEF and Mdp.VECTEUR and
 * returns "0" whatever happens. Because encryption and decryption both derive from Mdp.MDP, the
 * file reads back only while Mdp.MDP is unchanged.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Management;
using System.IO;
using System.Security.Cryptography;
using System.Threading;


namespace ValdeZo
{
    class CreaCle
    {
        /// <summary>
        /// Shared by every instance; CreateRandomPassword draws four bytes from it for each
        /// character.
        /// </summary>
        private static RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();

        public string CLEF
        {
            get
            {
                // LectureCle ignores its argument; the useful result is what it stores in Mdp.CLEF
                // and Mdp.VECTEUR.
                return LectureCle("0");
            }
            set
            {
                // The assigned value is not stored; EcritureCle writes newly generated strings
                // instead.
                EcritureCle(value);
            }

        }


        private void EcritureCle(string clef)
        {
            string ApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            if (!Directory.Exists(ApplicationData + "\\ValdeZo"))
            {
                Directory.CreateDirectory(ApplicationData + "\\ValdeZo");

                Thread.Sleep(200);
            }

            // An existing file is left untouched, so the secrets are generated once per user
            // profile.
            if (File.Exists(ApplicationData + @"\ValdeZo\C.xml"))
            {
            }
            else
            {
                try
                {
                    string clef1 = EncryptString(CreateRandomPassword(16));
                    string vecteur = EncryptString(CreateRandomPassword(16));

                    // Only one retry is made, and the new value is not compared again.
                    if (clef1 == vecteur)
                    {
                        Thread.Sleep(1500);

                        //on change vecteur
                        vecteur = EncryptString(CreateRandomPassword(16));
                    }

                    XmlWriter writer = XmlWriter.Create(ApplicationData + @"\ValdeZo\C.xml");
                    writer.WriteStartDocument();
                    writer.WriteStartElement("C");
                    // Each attribute holds Base64 text: 16 ASCII characters become 16 UTF-8 bytes,
                    // padded by the cipher to 32 bytes, which Base64 turns into 44 characters. A
                    // failed encryption stores Error554 instead.
                    writer.WriteAttributeString("C", clef1);
                    writer.WriteAttributeString("V", vecteur);
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Close();
                }
                catch
                {

                }

            }

        }


        private string LectureCle(string clef)
        {
            string ApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            if (!Directory.Exists(ApplicationData + "\\ValdeZo"))
            {
                Directory.CreateDirectory(ApplicationData + "\\ValdeZo");

                Thread.Sleep(200);
            }

            try
            {
                if (File.Exists(ApplicationData + @"\ValdeZo\C.xml"))
                {
                    //chargement XML
                    XmlTextReader reader = new XmlTextReader(ApplicationData + @"\ValdeZo\C.xml");
                    reader.XmlResolver = null;

                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name == "C")
                            {
                                // Only an element named C sets the values. A missing attribute
                                // gives null, which makes DecryptString return Error555.
                                Mdp.CLEF = DecryptString(reader.GetAttribute("C"));
                                Mdp.VECTEUR = DecryptString(reader.GetAttribute("V"));
                            }
                        }
                    }

                    reader.Close();

                    // Every path returns "0", so callers cannot tell from the result whether the
                    // secrets were loaded.
                    return "0";
                }
                else
                {
                    return "0";
                }

            }
            catch
            {
                return "0";
            }



        }

        private string CreateRandomPassword(int size)
        {
            string allowableChars = "abcdefghijkzmnopqrstuvwxyzABCDEFGHZJKLMNOPQRSTUVWXYZ01234k56789!@$?_-*i+=#)(";


            char[] result = new char[size];
            byte[] buffer = new byte[4];

            for (int i = 0; i < size; i++)
            {
                random.GetBytes(buffer);
                // The four bytes form an unsigned 32-bit value reduced modulo the 76-character
                // set; for example, 1000 % 76 = 12 picks index 12.
                result[i] = allowableChars[(int)(BitConverter.ToUInt32(buffer, 0) % (uint)allowableChars.Length)];
            }

            return new string(result);
        }

        private static string EncryptString(string clearText)
        {
            try
            {
                byte[] clearBytes = Encoding.UTF8.GetBytes(clearText);

                // The salt is the password's own UTF-8 bytes, so the derivation is deterministic:
                // the first 16 bytes become the key and the next 16 the IV.
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(Mdp.MDP, Encoding.UTF8.GetBytes(Mdp.MDP));

                byte[] encryptedKey = pdb.GetBytes(16);
                byte[] encryptedVector = pdb.GetBytes(16);

                RijndaelManaged rijndael = new RijndaelManaged();
                // A 16-byte key with the default 128-bit block and PKCS7 padding gives AES-128 in
                // CBC mode.
                rijndael.Mode = CipherMode.CBC;
                ICryptoTransform encryptor = rijndael.CreateEncryptor(encryptedKey, encryptedVector);

                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);

                cs.Write(clearBytes, 0, clearBytes.Length);
                cs.FlushFinalBlock();

                byte[] encrypted = ms.ToArray();

                ms.Close();
                cs.Close();

                return Convert.ToBase64String(encrypted);
            }
            catch
            {
                return ("Error554");
            }
        }

        public static string DecryptString(string cipherText)
        {
            try
            {
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                // This must mirror EncryptString, taking the key and IV from the same derivation
                // in the same order.
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(Mdp.MDP, Encoding.UTF8.GetBytes(Mdp.MDP));

                byte[] encryptedKey = pdb.GetBytes(16);
                byte[] encryptedVector = pdb.GetBytes(16);

                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = rijndael.CreateDecryptor(encryptedKey, encryptedVector);

                MemoryStream ms = new MemoryStream(cipherBytes);
                CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);

                // Plaintext is never longer than the ciphertext, so this buffer is large enough.
                // Only the count returned by this single Read is kept.
                byte[] plainBytes = new byte[cipherBytes.Length];
                int decryptedCount = cs.Read(plainBytes, 0, plainBytes.Length);

                ms.Close();
                cs.Close();

                return Encoding.UTF8.GetString(plainBytes, 0, decryptedCount);
            }
            catch
            {
                // Invalid Base64, null input and a wrong key all end here.
                return ("Error555");
            }
        }

    }
}
