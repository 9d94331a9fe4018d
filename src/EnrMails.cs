using System;
using System.Collections.Generic;
using System.IO;
using Limilabs.Client;
using Limilabs.Client.IMAP;

namespace ValdeZo
{
    /// <summary>
    /// Rebuilds the encrypted index M.dat of one folder from the server, then makes M2.dat, M3.dat
    /// and M4.dat copies of it. Runs in the caller's thread; failures go to the log.
    /// </summary>
    class EnrMails
    {
        Log Wlog = new Log();
        string VPMver = Version.VER;

        /// <summary>
        /// Write-only. Takes "account^folderName^folderUUID".
        /// </summary>
        public string ENREMAIL
        {
            set
            {
                Enregistre(value);
            }
        }

        private void Enregistre(string Valeur)
        {
            string[] Valeurs = Valeur.Split(new string[] { "^" }, StringSplitOptions.None);
            string compte = Valeurs[0];
            string dossier = Valeurs[1];
            string uuid = Valeurs[2];
            try
            {
                Imap imap = Connexion(compte);
                FolderInfo trouve = null;
                foreach (FolderInfo folder in imap.GetFolders())
                {
                    if (folder.CanSelect && folder.Name == dossier) trouve = folder;
                }
                if (trouve == null)
                {
                    imap.Close();
                    Wlog.WLOG = "Err EnrMails: no folder " + dossier;
                    return;
                }
                // EXAMINE opens the folder read-only, so no flag changes on the server.
                imap.Examine(trouve);
                List<long> nonlus = imap.Search(Flag.Unseen);
                List<MessageInfo> infos = imap.GetMessageInfoByUID(imap.Search(Flag.All));
                imap.Close();

                // One record a line: name^UID^sender^subject^date^size^recipients^messageId^seen^gmailId
                List<string> lignes = new List<string>();
                lignes.Add(Signature.EncryptString(compte + "^" + dossier + "^" + uuid + "^" + infos.Count));
                foreach (MessageInfo info in infos)
                {
                    string date = info.Envelope.Date.HasValue ? info.Envelope.Date.Value.ToString("yyyy-MM-dd HH:mm") : "";
                    lignes.Add(Signature.EncryptString(info.UID + "^" + info.UID + "^" + Champ(info.Envelope.From) + "^" + Champ(info.Envelope.Subject) + "^" + date + "^" + info.Size + "^" + Champ(info.Envelope.To) + "^" + Champ(info.Envelope.MessageID) + "^" + (nonlus.Contains(info.UID) ? "N" : "S") + "^" + info.Envelope.GmailMessageId));
                }

                string chemin = Memo.DOSSIERSTOCK + compte + "\\" + uuid + "\\";
                Directory.CreateDirectory(chemin);
                File.WriteAllLines(chemin + "M.dat", lignes);
                File.Copy(chemin + "M.dat", chemin + "M2.dat", true);
                File.Copy(chemin + "M.dat", chemin + "M3.dat", true);
                File.Copy(chemin + "M.dat", chemin + "M4.dat", true);
            }
            catch (Exception ex)
            {
                Wlog.WLOG = "Err EnrMails: " + ex;
            }
        }

        /// <summary>
        /// A '^' or a line break inside a field would shift every later field.
        /// </summary>
        private string Champ(string texte)
        {
            return (texte ?? "").Replace("^", " ").Replace("\r", " ").Replace("\n", " ");
        }

        /// <summary>
        /// Connects and logs in with Memo.AIMAP, APORT, ASSL and APASS, as the workers do: mode
        /// "0" plain, "1" TLS from the start, "2" STARTTLS. A refused login throws.
        /// </summary>
        internal Imap Connexion(string compte)
        {
            Imap imap = new Imap();
            imap.ServerCertificateValidate += imap_ServerCertificateValidate;
            imap.IDInformation.Contact = "infos@valdezo.example";
            imap.IDInformation.Name = "ValdeZo";
            imap.IDInformation.Vendor = "www.valdezo.example";
            imap.IDInformation.Version = VPMver;
            int port = Convert.ToInt32(Memo.APORT);
            if (Memo.ASSL == "0") imap.Connect(Memo.AIMAP, port);
            if (Memo.ASSL == "1") imap.ConnectSSL(Memo.AIMAP, port);
            if (Memo.ASSL == "2") { imap.Connect(Memo.AIMAP, port); imap.StartTLS(); }
            try
            {
                imap.UseBestLogin(compte, Memo.APASS);
            }
            catch
            {
                imap.Close();
                throw;
            }
            return imap;
        }

        private void imap_ServerCertificateValidate(object sender, ServerCertificateValidateEventArgs e)
        {
            e.IsValid = e.SslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
    }
}
