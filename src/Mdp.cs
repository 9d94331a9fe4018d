/*
 * Holds shared static state as plain get/set properties over private fields, with no checks, so
 * any part of the program can read or replace a value at any time. CLEF and VECTEUR supply the
 * inputs that Signature.EncryptString and Signature.DecryptString derive their key and IV from.
 * Both must be set before either call, and changing them makes earlier ciphertext unreadable.
 * SIGNA and MD5SIGNA are the two values Signature writes to its XML file and loads back from it.
 */
namespace ValdeZo
{
    public static class Mdp
    {
        static string motdepasse = "";
        public static string MDP
        {
            get { return motdepasse; }
            set { motdepasse = value; }
        }
        static string md5 = "";
        public static string MD5
        {
            get { return md5; }
            set { md5 = value; }
        }
        /// <summary>
        /// The two bool flags start false; the string properties start as empty strings and become
        /// null only if a caller assigns null.
        /// </summary>
        static bool motdepasseok = false;
        public static bool MDPok
        {
            get { return motdepasseok; }
            set { motdepasseok = value; }
        }
        static bool motdepasseexist = false;
        public static bool MDPexist
        {
            get { return motdepasseexist; }
            set { motdepasseexist = value; }
        }
        /// <summary>
        /// Passed as the password to Rfc2898DeriveBytes in both Signature methods, so encryption
        /// and decryption must see the same value.
        /// </summary>
        static string clef = "";
        public static string CLEF
        {
            get { return clef; }
            set { clef = value; }
        }
        /// <summary>
        /// Its UTF-8 bytes are the PBKDF2 salt, which Rfc2898DeriveBytes requires to be at least 8
        /// bytes long; a shorter value makes the constructor throw, and the Signature methods then
        /// return their error strings.
        /// </summary>
        static string vecteur = "";
        public static string VECTEUR
        {
            get { return vecteur; }
            set { vecteur = value; }
        }
        static string Cpriv = "";
        public static string PRIV
        {
            get { return Cpriv; }
            set { Cpriv = value; }
        }
        static string Cpub = "";
        public static string PUB
        {
            get { return Cpub; }
            set { Cpub = value; }
        }
        static string sel = "";
        public static string SEL
        {
            get { return sel; }
            set { sel = value; }
        }
        /// <summary>
        /// Reading Signature.SIGN overwrites this and MD5SIGNA with the decrypted file contents, or
        /// with "Error555" when decryption fails.
        /// </summary>
        static string signature = "";
        public static string SIGNA
        {
            get { return signature; }
            set { signature = value; }
        }
        static string md5signature = "";
        public static string MD5SIGNA
        {
            get { return md5signature; }
            set { md5signature = value; }
        }
        static bool signatureok = false;
        public static bool SIGNOK
        {
            get { return signatureok; }
            set { signatureok = value; }
        }
        static string tmp = "";
        public static string TMP
        {
            get { return tmp; }
            set { tmp = value; }
        }
        static string Lalicenceok = "";
        public static string LALICENCEOK
        {
            get { return Lalicenceok; }
            set { Lalicenceok = value; }
        }
        static string Lalicenceno = "";
        public static string LALICENCENO
        {
            get { return Lalicenceno; }
            set { Lalicenceno = value; }
        }
    }
}
