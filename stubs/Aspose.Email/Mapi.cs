// Stand-in for Aspose.Email written for this project: MAPI message types the program calls,
// reading EML/EMLX with MimeKit and MSG with MsgReader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using Msg = MsgReader.Outlook.Storage;
using MsgType = MsgReader.Outlook.MessageType;
using RecipientType = MsgReader.Outlook.RecipientType;

namespace Aspose.Email.Mapi
{
    public interface IMapiMessageItem { }

    public class MapiAttachment
    {
        public string LongFileName { get; set; }
        public byte[] Content { get; set; }
    }

    public class MapiAttachmentCollection : List<MapiAttachment> { }

    public class MapiContactNamePropertySet { public string DisplayName { get; set; } }
    public class MapiContactProfessionalPropertySet { public string Title { get; set; } public string CompanyName { get; set; } }

    public class MapiContact : IMapiMessageItem
    {
        public MapiContactNamePropertySet NameInfo { get; set; } = new MapiContactNamePropertySet();
        public MapiContactProfessionalPropertySet ProfessionalInfo { get; set; } = new MapiContactProfessionalPropertySet();
    }

    public class MapiCalendar : IMapiMessageItem
    {
        public string Subject { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class MapiTask : IMapiMessageItem
    {
        public string Subject { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
    }

    public class MapiJournal : IMapiMessageItem
    {
        public string Subject { get; set; }
        public DateTime StartTime { get; set; }
        /// <summary>Duration in minutes.</summary>
        public int Duration { get; set; }
    }

    public class MapiMessage : IMapiMessageItem
    {
        public string MessageClass { get; set; } = "IPM.Note";
        public string Subject { get; set; } = "";
        public string Body { get; set; } = "";
        public string SenderName { get; set; } = "";
        public string DisplayTo => Join(to);
        public DateTime DeliveryTime { get; set; } = DateTime.MinValue;
        public Mime.HeaderCollection Headers { get; set; } = new Mime.HeaderCollection();
        public string[] Categories { get; set; }
        public MapiAttachmentCollection Attachments { get; } = new MapiAttachmentCollection();

        internal readonly List<MailAddress> to = new List<MailAddress>(), cc = new List<MailAddress>();
        internal MailAddress from;
        internal IMapiMessageItem item;

        internal void SetSender(MailAddress a)
        {
            from = a;
            SenderName = a.DisplayName.Length > 0 ? a.DisplayName : a.Address;
        }

        static string Join(List<MailAddress> list) =>
            string.Join("; ", list.Select(a => a.DisplayName.Length > 0 ? a.DisplayName : a.Address));

        public static MapiMessage Load(string path, LoadOptions options)
        {
            if (options is EmlLoadOptions) return FromMailMessage(MailMessage.Load(path));
            if (options is EmlxLoadOptions)
            {
                byte[] bytes = File.ReadAllBytes(path);
                int nl = Array.IndexOf(bytes, (byte)'\n');
                int count = int.Parse(Encoding.ASCII.GetString(bytes, 0, nl).Trim());
                count = Math.Min(count, bytes.Length - nl - 1);
                using (var s = new MemoryStream(bytes, nl + 1, count))
                    return FromMailMessage(MailMessage.FromMime(MimeMessage.Load(s)));
            }
            return FromMsg(path);
        }

        public static MapiMessage FromMailMessage(MailMessage mm)
        {
            var m = new MapiMessage { Subject = mm.Subject ?? "", Body = mm.Body ?? "", DeliveryTime = mm.Date };
            if (mm.From != null) m.SetSender(mm.From);
            m.to.AddRange(mm.To);
            m.cc.AddRange(mm.CC);
            m.Headers.Add(mm.Headers);
            foreach (var a in mm.Attachments)
                m.Attachments.Add(new MapiAttachment { LongFileName = a.Name, Content = (a.ContentStream as MemoryStream)?.ToArray() });
            return m;
        }

        public MailMessage ToMailMessage(MailConversionOptions options)
        {
            var mm = new MailMessage { Subject = Subject, Body = Body, Date = DeliveryTime };
            mm.From = from;
            mm.To.AddRange(to);
            mm.CC.AddRange(cc);
            mm.Headers.Add(Headers);
            foreach (var a in Attachments) mm.Attachments.Add(new Attachment(a.LongFileName, a.Content));
            return mm;
        }

        public IMapiMessageItem ToMapiMessageItem() => item ?? this;

        static DateTime Utc(DateTimeOffset? d) => d.HasValue ? d.Value.UtcDateTime : DateTime.MinValue;

        static string ClassOf(MsgType t)
        {
            string n = t.ToString();
            if (t == MsgType.Appointment) return "IPM.Appointment";
            if (n.StartsWith("Appointment")) return "IPM.Schedule.Meeting.Request";
            if (t == MsgType.Contact) return "IPM.Contact";
            if (t == MsgType.Task) return "IPM.Task";
            if (n.StartsWith("TaskRequest")) return "IPM.TaskRequest";
            if (t == MsgType.StickyNote) return "IPM.StickyNote";
            if (t == MsgType.Journal) return "IPM.Activity";
            return "IPM.Note";
        }

        static MapiMessage FromMsg(string path)
        {
            using (var s = File.OpenRead(path))
            using (var msg = new Msg.Message(s))
            {
                var m = new MapiMessage
                {
                    MessageClass = ClassOf(msg.Type),
                    Subject = msg.Subject ?? "",
                    Body = msg.BodyText ?? MailMessage.StripHtml(msg.BodyHtml),
                    DeliveryTime = Utc(msg.ReceivedOn ?? msg.SentOn),
                };
                if (msg.Sender != null) m.SetSender(new MailAddress(msg.Sender.Email, msg.Sender.DisplayName));
                if (msg.Categories != null && msg.Categories.Count > 0) m.Categories = msg.Categories.ToArray();
                foreach (var r in msg.Recipients)
                {
                    var a = new MailAddress(r.Email, r.DisplayName);
                    if (r.Type == RecipientType.To) m.to.Add(a);
                    else if (r.Type == RecipientType.Cc) m.cc.Add(a);
                }
                if (!string.IsNullOrEmpty(msg.TransportMessageHeaders))
                    using (var hs = new MemoryStream(Encoding.UTF8.GetBytes(msg.TransportMessageHeaders.TrimEnd() + "\r\n\r\n")))
                        foreach (var h in HeaderList.Load(hs)) m.Headers.Add(h.Field, h.Value);
                foreach (var o in msg.Attachments)
                {
                    if (o is Msg.Attachment a)
                        m.Attachments.Add(new MapiAttachment { LongFileName = a.FileName, Content = a.Data });
                    else if (o is Msg.Message e)
                    {
                        var ms = new MemoryStream();
                        e.Save(ms);
                        m.Attachments.Add(new MapiAttachment { LongFileName = e.FileName ?? e.Subject ?? "message", Content = ms.ToArray() });
                    }
                }
                string c = m.MessageClass;
                if (c == "IPM.Contact")
                    m.item = new MapiContact
                    {
                        NameInfo = { DisplayName = msg.Contact?.DisplayName ?? "" },
                        ProfessionalInfo = { Title = msg.Contact?.Function ?? "", CompanyName = msg.Contact?.Company ?? "" },
                    };
                else if (c == "IPM.Appointment" || c.StartsWith("IPM.Schedule"))
                    m.item = new MapiCalendar { Subject = m.Subject, StartDate = Utc(msg.Appointment?.Start), EndDate = Utc(msg.Appointment?.End) };
                else if (c.StartsWith("IPM.Task"))
                    m.item = new MapiTask { Subject = m.Subject, StartDate = Utc(msg.Task?.StartDate), DueDate = Utc(msg.Task?.DueDate) };
                else if (c == "IPM.Activity")
                    m.item = new MapiJournal { Subject = m.Subject, StartTime = Utc(msg.Log?.Start), Duration = (int)(msg.Log?.Duration ?? 0) };
                return m;
            }
        }
    }
}
