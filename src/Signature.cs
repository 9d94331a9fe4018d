/*
 * Stores Mdp.SIGNA and Mdp.MD5SIGNA in an XML file under the roaming application data folder, each
 * encrypted with Rijndael in CBC mode. The key and IV come from PBKDF2 over Mdp.CLEF and
 * Mdp.VECTEUR. Setting SIGN writes the file only if it does not yet exist. Reading SIGN decrypts
 * the file back into Mdp as a side effect and returns "0". Both directions need identical CLEF and
 * VECTEUR, or the read yields garbage or "Error555". Errors in the XML and crypto steps are caught
 * and turned into return values rather than thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.IO;
using System.Net.Mail;
using System.Net.Security;
using System.Timers;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.XPath;
using System.Security.Principal;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Management;

namespace ValdeZo
{
    class Signature
    {
        /// <summary>
        /// The getter's result is always "0" and only the Mdp side effects carry data. The setter
        /// persists whatever Mdp.SIGNA and Mdp.MD5SIGNA hold at that moment.
        /// </summary>
        public string SIGN
        {
            get { return LectureSign("0"); }
            set { EcritureSign(value); }
        }

        private void EcritureSign(string Lasignature)
        {
            string Appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (!Directory.Exists(Appdata + "\\ValdeZo"))
            {
                Directory.CreateDirectory(Appdata + "\\ValdeZo");
                Thread.Sleep(200);
            }
            // If S.xml already exists the write is skipped entirely, so the first write wins and
            // later changes to the Mdp values are never saved over it.
            if (File.Exists(Appdata + "\\ValdeZo\\S.xml"))
            {
                return;
            }
            try
            {
                XmlWriter writer = XmlWriter.Create(Appdata + "\\ValdeZo\\S.xml");
                writer.WriteStartDocument();
                writer.WriteStartElement("S");
                // Attribute S holds encrypted SIGNA and M holds encrypted MD5SIGNA. A failed
                // encryption writes the literal "Error554", which decodes as base64 to 6 bytes,
                // not a whole 16-byte block, so reading it back gives "Error555".
                writer.WriteAttributeString("S", EncryptString(Mdp.SIGNA));
                writer.WriteAttributeString("M", EncryptString(Mdp.MD5SIGNA));
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }
            catch
            {
                return;
            }
        }

        private string LectureSign(string Lasignature)
        {
            string Appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (!Directory.Exists(Appdata + "\\ValdeZo"))
            {
                Directory.CreateDirectory(Appdata + "\\ValdeZo");
                Thread.Sleep(200);
            }
            try
            {
                if (File.Exists(Appdata + "\\ValdeZo\\S.xml"))
                {
                    XmlTextReader reader = new XmlTextReader(Appdata + "\\ValdeZo\\S.xml");
                    // With no resolver, external entities or DTDs referenced by the file are not
                    // fetched while reading.
                    reader.XmlResolver = null;
                    while (reader.Read())
                    {
                        // Every element named S overwrites both Mdp values, so with several such
                        // elements the last one wins.
                        if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == "S")
                        {
                            // A missing attribute gives null, and Convert.FromBase64String then
                            // throws inside DecryptString, which stores "Error555".
                            Mdp.SIGNA = DecryptString(reader.GetAttribute("S"));
                            Mdp.MD5SIGNA = DecryptString(reader.GetAttribute("M"));
                        }
                    }
                    reader.Close();
                    // Success, a missing file and a read error all return "0", so callers can tell
                    // the outcome only by inspecting Mdp.SIGNA and Mdp.MD5SIGNA.
                    return "0";
                }
                return "0";
            }
            catch
            {
                return "0";
            }
        }

        public static string EncryptString(string clearText)
        {
            try
            {
                byte[] clearBytes = Encoding.UTF8.GetBytes(clearText);
                // This constructor uses PBKDF2 with HMAC-SHA1 and 1000 iterations. Key and IV are
                // the first and second 16 bytes of one output stream, so DecryptString must draw
                // them in the same order from the same inputs.
                Rfc2898DeriveBytes rfc2898 = new Rfc2898DeriveBytes(Mdp.CLEF,
                    Encoding.UTF8.GetBytes(Mdp.VECTEUR));
                byte[] key = rfc2898.GetBytes(16);
                byte[] vector = rfc2898.GetBytes(16);

                using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
                {
                    // With the default 128-bit block and PKCS7 padding, ciphertext length is the
                    // input length rounded up to the next multiple of 16. For example, 5 bytes
                    // become 16, and exactly 16 bytes become 32 because a full padding block is
                    // added.
                    rijndaelManaged.Mode = CipherMode.CBC;
                    ICryptoTransform cryptoTransform = rijndaelManaged.CreateEncryptor(key, vector);
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(clearBytes, 0, clearBytes.Length);
                            cryptoStream.FlushFinalBlock();
                            // The buffer is read only after FlushFinalBlock, so the padded last
                            // block is included; reading it earlier would lose it.
                            byte[] encryptedData = memoryStream.ToArray();
                            memoryStream.Close();
                            cryptoStream.Close();
                            // Base64 turns 16 cipher bytes into 24 characters and 32 bytes into
                            // 44.
                            return Convert.ToBase64String(encryptedData);
                        }
                    }
                }
            }
            catch
            {
                // A failure returns a marker string instead of ciphertext, and callers store it
                // as-is.
                return "Error554";
            }
        }

        public static string DecryptString(string cipherText)
        {
            try
            {
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                Rfc2898DeriveBytes rfc2898 = new Rfc2898DeriveBytes(Mdp.CLEF,
                 Encoding.UTF8.GetBytes(Mdp.VECTEUR));
                byte[] key = rfc2898.GetBytes(16);
                byte[] vector = rfc2898.GetBytes(16);
                using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
                {
                    rijndaelManaged.Mode = CipherMode.CBC;
                    ICryptoTransform cryptoTransform = rijndaelManaged.CreateDecryptor(key, vector);
                    using (MemoryStream memoryStream = new MemoryStream(cipherBytes))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read))
                        {
                            // Plaintext is never longer than the ciphertext, so the cipher length
                            // is a safe buffer size; padding makes up the slack.
                            byte[] plainBytes = new byte[cipherBytes.Length];
                            int decryptedCount = cryptoStream.Read(plainBytes, 0, plainBytes.Length);
                            memoryStream.Close();
                            cryptoStream.Close();
                            // Only the first decryptedCount bytes are decoded, which drops the
                            // unused tail. For example, a 20-byte plaintext in 32 cipher bytes
                            // yields decryptedCount 20.
                            return Encoding.UTF8.GetString(plainBytes, 0, decryptedCount);
                        }
                    }
                }
            }
            catch
            {
                // Bad base64, a wrong key or salt, a salt under 8 bytes, or a bad block length all
                // end here.
                return "Error555";
            }
        }

    }
}
