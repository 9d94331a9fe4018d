// Stand-in for the Limilabs mail library (Limilabs.Client, Limilabs.Client.IMAP), which no
// registry serves. Only the members the program calls; the IMAP work is handed on to MailKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MailKit.Security;

namespace Limilabs.Client
{
    public delegate void ServerCertificateValidateEventHandler(object sender, ServerCertificateValidateEventArgs e);

    /// <summary>Raised during the TLS handshake; IsValid decides whether the certificate is taken.</summary>
    public class ServerCertificateValidateEventArgs : EventArgs
    {
        public ServerCertificateValidateEventArgs(SslPolicyErrors sslPolicyErrors)
        {
            SslPolicyErrors = sslPolicyErrors;
            IsValid = sslPolicyErrors == SslPolicyErrors.None;
        }
        public SslPolicyErrors SslPolicyErrors { get; private set; }
        public bool IsValid { get; set; }
    }
}

namespace Limilabs.Client.IMAP
{
    /// <summary>What the client tells the server through the IMAP ID command.</summary>
    public class IDInformation
    {
        public string Contact { get; set; }
        public string Name { get; set; }
        public string Vendor { get; set; }
        public string Version { get; set; }
    }

    public class Flag
    {
        public static readonly Flag All = new Flag(SearchQuery.All);
        public static readonly Flag Unseen = new Flag(SearchQuery.NotSeen);
        internal readonly SearchQuery Query;
        Flag(SearchQuery query) { Query = query; }
    }

    public class FolderInfo
    {
        internal IMailFolder Folder;
        public string Name { get { return Folder.FullName; } }
        public bool CanSelect
        {
            get { return (Folder.Attributes & (FolderAttributes.NoSelect | FolderAttributes.NonExistent)) == 0; }
        }
    }

    public class FolderInfoCollection : List<FolderInfo> { }

    /// <summary>The special-use folders of a folder list.</summary>
    public class CommonFolders
    {
        readonly FolderInfoCollection folders;
        public CommonFolders(FolderInfoCollection folders) { this.folders = folders; }
        public FolderInfo AllMail
        {
            get { return folders.First(f => (f.Folder.Attributes & FolderAttributes.All) != 0); }
        }
    }

    public class Envelope
    {
        public long UID { get; internal set; }
        public ulong GmailMessageId { get; internal set; }
        public string From { get; internal set; }
        public string To { get; internal set; }
        public string Subject { get; internal set; }
        public DateTime? Date { get; internal set; }
        public string MessageID { get; internal set; }
    }

    public class MessageInfo
    {
        public long UID { get; internal set; }
        public long Size { get; internal set; }
        public Envelope Envelope { get; internal set; }
    }

    public class Imap
    {
        readonly ImapClient client = new ImapClient();
        IMailFolder current;
        string host;
        int port;

        public Imap()
        {
            IDInformation = new IDInformation();
            client.ServerCertificateValidationCallback = (s, certificate, chain, errors) =>
            {
                ServerCertificateValidateEventArgs e = new ServerCertificateValidateEventArgs(errors);
                if (ServerCertificateValidate != null) ServerCertificateValidate(this, e);
                return e.IsValid;
            };
        }

        public event ServerCertificateValidateEventHandler ServerCertificateValidate;
        public IDInformation IDInformation { get; private set; }

        public void Connect(string host, int port) { Open(host, port, SecureSocketOptions.None); }
        public void ConnectSSL(string host, int port) { Open(host, port, SecureSocketOptions.SslOnConnect); }

        /// <summary>MailKit cannot upgrade an open connection, so the session is opened again with STARTTLS.</summary>
        public void StartTLS()
        {
            client.Disconnect(true);
            Open(host, port, SecureSocketOptions.StartTls);
        }

        void Open(string host, int port, SecureSocketOptions options)
        {
            this.host = host;
            this.port = port;
            client.Connect(host, port, options);
            if ((client.Capabilities & ImapCapabilities.Id) != 0)
            {
                ImapImplementation id = new ImapImplementation { Name = IDInformation.Name, Vendor = IDInformation.Vendor, Version = IDInformation.Version };
                if (IDInformation.Contact != null) id.Properties["contact"] = IDInformation.Contact;
                client.Identify(id);
            }
        }

        public void UseBestLogin(string user, string password) { client.Authenticate(user, password); }

        public FolderInfoCollection GetFolders()
        {
            FolderInfoCollection folders = new FolderInfoCollection();
            foreach (IMailFolder f in client.GetFolders(client.PersonalNamespaces[0]))
                folders.Add(new FolderInfo { Folder = f });
            return folders;
        }

        public void Select(FolderInfo folder) { Open(folder.Folder, FolderAccess.ReadWrite); }
        public void Select(string folder) { Open(client.GetFolder(folder), FolderAccess.ReadWrite); }
        public void Examine(FolderInfo folder) { Open(folder.Folder, FolderAccess.ReadOnly); }

        void Open(IMailFolder folder, FolderAccess access)
        {
            folder.Open(access);
            current = folder;
        }

        public List<long> Search(Flag flag)
        {
            return current.Search(flag.Query).Select(u => (long)u.Id).ToList();
        }

        /// <summary>The whole message as the server holds it, read without setting \Seen.</summary>
        public string GetMessageByUID(long uid)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                current.GetMessage(Uid(uid)).WriteTo(ms);
                // Gives the message as a string decoded as UTF-8, where Mail.dll's GetMessageByUID
                // gives the raw message as a byte array.
                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public List<MessageInfo> GetMessageInfoByUID(List<long> uids)
        {
            MessageSummaryItems items = MessageSummaryItems.UniqueId | MessageSummaryItems.Envelope | MessageSummaryItems.Size;
            if ((client.Capabilities & ImapCapabilities.GMailExt1) != 0) items |= MessageSummaryItems.GMailMessageId;
            List<MessageInfo> infos = new List<MessageInfo>();
            if (uids.Count == 0) return infos;
            foreach (IMessageSummary s in current.Fetch(Uids(uids), items))
            {
                infos.Add(new MessageInfo
                {
                    UID = s.UniqueId.Id,
                    Size = s.Size ?? 0,
                    Envelope = new Envelope
                    {
                        UID = s.UniqueId.Id,
                        GmailMessageId = s.GMailMessageId ?? 0,
                        From = s.Envelope.From.ToString(),
                        To = s.Envelope.To.ToString(),
                        Subject = s.Envelope.Subject,
                        Date = s.Envelope.Date.HasValue ? s.Envelope.Date.Value.LocalDateTime : (DateTime?)null,
                        MessageID = s.Envelope.MessageId
                    }
                });
            }
            return infos;
        }

        public void MarkMessageSeenByUID(List<long> uids) { current.AddFlags(Uids(uids), MessageFlags.Seen, true); }

        public void MoveByUID(long uid, string folder) { current.MoveTo(Uid(uid), client.GetFolder(folder)); }

        public void DeleteMessageByUID(long uid)
        {
            current.AddFlags(Uid(uid), MessageFlags.Deleted, true);
            current.Expunge(new[] { Uid(uid) });
        }

        public void Close()
        {
            if (client.IsConnected) client.Disconnect(true);
        }

        static UniqueId Uid(long uid) { return new UniqueId((uint)uid); }
        static IList<UniqueId> Uids(List<long> uids) { return uids.Select(Uid).ToList(); }
    }
}
