/*
 * Moves lists of IMAP messages, by UID, from one mailbox folder to another on background threads,
 * using fifteen tracked slots and one untracked overflow path. Assigning a '^'-separated request
 * to the COPIER property runs Select. Select picks the first slot whose string flag in the shared
 * Memo class is "0" and passes the ten fields to that slot's CopNN method. Each CopNN sets its
 * flag to "1" and starts a thread that connects, logs in, finds both folders, moves each UID,
 * closes the client, reports both folders to EnrMails and then sets the flag back to "0". When no
 * slot is free, CopPl runs the same steps with no flag at all. The class also holds a Rijndael
 * string encrypt/decrypt pair keyed from Mdp, and a certificate callback that accepts only
 * error-free server certificates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Security.Cryptography;

namespace ValdeZo
{
    /// <summary>
    /// Each instance keeps one Log, one EnrMails and one thread reference per slot, and every
    /// worker thread started by the instance uses the same Log and EnrMails objects.
    /// </summary>
    class CopyFiles
    {
        /// <summary>
        /// Holds the thread most recently started by Cop01. Copy02 to Copy15 do the same for their
        /// own slots, and a new call replaces the reference without waiting for the earlier thread.
        /// </summary>
        Thread Copy01;
        Thread Copy02;
        Thread Copy03;
        Thread Copy04;
        Thread Copy05;
        Thread Copy06;
        Thread Copy07;
        Thread Copy08;
        Thread Copy09;
        Thread Copy10;
        Thread Copy11;
        Thread Copy12;
        Thread Copy13;
        Thread Copy14;
        Thread Copy15;
        /// <summary>
        /// Thread for the overflow path. CopPl can run again while earlier runs are still going, so
        /// this field holds only the last one started.
        /// </summary>
        Thread CopyPl;

        /// <summary>
        /// Slots 02 to 15 write a login failure message to this object through its WLOG setter.
        /// </summary>
        Log Wlog = new Log();
        /// <summary>
        /// After a successful move, receives one account^folder^id string through ENREMAIL for the
        /// source folder and one for the destination.
        /// </summary>
        EnrMails ENRMAILS = new EnrMails();        
        /// <summary>
        /// Read once when the instance is built, then sent as the client version in the
        /// identification data of every IMAP connection.
        /// </summary>
        string VPMver = Version.VER;

        /// <summary>
        /// Write-only entry point. Assigning a request string starts a move through Select, and the
        /// assignment returns as soon as a thread is started, not when the move has finished.
        /// </summary>
        public string COPIER
        {
            set
            {

                // Select always returns an empty string, and the value is dropped here.
                Select(value);
            }
        }

        /// <summary>
        /// Expects ten '^' fields in this order: account, port, SSL, IMAP host, password, source
        /// folder, source id, destination folder, destination id, UID list. Example:
        /// "acct^993^x^host^pw^INBOX^id1^Archive^id2^101*102*".
        /// </summary>
        private string Select(string Valeur)
        {

            string[] donnees;
            // With fewer than ten fields, the donnees[9] access below throws
            // IndexOutOfRangeException on the caller's thread before any slot is touched. Fields
            // after the tenth are ignored, and a '^' inside a password or folder name shifts every
            // later field.
            donnees = Valeur.Split('^');

            // Slots are tried in order from 01 to 15, and the first one whose flag is "0" takes
            // the request. With slots 01 and 02 busy, the request goes to Cop03. Each CopNN sets
            // its flag to "1" before returning, so the next request made on the same thread sees
            // that slot as busy.
            if (Memo.COPIER01 == "0") { Cop01(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }
            if (Memo.COPIER02 == "0") { Cop02(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }
            if (Memo.COPIER03 == "0") { Cop03(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }
            if (Memo.COPIER04 == "0") { Cop04(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }
            if (Memo.COPIER05 == "0") { Cop05(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }
            if (Memo.COPIER06 == "0") { Cop06(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }
            if (Memo.COPIER07 == "0") { Cop07(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }
            if (Memo.COPIER08 == "0") { Cop08(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }
            if (Memo.COPIER09 == "0") { Cop09(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }
            if (Memo.COPIER10 == "0") { Cop10(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }
            if (Memo.COPIER11 == "0") { Cop11(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }
            if (Memo.COPIER12 == "0") { Cop12(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }
            if (Memo.COPIER13 == "0") { Cop13(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }
            if (Memo.COPIER14 == "0") { Cop14(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }
            if (Memo.COPIER15 == "0") { Cop15(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]); return ""; }

            // Reached only when all fifteen flags hold something other than "0". CopPl sets no
            // flag, so any number of overflow moves can run at the same time.
            CopPl(donnees[0], donnees[1], donnees[2], donnees[3], donnees[4], donnees[5], donnees[6], donnees[7], donnees[8], donnees[9]);
            return "";
        }


        /// <summary>
        /// Worker for slot 01, tied to Memo.COPIER01, with the ten Select fields as parameters. The
        /// method only builds and starts the thread, then returns at once. The outcome is visible
        /// only through EnrMails and the flag.
        /// </summary>
        private void Cop01(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            // The anonymous delegate captures the parameters, so this thread works on the values
            // from this call even if new requests arrive while it runs.
            Copy01 = new Thread(
                delegate()
                {
                    try
                    {
                        // Every exit path below puts the slot's flag back to "0": the early
                        // returns, normal completion and the outer catch.
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        // LISTE is a '*'-terminated list of UIDs. "101*102*" splits into "101",
                        // "102" and "". ItemMax is then 3, and the loop adds 101 and 102. The last
                        // piece is never read.
                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        // An empty list splits into a single piece, so ItemMax is 1 and the thread
                        // ends without connecting. A lone UID with no trailing '*', such as "101",
                        // also gives one piece, so nothing is moved.
                        if (ItemMax < 2) { Memo.COPIER01 = "0"; ToMove.Clear(); return; }
                        // A piece that is not a whole number makes Convert.ToInt64 throw. This
                        // includes the empty middle piece of "101**". The outer catch then frees
                        // the slot before any connection is made.
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        // Each run creates its own client, so threads never share a connection or
                        // a selected folder.
                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        // The handler at the end of the class decides whether the server
                        // certificate is accepted, for ConnectSSL and for StartTLS alike.
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        // These four values are the identification details the client library
                        // holds for the IMAP ID exchange. The version comes from VPMver.
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        // A port that is not a number throws here, and the outer catch frees the
                        // slot.
                        int ImapPort = Convert.ToInt32(PORT);
                        // Memo.ASSL chooses the transport: "0" for a plain connection, "1" for TLS
                        // from the start, "2" for a plain connection upgraded with STARTTLS. For
                        // any other value none of these calls is made.
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        // Login errors are caught separately so the slot is freed and the thread
                        // ends right away. Slot 01 records nothing in the log here, while slots 02
                        // to 15 do.
                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception)
                        {
                            Memo.COPIER01 = "0";
                            ToMove.Clear();
                            return;
                        }

                        // Folder names below are compared with ==, an exact ordinal match against
                        // the server listing, so case and hierarchy separator must match as well.
                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            // The source folder must also be selectable. A matching folder with
                            // CanSelect false leaves strFolder empty, and the run stops below. If
                            // several entries match, the last one processed stays selected.
                            if (folder.Name == PathDE)
                            {
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            // The destination only has to appear in the listing and is never
                            // selected. If PathA equals PathDE, both names are set from the same
                            // entry.
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        // Both checks run only after the whole listing has been read, because the
                        // source and destination can come in either order.
                        if (strFolder == "") { Memo.COPIER01 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER01 = "0"; ToMove.Clear(); return; }
                        // Moves each UID, in list order, from the selected source folder to
                        // dlFolder. If one move throws, the earlier moves remain done, the rest
                        // are skipped and EnrMails is not told.
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        // Reached only after every move succeeded. The early returns above leave
                        // this call out.
                        imap.Close();

                        // Both folders have changed, so EnrMails is given the source first and
                        // then the destination. Each entry pairs the folder with its own id from
                        // the request.
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        // Normal completion frees the slot only after EnrMails has been called, so
                        // Select cannot hand slot 01 a new request before that.
                        Memo.COPIER01 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        // Catches everything not handled above, including connect, listing and
                        // move errors, so no exception leaves the thread. The error itself is
                        // dropped.
                        Memo.COPIER01 = "0";
                    }
                });
            // Marks slot 01 busy for Select before the worker starts.
            Memo.COPIER01 = "1";
            // Threads are foreground by default, so the process keeps running until this move has
            // finished.
            Copy01.Start();
        }

        /// <summary>
        /// Worker for slot 02, tied to Memo.COPIER02. Select uses it whenever slot 01 is busy. The
        /// steps match Cop01, except that a login failure is logged.
        /// </summary>
        private void Cop02(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            // The thread is started below only after its flag is set to "1", so Select skips slot
            // 02 for as long as this thread runs.
            Copy02 = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        // With LISTE "7*", the split gives "7" and "", so ItemMax is 2 and only
                        // UID 7 is queued.
                        if (ItemMax < 2) { Memo.COPIER02 = "0"; ToMove.Clear(); return; }
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        // Every mode uses the same host and port from the request. The request's
                        // port must therefore suit the mode set in Memo.ASSL.
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception ex)
                        {
                            // Concatenating the exception writes its full ToString text, with
                            // type, message and stack trace, after a fixed label.
                            Wlog.WLOG = "Err connect Deplacement: " + ex;
                            Memo.COPIER02 = "0";
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        // A missing or unselectable source ends the run with the slot freed and
                        // nothing moved or reported.
                        if (strFolder == "") { Memo.COPIER02 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER02 = "0"; ToMove.Clear(); return; }
                        // MoveByUID works on whichever folder was last selected in the loop above.
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        Memo.COPIER02 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        // Failures after login are not logged in this slot; only the flag is
                        // reset.
                        Memo.COPIER02 = "0";
                    }
                });
            // Set on the calling thread before Start, so a request sent immediately after this one
            // finds slot 02 busy and moves on to the next slot.
            Memo.COPIER02 = "1";
            Copy02.Start();
        }

        /// <summary>
        /// Worker for slot 03, tied to Memo.COPIER03. Select chooses it only when slots 01 and 02
        /// are both busy.
        /// </summary>
        private void Cop03(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            Copy03 = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        // With no UID to move, the slot is freed without opening a connection.
                        if (ItemMax < 2) { Memo.COPIER03 = "0"; ToMove.Clear(); return; }
                        // The bound ItemMax - 1 skips the empty piece left by the trailing '*'.
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        // In mode "2" the session starts unencrypted and StartTLS upgrades it
                        // before UseBestLogin, so the password is sent only after the upgrade.
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception ex)
                        {
                            // Only the login step writes to the log. Errors elsewhere end in the
                            // silent outer catch.
                            Wlog.WLOG = "Err connect Deplacement: " + ex;
                            Memo.COPIER03 = "0";
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        // Each early return clears ToMove and frees slot 03 before ending the
                        // thread.
                        if (strFolder == "") { Memo.COPIER03 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER03 = "0"; ToMove.Clear(); return; }
                        // For UIDs 101 and 102, this makes two separate move calls to the same
                        // destination.
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        Memo.COPIER03 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        Memo.COPIER03 = "0";
                    }
                });
            // Marks slot 03 busy before its thread starts.
            Memo.COPIER03 = "1";
            Copy03.Start();
        }

        /// <summary>
        /// Worker for slot 04, tied to Memo.COPIER04. It uses the same steps and exits as the other
        /// numbered slots.
        /// </summary>
        private void Cop04(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            Copy04 = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        if (ItemMax < 2) { Memo.COPIER04 = "0"; ToMove.Clear(); return; }
                        // "500*501*502*" gives four pieces, so the loop runs for i = 0, 1, 2 and
                        // adds 500, 501 and 502.
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        // The three checks are independent ifs, and each value of Memo.ASSL
                        // matches at most one of them.
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception ex)
                        {
                            // The log entry is written before the flag is reset.
                            Wlog.WLOG = "Err connect Deplacement: " + ex;
                            Memo.COPIER04 = "0";
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                // Selection happens while the listing is being walked, so the
                                // server's selected folder changes at that point.
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        // strFolder and dlFolder start as "", so an empty string here means no
                        // matching entry was found.
                        if (strFolder == "") { Memo.COPIER04 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER04 = "0"; ToMove.Clear(); return; }
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        // Reached only after the client has been closed, so EnrMails is told only
                        // after all moves succeeded.
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        Memo.COPIER04 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        Memo.COPIER04 = "0";
                    }
                });
            // Marks slot 04 busy before its thread starts.
            Memo.COPIER04 = "1";
            Copy04.Start();
        }

        /// <summary>
        /// Worker for slot 05, tied to Memo.COPIER05, which Select picks when slots 01 to 04 are
        /// busy.
        /// </summary>
        private void Cop05(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            Copy05 = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        // LISTE "" gives ItemMax 1, and the thread ends with slot 05 free again.
                        if (ItemMax < 2) { Memo.COPIER05 = "0"; ToMove.Clear(); return; }
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            // UseBestLogin is given the account and password exactly as they
                            // arrived in the request fields.
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception ex)
                        {
                            // The log entry is the only trace of a login failure. Slot 05 is freed
                            // right after.
                            Wlog.WLOG = "Err connect Deplacement: " + ex;
                            Memo.COPIER05 = "0";
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                // A source folder that the server reports as not selectable counts
                                // as not found.
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        if (strFolder == "") { Memo.COPIER05 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER05 = "0"; ToMove.Clear(); return; }
                        // The UIDs are used exactly as parsed, with no check that they exist in
                        // the source folder.
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        Memo.COPIER05 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        // Any uncaught error frees slot 05 so later requests can use it.
                        Memo.COPIER05 = "0";
                    }
                });
            // Marks slot 05 busy before its thread starts.
            Memo.COPIER05 = "1";
            Copy05.Start();
        }

        /// <summary>
        /// Worker for slot 06, tied to Memo.COPIER06.
        /// </summary>
        private void Cop06(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            Copy06 = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        if (ItemMax < 2) { Memo.COPIER06 = "0"; ToMove.Clear(); return; }
                        // Duplicate UIDs in LISTE are kept, so "9*9*" queues UID 9 twice.
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        // StartTLS is called only in mode "2", after the plain connect on the same
                        // line.
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception ex)
                        {
                            // Logs the login failure, then frees slot 06.
                            Wlog.WLOG = "Err connect Deplacement: " + ex;
                            Memo.COPIER06 = "0";
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        // If the source was found but the destination was not, the run still stops
                        // with nothing moved, even though the source is already selected.
                        if (strFolder == "") { Memo.COPIER06 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER06 = "0"; ToMove.Clear(); return; }
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        // The first assignment reports the source folder with UUIDde, the second
                        // the destination with UUIDa.
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        Memo.COPIER06 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        Memo.COPIER06 = "0";
                    }
                });
            // Marks slot 06 busy before its thread starts.
            Memo.COPIER06 = "1";
            Copy06.Start();
        }

        /// <summary>
        /// Worker for slot 07, tied to Memo.COPIER07.
        /// </summary>
        private void Cop07(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            Copy07 = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        // The length check runs before any network call, so an empty request costs
                        // no connection.
                        if (ItemMax < 2) { Memo.COPIER07 = "0"; ToMove.Clear(); return; }
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        // Certificate checks run inside ConnectSSL or StartTLS, through the
                        // handler added above.
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception ex)
                        {
                            // Login failure: the entry is logged and slot 07 is freed.
                            Wlog.WLOG = "Err connect Deplacement: " + ex;
                            Memo.COPIER07 = "0";
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        if (strFolder == "") { Memo.COPIER07 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER07 = "0"; ToMove.Clear(); return; }
                        // The moves run one after another on this thread, while other slots run
                        // their own moves in parallel.
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        Memo.COPIER07 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        // Frees slot 07 after any other error.
                        Memo.COPIER07 = "0";
                    }
                });
            // Marks slot 07 busy before its thread starts.
            Memo.COPIER07 = "1";
            Copy07.Start();
        }

        /// <summary>
        /// Worker for slot 08, tied to Memo.COPIER08.
        /// </summary>
        private void Cop08(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            Copy08 = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        if (ItemMax < 2) { Memo.COPIER08 = "0"; ToMove.Clear(); return; }
                        // Leading zeros are accepted, so "007*" queues UID 7.
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        // The host comes from the fourth request field, and the port from the
                        // second field, parsed above.
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception ex)
                        {
                            // Login failure: the entry is logged and slot 08 is freed.
                            Wlog.WLOG = "Err connect Deplacement: " + ex;
                            Memo.COPIER08 = "0";
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        if (strFolder == "") { Memo.COPIER08 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER08 = "0"; ToMove.Clear(); return; }
                        // If the source and destination are the same folder, each UID is still
                        // moved once per entry.
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        Memo.COPIER08 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        // Frees slot 08 after any other error.
                        Memo.COPIER08 = "0";
                    }
                });
            // Marks slot 08 busy before its thread starts.
            Memo.COPIER08 = "1";
            Copy08.Start();
        }

        /// <summary>
        /// Worker for slot 09, tied to Memo.COPIER09.
        /// </summary>
        private void Cop09(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            Copy09 = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        if (ItemMax < 2) { Memo.COPIER09 = "0"; ToMove.Clear(); return; }
                        // The whole list is parsed before connecting, so one bad UID cancels the
                        // run with nothing moved.
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        // The transport mode is read from Memo.ASSL at connect time, so it applies
                        // to every slot at once.
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception ex)
                        {
                            // Login failure: the entry is logged and slot 09 is freed.
                            Wlog.WLOG = "Err connect Deplacement: " + ex;
                            Memo.COPIER09 = "0";
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        if (strFolder == "") { Memo.COPIER09 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER09 = "0"; ToMove.Clear(); return; }
                        // Moves continue in list order until the list ends or a call throws.
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        Memo.COPIER09 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        // Frees slot 09 after any other error.
                        Memo.COPIER09 = "0";
                    }
                });
            // Marks slot 09 busy before its thread starts.
            Memo.COPIER09 = "1";
            Copy09.Start();
        }

        /// <summary>
        /// Worker for slot 10, tied to Memo.COPIER10.
        /// </summary>
        private void Cop10(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            Copy10 = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        if (ItemMax < 2) { Memo.COPIER10 = "0"; ToMove.Clear(); return; }
                        // A negative number such as "-5" parses and is queued as it stands.
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        // In mode "1" no STARTTLS step is needed, because TLS begins with the
                        // connection.
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception ex)
                        {
                            // Login failure: the entry is logged and slot 10 is freed.
                            Wlog.WLOG = "Err connect Deplacement: " + ex;
                            Memo.COPIER10 = "0";
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        // The flag is reset on this path as well, so a bad folder name never
                        // leaves slot 10 busy.
                        if (strFolder == "") { Memo.COPIER10 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER10 = "0"; ToMove.Clear(); return; }
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        Memo.COPIER10 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        // Frees slot 10 after any other error.
                        Memo.COPIER10 = "0";
                    }
                });
            // Marks slot 10 busy before its thread starts.
            Memo.COPIER10 = "1";
            Copy10.Start();
        }

        /// <summary>
        /// Worker for slot 11, tied to Memo.COPIER11.
        /// </summary>
        private void Cop11(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            Copy11 = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        if (ItemMax < 2) { Memo.COPIER11 = "0"; ToMove.Clear(); return; }
                        // Surrounding spaces are accepted by Convert.ToInt64, so " 12*" queues UID
                        // 12.
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        // Connect and StartTLS errors are not caught here, so they reach the outer
                        // catch.
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception ex)
                        {
                            // Login failure: the entry is logged and slot 11 is freed.
                            Wlog.WLOG = "Err connect Deplacement: " + ex;
                            Memo.COPIER11 = "0";
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        if (strFolder == "") { Memo.COPIER11 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER11 = "0"; ToMove.Clear(); return; }
                        // Each successful move removes the message from the source folder as seen
                        // by the server.
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        Memo.COPIER11 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        // Frees slot 11 after any other error.
                        Memo.COPIER11 = "0";
                    }
                });
            // Marks slot 11 busy before its thread starts.
            Memo.COPIER11 = "1";
            Copy11.Start();
        }

        /// <summary>
        /// Worker for slot 12, tied to Memo.COPIER12.
        /// </summary>
        private void Cop12(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            Copy12 = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        if (ItemMax < 2) { Memo.COPIER12 = "0"; ToMove.Clear(); return; }
                        // UIDs up to Int64.MaxValue parse. A larger value throws
                        // OverflowException, which frees the slot through the outer catch.
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        // Only one of the three branches runs for any single value of Memo.ASSL.
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception ex)
                        {
                            // Login failure: the entry is logged and slot 12 is freed.
                            Wlog.WLOG = "Err connect Deplacement: " + ex;
                            Memo.COPIER12 = "0";
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        if (strFolder == "") { Memo.COPIER12 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER12 = "0"; ToMove.Clear(); return; }
                        // The destination is passed by name, as found in the listing.
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        Memo.COPIER12 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        // Frees slot 12 after any other error.
                        Memo.COPIER12 = "0";
                    }
                });
            // Marks slot 12 busy before its thread starts.
            Memo.COPIER12 = "1";
            Copy12.Start();
        }

        /// <summary>
        /// Worker for slot 13, tied to Memo.COPIER13.
        /// </summary>
        private void Cop13(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            Copy13 = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        if (ItemMax < 2) { Memo.COPIER13 = "0"; ToMove.Clear(); return; }
                        // Each queued value becomes one MoveByUID call further down.
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        // Every slot uses the same mode, taken from the shared Memo.ASSL.
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception ex)
                        {
                            // Login failure: the entry is logged and slot 13 is freed.
                            Wlog.WLOG = "Err connect Deplacement: " + ex;
                            Memo.COPIER13 = "0";
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        if (strFolder == "") { Memo.COPIER13 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER13 = "0"; ToMove.Clear(); return; }
                        // Source and destination have both been confirmed by the time this loop
                        // starts.
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        Memo.COPIER13 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        // Frees slot 13 after any other error.
                        Memo.COPIER13 = "0";
                    }
                });
            // Marks slot 13 busy before its thread starts.
            Memo.COPIER13 = "1";
            Copy13.Start();
        }

        /// <summary>
        /// Worker for slot 14, tied to Memo.COPIER14.
        /// </summary>
        private void Cop14(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            Copy14 = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        if (ItemMax < 2) { Memo.COPIER14 = "0"; ToMove.Clear(); return; }
                        // The list is cleared on every exit. It is local to this thread, so no
                        // other worker sees it.
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        // The certificate handler applies here only in modes "1" and "2".
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception ex)
                        {
                            // Login failure: the entry is logged and slot 14 is freed.
                            Wlog.WLOG = "Err connect Deplacement: " + ex;
                            Memo.COPIER14 = "0";
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        if (strFolder == "") { Memo.COPIER14 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER14 = "0"; ToMove.Clear(); return; }
                        // Moves stop at the first failing UID, and the outer catch then frees slot
                        // 14.
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        Memo.COPIER14 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        // Frees slot 14 after any other error.
                        Memo.COPIER14 = "0";
                    }
                });
            // Marks slot 14 busy before its thread starts.
            Memo.COPIER14 = "1";
            Copy14.Start();
        }

        /// <summary>
        /// Worker for slot 15, tied to Memo.COPIER15. It is the last tracked slot Select tries
        /// before the overflow path.
        /// </summary>
        private void Cop15(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            Copy15 = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        if (ItemMax < 2) { Memo.COPIER15 = "0"; ToMove.Clear(); return; }
                        // With "1*2*3*", ItemMax is 4 and UIDs 1, 2 and 3 are queued.
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        // After any of these connect paths the login step follows on the same
                        // client.
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception ex)
                        {
                            // Login failure: the entry is logged and slot 15 is freed.
                            Wlog.WLOG = "Err connect Deplacement: " + ex;
                            Memo.COPIER15 = "0";
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        if (strFolder == "") { Memo.COPIER15 = "0"; ToMove.Clear(); return; }
                        if (dlFolder == "") { Memo.COPIER15 = "0"; ToMove.Clear(); return; }
                        // The moves use the folder selected in the loop above.
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        Memo.COPIER15 = "0";
                        ToMove.Clear();
                    }
                    catch
                    {
                        // Frees slot 15 after any other error.
                        Memo.COPIER15 = "0";
                    }
                });
            // Marks slot 15 busy before its thread starts.
            Memo.COPIER15 = "1";
            Copy15.Start();
        }

        /// <summary>
        /// Overflow worker, used when all fifteen slots are busy. It runs the same steps as the
        /// numbered slots but reads and writes no Memo flag, and the next overflow call replaces
        /// its thread reference.
        /// </summary>
        private void CopPl(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string PathA, string UUIDa, string LISTE)
        {
            CopyPl = new Thread(
                delegate()
                {
                    try
                    {
                        List<Int64> ToMove = new List<Int64>();
                        string[] strToMove;
                        string strFolder;
                        string dlFolder;

                        strToMove = LISTE.Split('*');
                        int ItemMax = strToMove.Length;
                        // The exits here only clear the list, since there is no slot flag to
                        // restore.
                        if (ItemMax < 2) { ToMove.Clear(); return; }
                        for (int i = 0; i < ItemMax - 1; i++) { ToMove.Add(Convert.ToInt64(strToMove[i])); }

                        strFolder = "";
                        dlFolder = "";

                        Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                        imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                        imap.IDInformation.Contact = "infos@valdezo.example";
                        imap.IDInformation.Name = "ValdeZo";
                        imap.IDInformation.Vendor = "www.valdezo.example";
                        imap.IDInformation.Version = VPMver;

                        int ImapPort = Convert.ToInt32(PORT);
                        if (Memo.ASSL == "0") imap.Connect(IMAP, ImapPort);
                        if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, ImapPort);
                        if (Memo.ASSL == "2") { imap.Connect(IMAP, ImapPort); imap.StartTLS(); }

                        try
                        {
                            imap.UseBestLogin(COMPTE, PASS);
                        }
                        catch (Exception)
                        {
                            // A login failure on this path is neither logged nor flagged, and the
                            // thread simply ends.
                            ToMove.Clear();
                            return;
                        }

                        Limilabs.Client.IMAP.FolderInfoCollection folders = imap.GetFolders();

                        foreach (Limilabs.Client.IMAP.FolderInfo folder in folders)
                        {
                            if (folder.Name == PathDE)
                            {
                                if (folder.CanSelect) { imap.Select(folder); strFolder = folder.Name; }
                            }
                            if (folder.Name == PathA) { dlFolder = folder.Name; }
                        }
                        // A missing source or destination ends the overflow run with nothing moved
                        // or reported.
                        if (strFolder == "") { ToMove.Clear(); return; }
                        if (dlFolder == "") { ToMove.Clear(); return; }
                        foreach (Int64 UID in ToMove) { imap.MoveByUID(UID, dlFolder); }
                        imap.Close();

                        // As in the numbered slots, the source is reported first and the
                        // destination second, and only after every move succeeded.
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathDE + "^" + UUIDde;
                        ENRMAILS.ENREMAIL = COMPTE + "^" + PathA + "^" + UUIDa;

                        ToMove.Clear();
                    }
                    catch
                    {
                    }
                });
            // Started without touching any flag, so the slot Select chooses for the next request
            // does not change.
            CopyPl.Start();
        }

        /// <summary>
        /// Chiffrement Rijndael en UTF-8
        /// </summary>
        private string EncryptString(string clearText)
        {
            // Any failure below, such as a null input or an error in key derivation, is turned
            // into the "Error" result.
            try
            {
                // The text is encoded as UTF-8 before encryption, so DecryptString decodes with
                // UTF-8 as well.
                byte[] clearBytes = Encoding.UTF8.GetBytes(clearText);
                // Derives key material with PBKDF2, using Mdp.CLEF as the password and the UTF-8
                // bytes of Mdp.VECTEUR as the salt, with the constructor's default iteration
                // count. DecryptString must use the same pair, or the output cannot be read back.
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(Mdp.CLEF, Encoding.UTF8.GetBytes(Mdp.VECTEUR));

                // Successive GetBytes calls continue the same derived stream, so the key is bytes
                // 0 to 15 and the IV is bytes 16 to 31. Swapping these two lines would swap key
                // and IV.
                byte[] key = pdb.GetBytes(16);
                // A 16-byte key gives a 128-bit key, and the 16-byte IV matches Rijndael's default
                // 128-bit block size.
                byte[] iv = pdb.GetBytes(16);

                RijndaelManaged rdl = new RijndaelManaged();
                // CBC with the default PKCS7 padding rounds the output up to the next 16 bytes,
                // adding a full block when the input is already a multiple of 16. Five input bytes
                // give 16 cipher bytes, and 16 give 32.
                rdl.Mode = CipherMode.CBC;
                ICryptoTransform cryptoT = rdl.CreateEncryptor(key, iv);

                System.IO.MemoryStream mSpass = new System.IO.MemoryStream();
                // The CryptoStream writes the encrypted bytes into mSpass as plaintext is written
                // to it.
                CryptoStream cs = new CryptoStream(mSpass, cryptoT, CryptoStreamMode.Write);
                cs.Write(clearBytes, 0, clearBytes.Length);
                // FlushFinalBlock writes the padded last block. Reading mSpass before this call
                // would leave that block out.
                cs.FlushFinalBlock();
                byte[] cipherBytes = mSpass.ToArray();
                mSpass.Close();
                cs.Close();

                // Base64 of 16 cipher bytes is 24 characters, and of 32 bytes it is 44.
                return Convert.ToBase64String(cipherBytes);
            }
            catch
            {
                // A Base64 result always has a length that is a multiple of four, so the
                // five-character "Error" can never be real output.
                return "Error";
            }
        }

        /// <summary>
        /// Déchiffrement Rijndael UTF-8
        /// </summary>
        private string DecryptString(string cipherText)
        {
            // Any failure below returns "Error" instead of throwing.
            try
            {
                // Input that is not valid Base64 throws here and ends in the "Error" result.
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                // Must match the derivation in EncryptString exactly: same password, same salt and
                // same order of the two GetBytes calls.
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(Mdp.CLEF, Encoding.UTF8.GetBytes(Mdp.VECTEUR));

                byte[] key = pdb.GetBytes(16);
                byte[] iv = pdb.GetBytes(16);

                RijndaelManaged rj = new RijndaelManaged();
                rj.Mode = CipherMode.CBC;
                ICryptoTransform cryptoT = rj.CreateDecryptor(key, iv);

                System.IO.MemoryStream mS = new System.IO.MemoryStream(cipherBytes);
                CryptoStream cS = new CryptoStream(mS, cryptoT, CryptoStreamMode.Read);
                // The plaintext is never longer than the ciphertext, so a buffer of
                // cipherBytes.Length is large enough. For 16 cipher bytes holding "abcde", Read
                // returns 5 and only those bytes are decoded.
                byte[] clearBytes = new byte[cipherBytes.Length];
                // With a wrong key or damaged data, the padding check during this read usually
                // throws, and the result is "Error".
                int num = cS.Read(clearBytes, 0, clearBytes.Length);
                mS.Close();
                cS.Close();

                // Only the first num bytes are decoded, so the unused zero bytes at the end of the
                // buffer are left out.
                return Encoding.UTF8.GetString(clearBytes, 0, num);
            }
            catch
            {
                return "Error";
            }
        }

        /// <summary>
        /// Certificate callback for every IMAP client the workers create. The certificate is
        /// accepted only when SslPolicyErrors is None. A name mismatch, an untrusted chain or a
        /// missing certificate rejects it, and the connection attempt for that worker then fails.
        /// </summary>
        void imap_ServerCertificateValidate(object sender, Limilabs.Client.ServerCertificateValidateEventArgs e)
        {
            if (e.SslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
            {
                e.IsValid = true;
            }
            else e.IsValid = false;

        }

    }
}
