// Stand-in for Aspose.Email written for this project: the mail message types the program calls,
// built on MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email
{
    public class MailAddress
    {
        public MailAddress(string address, string displayName = null) { Address = address ?? ""; DisplayName = displayName ?? ""; }
        public string Address { get; set; }
        public string DisplayName { get; set; }
        public override string ToString() => DisplayName.Length > 0 ? DisplayName + " <" + Address + ">" : Address;
    }

    public class MailAddressCollection : List<MailAddress>
    {
        public override string ToString() => string.Join(", ", this);
    }

    public class Attachment
    {
        public Attachment(string name, byte[] data) { Name = name; ContentStream = data == null ? null : new MemoryStream(data); }
        public string Name { get; set; }
        public Stream ContentStream { get; set; }
    }

    public class AttachmentCollection : List<Attachment> { }

    public abstract class LoadOptions { }
    public class EmlLoadOptions : LoadOptions { public bool PreserveTnefAttachments { get; set; } }
    public class EmlxLoadOptions : LoadOptions { public bool PreserveEmbeddedMessageFormat { get; set; } }
    public class MsgLoadOptions : LoadOptions { }

    public class MailConversionOptions
    {
        public bool KeepOriginalEmailAddresses { get; set; }
        public bool PreserveEmbeddedMessageFormat { get; set; }
        public bool PreserveRtfContent { get; set; }
    }

    public class MailMessage
    {
        public MailAddress From { get; set; }
        public MailAddressCollection To { get; } = new MailAddressCollection();
        public MailAddressCollection CC { get; } = new MailAddressCollection();
        public string Subject { get; set; } = "";
        public DateTime Date { get; set; } = DateTime.MinValue;
        public string Body { get; set; } = "";
        public AttachmentCollection Attachments { get; } = new AttachmentCollection();
        public Mime.HeaderCollection Headers { get; } = new Mime.HeaderCollection();

        public static MailMessage Load(string path) { using (var s = File.OpenRead(path)) return Load(s); }
        public static MailMessage Load(Stream stream) => FromMime(MimeMessage.Load(stream));

        internal static MailMessage FromMime(MimeMessage m)
        {
            var mm = new MailMessage { Subject = m.Subject ?? "", Body = m.TextBody ?? StripHtml(m.HtmlBody) };
            var from = m.From.Mailboxes.FirstOrDefault();
            if (from != null) mm.From = new MailAddress(from.Address, from.Name);
            mm.To.AddRange(m.To.Mailboxes.Select(a => new MailAddress(a.Address, a.Name)));
            mm.CC.AddRange(m.Cc.Mailboxes.Select(a => new MailAddress(a.Address, a.Name)));
            if (m.Date != DateTimeOffset.MinValue) mm.Date = m.Date.UtcDateTime;
            foreach (var h in m.Headers) mm.Headers.Add(h.Field, h.Value);
            foreach (var e in m.Attachments)
            {
                var ms = new MemoryStream();
                if (e is MimePart p) p.Content?.DecodeTo(ms);
                else if (e is MessagePart mp) mp.Message?.WriteTo(ms);
                string name = e.ContentDisposition?.FileName ?? e.ContentType.Name
                    ?? (e is MessagePart mp2 ? (mp2.Message?.Subject ?? "message") + ".eml" : null);
                mm.Attachments.Add(new Attachment(name, ms.ToArray()));
            }
            return mm;
        }

        internal static string StripHtml(string html) =>
            html == null ? "" : WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", "")).Trim();

        public void Save(string path)
        {
            var m = new MimeMessage { Subject = Subject ?? "" };
            if (From != null) m.From.Add(new MailboxAddress(From.DisplayName, From.Address));
            m.To.AddRange(To.Select(a => new MailboxAddress(a.DisplayName, a.Address)));
            m.Cc.AddRange(CC.Select(a => new MailboxAddress(a.DisplayName, a.Address)));
            if (Date != DateTime.MinValue) m.Date = new DateTimeOffset(Date.ToUniversalTime());
            var b = new BodyBuilder { TextBody = Body ?? "" };
            foreach (var a in Attachments)
            {
                var ms = new MemoryStream();
                if (a.ContentStream != null) { a.ContentStream.Position = 0; a.ContentStream.CopyTo(ms); a.ContentStream.Position = 0; }
                b.Attachments.Add(a.Name ?? "attachment", ms.ToArray());
            }
            m.Body = b.ToMessageBody();
            m.WriteTo(path);
        }
    }
}

namespace Aspose.Email.Mime
{
    public class HeaderCollection : System.Collections.Specialized.NameValueCollection { }
}

