/*
 * Derives a 32-character uppercase hex string from an input string. It takes the MD5 hash of the
 * input's ASCII bytes and rewrites hex digits 10 to 13 with a transformed value. Callers set MD5
 * to the input and read MD5 to get the derived string, which is recomputed on every read.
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
using System.Xml.XPath;
using System.Security.Principal;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Management;


namespace ValdeZo
{
    class md5e
    {
        private string md;
        public string MD5
        {
            set
            {
                md = value;
            }
            get
            {
                // Hashing happens on each read, so reading before any assignment passes null to
                // Encoding.GetBytes, which throws ArgumentNullException.
                return faitMD5(md);
            }
        }
        private string String2MD5(string strString)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            // ASCII encoding turns each character outside the ASCII range into "?", so inputs
            // differing only in such characters hash the same.
            byte[] byteArray = System.Text.Encoding.ASCII.GetBytes(strString);
            byte[] hashByteArray = md5.ComputeHash(byteArray);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hashByteArray.Length; i++)
            {
                sb.Append(hashByteArray[i].ToString("X2"));
            }
            return sb.ToString();
        }

        private string faitMD5(string fmd5)
        {
            string strMD5;
            string tmp = "";
            strMD5 = String2MD5(fmd5);
            string SMD5a = strMD5.Substring(0, 10);
            string SMD5b = strMD5.Substring(10, 4);
            // The 32 hex digits split as 10 + 4 + 18, and only the middle 4, a value from 0 to
            // 65535, are changed.
            string SMD5c = strMD5.Substring(14, 18);

            int cpt = Convert.ToInt32(SMD5b, 16);
            // Values above 3 are halved with integer division and then raised by 3. For example,
            // 0x00A0 = 160 gives 80 + 3 = 83 = 0x53, and the largest, 65535, gives 32770 = 0x8002.
            if (cpt > 3)
            {
                cpt = cpt / 2;
                cpt = cpt + 3;
            }
            // This runs only for values 0 to 3, giving 3 to 6, because the first branch already
            // leaves every larger value at 5 or more.
            if (!(cpt > 3))
            {
                cpt = cpt + 3;
            }

            // The result is at most 0x8002, so it always has 1 to 4 hex digits. One of the padding
            // lines therefore always sets tmp, and the output stays 32 characters long.
            string SMD5b2 = cpt.ToString("X");
            if (SMD5b2.Length == 1) tmp = "000" + SMD5b2;
            if (SMD5b2.Length == 2) tmp = "00" + SMD5b2;
            if (SMD5b2.Length == 3) tmp = "0" + SMD5b2;
            if (SMD5b2.Length == 4) tmp = SMD5b2;

            return SMD5a + tmp + SMD5c;
        }
    }
}
