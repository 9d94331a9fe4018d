/*
 * Deletes batches of messages, chosen by UID, from one named IMAP folder, using background threads
 * and one new connection for each request. A request arrives as a caret-separated string through
 * the write-only EFFACE property, and Select splits it and hands the fields to the first idle slot
 * among ten numbered workers, or to the overflow worker. Each worker parses a star-terminated UID
 * list, connects and logs in, selects the folder whose name matches exactly, deletes each UID,
 * closes the connection, and then reports account, folder and UUIDde to EnrMails. Busy state lives
 * in the shared Memo.EFFACER01 to EFFACER10 strings, and the connection mode lives in Memo.ASSL,
 * so any other code that reads or writes them takes part in the same protocol.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeZo
{
    /// <summary>
    /// Keeps only the most recent thread reference for each slot. The flags that say whether a slot
    /// is busy sit outside the class in Memo, so every instance of this class and every caller sees
    /// the same busy slots.
    /// </summary>
    class SupprimMails
    {
        /// <summary>
        /// Read when the instance is built and sent to the server as the client version in the IMAP
        /// ID details of each connection this instance opens.
        /// </summary>
        string VPMver = Version.VER;

        Log Wlog = new Log();
        /// <summary>
        /// One recorder shared by all eleven workers. Each batch that finishes writes one
        /// caret-joined line into its ENREMAIL property, and these writes come from whichever
        /// worker thread finished.
        /// </summary>
        EnrMails ENRMAILS = new EnrMails();

        /// <summary>
        /// Each field holds the thread most recently created for its slot, and a later request on
        /// the same slot replaces the reference. The threads are only started through these fields
        /// and are never joined or aborted here, and as new Thread objects they run in the
        /// foreground by default.
        /// </summary>
        System.Threading.Thread Del01;
        System.Threading.Thread Del02;
        System.Threading.Thread Del03;
        System.Threading.Thread Del04;
        System.Threading.Thread Del05;
        System.Threading.Thread Del06;
        System.Threading.Thread Del07;
        System.Threading.Thread Del08;
        System.Threading.Thread Del09;
        System.Threading.Thread Del10;
        /// <summary>
        /// Replaced on every overflow request, so when several requests overflow close together
        /// only the latest thread is referenced, while the earlier ones still run to their end.
        /// </summary>
        System.Threading.Thread DelPlus;

        /// <summary>
        /// Assigning a request starts a delete job and returns at once, because the network work
        /// runs on a new thread. The value needs at least eight '^'-separated fields, in the order
        /// taken by the worker parameters COMPTE, PORT, SSL, IMAP, PASS, PathDE, UUIDde, LISTE.
        /// </summary>
        public string EFFACE
        {
            set
            {
                this.Select(value);
            }
        }
        /// <summary>
        /// Chooses a worker and starts it. The empty string it returns carries nothing, and the
        /// EFFACE setter discards it. The flag check and the flag change run on the caller's
        /// thread, while the reset to "0" runs on the worker's thread.
        /// </summary>
        private string Select(string Valeur)
        {
            // Empty entries are kept, so each field keeps its position even when it is blank, and
            // any fields after the eighth are ignored. With fewer than eight fields, reading
            // tableau[7] throws IndexOutOfRangeException here on the caller's thread before any
            // flag changes.
            string[] tableau = Valeur.Split(new[] { "^" }, StringSplitOptions.None);
            // Slots are tried in order from 01 to 10, and the first whose flag is "0" takes the
            // request. A slot's flag becomes "1" just before its worker thread starts. When all
            // ten slots are busy, the request goes to the overflow worker, which has no flag and
            // is always used.
            if (Memo.EFFACER01 == "0") { this.Eff01(tableau[0], tableau[1], tableau[2], tableau[3], tableau[4], tableau[5], tableau[6], tableau[7]); return ""; }
            else if (Memo.EFFACER02 == "0") { this.Eff02(tableau[0], tableau[1], tableau[2], tableau[3], tableau[4], tableau[5], tableau[6], tableau[7]); return ""; }
            else if (Memo.EFFACER03 == "0") { this.Eff03(tableau[0], tableau[1], tableau[2], tableau[3], tableau[4], tableau[5], tableau[6], tableau[7]); return ""; }
            else if (Memo.EFFACER04 == "0") { this.Eff04(tableau[0], tableau[1], tableau[2], tableau[3], tableau[4], tableau[5], tableau[6], tableau[7]); return ""; }
            else if (Memo.EFFACER05 == "0") { this.Eff05(tableau[0], tableau[1], tableau[2], tableau[3], tableau[4], tableau[5], tableau[6], tableau[7]); return ""; }
            else if (Memo.EFFACER06 == "0") { this.Eff06(tableau[0], tableau[1], tableau[2], tableau[3], tableau[4], tableau[5], tableau[6], tableau[7]); return ""; }
            else if (Memo.EFFACER07 == "0") { this.Eff07(tableau[0], tableau[1], tableau[2], tableau[3], tableau[4], tableau[5], tableau[6], tableau[7]); return ""; }
            else if (Memo.EFFACER08 == "0") { this.Eff08(tableau[0], tableau[1], tableau[2], tableau[3], tableau[4], tableau[5], tableau[6], tableau[7]); return ""; }
            else if (Memo.EFFACER09 == "0") { this.Eff09(tableau[0], tableau[1], tableau[2], tableau[3], tableau[4], tableau[5], tableau[6], tableau[7]); return ""; }
            else if (Memo.EFFACER10 == "0") { this.Eff10(tableau[0], tableau[1], tableau[2], tableau[3], tableau[4], tableau[5], tableau[6], tableau[7]); return ""; }
            else { this.EffPl(tableau[0], tableau[1], tableau[2], tableau[3], tableau[4], tableau[5], tableau[6], tableau[7]); return ""; }
        }
        /// <summary>
        /// Worker for slot 01. Workers 02 to 10 are identical to this one except for the flag and
        /// thread they use.
        /// </summary>
        private void Eff01(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string LISTE)
        {
            // The thread is only built here. It does not run until Start at the end of this
            // method, after the flag has been set.
            Del01 = new System.Threading.Thread(() =>
            {
                try
                {
                    // Every exit path below resets the flag to "0" so that Select can hand this
                    // slot a later request.
                    List<long> list = new List<long>();
                    // The list is expected to end with '*', because the last segment is always
                    // dropped. For "101*102*" the split gives "101", "102" and an empty string, so
                    // na is 3 and UIDs 101 and 102 are queued. A lone "101" with no trailing star
                    // gives na of 1, and the worker ends without connecting.
                    string[] segment = LISTE.Split(new[] { "*" }, StringSplitOptions.None);
                    int na = segment.Length;
                    if (na < 2) { Memo.EFFACER01 = "0"; return; }
                    for (int a = 0; a < na - 1; a++)
                    {
                        // Parsing finishes before any connection opens. An empty or non-numeric
                        // segment in the kept part, as in "101**102*", makes Convert.ToInt64 throw
                        // FormatException, and the outer catch frees the slot with nothing
                        // deleted.
                        list.Add(Convert.ToInt64(segment[a]));
                    }
                    string pathDE = "";
                    // A fresh client is made for each request, so workers never share a
                    // connection. The certificate handler is attached before connecting so that it
                    // takes part in the SSL or STARTTLS handshake.
                    Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                    imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@postbox-client.example";
                    imap.IDInformation.Name = "Postbox Client";
                    imap.IDInformation.Vendor = "www.postbox-client.example";
                    // These fields are sent as the IMAP ID details. Only the version comes from
                    // program state, and the other three are fixed text.
                    imap.IDInformation.Version = this.VPMver;
                    // A port string that is not a number, or that is outside the Int32 range,
                    // throws here before any connect call and ends in the outer catch.
                    int port = Convert.ToInt32(PORT);
                    // The mode is read from Memo.ASSL when the thread runs, not when the request
                    // was queued. "0" connects in plain text, "1" uses implicit SSL, and "2"
                    // connects in plain text and then upgrades with STARTTLS. Any other value
                    // matches none of these three lines, so no connect call is made before login
                    // is tried.
                    if (Memo.ASSL == "0") imap.Connect(IMAP, port);
                    if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, port);
                    if (Memo.ASSL == "2") { imap.Connect(IMAP, port); imap.StartTLS(); }
                    // Login errors get their own catch, but they end the same way as the outer
                    // catch: the slot is freed and the folder is never touched.
                    try
                    {
                        imap.UseBestLogin(COMPTE, PASS);
                    }
                    catch (Exception)
                    {
                        Memo.EFFACER01 = "0"; return;
                    }
                    // Folder names are compared with ordinal, case-sensitive equality against
                    // PathDE, so "Inbox" does not match "INBOX". A matching folder whose CanSelect
                    // is false is skipped, which leaves pathDE empty.
                    foreach (var folder in imap.GetFolders())
                    {
                        if (folder.Name == PathDE)
                        {
                            if (folder.CanSelect)
                            {
                                imap.Select(folder);
                                pathDE = folder.Name;
                            }
                        }
                    }
                    // pathDE is still empty only when no selectable folder matched, so the worker
                    // stops before it issues any delete.
                    if (pathDE == "") { Memo.EFFACER01 = "0"; return; }
                    // UIDs are deleted one call at a time, in list order. If a call throws, the
                    // remaining UIDs are skipped, earlier calls are not undone here, and the outer
                    // catch frees the slot without writing to ENRMAILS.
                    foreach (var b in list)
                    {
                        imap.DeleteMessageByUID(b);
                    }

                    // Reached only when every delete call has returned, and it ends the session
                    // before the result is recorded.
                    imap.Close();

                    // The record joins account, folder name and UUIDde with '^', so account "a",
                    // folder "Trash" and id "7" give "a^Trash^7". PathDE and pathDE hold the same
                    // text here, because a match required equality.
                    this.ENRMAILS.ENREMAIL = $"{COMPTE}^{PathDE}^{UUIDde}";

                    Memo.EFFACER01 = "0";
                }
                catch
                {
                    // Catches everything from parsing, connecting, listing folders, deleting and
                    // recording, so no exception leaves the thread. On .NET an unhandled exception
                    // on a thread would end the whole process.
                    Memo.EFFACER01 = "0";
                    return;
                }
            });

            // Set after the thread is built but before Start. If it were set after Start instead,
            // a worker that failed at once could write "0" first and then be overwritten by this
            // "1", which would leave the slot marked busy with no worker behind it.
            Memo.EFFACER01 = "1";
            Del01.Start();
        }
        /// <summary>
        /// Slot 02 worker, reached only when slot 01 is marked busy. It uses EFFACER02 and Del02 in
        /// place of the slot 01 names.
        /// </summary>
        private void Eff02(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string LISTE)
        {
            Del02 = new System.Threading.Thread(() =>
            {
                try
                {
                    List<long> list = new List<long>();
                    string[] segment = LISTE.Split(new[] { "*" }, StringSplitOptions.None);
                    int na = segment.Length;
                    // The same trailing-star rule as slot 01 applies: fewer than two segments
                    // leave nothing to queue, because the last segment is always dropped.
                    if (na < 2) { Memo.EFFACER02 = "0"; return; }
                    for (int a = 0; a < na - 1; a++)
                    {
                        list.Add(Convert.ToInt64(segment[a]));
                    }
                    string pathDE = "";
                    Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                    imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@postbox-client.example";
                    imap.IDInformation.Name = "Postbox Client";
                    imap.IDInformation.Vendor = "www.postbox-client.example";
                    imap.IDInformation.Version = this.VPMver;
                    int port = Convert.ToInt32(PORT);
                    if (Memo.ASSL == "0") imap.Connect(IMAP, port);
                    if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, port);
                    if (Memo.ASSL == "2") { imap.Connect(IMAP, port); imap.StartTLS(); }
                    try
                    {
                        imap.UseBestLogin(COMPTE, PASS);
                    }
                    catch (Exception)
                    {
                        Memo.EFFACER02 = "0"; return;
                    }
                    foreach (var folder in imap.GetFolders())
                    {
                        if (folder.Name == PathDE)
                        {
                            if (folder.CanSelect)
                            {
                                imap.Select(folder);
                                pathDE = folder.Name;
                            }
                        }
                    }
                    if (pathDE == "") { Memo.EFFACER02 = "0"; return; }
                    foreach (var b in list)
                    {
                        imap.DeleteMessageByUID(b);
                    }

                    imap.Close();

                    this.ENRMAILS.ENREMAIL = $"{COMPTE}^{PathDE}^{UUIDde}";

                    Memo.EFFACER02 = "0";
                }
                catch
                {
                    Memo.EFFACER02 = "0";
                    return;
                }
            });

            // Marks slot 02 busy on the caller's thread, so the next Select call moves on to slot
            // 03 until this worker writes "0" back.
            Memo.EFFACER02 = "1";
            Del02.Start();
        }
        /// <summary>
        /// Slot 03 worker, reached when slots 01 and 02 both hold "1".
        /// </summary>
        private void Eff03(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string LISTE)
        {
            Del03 = new System.Threading.Thread(() =>
            {
                try
                {
                    List<long> list = new List<long>();
                    string[] segment = LISTE.Split(new[] { "*" }, StringSplitOptions.None);
                    int na = segment.Length;
                    if (na < 2) { Memo.EFFACER03 = "0"; return; }
                    for (int a = 0; a < na - 1; a++)
                    {
                        list.Add(Convert.ToInt64(segment[a]));
                    }
                    string pathDE = "";
                    Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                    imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@postbox-client.example";
                    imap.IDInformation.Name = "Postbox Client";
                    imap.IDInformation.Vendor = "www.postbox-client.example";
                    imap.IDInformation.Version = this.VPMver;
                    int port = Convert.ToInt32(PORT);
                    if (Memo.ASSL == "0") imap.Connect(IMAP, port);
                    if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, port);
                    if (Memo.ASSL == "2") { imap.Connect(IMAP, port); imap.StartTLS(); }
                    try
                    {
                        imap.UseBestLogin(COMPTE, PASS);
                    }
                    catch (Exception)
                    {
                        Memo.EFFACER03 = "0"; return;
                    }
                    // The full folder list is fetched from the server for every request, and
                    // nothing is cached between workers or between requests.
                    foreach (var folder in imap.GetFolders())
                    {
                        if (folder.Name == PathDE)
                        {
                            if (folder.CanSelect)
                            {
                                imap.Select(folder);
                                pathDE = folder.Name;
                            }
                        }
                    }
                    if (pathDE == "") { Memo.EFFACER03 = "0"; return; }
                    foreach (var b in list)
                    {
                        imap.DeleteMessageByUID(b);
                    }

                    imap.Close();

                    this.ENRMAILS.ENREMAIL = $"{COMPTE}^{PathDE}^{UUIDde}";

                    Memo.EFFACER03 = "0";
                }
                catch
                {
                    Memo.EFFACER03 = "0";
                    return;
                }
            });

            Memo.EFFACER03 = "1";
            Del03.Start();
        }
        /// <summary>
        /// Slot 04 worker, reached when slots 01 to 03 are all marked busy.
        /// </summary>
        private void Eff04(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string LISTE)
        {
            Del04 = new System.Threading.Thread(() =>
            {
                try
                {
                    List<long> list = new List<long>();
                    string[] segment = LISTE.Split(new[] { "*" }, StringSplitOptions.None);
                    int na = segment.Length;
                    if (na < 2) { Memo.EFFACER04 = "0"; return; }
                    for (int a = 0; a < na - 1; a++)
                    {
                        list.Add(Convert.ToInt64(segment[a]));
                    }
                    string pathDE = "";
                    Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                    imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@postbox-client.example";
                    imap.IDInformation.Name = "Postbox Client";
                    imap.IDInformation.Vendor = "www.postbox-client.example";
                    imap.IDInformation.Version = this.VPMver;
                    int port = Convert.ToInt32(PORT);
                    if (Memo.ASSL == "0") imap.Connect(IMAP, port);
                    if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, port);
                    if (Memo.ASSL == "2") { imap.Connect(IMAP, port); imap.StartTLS(); }
                    try
                    {
                        imap.UseBestLogin(COMPTE, PASS);
                    }
                    catch (Exception)
                    {
                        Memo.EFFACER04 = "0"; return;
                    }
                    foreach (var folder in imap.GetFolders())
                    {
                        if (folder.Name == PathDE)
                        {
                            if (folder.CanSelect)
                            {
                                imap.Select(folder);
                                pathDE = folder.Name;
                            }
                        }
                    }
                    if (pathDE == "") { Memo.EFFACER04 = "0"; return; }
                    // Each worker deletes inside the folder it selected on its own connection, so
                    // two workers given the same account and folder can run side by side.
                    foreach (var b in list)
                    {
                        imap.DeleteMessageByUID(b);
                    }

                    imap.Close();

                    this.ENRMAILS.ENREMAIL = $"{COMPTE}^{PathDE}^{UUIDde}";

                    Memo.EFFACER04 = "0";
                }
                catch
                {
                    Memo.EFFACER04 = "0";
                    return;
                }
            });
            // As in every numbered slot, the flag turns to "1" only after the thread object exists
            // and just before Start.
            Memo.EFFACER04 = "1";
            Del04.Start();
        }
        /// <summary>
        /// Slot 05 worker. Its flag is EFFACER05 and its thread reference is Del05.
        /// </summary>
        private void Eff05(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string LISTE)
        {
            Del05 = new System.Threading.Thread(() =>
            {
                try
                {
                    List<long> list = new List<long>();
                    string[] segment = LISTE.Split(new[] { "*" }, StringSplitOptions.None);
                    int na = segment.Length;
                    if (na < 2) { Memo.EFFACER05 = "0"; return; }
                    for (int a = 0; a < na - 1; a++)
                    {
                        list.Add(Convert.ToInt64(segment[a]));
                    }
                    string pathDE = "";
                    Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                    imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@postbox-client.example";
                    imap.IDInformation.Name = "Postbox Client";
                    imap.IDInformation.Vendor = "www.postbox-client.example";
                    imap.IDInformation.Version = this.VPMver;
                    int port = Convert.ToInt32(PORT);
                    if (Memo.ASSL == "0") imap.Connect(IMAP, port);
                    if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, port);
                    // After StartTLS the same connection carries the login and all later commands,
                    // so PASS is sent only after the upgrade in this mode.
                    if (Memo.ASSL == "2") { imap.Connect(IMAP, port); imap.StartTLS(); }
                    try
                    {
                        imap.UseBestLogin(COMPTE, PASS);
                    }
                    catch (Exception)
                    {
                        Memo.EFFACER05 = "0"; return;
                    }
                    foreach (var folder in imap.GetFolders())
                    {
                        if (folder.Name == PathDE)
                        {
                            if (folder.CanSelect)
                            {
                                imap.Select(folder);
                                pathDE = folder.Name;
                            }
                        }
                    }
                    if (pathDE == "") { Memo.EFFACER05 = "0"; return; }
                    foreach (var b in list)
                    {
                        imap.DeleteMessageByUID(b);
                    }

                    imap.Close();

                    this.ENRMAILS.ENREMAIL = $"{COMPTE}^{PathDE}^{UUIDde}";

                    Memo.EFFACER05 = "0";
                }
                catch
                {
                    Memo.EFFACER05 = "0";
                    return;
                }
            });
            Memo.EFFACER05 = "1";
            Del05.Start();
        }
        /// <summary>
        /// Slot 06 worker, reached when slots 01 to 05 are all marked busy.
        /// </summary>
        private void Eff06(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string LISTE)
        {
            Del06 = new System.Threading.Thread(() =>
            {
                try
                {
                    List<long> list = new List<long>();
                    string[] segment = LISTE.Split(new[] { "*" }, StringSplitOptions.None);
                    int na = segment.Length;
                    if (na < 2) { Memo.EFFACER06 = "0"; return; }
                    for (int a = 0; a < na - 1; a++)
                    {
                        list.Add(Convert.ToInt64(segment[a]));
                    }
                    string pathDE = "";
                    Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                    imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@postbox-client.example";
                    imap.IDInformation.Name = "Postbox Client";
                    imap.IDInformation.Vendor = "www.postbox-client.example";
                    imap.IDInformation.Version = this.VPMver;
                    int port = Convert.ToInt32(PORT);
                    if (Memo.ASSL == "0") imap.Connect(IMAP, port);
                    if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, port);
                    if (Memo.ASSL == "2") { imap.Connect(IMAP, port); imap.StartTLS(); }
                    try
                    {
                        imap.UseBestLogin(COMPTE, PASS);
                    }
                    catch (Exception)
                    {
                        Memo.EFFACER06 = "0"; return;
                    }
                    foreach (var folder in imap.GetFolders())
                    {
                        if (folder.Name == PathDE)
                        {
                            if (folder.CanSelect)
                            {
                                imap.Select(folder);
                                pathDE = folder.Name;
                            }
                        }
                    }
                    // A folder that exists but cannot be selected ends here the same way as a
                    // missing one, and the slot is freed.
                    if (pathDE == "") { Memo.EFFACER06 = "0"; return; }
                    foreach (var b in list)
                    {
                        imap.DeleteMessageByUID(b);
                    }

                    imap.Close();

                    this.ENRMAILS.ENREMAIL = $"{COMPTE}^{PathDE}^{UUIDde}";

                    Memo.EFFACER06 = "0";
                }
                catch
                {
                    Memo.EFFACER06 = "0";
                    return;
                }
            });

            Memo.EFFACER06 = "1";
            Del06.Start();
        }
        /// <summary>
        /// Slot 07 worker, reached when slots 01 to 06 are all marked busy.
        /// </summary>
        private void Eff07(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string LISTE)
        {
            Del07 = new System.Threading.Thread(() =>
            {
                try
                {
                    List<long> list = new List<long>();
                    string[] segment = LISTE.Split(new[] { "*" }, StringSplitOptions.None);
                    int na = segment.Length;
                    if (na < 2) { Memo.EFFACER07 = "0"; return; }
                    for (int a = 0; a < na - 1; a++)
                    {
                        list.Add(Convert.ToInt64(segment[a]));
                    }
                    string pathDE = "";
                    Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                    imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@postbox-client.example";
                    imap.IDInformation.Name = "Postbox Client";
                    imap.IDInformation.Vendor = "www.postbox-client.example";
                    imap.IDInformation.Version = this.VPMver;
                    int port = Convert.ToInt32(PORT);
                    if (Memo.ASSL == "0") imap.Connect(IMAP, port);
                    if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, port);
                    if (Memo.ASSL == "2") { imap.Connect(IMAP, port); imap.StartTLS(); }
                    try
                    {
                        imap.UseBestLogin(COMPTE, PASS);
                    }
                    catch (Exception)
                    {
                        Memo.EFFACER07 = "0"; return;
                    }
                    foreach (var folder in imap.GetFolders())
                    {
                        if (folder.Name == PathDE)
                        {
                            if (folder.CanSelect)
                            {
                                imap.Select(folder);
                                pathDE = folder.Name;
                            }
                        }
                    }
                    if (pathDE == "") { Memo.EFFACER07 = "0"; return; }
                    foreach (var b in list)
                    {
                        imap.DeleteMessageByUID(b);
                    }

                    imap.Close();

                    // Nothing is recorded for a batch that stopped early, so this record marks a
                    // batch in which every UID delete call returned.
                    this.ENRMAILS.ENREMAIL = $"{COMPTE}^{PathDE}^{UUIDde}";

                    Memo.EFFACER07 = "0";
                }
                catch
                {
                    Memo.EFFACER07 = "0";
                    return;
                }
            });

            Memo.EFFACER07 = "1";
            Del07.Start();
        }
        /// <summary>
        /// Slot 08 worker, reached when slots 01 to 07 are all marked busy.
        /// </summary>
        private void Eff08(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string LISTE)
        {
            Del08 = new System.Threading.Thread(() =>
            {
                try
                {
                    List<long> list = new List<long>();
                    string[] segment = LISTE.Split(new[] { "*" }, StringSplitOptions.None);
                    int na = segment.Length;
                    if (na < 2) { Memo.EFFACER08 = "0"; return; }
                    for (int a = 0; a < na - 1; a++)
                    {
                        list.Add(Convert.ToInt64(segment[a]));
                    }
                    string pathDE = "";
                    Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                    imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@postbox-client.example";
                    imap.IDInformation.Name = "Postbox Client";
                    imap.IDInformation.Vendor = "www.postbox-client.example";
                    imap.IDInformation.Version = this.VPMver;
                    int port = Convert.ToInt32(PORT);
                    if (Memo.ASSL == "0") imap.Connect(IMAP, port);
                    if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, port);
                    if (Memo.ASSL == "2") { imap.Connect(IMAP, port); imap.StartTLS(); }
                    try
                    {
                        imap.UseBestLogin(COMPTE, PASS);
                    }
                    catch (Exception)
                    {
                        Memo.EFFACER08 = "0"; return;
                    }
                    foreach (var folder in imap.GetFolders())
                    {
                        if (folder.Name == PathDE)
                        {
                            if (folder.CanSelect)
                            {
                                imap.Select(folder);
                                pathDE = folder.Name;
                            }
                        }
                    }
                    if (pathDE == "") { Memo.EFFACER08 = "0"; return; }
                    foreach (var b in list)
                    {
                        imap.DeleteMessageByUID(b);
                    }

                    imap.Close();

                    this.ENRMAILS.ENREMAIL = $"{COMPTE}^{PathDE}^{UUIDde}";

                    Memo.EFFACER08 = "0";
                }
                catch
                {
                    Memo.EFFACER08 = "0";
                    return;
                }
            });

            // The flag stays "1" for the whole life of the worker, through connection, login and
            // every delete, and is cleared only when the worker finishes or fails.
            Memo.EFFACER08 = "1";
            Del08.Start();
        }
        /// <summary>
        /// Slot 09 worker, reached when slots 01 to 08 are all marked busy.
        /// </summary>
        private void Eff09(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string LISTE)
        {
            Del09 = new System.Threading.Thread(() =>
            {
                try
                {
                    List<long> list = new List<long>();
                    string[] segment = LISTE.Split(new[] { "*" }, StringSplitOptions.None);
                    int na = segment.Length;
                    if (na < 2) { Memo.EFFACER09 = "0"; return; }
                    for (int a = 0; a < na - 1; a++)
                    {
                        list.Add(Convert.ToInt64(segment[a]));
                    }
                    string pathDE = "";
                    Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                    imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@postbox-client.example";
                    imap.IDInformation.Name = "Postbox Client";
                    imap.IDInformation.Vendor = "www.postbox-client.example";
                    imap.IDInformation.Version = this.VPMver;
                    int port = Convert.ToInt32(PORT);
                    if (Memo.ASSL == "0") imap.Connect(IMAP, port);
                    if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, port);
                    if (Memo.ASSL == "2") { imap.Connect(IMAP, port); imap.StartTLS(); }
                    try
                    {
                        imap.UseBestLogin(COMPTE, PASS);
                    }
                    catch (Exception)
                    {
                        Memo.EFFACER09 = "0"; return;
                    }
                    foreach (var folder in imap.GetFolders())
                    {
                        if (folder.Name == PathDE)
                        {
                            if (folder.CanSelect)
                            {
                                imap.Select(folder);
                                pathDE = folder.Name;
                            }
                        }
                    }
                    if (pathDE == "") { Memo.EFFACER09 = "0"; return; }
                    foreach (var b in list)
                    {
                        imap.DeleteMessageByUID(b);
                    }

                    imap.Close();

                    this.ENRMAILS.ENREMAIL = $"{COMPTE}^{PathDE}^{UUIDde}";

                    Memo.EFFACER09 = "0";
                }
                catch
                {
                    Memo.EFFACER09 = "0";
                    return;
                }
            });

            Memo.EFFACER09 = "1";
            Del09.Start();
        }
        /// <summary>
        /// Last numbered slot. When its flag also holds "1", Select sends requests to EffPl
        /// instead.
        /// </summary>
        private void Eff10(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string LISTE)
        {
            Del10 = new System.Threading.Thread(() =>
            {
                try
                {
                    List<long> list = new List<long>();
                    string[] segment = LISTE.Split(new[] { "*" }, StringSplitOptions.None);
                    int na = segment.Length;
                    if (na < 2) { Memo.EFFACER10 = "0"; return; }
                    for (int a = 0; a < na - 1; a++)
                    {
                        list.Add(Convert.ToInt64(segment[a]));
                    }
                    string pathDE = "";
                    Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                    imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@postbox-client.example";
                    imap.IDInformation.Name = "Postbox Client";
                    imap.IDInformation.Vendor = "www.postbox-client.example";
                    imap.IDInformation.Version = this.VPMver;
                    int port = Convert.ToInt32(PORT);
                    if (Memo.ASSL == "0") imap.Connect(IMAP, port);
                    if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, port);
                    if (Memo.ASSL == "2") { imap.Connect(IMAP, port); imap.StartTLS(); }
                    try
                    {
                        imap.UseBestLogin(COMPTE, PASS);
                    }
                    catch (Exception)
                    {
                        Memo.EFFACER10 = "0"; return;
                    }
                    foreach (var folder in imap.GetFolders())
                    {
                        if (folder.Name == PathDE)
                        {
                            if (folder.CanSelect)
                            {
                                imap.Select(folder);
                                pathDE = folder.Name;
                            }
                        }
                    }
                    if (pathDE == "") { Memo.EFFACER10 = "0"; return; }
                    foreach (var b in list)
                    {
                        imap.DeleteMessageByUID(b);
                    }

                    imap.Close();

                    this.ENRMAILS.ENREMAIL = $"{COMPTE}^{PathDE}^{UUIDde}";

                    Memo.EFFACER10 = "0";
                }
                catch
                {
                    Memo.EFFACER10 = "0";
                    return;
                }
            });

            // Once this flag is "1" along with the nine before it, every new request goes to the
            // overflow worker until one of the slots writes "0" back.
            Memo.EFFACER10 = "1";
            Del10.Start();
        }
        /// <summary>
        /// Overflow worker with the same steps as the numbered slots but no flag. It never marks
        /// itself busy, so any number of overflow requests can run at once, each on its own thread,
        /// and its early returns only end the thread.
        /// </summary>
        private void EffPl(string COMPTE, string PORT, string SSL, string IMAP, string PASS, string PathDE, string UUIDde, string LISTE)
        {
            DelPlus = new System.Threading.Thread(() =>
            {
                try
                {
                    List<long> list = new List<long>();
                    string[] segment = LISTE.Split(new[] { "*" }, StringSplitOptions.None);
                    int na = segment.Length;
                    // There is no flag to reset here, so a list with fewer than two segments
                    // simply ends the thread.
                    if (na < 2) { return; }
                    for (int a = 0; a < na - 1; a++)
                    {
                        list.Add(Convert.ToInt64(segment[a]));
                    }
                    string pathDE = "";
                    Limilabs.Client.IMAP.Imap imap = new Limilabs.Client.IMAP.Imap();
                    imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(imap_ServerCertificateValidate);
                    imap.IDInformation.Contact = "infos@postbox-client.example";
                    imap.IDInformation.Name = "Postbox Client";
                    imap.IDInformation.Vendor = "www.postbox-client.example";
                    imap.IDInformation.Version = this.VPMver;
                    int port = Convert.ToInt32(PORT);
                    if (Memo.ASSL == "0") imap.Connect(IMAP, port);
                    if (Memo.ASSL == "1") imap.ConnectSSL(IMAP, port);
                    if (Memo.ASSL == "2") { imap.Connect(IMAP, port); imap.StartTLS(); }
                    try
                    {
                        imap.UseBestLogin(COMPTE, PASS);
                    }
                    catch (Exception)
                    {
                        // A failed login ends the thread with nothing else to undo.
                        return;
                    }
                    foreach (var folder in imap.GetFolders())
                    {
                        if (folder.Name == PathDE)
                        {
                            if (folder.CanSelect)
                            {
                                imap.Select(folder);
                                pathDE = folder.Name;
                            }
                        }
                    }
                    if (pathDE == "") { return; }
                    foreach (var b in list)
                    {
                        imap.DeleteMessageByUID(b);
                    }

                    imap.Close();

                    // Success is recorded with the same '^' layout as in the numbered slots, so
                    // the recorder cannot tell which worker handled the batch.
                    this.ENRMAILS.ENREMAIL = $"{COMPTE}^{PathDE}^{UUIDde}";
                }
                catch
                {
                    // Still needed without a flag, because it keeps any exception from leaving the
                    // thread and ending the process.
                    return;
                }
            });

            DelPlus.Start();
        }
        /// <summary>
        /// Called by the IMAP client during the handshake of each connection opened by any worker.
        /// The certificate is accepted only when the platform reports no policy errors, so a name
        /// mismatch, a chain error or a missing certificate makes the connection fail, and that
        /// failure ends in the worker's outer catch.
        /// </summary>
        void imap_ServerCertificateValidate(object sender, Limilabs.Client.ServerCertificateValidateEventArgs e)
        {
            if (e.SslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                e.IsValid = true;
            else
                e.IsValid = false;
        }
    }
}
