/*
 * Marks one mail message as read on its IMAP server, then sets a flag in the matching record of a
 * local encrypted list file. Assigning a caret-separated request to EmailVu runs SelectMaj, which
 * hands it to the first of ten workers whose Memo slot flag is "0", or to Plus once all ten are
 * "1". Each slot worker sets its flag to "1", does the work on a new thread and resets the flag to
 * "0" on every exit path. The worker logs in, marks the matching unseen message, closes the
 * session, then rewrites M.dat through Mx.dat and refreshes three backup copies, using
 * EncryptString and DecryptString with one shared derived key.
 */
using Limilabs.Client.IMAP;
using Limilabs.Mail;
using Limilabs.Mail.MIME;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;
using System.Security.Cryptography;
using Limilabs.Client;

namespace ValdeZo
{
    /// <summary>
    /// Keeps no request state of its own apart from the last thread started for each slot. Slot
    /// availability lives in Memo's flags, which are reached through the type name, so every
    /// instance of this class competes for the same ten slots.
    /// </summary>
    class MajSee
    {

        Log Wlog = new Log();
        /// <summary>
        /// Read once when the instance is built and sent as the client version in the IMAP ID
        /// information of every connection that this instance's workers open.
        /// </summary>
        string VPMver = Version.VER;

        /// <summary>
        /// Each field holds only the latest thread started for its slot, and PLUST holds only the
        /// latest overflow thread. A new dispatch replaces the reference, and this class never
        /// joins or inspects these threads after starting them.
        /// </summary>
        System.Threading.Thread maj01, maj02, maj03, maj04, maj05, maj06, maj07, maj08, maj09, maj10, PLUST;

        /// <summary>
        /// Dispatches one request to a worker and always returns an empty string. The request is
        /// split into positional elements: folder, id, IMAP host, connection mode, port, account,
        /// password, directory prefix for the data files, and Gmail id. The directory prefix is
        /// concatenated directly with file names such as "M.dat", so it must already end with a
        /// path separator.
        /// </summary>
        private string SelectMaj(string Valeur)
        {

            // StringSplitOptions.None keeps empty fields, so "a^^b" yields three elements. This
            // keeps later elements in their positions when an earlier one, such as the Gmail id
            // for a non-Gmail account, is empty.
            string[] Elem = Valeur.Split(new string[] { "^" },StringSplitOptions.None);
            // Slots are tested in a fixed order. With MM01 and MM02 at "1" and MM03 at "0", the
            // request goes to M03 even if later slots are also free. The chosen worker sets its
            // own flag before control returns here, so a second assignment made afterwards on the
            // same thread already sees that slot as busy.
            if (Memo.MM01 == "0")
            {
                // Elements are passed by position, and elements after the ninth are ignored. A
                // request with fewer than nine elements throws IndexOutOfRangeException in
                // whichever branch is chosen. That exception reaches the caller of EmailVu, no
                // thread starts, and no flag changes.
                M01(Elem[0], Elem[1], Elem[2], Elem[3], Elem[4], Elem[5], Elem[6], Elem[7], Elem[8]);
                return "";
            }
            else
                if (Memo.MM02 == "0")
                {
                    // Reached only when MM01 is "1". Each busy slot moves a request one step
                    // further down this chain.
                    M02(Elem[0], Elem[1], Elem[2], Elem[3], Elem[4], Elem[5], Elem[6], Elem[7], Elem[8]);
                    return "";
                }
                else
                    if (Memo.MM03 == "0")
                    {
                        M03(Elem[0], Elem[1], Elem[2], Elem[3], Elem[4], Elem[5], Elem[6], Elem[7], Elem[8]);
                        return "";
                    }
                    else
                        if (Memo.MM04 == "0")
                        {
                            M04(Elem[0], Elem[1], Elem[2], Elem[3], Elem[4], Elem[5], Elem[6], Elem[7], Elem[8]);
                            return "";
                        }
                        else
                            if (Memo.MM05 == "0")
                            {
                                M05(Elem[0], Elem[1], Elem[2], Elem[3], Elem[4], Elem[5], Elem[6], Elem[7], Elem[8]);
                                return "";
                            }
                            else
                                if (Memo.MM06 == "0")
                                {
                                    M06(Elem[0], Elem[1], Elem[2], Elem[3], Elem[4], Elem[5], Elem[6], Elem[7], Elem[8]);
                                    return "";
                                }
                                else
                                    if (Memo.MM07 == "0")
                                    {
                                        M07(Elem[0], Elem[1], Elem[2], Elem[3], Elem[4], Elem[5], Elem[6], Elem[7], Elem[8]);
                                        return "";
                                    }
                                    else
                                        if (Memo.MM08 == "0")
                                        {
                                            M08(Elem[0], Elem[1], Elem[2], Elem[3], Elem[4], Elem[5], Elem[6], Elem[7], Elem[8]);
                                            return "";
                                        }
                                        else
                                            if (Memo.MM09 == "0")
                                            {
                                                M09(Elem[0], Elem[1], Elem[2], Elem[3], Elem[4], Elem[5], Elem[6], Elem[7], Elem[8]);
                                                return "";
                                            }
                                            else
                                                if (Memo.MM10 == "0")
                                                {
                                                    // The last flagged slot, used only when MM01 to MM09
                                                    // are all "1".
                                                    M10(Elem[0], Elem[1], Elem[2], Elem[3], Elem[4], Elem[5], Elem[6], Elem[7], Elem[8]);
                                                    return "";
                                                }
                                                else
                                                {

                                                    // With all ten flags at "1", the request still runs,
                                                    // on a thread that sets no flag. In this branch, the
                                                    // number of workers running at once is not capped by
                                                    // the slot flags.
                                                    Plus(Elem[0], Elem[1], Elem[2], Elem[3], Elem[4], Elem[5], Elem[6], Elem[7], Elem[8]);
                                                    // Every branch returns the same empty string, and
                                                    // EmailVu discards it.
                                                    return "";
                                                }

        }
      
        /// <summary>
        /// A write-only entry point. Each assignment starts exactly one worker, and nothing is
        /// stored, so assigning the same text twice runs the whole IMAP and file sequence twice.
        /// </summary>
        public string EmailVu
        {
            // This setter is the only path into SelectMaj in this class.
            set { SelectMaj(value); }
        }

