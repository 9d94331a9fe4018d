/*
 * Runs the program's startup paths through Form1, with the ValdeZo folder either wiped
 * (Aide.PremierDemarrage) or kept (Aide.Demarre). Demarre clears the Mdp and Memo fields and
 * builds a new Form1, so a second Deverrouille has to rebuild its state from the files the first
 * one wrote. The paths covered are the first password, the reloaded keys and a broken signature,
 * the language choice, the saved window layout, and a connection error written to the log. The
 * last tests check md5e, ChargLangage and DefaultListViewSorter directly. All of them share static
 * state and the same folder on disk, which is why the assembly turns off parallel test runs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ValdeZo.Tests
{
    public class DemarrageTests
    {
        [Fact]
        public void PremierMotDePassePuisDeverrouillage()
        {
            Form1 f = Aide.PremierDemarrage();
            // An empty password is refused with its own message, before any password is stored.
            Assert.False(f.Deverrouille(""));
            Assert.Equal("Enter a password.", f.labelInfo.Text);
            // The first non-empty password is taken as the new master password and creates
            // config.xml, C.xml and S.xml.
            Assert.True(f.Deverrouille("abc"));
            Assert.True(f.flowCompte.Enabled);
            foreach (string fichier in new[] { "config.xml", "C.xml", "S.xml" })
                Assert.True(File.Exists(Path.Combine(Aide.AppData, fichier)), fichier);

            // After the restart the form is locked again, and a password one letter off ("abd")
            // must be refused without enabling the account panel.
            f = Aide.Demarre();
            Assert.False(f.flowCompte.Enabled);
            Assert.False(f.Deverrouille("abd"));
            Assert.Equal("Wrong password.", f.labelInfo.Text);
            Assert.False(f.flowCompte.Enabled);
            Assert.True(f.Deverrouille("abc"));
            Assert.True(Mdp.MDPok);
        }

        [Fact]
        public void ClesRelues()
        {
            // Eight characters at least: CreaCle salts with the password itself, and a shorter salt
            // leaves C.xml holding its error marker.
            Aide.PremierDemarrage().Deverrouille("cle-maitre-2026");
            // The key values are kept here so they can be compared with what a fresh unlock reads
            // back from disk.
            string clef = Mdp.CLEF, vecteur = Mdp.VECTEUR, signa = Mdp.SIGNA;
            Assert.Equal(16, clef.Length);
            Assert.NotEqual(clef, vecteur);
            Assert.StartsWith("<RSAKeyValue>", Mdp.PUB);
            Assert.Contains("<D>", Mdp.PRIV);

            Form1 f = Aide.Demarre();
            Assert.True(f.Deverrouille("cle-maitre-2026"));
            Assert.Equal(clef, Mdp.CLEF);
            Assert.Equal(vecteur, Mdp.VECTEUR);
            Assert.Equal(signa, Mdp.SIGNA);
            Assert.True(Mdp.SIGNOK);

            // S.xml sealed with another key: the local keys are damaged.
            File.Delete(Path.Combine(Aide.AppData, "S.xml"));
            Mdp.CLEF = "une-autre-clef!!";
            new Signature().SIGN = "";
            // Demarre clears CLEF again, so this unlock reloads the keys and checks them against
            // the S.xml just rewritten under the other key, and the check must fail.
            f = Aide.Demarre();
            Assert.False(f.Deverrouille("cle-maitre-2026"));
            Assert.False(Mdp.SIGNOK);
            Assert.Equal("The local keys are damaged.", f.labelInfo.Text);
            Assert.False(f.flowCompte.Enabled);
        }

        [Fact]
        public void LangueChoisieEtGardee()
        {
            Form1 f = Aide.PremierDemarrage();
            Assert.Equal("Security", f.Text);
            // Choosing "de" retitles the window at once, without waiting for a restart.
            f.comboLangue.SelectedItem = "de";
            Assert.Equal("Sicherheit", f.Text);
            // Demarre does not reset Langues, so the title alone would survive. The combo's
            // selection is the part that shows the choice was kept.
            f = Aide.Demarre();
            Assert.Equal("Sicherheit", f.Text);
            Assert.Equal("de", f.comboLangue.SelectedItem);
        }

        [Fact]
        public void ChaqueLangueChargeeEtInconnueEnAnglais()
        {
            ChargLangage langue = new ChargLangage();
            // One ChargLangage object loads the eight codes in turn. Each load must fill m22, and
            // the eight t1 values must all differ, so a language left as a copy of another fails
            // the count of 8.
            string[] titres = new[] { "en", "fr", "de", "it", "pl", "pt", "es", "nl" }.Select(code =>
            {
                langue.Charge = code;
                Assert.NotEqual("", Langues.m22);
                return Langues.t1;
            }).ToArray();
            Assert.Equal(8, titres.Distinct().Count());
            langue.Charge = "fr";
            Assert.Equal("Mot de passe incorrect.", Langues.m16);
            // An unknown code such as "xx" falls back to the English texts.
            langue.Charge = "xx";
            Assert.Equal("Wrong password.", Langues.m16);
        }

        [Fact]
        public void ReglagesGardesALaFermeture()
        {
            Form1 f = Aide.PremierDemarrage();
            f.Deverrouille("abc");
            f.Show();
            // These values are only saved when the window closes, so they are set after Show and
            // before Close.
            f.Location = new Point(123, 77);
            f.Size = new Size(900, 650);
            f.splitContainer1.SplitterDistance = 210;
            f.splitContainer2.SplitterDistance = 333;
            f.Close();

            f = Aide.Demarre();
            f.Show();
            Assert.Equal(new Point(123, 77), f.Location);
            Assert.Equal(new Size(900, 650), f.Size);
            Assert.Equal(210, f.splitContainer1.SplitterDistance);
            Assert.Equal(333, f.splitContainer2.SplitterDistance);
            // Without any unlock, Mdp.MD5 already holds the md5e of "abc", read back from
            // config.xml.
            Assert.Equal(new md5e { MD5 = "abc" }.MD5, Mdp.MD5);
            Assert.True(Mdp.MDPexist);
            f.Close();

            // A value that does not read as a number ends the reading, and the next save still
            // rewrites the file.
            string config = Path.Combine(Aide.AppData, "config.xml");
            // The test takes L3 to hold the 210 written for splitContainer1. Turning it into "x"
            // must not stop the next Close from writing a numeric value back.
            File.WriteAllText(config, File.ReadAllText(config).Replace("L3=\"210\"", "L3=\"x\""));
            f = Aide.Demarre();
            f.Show();
            f.Close();
            Assert.Contains("L3=\"", File.ReadAllText(config));
            Assert.DoesNotContain("L3=\"x\"", File.ReadAllText(config));
        }

        [Fact]
        public void ErreurDeConnexionAuJournal()
        {
            Form1 f = Aide.PremierDemarrage();
            f.Deverrouille("abc");
            // With no server and no address, the form stops at a message instead of trying to
            // connect.
            f.Connecte();
            Assert.Equal("Enter the server and the address.", f.labelInfo.Text);
            f.textServeur.Text = "127.0.0.1";
            // Nothing listens on port 1 of the loopback address, so the connection is refused. The
            // error must appear in that day's Log/logyyyyMMdd.dat file under "Err connect".
            f.textPort.Text = "1";
            f.comboMode.SelectedItem = "0";
            f.textAdresse.Text = Aide.Compte;
            f.Connecte();
            Assert.StartsWith("Connection refused:", f.labelInfo.Text);
            string journal = File.ReadAllText(Path.Combine(Aide.AppData, "Log", "log" + DateTime.Now.ToString("yyyyMMdd") + ".dat"));
            Assert.Contains("Err connect", journal);
        }

        [Fact]
        public void Md5eReecritLesCaracteres10A13()
        {
            // MD5("abc") = 900150983CD24FB0D6963F7D28E17F72; D24F = 53839 becomes 53839 / 2 + 3 = 0x692A.
            Assert.Equal("900150983C692AB0D6963F7D28E17F72", new md5e { MD5 = "abc" }.MD5);
        }

        [Fact]
        public void TriCroissantDecroissantEtAucun()
        {
            // Column 1 compares the second texts, "b" and "A". "b" sorts after "A", so ascending
            // gives a positive result, descending flips the sign, and SortOrder.None gives 0.
            ListViewItem a = new ListViewItem(new[] { "x", "b" });
            ListViewItem b = new ListViewItem(new[] { "y", "A" });
            DefaultListViewSorter trieur = new DefaultListViewSorter(1);
            Assert.True(trieur.Compare(a, b) > 0);
            trieur.SortOrder = SortOrder.Descending;
            Assert.True(trieur.Compare(a, b) < 0);
            trieur.SortOrder = SortOrder.None;
            Assert.Equal(0, trieur.Compare(a, b));
        }
    }
}
