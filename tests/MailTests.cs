/*
 * Drives the mail jobs through Form1 against the local Dovecot, which Aide.Boite restarts with
 * three messages in INBOX already listed. The tests check four things: the encrypted folder index
 * M.dat and its copies M2 to M4, the downloaded .eml, .emla and .emlc files, the rows of
 * listMails, and the server's own view of the mailbox through doveadm. Index lines are
 * caret-separated and decrypted one by one with Signature.DecryptString. Background jobs report
 * through Memo slots such as LOADDOS01, MM01 to MM10, EFFACER01 and COPIER01, which read "1" while
 * busy and "0" once done, so the tests poll these with Aide.Attend.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ValdeZo.Tests
{
    /// <summary>
    /// The mail jobs through Form1, against the Dovecot of stubs/imap, restarted by each test.
    /// </summary>
    public class MailTests
    {
        /// <summary>
        /// Picks the row whose Tag string array holds the UID at index 1. Single throws if no row
        /// or more than one row matches.
        /// </summary>
        static ListViewItem Ligne(Form1 f, string uid)
        {
            return f.listMails.Items.Cast<ListViewItem>().Single(i => ((string[])i.Tag)[1] == uid);
        }

        static string Lit(string fichier)
        {
            // Decrypts a whole downloaded file as one string, unlike M.dat, which is decrypted
            // line by line.
            return Signature.DecryptString(File.ReadAllText(fichier));
        }

        [Fact]
        public void DossiersListesEtIndexe()
        {
            Form1 f = Aide.Boite();
            // Ordered before comparing, so the folder order given by the server does not matter.
            Assert.Equal(new[] { "Archive", "INBOX", "Trash" }, f.listDossiers.Items.Cast<string>().OrderBy(d => d));
            string dossier = Aide.Dossier("INBOX");
            string[] lignes = File.ReadAllLines(dossier + "M.dat");
            // The header line is account^folder^md5e(account^folder)^count. The hash is the same
            // one Aide.Dossier uses to name the folder's directory.
            Assert.Equal(Aide.Compte + "^INBOX^" + new md5e { MD5 = Aide.Compte + "^INBOX" }.MD5 + "^3", Signature.DecryptString(lignes[0]));
            string[] champs = Signature.DecryptString(lignes[2]).Split('^');
            // The server's 14:30 UTC date is stored in local time, because the envelope's date is
            // converted with LocalDateTime before it is formatted.
            string date = new DateTimeOffset(2026, 12, 8, 14, 30, 0, TimeSpan.Zero).LocalDateTime.ToString("yyyy-MM-dd HH:mm");
            Assert.Equal(new[] { "2", "2" }, champs.Take(2));
            Assert.Contains("carol@example.test", champs[2]);
            Assert.Equal(new[] { "Quarterly report", date }, champs.Skip(3).Take(2));
            Assert.True(Convert.ToInt32(champs[5]) > 300);
            Assert.Contains(Aide.Compte, champs[6]);
            Assert.Equal(new[] { "report@example.test", "N", "0" }, champs.Skip(7));
            // After a fresh index the three backup copies are byte-for-byte equal to M.dat.
            foreach (string copie in new[] { "M2.dat", "M3.dat", "M4.dat" })
                Assert.Equal(File.ReadAllBytes(dossier + "M.dat"), File.ReadAllBytes(dossier + copie));
            // The row's columns after the first repeat the index fields: subject, date, size and
            // seen letter.
            Assert.Equal(new[] { "Quarterly report", date, champs[5], "N" }, Ligne(f, "2").SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(s => s.Text));
        }

        [Fact]
        public void TriParColonneEtInverse()
        {
            Form1 f = Aide.Boite();
            // OnColumnClick is protected, so it is called through reflection to raise ColumnClick
            // as a header click would. A second click on the same column reverses the order.
            MethodInfo clic = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
            clic.Invoke(f.listMails, new object[] { new ColumnClickEventArgs(1) });
            Assert.Equal(new[] { "Alarm code", "Lunch on Friday", "Quarterly report" }, f.listMails.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
            clic.Invoke(f.listMails, new object[] { new ColumnClickEventArgs(1) });
            Assert.Equal(new[] { "Quarterly report", "Lunch on Friday", "Alarm code" }, f.listMails.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
        }

        [Fact]
        public void TelechargeLitEtMarqueLu()
        {
            Form1 f = Aide.Boite();
            f.Ouvre(Ligne(f, "2"));
            // A message that is listed but not yet downloaded can be opened, and it only shows
            // this notice.
            Assert.Equal("This message is not downloaded yet.", f.labelInfo.Text);

            f.Telecharge();
            string fichier = Aide.Dossier("INBOX") + "2";
            Aide.Attend(() => Memo.LOADDOS01 == "0" && File.Exists(Aide.Dossier("INBOX") + "3.emlc"));
            // .emla holds the attachment count and the attachment names, such as "1^report.txt"
            // here and "0^" for UID 1, which has no attachment.
            Assert.Equal("1^report.txt", Lit(fichier + ".emla"));
            // .eml keeps the full message including the attachment's text, while .emlc keeps the
            // body with the attachments removed.
            Assert.Contains("Sales rose by ten per cent.", Lit(fichier + ".eml"));
            Assert.Contains("The report is attached.", Lit(fichier + ".emlc"));
            Assert.DoesNotContain("Sales rose", Lit(fichier + ".emlc"));
            Assert.Equal("0^", Lit(Aide.Dossier("INBOX") + "1.emla"));

            f.Ouvre(Ligne(f, "2"));
            Assert.Equal("", f.labelInfo.Text);
            Assert.Contains("The report is attached.", f.textLecture.Text);
            Assert.Contains("report.txt", f.textLecture.Text);
            // Opening a downloaded message marks it seen in the background. The row's column 4
            // turns to "S", and only UID 2 gets \Seen on the server.
            Aide.Attend(() => Ligne(f, "2").SubItems[4].Text == "S");
            Assert.Contains("\\Seen", Aide.Doveadm("fetch -u " + Aide.Compte + " flags mailbox INBOX uid 2"));
            Assert.DoesNotContain("\\Seen", Aide.Doveadm("fetch -u " + Aide.Compte + " flags mailbox INBOX uid 1"));

            // A backup copy that cannot be replaced fails both passes after the swap: M.dat stays.
            Aide.Attend(() => Memo.MM01 == "0");
            // A directory with the same name makes every file write to M3.dat fail.
            File.Delete(Aide.Dossier("INBOX") + "M3.dat");
            Directory.CreateDirectory(Aide.Dossier("INBOX") + "M3.dat");
            f.Ouvre(Ligne(f, "1"));
            Aide.Attend(() => Memo.MM01 == "1");
            Aide.Attend(() => Memo.MM01 == "0");
            // UID 1's line, starting "1^1^", must still end in "^S^0". The seen update reached
            // M.dat even though the backup copy could not be written.
            Assert.Contains(File.ReadAllLines(Aide.Dossier("INBOX") + "M.dat"), l => Signature.DecryptString(l).StartsWith("1^1^") && Signature.DecryptString(l).EndsWith("^S^0"));
        }

        [Fact]
        public void DeplaceVersArchive()
        {
            Form1 f = Aide.Boite();
            f.Deplace();
            // Nothing is selected yet, so the move stops at a message.
            Assert.Equal("Select messages first.", f.labelInfo.Text);
            Ligne(f, "1").Selected = true;
            f.comboDest.SelectedItem = "Archive";
            f.Deplace();
            Assert.Equal("", f.labelInfo.Text);
            // The move drops the row from INBOX and creates Archive's own index directory with its
            // M.dat.
            Aide.Attend(() => f.listMails.Items.Count == 2 && File.Exists(Aide.Dossier("Archive") + "M.dat"));
            Assert.Contains("Lunch on Friday", Aide.Doveadm("fetch -u " + Aide.Compte + " hdr.subject mailbox Archive all"));
            Assert.DoesNotContain("Lunch on Friday", Aide.Doveadm("fetch -u " + Aide.Compte + " hdr.subject mailbox INBOX all"));
            Assert.Contains("^Lunch on Friday^", Signature.DecryptString(File.ReadAllLines(Aide.Dossier("Archive") + "M.dat")[1]));
        }

        [Fact]
        public void Supprime()
        {
            Form1 f = Aide.Boite();
            f.Supprime();
            Assert.Equal("Select messages first.", f.labelInfo.Text);
            Ligne(f, "3").Selected = true;
            f.Supprime();
            Assert.Equal("", f.labelInfo.Text);
            // Deleting UID 3 ("Alarm code") removes it from the list, from the server, and from
            // every index line after the header.
            Aide.Attend(() => f.listMails.Items.Count == 2);
            Assert.DoesNotContain("Alarm code", Aide.Doveadm("fetch -u " + Aide.Compte + " hdr.subject mailbox INBOX all"));
            Assert.DoesNotContain(File.ReadAllLines(Aide.Dossier("INBOX") + "M.dat").Skip(1), l => Signature.DecryptString(l).Contains("Alarm code"));
        }

        [Fact]
        public void ConnexionsRefusees()
        {
            Form1 f = Aide.Boite();
            // A snapshot of the index, used to show that the refused jobs below leave it
            // byte-for-byte unchanged.
            byte[] index = File.ReadAllBytes(Aide.Dossier("INBOX") + "M.dat");

            // A refused login frees the worker's slot and leaves the index as it was.
            Memo.APASS = "faux";
            Ligne(f, "1").Selected = true;
            f.Supprime();
            // Waits for the delete job to take its slot and then release it, even though its login
            // failed.
            Aide.Attend(() => Memo.EFFACER01 == "1");
            Aide.Attend(() => Memo.EFFACER01 == "0");
            f.comboDest.SelectedItem = "Archive";
            f.Deplace();
            Aide.Attend(() => Memo.COPIER01 == "1");
            Aide.Attend(() => Memo.COPIER01 == "0");
            Assert.Equal(index, File.ReadAllBytes(Aide.Dossier("INBOX") + "M.dat"));
            Assert.Contains("Lunch on Friday", Aide.Doveadm("fetch -u " + Aide.Compte + " hdr.subject mailbox INBOX all"));

            // All ten slots busy: the overflow worker, refused, frees none of them.
            Memo.MM01 = Memo.MM02 = Memo.MM03 = Memo.MM04 = Memo.MM05 = Memo.MM06 = Memo.MM07 = Memo.MM08 = Memo.MM09 = Memo.MM10 = "1";
            MajSee vu = new MajSee();
            // EmailVu fields in order: folder, UID, server, mode, port, account, password, local
            // folder and a final 0.
            vu.EmailVu = "INBOX^1^127.0.0.1^0^10143^" + Aide.Compte + "^faux^" + Aide.Dossier("INBOX") + "^0";
            ((Thread)typeof(MajSee).GetField("PLUST", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(vu)).Join();
            // MM01 still reads "1", so the refused overflow worker released no slot it had not
            // taken. The slots are then set back to "0" for later jobs.
            Assert.Equal("1", Memo.MM01);
            Memo.MM01 = Memo.MM02 = Memo.MM03 = Memo.MM04 = Memo.MM05 = Memo.MM06 = Memo.MM07 = Memo.MM08 = Memo.MM09 = Memo.MM10 = "0";

            Aide.Connecte(f, "faux");
            Assert.StartsWith("Connection refused:", f.labelInfo.Text);

            // A certificate this machine does not trust is refused.
            Aide.Connecte(f, "alice-pass");
            f.textPort.Text = "10993";
            f.comboMode.SelectedItem = "1";
            f.Connecte();
            Assert.StartsWith("Connection refused:", f.labelInfo.Text);
            Assert.Contains("certificate", f.labelInfo.Text);
        }
    }
}