        /// <summary>
        /// Captures the nine request values in a closure and runs the whole IMAP and file sequence
        /// on a new thread, so the assigning thread never waits on the network or the disk. The
        /// result is visible only through the message's Seen flag on the server, the rewritten data
        /// files, and MM01 returning to "0".
        /// </summary>
        private void M01(string Ledossier, string UUID, string Cimap, string Cssl, string Cport, string Ccompte, string Cpass, string CheminM, string UUIDGmail)
        {
            maj01 = new System.Threading.Thread(()=>
                {
                    try
                    {
                        // Gmail decides two things below: which folder is selected and which
                        // envelope identifier is compared.
                        bool Gmail = false;
                        // The account is split on every "@", and element 1 is lowercased and
                        // compared with gmail.com, so an uppercase domain also matches. An account
                        // with no "@" makes element 1 out of range. The worker then ends in the
                        // outer catch before any connection is made, with MM01 back at "0".
                        string[] adresse = Ccompte.Split(new string[] { "@"},StringSplitOptions.None);
                        if (adresse[1].ToLower() == "gmail.com")
                            Gmail = true;
                        // Each request builds its own client, so the workers share only the static
                        // slot flags and the files under the directory prefix.
                        Imap imap = new Imap();
                        // The handler accepts a server certificate only when the platform reports
                        // no policy errors. It applies to both the SSL connection and the STARTTLS
                        // upgrade below.
                        imap.ServerCertificateValidate += new ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        // Identification data for servers that support the IMAP ID command. It has
                        // no effect on which message is matched.
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;
                        // The port element is never defaulted. An empty, non-numeric or
                        // out-of-Int32-range value throws here and ends the worker in the outer
                        // catch, with the slot freed.
                        int port = Convert.ToInt32(Cport);
                        // Mode "0" connects in clear text, "1" uses SSL from the first byte, and
                        // "2" connects in clear text and then upgrades with STARTTLS before any
                        // credentials are sent. The three tests are independent. Any other mode
                        // value makes no connect call before the login attempt.
                        if (Cssl == "0")
                            imap.Connect(Cimap, port);
                        if (Cssl == "1")
                            imap.ConnectSSL(Cimap, port);
                        if (Cssl == "2")
                        {
                            imap.Connect(Cimap, port);
                            imap.StartTLS();
                        }
                        try
                        {
                            // UseBestLogin lets the library choose an authentication method the
                            // server offers. A failed login closes the session, frees the slot and
                            // returns before any file is opened, so M.dat keeps the record
                            // unchanged.
                            imap.UseBestLogin(Ccompte, Cpass);
                        }
                        catch
                        {
                            imap.Close();
                            Memo.MM01 = "0";
                            return;
                        }
                        // The id to match is parsed as a 64-bit number. For Gmail it comes from
                        // the Gmail id element, otherwise from the id element. An empty or
                        // non-numeric element throws after login and ends the worker in the outer
                        // catch.
                        long UUIDD = 0;
                        if (Gmail)
                        {
                            // For Gmail, the folder element is ignored and the folder that the
                            // library classifies as All Mail is selected. The match then does not
                            // depend on which folder the request named.
                            CommonFolders folders = new CommonFolders(imap.GetFolders());
                            imap.Select(folders.AllMail);
                            UUIDD = Convert.ToInt64(UUIDGmail);
                        }
                        else
                        {
                            UUIDD = Convert.ToInt64(UUID);
                            imap.Select(Ledossier);
                        }

                        // Grows by one entry for each match, and the whole list is sent with each
                        // mark call. A second match therefore re-marks the first one as well.
                        List<long> SeenUIDs = new List<long>();
                        // Only messages that currently lack the Seen flag in the selected folder
                        // are fetched. If the target is already read, nothing is marked, but the
                        // local record below is still updated.
                        List<long> UnseenUIDs = imap.Search(Flag.Unseen);
                        // Envelope data is fetched for every unseen message in one call, so the
                        // cost grows with the folder's unread count rather than with the single id
                        // sought.
                        List<MessageInfo> messagesToProcess = imap.GetMessageInfoByUID(UnseenUIDs);
                        foreach (MessageInfo info in messagesToProcess)
                        {
                            if (Gmail)
                            {
                                // Both sides are compared as decimal text after UUIDD has gone
                                // through Int64 parsing. For example, a Gmail id element of "0042"
                                // becomes 42, and "42" then matches a message whose Gmail id
                                // prints as 42.
                                if (info.Envelope.GmailMessageId.ToString() == UUIDD.ToString())
                                {
                                    try
                                    {
                                        // Convert.ToUInt32 throws for a UID that does not fit in
                                        // 32 unsigned bits. The empty catch skips that message in
                                        // the same way as a failed mark call, and the loop moves
                                        // on to the next message.
                                        SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                        imap.MarkMessageSeenByUID(SeenUIDs);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            // This test is separate from the one above, but Gmail is fixed for the
                            // whole loop, so exactly one of the two branches runs for each
                            // message.
                            if (!Gmail)
                            {
                                // Outside Gmail, the match is on the envelope UID. IMAP UIDs are
                                // unique only within one mailbox, which is why the folder element
                                // was selected first.
                                if (info.Envelope.UID.ToString() == UUIDD.ToString())
                                {
                                    try
                                    {
                                        SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                        imap.MarkMessageSeenByUID(SeenUIDs);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                        // The session is closed before the file work, so neither the rewrite nor
                        // the retry pauses below keep the server connection open.
                        imap.Close();
                        // A leftover Mx.dat is removed first. The writer below opens in append
                        // mode, so without this delete, old lines would come before the new ones.
                        if (File.Exists(CheminM + "Mx.dat"))
                            File.Delete(CheminM + "Mx.dat");
                        // M.dat must exist under the directory prefix. If it is missing, this line
                        // throws, the outer catch frees the slot, and no file is changed.
                        StreamReader reader = new StreamReader(CheminM + "M.dat");
                        StreamWriter fichier1 = new StreamWriter(CheminM + "Mx.dat", true);
                        string s;
                        string ss = "";
                        // Each line of M.dat is one Base64 record. Once decrypted, its fields are
                        // separated by "^": field 1 is the key compared below, and field 8 is the
                        // one overwritten.
                        while ((s = reader.ReadLine()) != null)
                        {
                            // DecryptString returns "Error" on failure. That splits into a single
                            // field, so mot[1] throws and the worker stops in the outer catch.
                            // M.dat is then not replaced, and Mx.dat holds only the lines written
                            // so far.
                            string mots = DecryptString(s);
                            string[] mot = mots.Split(new string[] { "^" },StringSplitOptions.None);
                            // A line that does not match is written back exactly as read, without
                            // being re-encrypted.
                            ss = s;
                            // Raw string equality with the id element, not the parsed number used
                            // on the server, so an element of "0042" would not match a stored
                            // "42". For Gmail accounts too, the record is keyed by the id element,
                            // not by the Gmail id.
                            if (mot[1] == UUID)
                            {
                                // Rebuilds the record from fields 0 to 9 with field 8 set to S.
                                // For "a^42^b^c^d^e^f^g^N^h" and an id of "42", the new plaintext
                                // is "a^42^b^c^d^e^f^g^S^h". A matching record needs at least ten
                                // fields or mot[9] throws, and fields after index 9 are not
                                // carried over.
                                ss = EncryptString(mot[0] + "^" + mot[1] + "^" + mot[2] + "^" + mot[3] + "^" + mot[4] + "^" + mot[5] + "^" + mot[6] + "^" + mot[7] + "^S^" + mot[9]);
                            }
                            // Every line, changed or not, goes to Mx.dat in its original order, so
                            // the record count of the two files matches.
                            fichier1.WriteLine(ss);
                        }
                        // Both streams are closed before the swap, because the delete and move
                        // below need the files to be released.
                        reader.Close();
                        fichier1.Close();
                        // Runs only when the rewrite produced Mx.dat and M.dat is still present.
                        // If either is missing, the swap and the backup refresh are skipped and
                        // the slot is simply freed.
                        if (File.Exists(CheminM + "M.dat") && File.Exists(CheminM + "Mx.dat"))
                        {
                            try
                            {
                                // M.dat is deleted first because File.Move does not overwrite an
                                // existing target. On a first-pass success, the fixed pauses add
                                // 100 + 300 + 300 = 700 ms.
                                File.Delete(CheminM + "M.dat");
                                Thread.Sleep(100);
                                File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                                Thread.Sleep(300);
                                // The three backups are deleted and then recreated from the new
                                // M.dat, so after success all four files hold identical content.
                                // File.Delete does not raise an error when a backup is already
                                // absent.
                                File.Delete(CheminM + "M2.dat");
                                File.Delete(CheminM + "M3.dat");
                                File.Delete(CheminM + "M4.dat");
                                Thread.Sleep(300);
                                // The overwrite flag lets each copy succeed even if the backup
                                // file exists again by the time it runs.
                                File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                                File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                                File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                            }
                            catch
                            {
                                // After any failure in the first pass, the worker waits five
                                // seconds and runs the sequence once more, skipping the swap when
                                // Mx.dat has already become M.dat. If it fails again, the
                                // exception reaches the outer catch, which frees the slot.
                                Thread.Sleep(5000);
                                // If the first failure came after the move, Mx.dat is gone and
                                // M.dat already holds the new content, so only the backups are
                                // redone. If it came between the delete and the move, deleting the
                                // now-missing M.dat raises no error and the move completes the
                                // swap.
                                if (File.Exists(CheminM + "Mx.dat"))
                                {
                                    File.Delete(CheminM + "M.dat");
                                    Thread.Sleep(100);
                                    File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                                }
                                // A retry costs 5000 + 100 + 500 + 500 = 6100 ms of pauses when
                                // the swap is redone, and 6000 ms when it is skipped.
                                Thread.Sleep(500);
                                File.Delete(CheminM + "M2.dat");
                                File.Delete(CheminM + "M3.dat");
                                File.Delete(CheminM + "M4.dat");
                                Thread.Sleep(500);
                                File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                                File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                                File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                            }
                        }
                        // The slot is released on the success path, both after a clean first pass
                        // and after a completed retry.
                        Memo.MM01 = "0";
                        UnseenUIDs.Clear();
                        messagesToProcess.Clear();
                    }
                    catch (Exception)
                    {
                        // Catches any exception that escapes the steps above, such as a bad split,
                        // a failed connection, an unparsable id, a missing M.dat or a second
                        // failure in the retry, and makes slot 1 free for SelectMaj again.
                        Memo.MM01 = "0";
                    }
                });
            // The slot is marked busy before the thread starts, so the next request cannot take it
            // too.
            Memo.MM01 = "1";
            maj01.Start();
        }

        /// <summary>
        /// Runs the same sequence as M01, bound to flag MM02 and field maj02. M01 to M10 and Plus
        /// each carry their own copy of these steps, so a change in one worker's behaviour has to
        /// be repeated in each of them.
        /// </summary>
        private void M02(string Ledossier, string UUID, string Cimap, string Cssl, string Cport, string Ccompte, string Cpass, string CheminM, string UUIDGmail)
        {
            maj02 = new System.Threading.Thread(() =>
                {
                    try
                    {
                        bool Gmail = false;
                        string[] adresse = Ccompte.Split(new string[] { "@"},StringSplitOptions.None);
                        // Lowercasing makes an account whose domain reads GMAIL.COM take the Gmail
                        // path. A longer domain that merely ends in gmail.com does not, because
                        // the comparison is for exact equality.
                        if (adresse[1].ToLower() == "gmail.com")
                            Gmail = true;
                        Imap imap = new Imap();
                        imap.ServerCertificateValidate += new ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;
                        int port = Convert.ToInt32(Cport);
                        if (Cssl == "0")
                            imap.Connect(Cimap, port);
                        if (Cssl == "1")
                            imap.ConnectSSL(Cimap, port);
                        if (Cssl == "2")
                        {
                            imap.Connect(Cimap, port);
                            imap.StartTLS();
                        }
                        try
                        {
                            imap.UseBestLogin(Ccompte, Cpass);
                        }
                        catch
                        {
                            imap.Close();
                            // MM02 goes back to "0" here as well, so a wrong password frees the
                            // slot immediately and the next request can use it.
                            Memo.MM02 = "0";
                            return;
                        }
                        long UUIDD = 0;
                        if (Gmail)
                        {
                            CommonFolders folders = new CommonFolders(imap.GetFolders());
                            imap.Select(folders.AllMail);
                            UUIDD = Convert.ToInt64(UUIDGmail);
                        }
                        else
                        {
                            UUIDD = Convert.ToInt64(UUID);
                            imap.Select(Ledossier);
                        }

                        List<long> SeenUIDs = new List<long>();
                        List<long> UnseenUIDs = imap.Search(Flag.Unseen);
                        // Each returned info carries its UID and envelope. The loop reads only
                        // those two and the Gmail id, and never downloads message bodies.
                        List<MessageInfo> messagesToProcess = imap.GetMessageInfoByUID(UnseenUIDs);
                        foreach (MessageInfo info in messagesToProcess)
                        {
                            if (Gmail)
                            {
                                if (info.Envelope.GmailMessageId.ToString() == UUIDD.ToString())
                                {
                                    try
                                    {
                                        SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                        imap.MarkMessageSeenByUID(SeenUIDs);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            if (!Gmail)
                            {
                                if (info.Envelope.UID.ToString() == UUIDD.ToString())
                                {
                                    try
                                    {
                                        SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                        imap.MarkMessageSeenByUID(SeenUIDs);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                        imap.Close();
                        // Every worker given the same directory prefix uses this same Mx.dat name,
                        // and the slot flags do not order their file steps against each other.
                        if (File.Exists(CheminM + "Mx.dat"))
                            File.Delete(CheminM + "Mx.dat");
                        StreamReader reader = new StreamReader(CheminM + "M.dat");
                        StreamWriter fichier1 = new StreamWriter(CheminM + "Mx.dat", true);
                        string s;
                        string ss = "";
                        while ((s = reader.ReadLine()) != null)
                        {
                            string mots = DecryptString(s);
                            string[] mot = mots.Split(new string[] { "^" }, StringSplitOptions.None);
                            ss = s;
                            // Every record whose field 1 equals the id element is changed, so
                            // duplicate keys in M.dat all receive S in a single pass.
                            if (mot[1] == UUID)
                            {                             
                                ss = EncryptString(mot[0] + "^" + mot[1] + "^" + mot[2] + "^" + mot[3] + "^" + mot[4] + "^" + mot[5] + "^" + mot[6] + "^" + mot[7] + "^S^" + mot[9]);
                            }
                            fichier1.WriteLine(ss);
                        }
                        reader.Close();
                        fichier1.Close();
                        if (File.Exists(CheminM + "M.dat") && File.Exists(CheminM + "Mx.dat"))
                        {
                            try
                            {
                                // Between this delete and the move below, no file exists under the
                                // name M.dat. The retry path relies on Mx.dat still existing in
                                // that case so that it can finish the swap.
                                File.Delete(CheminM + "M.dat");
                                Thread.Sleep(100);
                                File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                                Thread.Sleep(300);
                                File.Delete(CheminM + "M2.dat");
                                File.Delete(CheminM + "M3.dat");
                                File.Delete(CheminM + "M4.dat");
                                Thread.Sleep(300);
                                File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                                File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                                File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                            }
                            catch
                            {
                                Thread.Sleep(5000);
                                if (File.Exists(CheminM + "Mx.dat"))
                                {
                                    File.Delete(CheminM + "M.dat");
                                    Thread.Sleep(100);
                                    File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                                }
                                Thread.Sleep(500);
                                File.Delete(CheminM + "M2.dat");
                                File.Delete(CheminM + "M3.dat");
                                File.Delete(CheminM + "M4.dat");
                                Thread.Sleep(500);
                                File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                                File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                                File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                            }
                        }
                        // Reached after both a clean first pass and a completed retry. Until this
                        // line, SelectMaj keeps skipping slot 2.
                        Memo.MM02 = "0";
                        UnseenUIDs.Clear();
                        messagesToProcess.Clear();
                    }
                    catch
                    {
                        // Frees MM02 for any escaped exception, whatever step the worker had
                        // reached.
                        Memo.MM02 = "0";
                    }
                });
            // Set on the dispatching thread. Within this class, only this worker's three resets
            // write "0" back to MM02.
            Memo.MM02 = "1";
            maj02.Start();
        }

        /// <summary>
        /// The third slot, with flag MM03 and field maj03. It is used only while MM01 and MM02 are
        /// both "1".
        /// </summary>
        private void M03(string Ledossier, string UUID, string Cimap, string Cssl, string Cport, string Ccompte, string Cpass, string CheminM, string UUIDGmail)
        {
            maj03 = new System.Threading.Thread(()=>
            {
                try
                {
                    bool Gmail = false;
                    string[] adresse = Ccompte.Split(new string[] { "@"},StringSplitOptions.None);
                    if (adresse[1].ToLower() == "gmail.com")
                        Gmail = true;
                    Imap imap = new Imap();
                    imap.ServerCertificateValidate += new ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@valdezo.example";
                    imap.IDInformation.Name = "ValdeZo";
                    imap.IDInformation.Vendor = "www.valdezo.example";
                    imap.IDInformation.Version = VPMver;
                    int port = Convert.ToInt32(Cport);
                    if (Cssl == "0")
                        imap.Connect(Cimap, port);
                    if (Cssl == "1")
                        imap.ConnectSSL(Cimap, port);
                    // With mode "2" and port 143, the client connects in clear text on that port
                    // and StartTLS upgrades the same connection before UseBestLogin sends
                    // credentials.
                    if (Cssl == "2")
                    {
                        imap.Connect(Cimap, port);
                        imap.StartTLS();
                    }
                    try
                    {
                        imap.UseBestLogin(Ccompte, Cpass);
                    }
                    catch
                    {
                        imap.Close();
                        Memo.MM03 = "0";
                        // Returning here skips the whole file rewrite, so a record stays unflagged
                        // locally whenever its account cannot log in.
                        return;
                    }
                    long UUIDD = 0;
                    if (Gmail)
                    {
                        CommonFolders folders = new CommonFolders(imap.GetFolders());
                        imap.Select(folders.AllMail);
                        // Convert.ToInt64 throws on an empty or non-numeric Gmail id element. The
                        // worker then ends in the outer catch after login, with nothing marked and
                        // no file touched.
                        UUIDD = Convert.ToInt64(UUIDGmail);
                    }
                    else
                    {
                        UUIDD = Convert.ToInt64(UUID);
                        imap.Select(Ledossier);
                    }
                    List<long> SeenUIDs = new List<long>();
                    List<long> UnseenUIDs = imap.Search(Flag.Unseen);
                    List<MessageInfo> messagesToProcess = imap.GetMessageInfoByUID(UnseenUIDs);
                    foreach (MessageInfo info in messagesToProcess)
                    {
                        if (Gmail)
                        {
                            if (info.Envelope.GmailMessageId.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                        if (!Gmail)
                        {
                            if (info.Envelope.UID.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    imap.Close();
                    if (File.Exists(CheminM + "Mx.dat"))
                        File.Delete(CheminM + "Mx.dat");
                    // StreamReader's default encoding detection does not affect these records,
                    // because Base64 lines consist of ASCII characters only.
                    StreamReader reader = new StreamReader(CheminM + "M.dat");
                    StreamWriter fichier1 = new StreamWriter(CheminM + "Mx.dat", true);
                    string s;
                    string ss = "";
                    while ((s = reader.ReadLine()) != null)
                    {
                        string mots = DecryptString(s);
                        string[] mot = mots.Split(new string[] { "^" }, StringSplitOptions.None);
                        ss = s;
                        if (mot[1] == UUID)
                        {
                            ss = EncryptString(mot[0] + "^" + mot[1] + "^" + mot[2] + "^" + mot[3] + "^" + mot[4] + "^" + mot[5] + "^" + mot[6] + "^" + mot[7] + "^S^" + mot[9]);
                        }
                        fichier1.WriteLine(ss);
                    }
                    reader.Close();
                    fichier1.Close();
                    if (File.Exists(CheminM + "M.dat") && File.Exists(CheminM + "Mx.dat"))
                    {
                        try
                        {
                            File.Delete(CheminM + "M.dat");
                            Thread.Sleep(100);
                            File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            Thread.Sleep(300);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(300);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                        catch
                        {
                            // For example, if copying M3.dat failed in the first pass, Mx.dat no
                            // longer exists, so the swap is skipped. The three backups are then
                            // deleted and copied again from the already-updated M.dat.
                            Thread.Sleep(5000);
                            if (File.Exists(CheminM + "Mx.dat"))
                            {
                                File.Delete(CheminM + "M.dat");
                                Thread.Sleep(100);
                                File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            }
                            Thread.Sleep(500);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(500);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                    }
                    // Slot 3 is released only after all file steps have finished.
                    Memo.MM03 = "0";
                    UnseenUIDs.Clear();
                    messagesToProcess.Clear();
                }
                catch
                {
                    Memo.MM03 = "0";
                }
            });
            // Marked busy before Start, so the flag is already "1" while the thread object is
            // still unstarted.
            Memo.MM03 = "1";
            maj03.Start();
        }

        /// <summary>
        /// The fourth slot, with flag MM04 and field maj04. Apart from these two names, its steps
        /// are the same as M01's.
        /// </summary>
        private void M04(string Ledossier, string UUID, string Cimap, string Cssl, string Cport, string Ccompte, string Cpass, string CheminM, string UUIDGmail)
        {
            maj04 = new System.Threading.Thread(() =>
            {
            try
            {
                    bool Gmail = false;
                    string[] adresse = Ccompte.Split(new string[] { "@"},StringSplitOptions.None);
                    if (adresse[1].ToLower() == "gmail.com")
                        Gmail = true;
                    Imap imap = new Imap();
                    imap.ServerCertificateValidate += new ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@valdezo.example";
                    imap.IDInformation.Name = "ValdeZo";
                    imap.IDInformation.Vendor = "www.valdezo.example";
                    imap.IDInformation.Version = VPMver;
                    // With port "993" and mode "1", the session uses SSL from the first byte. Mode
                    // and port are taken only from the request, with no defaults.
                    int port = Convert.ToInt32(Cport);
                    if (Cssl == "0")
                        imap.Connect(Cimap, port);
                    if (Cssl == "1")
                        imap.ConnectSSL(Cimap, port);
                    if (Cssl == "2")
                    {
                        imap.Connect(Cimap, port);
                        imap.StartTLS();
                    }
                    try
                    {
                        imap.UseBestLogin(Ccompte, Cpass);
                    }
                    catch
                    {
                        imap.Close();
                        Memo.MM04 = "0";
                        return;
                    }
                    long UUIDD = 0;
                    if (Gmail)
                    {
                        CommonFolders folders = new CommonFolders(imap.GetFolders());
                        imap.Select(folders.AllMail);
                        UUIDD = Convert.ToInt64(UUIDGmail);
                    }
                    else
                    {
                        UUIDD = Convert.ToInt64(UUID);
                        imap.Select(Ledossier);
                    }
                    List<long> SeenUIDs = new List<long>();
                    // The unseen search covers only the folder selected above: the folder element,
                    // or All Mail for Gmail.
                    List<long> UnseenUIDs = imap.Search(Flag.Unseen);
                    List<MessageInfo> messagesToProcess = imap.GetMessageInfoByUID(UnseenUIDs);
                    foreach (MessageInfo info in messagesToProcess)
                    {
                        if (Gmail)
                        {
                            if (info.Envelope.GmailMessageId.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                        if (!Gmail)
                        {
                            if (info.Envelope.UID.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    imap.Close();
                    if (File.Exists(CheminM + "Mx.dat"))
                        File.Delete(CheminM + "Mx.dat");
                    StreamReader reader = new StreamReader(CheminM + "M.dat");
                    StreamWriter fichier1 = new StreamWriter(CheminM + "Mx.dat", true);
                    string s;
                    string ss = "";
                    while ((s = reader.ReadLine()) != null)
                    {
                        string mots = DecryptString(s);
                        string[] mot = mots.Split(new string[] { "^" }, StringSplitOptions.None);
                        ss = s;
                        // The comparison is case-sensitive and exact, so a stored key with
                        // surrounding spaces would never match.
                        if (mot[1] == UUID)
                        {
                            ss = EncryptString(mot[0] + "^" + mot[1] + "^" + mot[2] + "^" + mot[3] + "^" + mot[4] + "^" + mot[5] + "^" + mot[6] + "^" + mot[7] + "^S^" + mot[9]);
                        }
                        fichier1.WriteLine(ss);
                    }
                    reader.Close();
                    fichier1.Close();
                    if (File.Exists(CheminM + "M.dat") && File.Exists(CheminM + "Mx.dat"))
                    {
                        try
                        {
                            // The delete, then the move, then the backup refresh must stay in this
                            // order, because the copies are taken from the M.dat that the move
                            // just created.
                            File.Delete(CheminM + "M.dat");
                            Thread.Sleep(100);
                            File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            Thread.Sleep(300);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(300);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                        catch
                        {
                            Thread.Sleep(5000);
                            if (File.Exists(CheminM + "Mx.dat"))
                            {
                                File.Delete(CheminM + "M.dat");
                                Thread.Sleep(100);
                                File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            }
                            Thread.Sleep(500);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(500);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                    }
                    // Slot 4 is freed here once the file swap is done.
                    Memo.MM04 = "0";
                    UnseenUIDs.Clear();
                    messagesToProcess.Clear();
                }
                catch
                {
                    Memo.MM04 = "0";
                }
            });
            // Set on the dispatching thread before the worker starts. The worker is the only code
            // in this class that writes "0" back to MM04.
            Memo.MM04 = "1";
            maj04.Start();
        }

        /// <summary>
        /// The fifth slot, with flag MM05 and field maj05, reached when the first four flags are
        /// "1".
        /// </summary>
        private void M05(string Ledossier, string UUID, string Cimap, string Cssl, string Cport, string Ccompte, string Cpass, string CheminM, string UUIDGmail)
        {
            maj05 = new System.Threading.Thread(() =>
            {
                try
                {
                    bool Gmail = false;
                    string[] adresse = Ccompte.Split(new string[] { "@"},StringSplitOptions.None);
                    // Element 1 is the text between the first and second "@", so an account
                    // containing two "@" signs is judged only by that middle part.
                    if (adresse[1].ToLower() == "gmail.com")
                        Gmail = true;
                    Imap imap = new Imap();
                    imap.ServerCertificateValidate += new ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@valdezo.example";
                    imap.IDInformation.Name = "ValdeZo";
                    imap.IDInformation.Vendor = "www.valdezo.example";
                    imap.IDInformation.Version = VPMver;
                    int port = Convert.ToInt32(Cport);
                    if (Cssl == "0")
                        imap.Connect(Cimap, port);
                    if (Cssl == "1")
                        imap.ConnectSSL(Cimap, port);
                    if (Cssl == "2")
                    {
                        imap.Connect(Cimap, port);
                        imap.StartTLS();
                    }
                    try
                    {
                        imap.UseBestLogin(Ccompte, Cpass);
                    }
                    catch
                    {
                        imap.Close();
                        Memo.MM05 = "0";
                        return;
                    }
                    long UUIDD = 0;
                    if (Gmail)
                    {
                        CommonFolders folders = new CommonFolders(imap.GetFolders());
                        imap.Select(folders.AllMail);
                        // The Gmail id is parsed only on the Gmail path, and the id element only
                        // on the other path. Each path therefore tolerates an empty value in the
                        // element it does not use.
                        UUIDD = Convert.ToInt64(UUIDGmail);
                    }
                    else
                    {
                        UUIDD = Convert.ToInt64(UUID);
                        imap.Select(Ledossier);
                    }
                    List<long> SeenUIDs = new List<long>();
                    List<long> UnseenUIDs = imap.Search(Flag.Unseen);
                    // If the search finds no unseen message, the match loop has nothing to visit,
                    // and the worker goes straight to rewriting the local file.
                    List<MessageInfo> messagesToProcess = imap.GetMessageInfoByUID(UnseenUIDs);
                    foreach (MessageInfo info in messagesToProcess)
                    {
                        if (Gmail)
                        {
                            if (info.Envelope.GmailMessageId.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                        if (!Gmail)
                        {
                            if (info.Envelope.UID.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    // Closing the session here, before the rewrite, also applies when no message
                    // matched.
                    imap.Close();
                    if (File.Exists(CheminM + "Mx.dat"))
                        File.Delete(CheminM + "Mx.dat");
                    StreamReader reader = new StreamReader(CheminM + "M.dat");
                    StreamWriter fichier1 = new StreamWriter(CheminM + "Mx.dat", true);
                    string s;
                    string ss = "";
                    while ((s = reader.ReadLine()) != null)
                    {
                        string mots = DecryptString(s);
                        string[] mot = mots.Split(new string[] { "^" }, StringSplitOptions.None);
                        ss = s;
                        if (mot[1] == UUID)
                        {
                            ss = EncryptString(mot[0] + "^" + mot[1] + "^" + mot[2] + "^" + mot[3] + "^" + mot[4] + "^" + mot[5] + "^" + mot[6] + "^" + mot[7] + "^S^" + mot[9]);
                        }
                        fichier1.WriteLine(ss);
                    }
                    reader.Close();
                    fichier1.Close();
                    // If Mx.dat was not produced, this guard leaves M.dat and the backups
                    // untouched.
                    if (File.Exists(CheminM + "M.dat") && File.Exists(CheminM + "Mx.dat"))
                    {
                        try
                        {
                            File.Delete(CheminM + "M.dat");
                            Thread.Sleep(100);
                            File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            Thread.Sleep(300);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(300);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                        catch
                        {
                            // The five-second pause comes before any retry step, so a failure here
                            // delays the release of MM05 by at least 6000 ms.
                            Thread.Sleep(5000);
                            if (File.Exists(CheminM + "Mx.dat"))
                            {
                                File.Delete(CheminM + "M.dat");
                                Thread.Sleep(100);
                                File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            }
                            Thread.Sleep(500);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(500);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                    }
                    // Slot 5 returns to "0" once the rewrite and backup refresh have finished.
                    Memo.MM05 = "0";
                    UnseenUIDs.Clear();
                    messagesToProcess.Clear();
                }
                catch
                {
                    Memo.MM05 = "0";
                }
            });
            // Marked busy on the calling thread before Start.
            Memo.MM05 = "1";
            maj05.Start();
        }

        /// <summary>
        /// The sixth slot, with flag MM06 and field maj06, used while MM01 to MM05 are all "1".
        /// </summary>
        private void M06(string Ledossier, string UUID, string Cimap, string Cssl, string Cport, string Ccompte, string Cpass, string CheminM, string UUIDGmail)
        {
            maj06 = new System.Threading.Thread(()=>
            {
                try
                {
                    bool Gmail = false;
                    string[] adresse = Ccompte.Split(new string[] { "@"},StringSplitOptions.None);
                    if (adresse[1].ToLower() == "gmail.com")
                        Gmail = true;
                    Imap imap = new Imap();
                    imap.ServerCertificateValidate += new ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@valdezo.example";
                    imap.IDInformation.Name = "ValdeZo";
                    imap.IDInformation.Vendor = "www.valdezo.example";
                    imap.IDInformation.Version = VPMver;
                    int port = Convert.ToInt32(Cport);
                    if (Cssl == "0")
                        imap.Connect(Cimap, port);
                    if (Cssl == "1")
                        imap.ConnectSSL(Cimap, port);
                    if (Cssl == "2")
                    {
                        // In mode "2", Connect and StartTLS both use the same host and port from
                        // the request.
                        imap.Connect(Cimap, port);
                        imap.StartTLS();
                    }
                    try
                    {
                        imap.UseBestLogin(Ccompte, Cpass);
                    }
                    catch
                    {
                        imap.Close();
                        Memo.MM06 = "0";
                        return;
                    }
                    long UUIDD = 0;
                    if (Gmail)
                    {
                        CommonFolders folders = new CommonFolders(imap.GetFolders());
                        imap.Select(folders.AllMail);
                        UUIDD = Convert.ToInt64(UUIDGmail);
                    }
                    else
                    {
                        UUIDD = Convert.ToInt64(UUID);
                        // The folder element is passed as written. Whether a name such as INBOX is
                        // found depends on the server, and a failed select ends the worker in the
                        // outer catch.
                        imap.Select(Ledossier);
                    }
                    List<long> SeenUIDs = new List<long>();
                    List<long> UnseenUIDs = imap.Search(Flag.Unseen);
                    List<MessageInfo> messagesToProcess = imap.GetMessageInfoByUID(UnseenUIDs);
                    foreach (MessageInfo info in messagesToProcess)
                    {
                        if (Gmail)
                        {
                            if (info.Envelope.GmailMessageId.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    // The UID is narrowed to 32 unsigned bits and then widened
                                    // back to long when it is stored in SeenUIDs, so values in
                                    // range keep their exact number.
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                        if (!Gmail)
                        {
                            if (info.Envelope.UID.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    imap.Close();
                    if (File.Exists(CheminM + "Mx.dat"))
                        File.Delete(CheminM + "Mx.dat");
                    StreamReader reader = new StreamReader(CheminM + "M.dat");
                    StreamWriter fichier1 = new StreamWriter(CheminM + "Mx.dat", true);
                    string s;
                    string ss = "";
                    while ((s = reader.ReadLine()) != null)
                    {
                        // Every line is decrypted, including the lines that are copied unchanged,
                        // because the key in field 1 is visible only after decryption.
                        string mots = DecryptString(s);
                        string[] mot = mots.Split(new string[] { "^" }, StringSplitOptions.None);
                        ss = s;
                        if (mot[1] == UUID)
                        {
                            ss = EncryptString(mot[0] + "^" + mot[1] + "^" + mot[2] + "^" + mot[3] + "^" + mot[4] + "^" + mot[5] + "^" + mot[6] + "^" + mot[7] + "^S^" + mot[9]);
                        }
                        fichier1.WriteLine(ss);
                    }
                    reader.Close();
                    fichier1.Close();
                    if (File.Exists(CheminM + "M.dat") && File.Exists(CheminM + "Mx.dat"))
                    {
                        try
                        {
                            File.Delete(CheminM + "M.dat");
                            Thread.Sleep(100);
                            File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            Thread.Sleep(300);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(300);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                        catch
                        {
                            // The retry gets no further retry. An exception raised in this block
                            // passes straight to the outer catch.
                            Thread.Sleep(5000);
                            if (File.Exists(CheminM + "Mx.dat"))
                            {
                                File.Delete(CheminM + "M.dat");
                                Thread.Sleep(100);
                                File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            }
                            Thread.Sleep(500);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(500);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                    }
                    // Slot 6 becomes available to SelectMaj again here.
                    Memo.MM06 = "0";
                    UnseenUIDs.Clear();
                    messagesToProcess.Clear();
                }
                catch
                {
                    Memo.MM06 = "0";
                }
            });
            // Marked busy before the thread starts, on the dispatching thread.
            Memo.MM06 = "1";
            maj06.Start();
        }

        /// <summary>
        /// The seventh slot, with flag MM07 and field maj07. It uses the same steps as M01.
        /// </summary>
        private void M07(string Ledossier, string UUID, string Cimap, string Cssl, string Cport, string Ccompte, string Cpass, string CheminM, string UUIDGmail)
        {
            maj07 = new System.Threading.Thread(()=>
            {
                try
                {
                    bool Gmail = false;
                    string[] adresse = Ccompte.Split(new string[] { "@"},StringSplitOptions.None);
                    if (adresse[1].ToLower() == "gmail.com")
                        Gmail = true;
                    Imap imap = new Imap();
                    imap.ServerCertificateValidate += new ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@valdezo.example";
                    imap.IDInformation.Name = "ValdeZo";
                    imap.IDInformation.Vendor = "www.valdezo.example";
                    imap.IDInformation.Version = VPMver;
                    int port = Convert.ToInt32(Cport);
                    if (Cssl == "0")
                        imap.Connect(Cimap, port);
                    if (Cssl == "1")
                        imap.ConnectSSL(Cimap, port);
                    if (Cssl == "2")
                    {
                        imap.Connect(Cimap, port);
                        imap.StartTLS();
                    }
                    try
                    {
                        // The account element serves both as the login name and as the source of
                        // the domain test above.
                        imap.UseBestLogin(Ccompte, Cpass);
                    }
                    catch
                    {
                        imap.Close();
                        Memo.MM07 = "0";
                        return;
                    }
                    long UUIDD = 0;
                    if (Gmail)
                    {
                        CommonFolders folders = new CommonFolders(imap.GetFolders());
                        imap.Select(folders.AllMail);
                        UUIDD = Convert.ToInt64(UUIDGmail);
                    }
                    else
                    {
                        UUIDD = Convert.ToInt64(UUID);
                        imap.Select(Ledossier);
                    }
                    List<long> SeenUIDs = new List<long>();
                    // Only the Unseen flag filters the search. Messages that have any other flag
                    // but are still unread are included.
                    List<long> UnseenUIDs = imap.Search(Flag.Unseen);
                    List<MessageInfo> messagesToProcess = imap.GetMessageInfoByUID(UnseenUIDs);
                    foreach (MessageInfo info in messagesToProcess)
                    {
                        if (Gmail)
                        {
                            if (info.Envelope.GmailMessageId.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                        if (!Gmail)
                        {
                            if (info.Envelope.UID.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    imap.Close();
                    if (File.Exists(CheminM + "Mx.dat"))
                        File.Delete(CheminM + "Mx.dat");
                    StreamReader reader = new StreamReader(CheminM + "M.dat");
                    StreamWriter fichier1 = new StreamWriter(CheminM + "Mx.dat", true);
                    string s;
                    string ss = "";
                    while ((s = reader.ReadLine()) != null)
                    {
                        string mots = DecryptString(s);
                        string[] mot = mots.Split(new string[] { "^" }, StringSplitOptions.None);
                        ss = s;
                        // The key comparison uses the id element, even on the Gmail path, where
                        // the server match used the Gmail id.
                        if (mot[1] == UUID)
                        {
                            ss = EncryptString(mot[0] + "^" + mot[1] + "^" + mot[2] + "^" + mot[3] + "^" + mot[4] + "^" + mot[5] + "^" + mot[6] + "^" + mot[7] + "^S^" + mot[9]);
                        }
                        fichier1.WriteLine(ss);
                    }
                    reader.Close();
                    fichier1.Close();
                    if (File.Exists(CheminM + "M.dat") && File.Exists(CheminM + "Mx.dat"))
                    {
                        try
                        {
                            // The delete and move are repeated in the catch only when Mx.dat
                            // survives, which keeps a second move from failing on a missing
                            // source.
                            File.Delete(CheminM + "M.dat");
                            Thread.Sleep(100);
                            File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            Thread.Sleep(300);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(300);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                        catch
                        {
                            Thread.Sleep(5000);
                            if (File.Exists(CheminM + "Mx.dat"))
                            {
                                File.Delete(CheminM + "M.dat");
                                Thread.Sleep(100);
                                File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            }
                            Thread.Sleep(500);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(500);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                    }
                    // Slot 7 becomes available to SelectMaj again.
                    Memo.MM07 = "0";
                    UnseenUIDs.Clear();
                    messagesToProcess.Clear();
                }
                catch
                {
                    Memo.MM07 = "0";
                }
            });
            // Marked busy on the dispatching thread before Start.
            Memo.MM07 = "1";
            maj07.Start();
        }

        /// <summary>
        /// The eighth slot, with flag MM08 and field maj08, used once slots 1 to 7 are busy.
        /// </summary>
        private void M08(string Ledossier, string UUID, string Cimap, string Cssl, string Cport, string Ccompte, string Cpass, string CheminM, string UUIDGmail)
        {
            maj08 = new System.Threading.Thread(()=>
            {
                try
                {
                    bool Gmail = false;
                    string[] adresse = Ccompte.Split(new string[] { "@"},StringSplitOptions.None);
                    if (adresse[1].ToLower() == "gmail.com")
                        Gmail = true;
                    Imap imap = new Imap();
                    imap.ServerCertificateValidate += new ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@valdezo.example";
                    imap.IDInformation.Name = "ValdeZo";
                    imap.IDInformation.Vendor = "www.valdezo.example";
                    imap.IDInformation.Version = VPMver;
                    int port = Convert.ToInt32(Cport);
                    if (Cssl == "0")
                        imap.Connect(Cimap, port);
                    if (Cssl == "1")
                        imap.ConnectSSL(Cimap, port);
                    if (Cssl == "2")
                    {
                        imap.Connect(Cimap, port);
                        imap.StartTLS();
                    }
                    try
                    {
                        // Any login exception, including one caused by an earlier failed or
                        // skipped connect, is handled by the catch below.
                        imap.UseBestLogin(Ccompte, Cpass);
                    }
                    catch
                    {
                        imap.Close();
                        Memo.MM08 = "0";
                        return;
                    }
                    long UUIDD = 0;
                    if (Gmail)
                    {
                        CommonFolders folders = new CommonFolders(imap.GetFolders());
                        imap.Select(folders.AllMail);
                        UUIDD = Convert.ToInt64(UUIDGmail);
                    }
                    else
                    {
                        UUIDD = Convert.ToInt64(UUID);
                        imap.Select(Ledossier);
                    }
                    List<long> SeenUIDs = new List<long>();
                    List<long> UnseenUIDs = imap.Search(Flag.Unseen);
                    List<MessageInfo> messagesToProcess = imap.GetMessageInfoByUID(UnseenUIDs);
                    foreach (MessageInfo info in messagesToProcess)
                    {
                        if (Gmail)
                        {
                            // A match on the Gmail path compares the envelope's Gmail id, not its
                            // UID, and then marks by the UID of that same message.
                            if (info.Envelope.GmailMessageId.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                        if (!Gmail)
                        {
                            if (info.Envelope.UID.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    imap.Close();
                    if (File.Exists(CheminM + "Mx.dat"))
                        File.Delete(CheminM + "Mx.dat");
                    StreamReader reader = new StreamReader(CheminM + "M.dat");
                    StreamWriter fichier1 = new StreamWriter(CheminM + "Mx.dat", true);
                    string s;
                    string ss = "";
                    while ((s = reader.ReadLine()) != null)
                    {
                        string mots = DecryptString(s);
                        string[] mot = mots.Split(new string[] { "^" }, StringSplitOptions.None);
                        ss = s;
                        // For a record "x^7^..." and an id element of "7", the record is
                        // re-encrypted with field 8 set to S. For an id element of "07", the
                        // record is left as it was.
                        if (mot[1] == UUID)
                        {
                            ss = EncryptString(mot[0] + "^" + mot[1] + "^" + mot[2] + "^" + mot[3] + "^" + mot[4] + "^" + mot[5] + "^" + mot[6] + "^" + mot[7] + "^S^" + mot[9]);
                        }
                        fichier1.WriteLine(ss);
                    }
                    reader.Close();
                    fichier1.Close();
                    if (File.Exists(CheminM + "M.dat") && File.Exists(CheminM + "Mx.dat"))
                    {
                        try
                        {
                            File.Delete(CheminM + "M.dat");
                            Thread.Sleep(100);
                            File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            Thread.Sleep(300);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(300);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                        catch
                        {
                            Thread.Sleep(5000);
                            if (File.Exists(CheminM + "Mx.dat"))
                            {
                                File.Delete(CheminM + "M.dat");
                                Thread.Sleep(100);
                                File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            }
                            Thread.Sleep(500);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(500);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                    }
                    // Slot 8 becomes free from this point.
                    Memo.MM08 = "0";
                    UnseenUIDs.Clear();
                    messagesToProcess.Clear();
                }
                catch
                {
                    Memo.MM08 = "0";
                }
            });
            // Marked busy on the dispatching thread before Start.
            Memo.MM08 = "1";
            maj08.Start();
        }

        /// <summary>
        /// The ninth slot, with flag MM09 and field maj09.
        /// </summary>
        private void M09(string Ledossier, string UUID, string Cimap, string Cssl, string Cport, string Ccompte, string Cpass, string CheminM, string UUIDGmail)
        {
            maj09 = new System.Threading.Thread(()=>
            {
                try
                {
                    bool Gmail = false;
                    string[] adresse = Ccompte.Split(new string[] { "@"},StringSplitOptions.None);
                    if (adresse[1].ToLower() == "gmail.com")
                        Gmail = true;
                    Imap imap = new Imap();
                    imap.ServerCertificateValidate += new ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@valdezo.example";
                    imap.IDInformation.Name = "ValdeZo";
                    imap.IDInformation.Vendor = "www.valdezo.example";
                    imap.IDInformation.Version = VPMver;
                    int port = Convert.ToInt32(Cport);
                    if (Cssl == "0")
                        imap.Connect(Cimap, port);
                    if (Cssl == "1")
                        imap.ConnectSSL(Cimap, port);
                    if (Cssl == "2")
                    {
                        imap.Connect(Cimap, port);
                        imap.StartTLS();
                    }
                    try
                    {
                        imap.UseBestLogin(Ccompte, Cpass);
                    }
                    catch
                    {
                        imap.Close();
                        Memo.MM09 = "0";
                        return;
                    }
                    long UUIDD = 0;
                    if (Gmail)
                    {
                        CommonFolders folders = new CommonFolders(imap.GetFolders());
                        // For Gmail, the folder element may be left empty, since only All Mail is
                        // selected on this path.
                        imap.Select(folders.AllMail);
                        UUIDD = Convert.ToInt64(UUIDGmail);
                    }
                    else
                    {
                        UUIDD = Convert.ToInt64(UUID);
                        imap.Select(Ledossier);
                    }
                    List<long> SeenUIDs = new List<long>();
                    List<long> UnseenUIDs = imap.Search(Flag.Unseen);
                    List<MessageInfo> messagesToProcess = imap.GetMessageInfoByUID(UnseenUIDs);
                    foreach (MessageInfo info in messagesToProcess)
                    {
                        if (Gmail)
                        {
                            if (info.Envelope.GmailMessageId.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                        if (!Gmail)
                        {
                            if (info.Envelope.UID.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    // After this line the worker uses only the files, and the server state cannot
                    // be rolled back by a file failure.
                    imap.Close();
                    if (File.Exists(CheminM + "Mx.dat"))
                        File.Delete(CheminM + "Mx.dat");
                    StreamReader reader = new StreamReader(CheminM + "M.dat");
                    StreamWriter fichier1 = new StreamWriter(CheminM + "Mx.dat", true);
                    string s;
                    string ss = "";
                    while ((s = reader.ReadLine()) != null)
                    {
                        string mots = DecryptString(s);
                        string[] mot = mots.Split(new string[] { "^" }, StringSplitOptions.None);
                        ss = s;
                        if (mot[1] == UUID)
                        {
                            ss = EncryptString(mot[0] + "^" + mot[1] + "^" + mot[2] + "^" + mot[3] + "^" + mot[4] + "^" + mot[5] + "^" + mot[6] + "^" + mot[7] + "^S^" + mot[9]);
                        }
                        fichier1.WriteLine(ss);
                    }
                    reader.Close();
                    fichier1.Close();
                    if (File.Exists(CheminM + "M.dat") && File.Exists(CheminM + "Mx.dat"))
                    {
                        try
                        {
                            File.Delete(CheminM + "M.dat");
                            Thread.Sleep(100);
                            File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            Thread.Sleep(300);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(300);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                        catch
                        {
                            // Even a failed first pass leaves M.dat usable whenever the move has
                            // already run.
                            Thread.Sleep(5000);
                            if (File.Exists(CheminM + "Mx.dat"))
                            {
                                File.Delete(CheminM + "M.dat");
                                Thread.Sleep(100);
                                File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            }
                            Thread.Sleep(500);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(500);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                    }
                    // Slot 9 becomes free from this point.
                    Memo.MM09 = "0";
                    UnseenUIDs.Clear();
                    messagesToProcess.Clear();
                }
                catch
                {
                    Memo.MM09 = "0";
                }
            });
            // Marked busy before Start, on the dispatching thread.
            Memo.MM09 = "1";
            maj09.Start();
        }

        /// <summary>
        /// The tenth and last flagged slot, with flag MM10 and field maj10. When this slot is also
        /// busy, requests go to Plus.
        /// </summary>
        private void M10(string Ledossier, string UUID, string Cimap, string Cssl, string Cport, string Ccompte, string Cpass, string CheminM, string UUIDGmail)
        {
            maj10 = new System.Threading.Thread(() =>
            {
                try
                {
                    bool Gmail = false;
                    // This split uses the same rule as in every other worker: the domain is
                    // element 1 after splitting on "@".
                    string[] adresse = Ccompte.Split(new string[] { "@"}, StringSplitOptions.None);
                    if (adresse[1].ToLower() == "gmail.com")
                        Gmail = true;
                    Imap imap = new Imap();
                    imap.ServerCertificateValidate += new ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@valdezo.example";
                    imap.IDInformation.Name = "ValdeZo";
                    imap.IDInformation.Vendor = "www.valdezo.example";
                    imap.IDInformation.Version = VPMver;
                    int port = Convert.ToInt32(Cport);
                    if (Cssl == "0")
                        imap.Connect(Cimap, port);
                    if (Cssl == "1")
                        imap.ConnectSSL(Cimap, port);
                    if (Cssl == "2")
                    {
                        imap.Connect(Cimap, port);
                        imap.StartTLS();
                    }
                    try
                    {
                        imap.UseBestLogin(Ccompte, Cpass);
                    }
                    catch
                    {
                        imap.Close();
                        Memo.MM10 = "0";
                        return;
                    }
                    long UUIDD = 0;
                    if (Gmail)
                    {
                        CommonFolders folders = new CommonFolders(imap.GetFolders());
                        imap.Select(folders.AllMail);
                        UUIDD = Convert.ToInt64(UUIDGmail);
                    }
                    else
                    {
                        UUIDD = Convert.ToInt64(UUID);
                        imap.Select(Ledossier);
                    }
                    List<long> SeenUIDs = new List<long>();
                    // The search is repeated for every request. No list of unseen UIDs is kept
                    // between workers.
                    List<long> UnseenUIDs = imap.Search(Flag.Unseen);
                    List<MessageInfo> messagesToProcess = imap.GetMessageInfoByUID(UnseenUIDs);
                    foreach (MessageInfo info in messagesToProcess)
                    {
                        if (Gmail)
                        {
                            if (info.Envelope.GmailMessageId.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                        if (!Gmail)
                        {
                            if (info.Envelope.UID.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    imap.Close();
                    if (File.Exists(CheminM + "Mx.dat"))
                        File.Delete(CheminM + "Mx.dat");
                    StreamReader reader = new StreamReader(CheminM + "M.dat");
                    StreamWriter fichier1 = new StreamWriter(CheminM + "Mx.dat", true);
                    string s;
                    string ss = "";
                    while ((s = reader.ReadLine()) != null)
                    {
                        string mots = DecryptString(s);
                        string[] mot = mots.Split(new string[] { "^" }, StringSplitOptions.None);
                        ss = s;
                        if (mot[1] == UUID)
                        {
                            // Only field 8 changes. Fields 0 to 7 and field 9 are copied in order,
                            // separated by "^".
                            ss = EncryptString(mot[0] + "^" + mot[1] + "^" + mot[2] + "^" + mot[3] + "^" + mot[4] + "^" + mot[5] + "^" + mot[6] + "^" + mot[7] + "^S^" + mot[9]);
                        }
                        fichier1.WriteLine(ss);
                    }
                    reader.Close();
                    fichier1.Close();
                    if (File.Exists(CheminM + "M.dat") && File.Exists(CheminM + "Mx.dat"))
                    {
                        try
                        {
                            File.Delete(CheminM + "M.dat");
                            Thread.Sleep(100);
                            File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            Thread.Sleep(300);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(300);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                        catch
                        {
                            Thread.Sleep(5000);
                            if (File.Exists(CheminM + "Mx.dat"))
                            {
                                File.Delete(CheminM + "M.dat");
                                Thread.Sleep(100);
                                File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            }
                            Thread.Sleep(500);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(500);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                    }
                    // Slot 10 is freed. After this, SelectMaj stops sending requests to Plus until
                    // MM10 is busy again, as long as at least one slot is free.
                    Memo.MM10 = "0";
                    UnseenUIDs.Clear();
                    messagesToProcess.Clear();
                }
                catch
                {
                    Memo.MM10 = "0";
                }
            });
            // Set on the dispatching thread before Start.
            Memo.MM10 = "1";
            maj10.Start();
        }

        /// <summary>
        /// The overflow worker, used when all ten slots are "1". It runs the same IMAP and file
        /// steps but reads and writes no slot flag, so its end is not visible to SelectMaj.
        /// </summary>
        private void Plus(string Ledossier, string UUID, string Cimap, string Cssl, string Cport, string Ccompte, string Cpass, string CheminM, string UUIDGmail)
        {
            PLUST = new System.Threading.Thread(() =>
            {
            // Without a slot flag, nothing in this try block has to be undone on failure. The
            // empty outer catch just ends the thread.
            try
            {
                bool Gmail = false;
                    string[] adresse = Ccompte.Split(new string[] { "@"},StringSplitOptions.None);
                    if (adresse[1].ToLower() == "gmail.com")
                        Gmail = true;
                    Imap imap = new Imap();
                    imap.ServerCertificateValidate += new ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@valdezo.example";
                    imap.IDInformation.Name = "ValdeZo";
                    imap.IDInformation.Vendor = "www.valdezo.example";
                    imap.IDInformation.Version = VPMver;
                    int port = Convert.ToInt32(Cport);
                    if (Cssl == "0")
                        imap.Connect(Cimap, port);
                    if (Cssl == "1")
                        imap.ConnectSSL(Cimap, port);
                    if (Cssl == "2")
                    {
                        imap.Connect(Cimap, port);
                        imap.StartTLS();
                    }
                    try
                    {
                        imap.UseBestLogin(Ccompte, Cpass);
                    }
                    catch
                    {
                        // Only closes the session and returns, because there is no flag to
                        // release.
                        imap.Close();
                        return;
                    }
                    long UUIDD = 0;
                    if (Gmail)
                    {
                        CommonFolders folders = new CommonFolders(imap.GetFolders());
                        imap.Select(folders.AllMail);
                        UUIDD = Convert.ToInt64(UUIDGmail);
                    }
                    else
                    {
                        UUIDD = Convert.ToInt64(UUID);
                        imap.Select(Ledossier);
                    }
                    List<long> SeenUIDs = new List<long>();
                    List<long> UnseenUIDs = imap.Search(Flag.Unseen);
                    List<MessageInfo> messagesToProcess = imap.GetMessageInfoByUID(UnseenUIDs);
                    foreach (MessageInfo info in messagesToProcess)
                    {
                        if (Gmail)
                        {
                            if (info.Envelope.GmailMessageId.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                        if (!Gmail)
                        {
                            if (info.Envelope.UID.ToString() == UUIDD.ToString())
                            {
                                try
                                {
                                    SeenUIDs.Add(Convert.ToUInt32(info.UID));
                                    imap.MarkMessageSeenByUID(SeenUIDs);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    imap.Close();
                    if (File.Exists(CheminM + "Mx.dat"))
                        File.Delete(CheminM + "Mx.dat");
                    StreamReader reader = new StreamReader(CheminM + "M.dat");
                    StreamWriter fichier1 = new StreamWriter(CheminM + "Mx.dat", true);
                    string s;
                    string ss = "";
                    while ((s = reader.ReadLine()) != null)
                    {
                        string mots = DecryptString(s);
                        string[] mot = mots.Split(new string[] { "^" }, StringSplitOptions.None);
                        ss = s;
                        if (mot[1] == UUID)
                        {
                            ss = EncryptString(mot[0] + "^" + mot[1] + "^" + mot[2] + "^" + mot[3] + "^" + mot[4] + "^" + mot[5] + "^" + mot[6] + "^" + mot[7] + "^S^" + mot[9]);
                        }
                        fichier1.WriteLine(ss);
                    }
                    reader.Close();
                    fichier1.Close();
                    // Plus workers share the same Mx.dat and M.dat names as the slot workers when
                    // their directory prefixes are equal.
                    if (File.Exists(CheminM + "M.dat") && File.Exists(CheminM + "Mx.dat"))
                    {
                        try
                        {
                            File.Delete(CheminM + "M.dat");
                            Thread.Sleep(100);
                            File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            Thread.Sleep(300);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(300);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                        catch
                        {
                            Thread.Sleep(5000);
                            if (File.Exists(CheminM + "Mx.dat"))
                            {
                                File.Delete(CheminM + "M.dat");
                                Thread.Sleep(100);
                                File.Move(CheminM + "Mx.dat", CheminM + "M.dat");
                            }
                            Thread.Sleep(500);
                            File.Delete(CheminM + "M2.dat");
                            File.Delete(CheminM + "M3.dat");
                            File.Delete(CheminM + "M4.dat");
                            Thread.Sleep(500);
                            File.Copy(CheminM + "M.dat", CheminM + "M2.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M3.dat", true);
                            File.Copy(CheminM + "M.dat", CheminM + "M4.dat", true);
                        }
                    }
                    // Plus ends here without any flag change. SelectMaj keeps routing to Plus
                    // until one of the slot workers resets its own flag.
                    UnseenUIDs.Clear();
                    messagesToProcess.Clear();
                }
                catch
                {
                }
            });
            // Started immediately, with nothing recorded, so any number of Plus threads can be
            // running while all ten slots stay busy.
            PLUST.Start();
        }
        /// <summary>
        /// Encrypts one record for M.dat. The UTF-8 bytes are encrypted with AES in CBC mode under
        /// a key and IV derived freshly on every call, and the result is returned as Base64.
        /// Because the derivation inputs never change, the same plaintext always produces the same
        /// Base64 text.
        /// </summary>
        private string EncryptString(string clearText)
        {
            try
            {
                byte[] clearBytes = System.Text.Encoding.UTF8.GetBytes(clearText);
                // Rfc2898DeriveBytes is PBKDF2 with this constructor's defaults of 1000 iterations
                // and HMAC-SHA1. The salt is the UTF-8 form of Mdp.VECTEUR, and a salt shorter
                // than 8 bytes makes the constructor throw, so the method returns "Error".
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(Mdp.CLEF, System.Text.Encoding.UTF8.GetBytes(Mdp.VECTEUR));
                // Successive GetBytes calls continue the same derived stream: bytes 0 to 15 become
                // a 128-bit key, and bytes 16 to 31 become the IV. DecryptString must draw the key
                // and IV in this same order.
                byte[] key = pdb.GetBytes(16);
                byte[] iv = pdb.GetBytes(16);
                // RijndaelManaged defaults to a 128-bit block and PKCS7 padding, so with a 16-byte
                // key this is AES-128. Ciphertext length is 16 × (n / 16 rounded down + 1) bytes
                // for n plaintext bytes.
                System.Security.Cryptography.RijndaelManaged rij = new System.Security.Cryptography.RijndaelManaged();
                rij.Mode = System.Security.Cryptography.CipherMode.CBC;
                System.Security.Cryptography.ICryptoTransform encrypt = rij.CreateEncryptor(key, iv);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, encrypt, System.Security.Cryptography.CryptoStreamMode.Write);
                cs.Write(clearBytes, 0, clearBytes.Length);
                // FlushFinalBlock writes the padded last block. Without it, ms.ToArray would miss
                // the final 16 bytes, and decryption would fail.
                cs.FlushFinalBlock();
                byte[] crypt = ms.ToArray();
                ms.Close();
                cs.Close();
                // A 10-byte record encrypts to 16 bytes and then 24 Base64 characters. A 16-byte
                // record gains a full padding block and becomes 32 bytes, or 44 characters.
                return Convert.ToBase64String(crypt);
            }
            catch
            {
                // On any exception, the literal text Error is returned. The workers then write
                // that text to Mx.dat as the record's line.
                return "Error";
            }
        }
        /// <summary>
        /// Reverses EncryptString. It decodes the Base64 text, derives the same key and IV from
        /// Mdp.CLEF and Mdp.VECTEUR, and decrypts with AES-CBC and PKCS7. The plaintext is returned
        /// as UTF-8 text, or the literal Error on any failure, including text that is not valid
        /// Base64 or that fails padding checks.
        /// </summary>
        private string DecryptString(string cipherText)
        {
            try
            {
                // A line that is not valid Base64, for example a line of any five characters,
                // throws here and falls through to "Error".
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                // Must match EncryptString's derivation exactly. A change to either method's
                // password, salt or draw order makes every existing M.dat record decrypt to
                // "Error".
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(Mdp.CLEF, System.Text.Encoding.UTF8.GetBytes(Mdp.VECTEUR));
                byte[] key = pdb.GetBytes(16);
                byte[] iv = pdb.GetBytes(16);
                System.Security.Cryptography.RijndaelManaged rij = new System.Security.Cryptography.RijndaelManaged();
                rij.Mode = System.Security.Cryptography.CipherMode.CBC;
                System.Security.Cryptography.ICryptoTransform decrypt = rij.CreateDecryptor(key, iv);
                System.IO.MemoryStream ms = new System.IO.MemoryStream(cipherBytes);
                System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, decrypt, System.Security.Cryptography.CryptoStreamMode.Read);
                // The buffer is as long as the ciphertext, which always exceeds the plaintext by 1
                // to 16 padding bytes, so it can hold the whole result. For 48 cipher bytes, the
                // plaintext is at most 47 bytes.
                byte[] plain = new byte[cipherBytes.Length];
                // Only the decryptedCount bytes that this single Read call delivered are decoded
                // below. The rest of the buffer is ignored.
                int decryptedCount = cs.Read(plain, 0, plain.Length);
                ms.Close();
                cs.Close();
                return System.Text.Encoding.UTF8.GetString(plain, 0, decryptedCount);
            }
            catch
            {

                // Callers in this class detect this value only indirectly, through the
                // single-field split that then fails.
                return "Error";
            }
        }
        /// <summary>
        /// Accepts the server certificate only when SslPolicyErrors is None. A name mismatch, an
        /// untrusted chain or a missing certificate makes IsValid false, and the library then
        /// refuses the session, so the connect or STARTTLS step throws into the worker's outer
        /// catch.
        /// </summary>
        private void imap_ServerCertificateValidate(object sender, ServerCertificateValidateEventArgs e)
        {
            if (e.SslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
            {
                e.IsValid = true;
            }
            else
                e.IsValid = false;
        }




    }
}
