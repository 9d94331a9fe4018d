using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValdeZo.Tests
{
    /// <summary>
    /// Starts the program as a new process would, and reaches the local Dovecot of stubs/imap.
    /// </summary>
    static class Aide
    {
        public static readonly string AppData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ValdeZo");
        public const string Compte = "alice@example.test";

        static Form1 fenetre;

        /// <summary>
        /// A new Form1 with the static state a fresh process has, the one before it closed; the
        /// files on disk stay.
        /// </summary>
        public static Form1 Demarre()
        {
            if (fenetre != null) fenetre.Dispose();
            Mdp.MDPexist = false;
            Mdp.MDPok = false;
            Mdp.MD5 = "";
            Mdp.CLEF = "";
            Mdp.VECTEUR = "";
            Memo.AFFICHELEDOSSIER = "";
            fenetre = new Form1();
            return fenetre;
        }

        /// <summary>A first run: no ValdeZo folder yet.</summary>
        public static Form1 PremierDemarrage()
        {
            if (Directory.Exists(AppData)) Directory.Delete(AppData, true);
            return Demarre();
        }

        public static string Lance(string programme, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(programme, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
            {
                string sortie = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return sortie;
            }
        }

        public static string Doveadm(string arguments)
        {
            return Lance("doveadm", "-c /tmp/security-imap/dovecot.conf " + arguments);
        }

        /// <summary>Unlocked, connected with mode 0 and INBOX shown with its index fresh from the server.</summary>
        public static Form1 Boite()
        {
            string racine = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(racine, "stubs"))) racine = Path.GetDirectoryName(racine.TrimEnd('/'));
            Lance("bash", Path.Combine(racine, "stubs/imap/start"));
            Form1 f = PremierDemarrage();
            f.Show();
            Assert.True(f.Deverrouille("cle-maitre-2026"));
            Connecte(f, "alice-pass");
            f.listDossiers.SelectedItem = "INBOX";
            f.Actualise();
            Attend(() => f.listMails.Items.Count == 3);
            return f;
        }

        public static void Connecte(Form1 f, string passe)
        {
            f.textServeur.Text = "127.0.0.1";
            f.textPort.Text = "10143";
            f.comboMode.SelectedItem = "0";
            f.textAdresse.Text = Compte;
            f.textPasse.Text = passe;
            f.Connecte();
        }

        public static string Dossier(string dossier)
        {
            return Memo.DOSSIERSTOCK + Compte + "\\" + new md5e { MD5 = Compte + "^" + dossier }.MD5 + "\\";
        }

        /// <summary>Waits up to 20 s, letting the window's timer run meanwhile.</summary>
        public static void Attend(Func<bool> condition)
        {
            DateTime fin = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < fin, "timed out");
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }
    }
}
