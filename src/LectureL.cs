/*
 * Saves and restores the program's settings as attributes L0–L20 of a single DEB element in
 * config.xml. Reading copies each attribute into static fields of Mdp, Couleurs, Split, Chk, Fen,
 * Memo and Anim, and sets the language through ChargLangage, which also reloads all interface
 * strings. Writing emits the same attributes in the same order from those fields. Two helpers
 * encrypt and decrypt strings with Rijndael in CBC mode, using a key and IV derived by PBKDF2 from
 * Mdp.CLEF and Mdp.VECTEUR.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;

namespace ValdeZo
{
    /// <summary>
    /// Reads and writes the user settings file config.xml in the ValdeZo folder under the
    /// roaming application data directory. Reading LL loads the file into the shared settings
    /// classes, and assigning LL saves them.
    /// </summary>
    class LectureL
    {   // Xecran, Yecran
        String Xecran = "";
        String Yecran = "";
        String ll0;
        /// <summary>
        /// Used in both directions: setting Charge during a read loads the language strings, and
        /// reading Charge during a write gives the code held in Langues.
        /// </summary>
        ChargLangage SetLang = new ChargLangage();

        /// <summary>
        /// Reading returns "1" when the file exists and was read to the end, and "0" when it is
        /// absent or any step throws. Assigning writes the file, and the assigned value is not
        /// stored.
        /// </summary>
        public String LL
        {
            get
            {
                return lecture();
            }
            set
            {
                ecriture(value);
            }
        }

        String lecture()
        {
            String Appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (!Directory.Exists(Appdata + "\\ValdeZo"))
            {
                Directory.CreateDirectory(Appdata + "\\ValdeZo");
                System.Threading.Thread.Sleep(200);
            }
            XmlTextReader lireRq = null;
            try
            {
                if (File.Exists(Appdata + "\\ValdeZo\\config.xml"))
                {
                    lireRq = new XmlTextReader(Appdata + "\\ValdeZo\\config.xml");
                    // DTD processing is prohibited and no resolver is set, so a DOCTYPE makes Read
                    // throw and the read returns "0"; no external entity is fetched.
                    lireRq.DtdProcessing = DtdProcessing.Prohibit;
                    lireRq.XmlResolver = null;
                    while (lireRq.Read())
                    {
                        // Every DEB element in the file is applied in turn, so with several of
                        // them the last one wins for each field it reaches.
                        if (lireRq.NodeType == XmlNodeType.Element && lireRq.Name == "DEB")
                        {
                            // GetAttribute returns null for an absent attribute, and Length on
                            // null throws, so a file without L0 ends the read with "0" before any
                            // other setting is applied. MDPexist only becomes true here, for
                            // exactly 32 characters, and is never set back to false.
                            Mdp.MD5 = lireRq.GetAttribute("L0"); if (Mdp.MD5.Length == 32) Mdp.MDPexist = true;
                            Couleurs.Coul = lireRq.GetAttribute("L1");
                            // The language loads at once, before the numeric attributes; a missing
                            // or unknown L2 loads the English table.
                            SetLang.Charge = lireRq.GetAttribute("L2");

                            // Convert.ToInt32 turns a missing attribute (null) into 0 but throws
                            // on non-numeric text. That ends the read with "0": earlier fields
                            // keep their new values and later ones stay unchanged.
                            Split.S1 = Convert.ToInt32(lireRq.GetAttribute("L3"));
                            Split.S2 = Convert.ToInt32(lireRq.GetAttribute("L4"));
                            Chk.CHK01 = lireRq.GetAttribute("L5");
                            Chk.CHK02 = lireRq.GetAttribute("L6");
                            Chk.CHK03 = lireRq.GetAttribute("L7");
                            Chk.CHK04 = lireRq.GetAttribute("L8");

                            // A negative coordinate becomes 10, e.g. a saved -8 gives 10; positive
                            // values of any size are kept.
                            Fen.POSX = Convert.ToInt32(lireRq.GetAttribute("L9")); if (Fen.POSX < 0) Fen.POSX = 10;
                            Fen.TAILLEH = Convert.ToInt32(lireRq.GetAttribute("L10"));
                            Fen.TAILLEW = Convert.ToInt32(lireRq.GetAttribute("L11"));
                            Fen.POSY = Convert.ToInt32(lireRq.GetAttribute("L12")); if (Fen.POSY < 0) Fen.POSY = 10;
                            Memo.WINMAXI = lireRq.GetAttribute("L13");

                            Memo.CHKINBOX = lireRq.GetAttribute("L14");
                            Anim.Animation = lireRq.GetAttribute("L15");
                            Chk.CHK16 = lireRq.GetAttribute("L16");

                            Memo.SAVELISTVIEW1 = lireRq.GetAttribute("L17");

                            // L18–L20 are read but not kept, and the writer always stores "0" for
                            // them.
                            ll0 = lireRq.GetAttribute("L18");
                            ll0 = lireRq.GetAttribute("L19");
                            ll0 = lireRq.GetAttribute("L20");
                        }
                    }
                    // The reader is closed here on success, and in the catch on failure.
                    lireRq.Close();
                    return "1";
                }
                else return "0";
            }
            catch { if (lireRq != null) lireRq.Close(); return "0"; }
        }

        /// <summary>
        /// Rewrites config.xml from scratch with one DEB element. Both paths return the argument
        /// unchanged, so the result does not show whether the write succeeded.
        /// </summary>
        String ecriture(String ll0)
        {
            String Appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (!Directory.Exists(Appdata + "\\ValdeZo"))
            {
                Directory.CreateDirectory(Appdata + "\\ValdeZo");
                System.Threading.Thread.Sleep(200);
            }
            try
            {
                // XmlWriter.Create creates the file or truncates an existing one, so the previous
                // settings are lost once this line runs.
                XmlWriter writer = XmlWriter.Create(Appdata + "\\ValdeZo\\config.xml");
                writer.WriteStartDocument();
                writer.WriteStartElement("DEB");
                writer.WriteAttributeString("L0", Mdp.MD5);
                writer.WriteAttributeString("L1", Couleurs.Coul);
                // Writes the code held in Langues.Langage, through the ChargLangage getter.
                writer.WriteAttributeString("L2", SetLang.Charge);
                writer.WriteAttributeString("L3", Split.S1.ToString());
                writer.WriteAttributeString("L4", Split.S2.ToString());
                writer.WriteAttributeString("L5", Chk.CHK01);
                writer.WriteAttributeString("L6", Chk.CHK02);
                writer.WriteAttributeString("L7", Chk.CHK03);
                writer.WriteAttributeString("L8", Chk.CHK04);
                writer.WriteAttributeString("L9", Fen.POSX.ToString());
                writer.WriteAttributeString("L10", Fen.TAILLEH.ToString());
                writer.WriteAttributeString("L11", Fen.TAILLEW.ToString());
                writer.WriteAttributeString("L12", Fen.POSY.ToString());
                writer.WriteAttributeString("L13", Memo.WINMAXI);
                writer.WriteAttributeString("L14", Memo.CHKINBOX);
                writer.WriteAttributeString("L15", Anim.Animation);
                writer.WriteAttributeString("L16", Chk.CHK16);
                writer.WriteAttributeString("L17", Memo.SAVELISTVIEW1);
                writer.WriteAttributeString("L18", "0");
                writer.WriteAttributeString("L19", "0");
                writer.WriteAttributeString("L20", "0");

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
                return ll0;
            }
            catch
            {
                return ll0;
            }
        }

        /// <summary>
        /// Draws 32 bytes from PBKDF2: the first 16 are the key and the next 16 the IV, so the same
        /// CLEF and VECTEUR always give the same pair. The output is Base64, and any exception
        /// yields the text "Error E01" instead.
        /// </summary>
        String EncryptString(String clearText)
        {
            try
            {
                byte[] clearBytes = System.Text.Encoding.UTF8.GetBytes(clearText);
                Rfc2898DeriveBytes derivePass = new Rfc2898DeriveBytes(Mdp.CLEF, System.Text.Encoding.UTF8.GetBytes(Mdp.VECTEUR));
                byte[] key = derivePass.GetBytes(16);
                byte[] iv = derivePass.GetBytes(16);
                RijndaelManaged RM = new RijndaelManaged();
                RM.Mode = CipherMode.CBC;
                ICryptoTransform encryptor = RM.CreateEncryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
                cryptoStream.Write(clearBytes, 0, clearBytes.Length);
                cryptoStream.FlushFinalBlock();
                byte[] encryptedBytesArray = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                return (Convert.ToBase64String(encryptedBytesArray));
            }
            catch { return "Error E01"; }
        }
        /// <summary>
        /// Mirrors EncryptString with the same derivation, so it reverses only text encrypted with
        /// the same CLEF and VECTEUR; bad Base64 or a padding error yields "Error D01".
        /// </summary>
        String DecryptString(String cipherText)
        {
            try
            {
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                Rfc2898DeriveBytes derivePass = new Rfc2898DeriveBytes(Mdp.CLEF, System.Text.Encoding.UTF8.GetBytes(Mdp.VECTEUR));
                byte[] key = derivePass.GetBytes(16);
                byte[] iv = derivePass.GetBytes(16);
                RijndaelManaged RM = new RijndaelManaged();
                RM.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = RM.CreateDecryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream(cipherBytes);
                CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
                // With the default PKCS7 padding the plaintext is shorter than the ciphertext (16
                // bytes of text encrypt to 32), so a buffer the size of the ciphertext is large
                // enough, and decryptedCount trims it.
                byte[] plainTextBytes = new byte[cipherBytes.Length];
                int decryptedCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                memoryStream.Close();
                cryptoStream.Close();
                return System.Text.Encoding.UTF8.GetString(plainTextBytes, 0, decryptedCount);
            }
            catch { return "Error D01"; }
        }

    }
}
