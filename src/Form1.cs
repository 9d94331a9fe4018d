/*
 * Drives the whole session from one window, with Memo as the state shared by every step. The
 * password row unlocks first: Deverrouille checks the password's hash and the signature, then
 * enables the account row and the folder split and starts the timer. Connecte stores the account
 * fields in Memo and fills the folder lists, then enables the action row. Picking a folder sets
 * Memo's AFFICHE fields, from which every path and request is built. Actions hand '^'-joined
 * request strings to the workers, and the one-second timer reloads the list whenever that folder's
 * M.dat changes on disk.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Limilabs.Client.IMAP;
using Limilabs.Mail;

namespace ValdeZo
{
    /// <summary>
    /// The main window: master password, language, account and folders, the message list of the
    /// shown folder and its reading pane. Messages to the user go to the line at the bottom.
    /// </summary>
    public partial class Form1 : Form
    {
        Log Wlog = new Log();
        ChargLangage SetLang = new ChargLangage();
        /// <summary>
        /// One sorter is kept for the form's life, so its SortOrder carries from one column click
        /// to the next.
        /// </summary>
        DefaultListViewSorter Trieur = new DefaultListViewSorter();

        public Form1()
        {
            InitializeComponent();
            // Set before config.xml is read and before any path is built; every M.dat, .eml and
            // .emla path starts from it.
            Memo.DOSSIERSTOCK = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ValdeZo\\";
            // No config.xml yet: first run, in English.
            if (new LectureL().LL == "1")
            {
                Location = new Point(Fen.POSX, Fen.POSY);
                // A missing or zero width or height keeps the designer's 1000x600 client size
                // instead of shrinking the window to nothing.
                if (Fen.TAILLEW > 0 && Fen.TAILLEH > 0) Size = new Size(Fen.TAILLEW, Fen.TAILLEH);
                if (Memo.WINMAXI == "1") WindowState = FormWindowState.Maximized;
            }
            else
            {
                SetLang.Charge = "en";
                Location = new Point(50, 50);
            }
            // This raises comboLangue_SelectedIndexChanged, whose early return (text equals
            // Langues.Langage) keeps construction from reloading or saving.
            comboLangue.SelectedItem = Langues.Langage;
            Libelles();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Restored only within (0, width), so a zero from a first run, or a value wider than
            // the container, keeps the designer's distance; an out-of-range SplitterDistance would
            // make the SplitContainer throw.
            if (Split.S1 > 0 && Split.S1 < splitContainer1.Width) splitContainer1.SplitterDistance = Split.S1;
            if (Split.S2 > 0 && Split.S2 < splitContainer2.Width) splitContainer2.SplitterDistance = Split.S2;
        }

        /// <summary>
        /// Called at start and after each language change; every caption comes from Langues, so it
        /// must run after Langues is loaded.
        /// </summary>
        private void Libelles()
        {
            Text = Langues.t1;
            labelMdp.Text = Langues.m1;
            buttonMdp.Text = Langues.b1;
            labelLangue.Text = Langues.m2;
            labelServeur.Text = Langues.m3;
            labelPort.Text = Langues.m4;
            labelMode.Text = Langues.m5;
            labelAdresse.Text = Langues.m6;
            labelPasse.Text = Langues.m7;
            buttonConnexion.Text = Langues.b2;
            buttonActualiser.Text = Langues.b3;
            buttonTelecharger.Text = Langues.b4;
            labelDest.Text = Langues.m8;
            buttonDeplacer.Text = Langues.b5;
            buttonSupprimer.Text = Langues.b6;
            colDe.Text = Langues.m9;
            colObjet.Text = Langues.m10;
            colDate.Text = Langues.m11;
            colTaille.Text = Langues.m12;
            colLu.Text = Langues.m13;
        }

        private void Info(string texte)
        {
            labelInfo.Text = texte;
        }

        /// <summary>
        /// First run: the password is made and the key store written. Later runs: the password
        /// must give the saved hash. Then C.xml and S.xml are read back and the signature checked.
        /// </summary>
        internal bool Deverrouille(string motdepasse)
        {
            // Rejected before any hash or key work, so no key store is ever made from an empty
            // password.
            if (motdepasse == "") { Info(Langues.m15); return false; }
            if (!Mdp.MDPexist)
            {
                Mdp.MDP = motdepasse;
                // The hash stored here is what later runs compare against in the else-if branch.
                Mdp.MD5 = new md5e { MD5 = motdepasse }.MD5;
                Mdp.MDPexist = true;
                new CreaCle().CLEF = "";
                // S.xml is sealed with the keys read back from C.xml.
                _ = new CreaCle().CLEF;
                Mdp.SIGNA = CreaPuPriv.LESCLEF;
                Mdp.MD5SIGNA = new md5e { MD5 = Mdp.SIGNA }.MD5;
                new Signature().SIGN = "";
                Sauve();
            }
            else if (new md5e { MD5 = motdepasse }.MD5 != Mdp.MD5)
            {
                // The account row and folder split stay disabled and MDPok stays unset.
                Info(Langues.m16);
                return false;
            }
            // Reached by both the first-run and the checked-password branch.
            Mdp.MDP = motdepasse;
            Mdp.MDPok = true;
            // Reading loads C.xml into Mdp.CLEF and VECTEUR, and S.xml into Mdp.SIGNA and MD5SIGNA.
            _ = new CreaCle().CLEF;
            _ = new Signature().SIGN;
            // A mismatch means S.xml no longer matches its stored hash; unlocking stops with m17
            // shown and nothing enabled.
            Mdp.SIGNOK = new md5e { MD5 = Mdp.SIGNA }.MD5 == Mdp.MD5SIGNA;
            if (!Mdp.SIGNOK)
            {
                Info(Langues.m17);
                return false;
            }
            // SIGNA holds the public and the private key joined by "^^*-*^^": first part public,
            // second private.
            string[] paire = Mdp.SIGNA.Split(new string[] { "^^*-*^^" }, StringSplitOptions.None);
            Mdp.PUB = paire[0];
            Mdp.PRIV = paire[1];
            textMdp.Text = "";
            Info("");
            flowCompte.Enabled = true;
            splitContainer1.Enabled = true;
            // The timer starts only now, so M.dat is never polled or decrypted before the keys are
            // loaded.
            timer1.Start();
            return true;
        }

        private void buttonMdp_Click(object sender, EventArgs e)
        {
            Deverrouille(textMdp.Text);
        }

        private void comboLangue_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the work when the chosen language is already loaded, as during construction.
            if (comboLangue.Text == Langues.Langage) return;
            SetLang.Charge = comboLangue.Text;
            Libelles();
            Sauve();
        }

        /// <summary>
        /// Saves the window's place, the splitters and the language in config.xml.
        /// </summary>
        internal void Sauve()
        {
            // When maximized or minimized, Bounds is not the normal window, so RestoreBounds is
            // saved and the next run reopens at the normal size, with WINMAXI maximizing it again.
            Rectangle r = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            Fen.POSX = r.X;
            Fen.POSY = r.Y;
            Fen.TAILLEW = r.Width;
            Fen.TAILLEH = r.Height;
            Memo.WINMAXI = WindowState == FormWindowState.Maximized ? "1" : "0";
            Split.S1 = splitContainer1.SplitterDistance;
            Split.S2 = splitContainer2.SplitterDistance;
            // Setting LL writes config.xml from Fen, Split and Memo, so all three must be filled
            // first, as above.
            new LectureL().LL = "";
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            Sauve();
        }

        /// <summary>
        /// Connects with the account fields as the workers do and lists the selectable folders.
        /// </summary>
        internal void Connecte()
        {
            if (textServeur.Text == "" || textAdresse.Text == "") { Info(Langues.m18); return; }
            // Memo is filled before connecting because Connexion reads these fields; they stay set
            // for later actions even if the login fails.
            Memo.AIMAP = textServeur.Text;
            Memo.APORT = textPort.Text;
            Memo.ASSL = comboMode.Text;
            Memo.ACOMPTE = textAdresse.Text;
            Memo.APASS = textPasse.Text;
            try
            {
                Imap imap = new EnrMails().Connexion(Memo.ACOMPTE);
                // Cleared only after a successful login, so a failed connect leaves the earlier
                // folder list in place.
                listDossiers.Items.Clear();
                comboDest.Items.Clear();
                foreach (FolderInfo folder in imap.GetFolders())
                {
                    if (folder.CanSelect)
                    {
                        listDossiers.Items.Add(folder.Name);
                        comboDest.Items.Add(folder.Name);
                    }
                }
                // Only used to list folders; each action opens its own connection.
                imap.Close();
                flowActions.Enabled = true;
                Info("");
            }
            catch (Exception ex)
            {
                Info(Langues.m19 + " " + ex.Message);
                Wlog.WLOG = "Err connect: " + ex;
            }
        }

        private void buttonConnexion_Click(object sender, EventArgs e)
        {
            Connecte();
        }

        private string Dossier()
        {
            // For example account "a@b" gives DOSSIERSTOCK + "a@b\" + uuid + "\", the same
            // directory EnrMails builds from its first and third fields.
            return Memo.DOSSIERSTOCK + Memo.AFFICHELECOMPTE + "\\" + Memo.AFFICHELEUUIDDOSSIER + "\\";
        }

        private string UUID(string dossier)
        {
            // MD5 of "account^folder": the same name under two accounts gets two directories, and
            // one folder gets the same directory on every run.
            return new md5e { MD5 = Memo.ACOMPTE + "^" + dossier }.MD5;
        }

        private void listDossiers_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listDossiers.SelectedItem == null) return;
            Memo.AFFICHELECOMPTE = Memo.ACOMPTE;
            Memo.AFFICHELEDOSSIER = listDossiers.SelectedItem.ToString();
            Memo.AFFICHELEUUIDDOSSIER = UUID(Memo.AFFICHELEDOSSIER);
            // Reset so that, if M.dat does not exist yet, the timer sees a changed write time once
            // EnrMails writes it and loads the list then.
            Memo.DERNMODIF = "";
            listMails.Items.Clear();
            textLecture.Text = "";
            if (File.Exists(Dossier() + "M.dat")) ChargeListe();
        }

        /// <summary>
        /// Shows the shown folder's M.dat: sender, subject, date, size and seen of each record.
        /// </summary>
        internal void ChargeListe()
        {
            try
            {
                // Taken before reading, so a rewrite between these two lines shows a newer time on
                // the next tick and reloads again instead of being missed.
                string modif = File.GetLastWriteTime(Dossier() + "M.dat").ToString("o");
                string[] lignes = File.ReadAllLines(Dossier() + "M.dat");
                listMails.BeginUpdate();
                listMails.Items.Clear();
                // Line 1 is the folder's header.
                foreach (string ligne in lignes.Skip(1))
                {
                    string[] champs = Signature.DecryptString(ligne).Split('^');
                    // Any line that does not decrypt to all ten fields is skipped. Shown columns:
                    // 2 sender, 3 subject, 4 date, 5 size, 8 seen ("N" or "S").
                    if (champs.Length < 10) continue;
                    ListViewItem item = new ListViewItem(new string[] { champs[2], champs[3], champs[4], champs[5], champs[8] });
                    // The full record rides on the item: Ouvre reads fields 0, 1, 8 and 9, and
                    // Selection reads the UID in field 1.
                    item.Tag = champs;
                    listMails.Items.Add(item);
                }
                listMails.EndUpdate();
                // Set only after a full load, so after a failure the timer keeps retrying each
                // second.
                Memo.DERNMODIF = modif;
            }
            catch (Exception ex)
            {
                Wlog.WLOG = "Err liste: " + ex;
            }
        }

        /// <summary>
        /// Reloads the list whenever M.dat was rewritten, by EnrMails or any worker.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (Memo.AFFICHELEDOSSIER == "" || !File.Exists(Dossier() + "M.dat")) return;
            // Compared as round-trip ("o") strings, the same form ChargeListe stores.
            if (File.GetLastWriteTime(Dossier() + "M.dat").ToString("o") != Memo.DERNMODIF) ChargeListe();
        }

        private void listMails_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // A second click on the same column reverses the order.
            if (Memo.DERCLICK == e.Column.ToString() && Trieur.SortOrder == SortOrder.Ascending) Trieur.SortOrder = SortOrder.Descending;
            else Trieur.SortOrder = SortOrder.Ascending;
            // Clicks on one column go Ascending, Descending, then Ascending again; a new column
            // always starts Ascending.
            Trieur.SortColumn = e.Column;
            Memo.DERCLICK = e.Column.ToString();
            listMails.ListViewItemSorter = Trieur;
            listMails.Sort();
        }

        internal void Actualise()
        {
            if (Memo.AFFICHELEDOSSIER == "") { Info(Langues.m22); return; }
            Info("");
            // Same three fields, in the order EnrMails splits them: account, folder, folder UUID.
            string requete = Memo.AFFICHELECOMPTE + "^" + Memo.AFFICHELEDOSSIER + "^" + Memo.AFFICHELEUUIDDOSSIER;
            // Runs off the UI thread; the list is not updated from here but by the timer once
            // M.dat's write time changes, and IsBackground lets the app close mid-run.
            Thread enr = new Thread(() => { new EnrMails().ENREMAIL = requete; });
            enr.IsBackground = true;
            enr.Start();
        }

        private void buttonActualiser_Click(object sender, EventArgs e)
        {
            Actualise();
        }

        internal void Telecharge()
        {
            if (Memo.AFFICHELEDOSSIER == "") { Info(Langues.m22); return; }
            Info("");
            // Order read as: directory^server^mode^port^account^password^folder^count, the count
            // being the rows now shown.
            new EnrFich().EF = Dossier() + "^" + Memo.AIMAP + "^" + Memo.ASSL + "^" + Memo.APORT + "^" + Memo.AFFICHELECOMPTE + "^" + Memo.APASS + "^" + Memo.AFFICHELEDOSSIER + "^" + listMails.Items.Count;
        }

        private void buttonTelecharger_Click(object sender, EventArgs e)
        {
            Telecharge();
        }

        /// <summary>
        /// Shows the downloaded message's text and attachment names, then marks it read.
        /// </summary>
        internal void Ouvre(ListViewItem item)
        {
            string[] champs = (string[])item.Tag;
            // Field 0 is the record's name, which EnrMails fills with the UID; the message is
            // name.eml and its attachment list name.emla.
            string fichier = Dossier() + champs[0];
            if (!File.Exists(fichier + ".eml")) { Info(Langues.m21); return; }
            Info("");
            IMail mail = new MailBuilder().CreateFromEml(Signature.DecryptString(File.ReadAllText(fichier + ".eml")));
            // The first '^' part is skipped and empty names dropped: "x^a.pdf^^b.png" shows
            // "a.pdf, b.png".
            string[] pj = Signature.DecryptString(File.ReadAllText(fichier + ".emla")).Split('^');
            textLecture.Text = mail.Text + "\r\n\r\n" + Langues.m14 + " " + string.Join(", ", pj.Skip(1).Where(p => p != ""));
            // Only records still marked "N" are sent to MajSee, with the UID (field 1) and the
            // Gmail id (field 9).
            if (champs[8] == "N")
                new MajSee().EmailVu = Memo.AFFICHELEDOSSIER + "^" + champs[1] + "^" + Memo.AIMAP + "^" + Memo.ASSL + "^" + Memo.APORT + "^" + Memo.AFFICHELECOMPTE + "^" + Memo.APASS + "^" + Dossier() + "^" + champs[9];
        }

        private void listMails_ItemActivate(object sender, EventArgs e)
        {
            if (listMails.SelectedItems.Count > 0) Ouvre(listMails.SelectedItems[0]);
        }

        /// <summary>
        /// The selected messages' UIDs as "UID*UID*".
        /// </summary>
        private string Selection()
        {
            string liste = "";
            // For UIDs 12 and 15 this gives "12*15*".
            foreach (ListViewItem item in listMails.SelectedItems) liste += ((string[])item.Tag)[1] + "*";
            // Callers treat the empty string as "nothing selected" and stop.
            if (liste == "") Info(Langues.m20);
            return liste;
        }

        internal void Deplace()
        {
            string liste = Selection();
            if (liste == "") return;
            if (comboDest.SelectedItem == null) { Info(Langues.m22); return; }
            Info("");
            // The destination UUID is built as for a selected folder, so moved data goes to the
            // directory that selecting the destination would read.
            new CopyFiles().COPIER = Memo.AFFICHELECOMPTE + "^" + Memo.APORT + "^" + Memo.ASSL + "^" + Memo.AIMAP + "^" + Memo.APASS + "^" + Memo.AFFICHELEDOSSIER + "^" + Memo.AFFICHELEUUIDDOSSIER + "^" + comboDest.Text + "^" + UUID(comboDest.Text) + "^" + liste;
        }

        private void buttonDeplacer_Click(object sender, EventArgs e)
        {
            Deplace();
        }

        internal void Supprime()
        {
            string liste = Selection();
            if (liste == "") return;
            Info("");
            new SupprimMails().EFFACE = Memo.AFFICHELECOMPTE + "^" + Memo.APORT + "^" + Memo.ASSL + "^" + Memo.AIMAP + "^" + Memo.APASS + "^" + Memo.AFFICHELEDOSSIER + "^" + Memo.AFFICHELEUUIDDOSSIER + "^" + liste;
        }

        private void buttonSupprimer_Click(object sender, EventArgs e)
        {
            Supprime();
        }
    }
}
