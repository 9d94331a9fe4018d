using System;
using System.Linq;
using System.Security.Cryptography;

namespace ValdeZo
{
    public class CreaPuPriv
    {
        public static string LESCLEF
        {
            // Each read builds a brand-new 2048-bit key pair, so two reads never return the same
            // keys; keep the result if the pair is needed again.
            get 
            {
                // The RSA algorithm, from RSACryptoServiceProvider
                return FaitCles("0");
            }
        }

        /**********************************************************************************/
        private static string FaitCles(string clearText)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048);

            // In order to get a String-Representation of the RSA key-pair, store
            // them in an XML-Dokument together with the key parameters
            string privateKey = rsa.ToXmlString(true); // parameter = true represents the PRIVATE key
            string publicKey = rsa.ToXmlString(false); // parameter = false represents the PUBLIC key
            // Public key XML comes first, then the "^^*-*^^" separator, then the private key XML;
            // anything splitting this text relies on that order.
            return publicKey + "^^*-*^^" + privateKey;
        }
    }
}
