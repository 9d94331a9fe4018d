// Stand-in for the Limilabs mail library (Limilabs.Mail, Limilabs.Mail.MIME), which no registry
// serves. Only the members the program calls; parsing and rendering are handed on to MimeKit.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Limilabs.Mail.MIME;
using MimeKit;

namespace Limilabs.Mail.MIME
{
    public class MimeData
    {
        internal MimeEntity Entity;
        /// <summary>The part's file name with the characters a file name may not hold replaced by '_'.</summary>
        public string SafeFileName
        {
            get
            {
                string name = Entity.ContentDisposition?.FileName ?? Entity.ContentType.Name ?? "attachment";
                foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
                return name;
            }
        }
    }
}

namespace Limilabs.Mail
{
    public interface IMail
    {
        IList<MimeData> Attachments { get; }
        string Text { get; }
        void RemoveAttachments();
        string RenderEml();
    }

    public class MailBuilder
    {
        public IMail CreateFromEml(string eml)
        {
            return new Mail(MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(eml))));
        }

        class Mail : IMail
        {
            readonly MimeMessage message;
            public Mail(MimeMessage message) { this.message = message; }

            public IList<MimeData> Attachments
            {
                get { return message.Attachments.Select(a => new MimeData { Entity = a }).ToList(); }
            }

            public string Text { get { return message.TextBody ?? ""; } }

            public void RemoveAttachments()
            {
                List<MimeEntity> attachments = message.Attachments.ToList();
                foreach (Multipart multipart in Multiparts(message.Body).ToList())
                    foreach (MimeEntity a in attachments) multipart.Remove(a);
            }

            static IEnumerable<Multipart> Multiparts(MimeEntity entity)
            {
                Multipart multipart = entity as Multipart;
                if (multipart == null) yield break;
                yield return multipart;
                foreach (MimeEntity child in multipart)
                    foreach (Multipart m in Multiparts(child)) yield return m;
            }

            public string RenderEml()
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    message.WriteTo(ms);
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
            }
        }
    }
}
