// Stand-in for Aspose.Email written for this project: reads OLM archives (ZIP files of per-message
// XML entries) with System.IO.Compression.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Olm
{
    public class OlmMessageInfo
    {
        public string EntryIdString { get; set; }
    }

    public class OlmFolder
    {
        internal readonly List<string> entries = new List<string>();

        public string Name { get; set; }
        public List<OlmFolder> SubFolders { get; } = new List<OlmFolder>();
        public int MessageCount => entries.Count;

        public OlmFolder GetSubFolder(string name, bool ignoreCase) => OlmStorage.Find(SubFolders, name, ignoreCase);

        public IEnumerable<OlmMessageInfo> EnumerateMessages() => EnumerateMessages(0, entries.Count);

        public IEnumerable<OlmMessageInfo> EnumerateMessages(int index, int count) =>
            entries.Skip(index).Take(count).Select(e => new OlmMessageInfo { EntryIdString = e });
    }

    public class OlmStorage : IDisposable
    {
        const string Marker = "com.microsoft.__Messages/";
        ZipArchive zip;

        public List<OlmFolder> FolderHierarchy { get; } = new List<OlmFolder>();

        public static OlmStorage FromFile(string path)
        {
            var s = new OlmStorage { zip = ZipFile.OpenRead(path) };
            foreach (var entry in s.zip.Entries)
            {
                string name = entry.FullName.Replace('\\', '/');
                int i = name.IndexOf(Marker, StringComparison.Ordinal);
                if (i < 0) continue;
                string[] parts = name.Substring(i + Marker.Length).Split('/');
                string file = parts[parts.Length - 1];
                bool isMessage = file.StartsWith("message_", StringComparison.OrdinalIgnoreCase) && file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase);
                if (!isMessage && file.Length > 0) continue;
                List<OlmFolder> level = s.FolderHierarchy;
                OlmFolder folder = null;
                for (int k = 0; k < parts.Length - 1; k++)
                {
                    folder = Find(level, parts[k], false);
                    if (folder == null)
                    {
                        folder = new OlmFolder { Name = parts[k] };
                        level.Add(folder);
                    }
                    level = folder.SubFolders;
                }
                if (isMessage && folder != null) folder.entries.Add(entry.FullName);
            }
            return s;
        }

        internal static OlmFolder Find(List<OlmFolder> list, string name, bool ignoreCase) =>
            list.FirstOrDefault(f => string.Equals(f.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));

        public OlmFolder GetFolder(string name, bool ignoreCase) => Find(FolderHierarchy, name, ignoreCase);

        internal XElement Email(string entryId)
        {
            using (var s = zip.GetEntry(entryId).Open())
            {
                XElement root = XDocument.Load(s).Root;
                return root.Name.LocalName == "email" ? root : root.Descendants("email").First();
            }
        }

        static string Text(XElement x, string name) => x.Element(name)?.Value ?? "";

        static DateTime Time(XElement x) =>
            DateTime.TryParseExact(Text(x, "OPFMessageCopySentTime"), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime d) ? d : DateTime.MinValue;

        static IEnumerable<MailAddress> Addresses(XElement x, string name) =>
            (x.Element(name)?.Elements("emailAddress") ?? Enumerable.Empty<XElement>()).Select(e =>
                new MailAddress((string)e.Attribute("OPFContactEmailAddressAddress"), (string)e.Attribute("OPFContactEmailAddressName")));

        public MapiMessage ExtractMapiMessage(OlmMessageInfo info) => ExtractMapiMessage(info.EntryIdString);

        public MapiMessage ExtractMapiMessage(string entryId)
        {
            XElement x = Email(entryId);
            // Only subject, body, sent time, sender, To, Cc and attachment name and bytes are
            // copied, and the class is always IPM.Note. Aspose fills many more properties from the
            // OLM item.
            var m = new MapiMessage { MessageClass = "IPM.Note", Subject = Text(x, "OPFMessageCopySubject"), Body = Text(x, "OPFMessageCopyBody"), DeliveryTime = Time(x) };
            MailAddress from = Addresses(x, "OPFMessageCopySenderAddress").FirstOrDefault();
            if (from != null) m.SetSender(from);
            m.to.AddRange(Addresses(x, "OPFMessageCopyToAddresses"));
            m.cc.AddRange(Addresses(x, "OPFMessageCopyCCAddresses"));
            var list = x.Element("OPFMessageCopyAttachmentList")?.Elements("messageAttachment") ?? Enumerable.Empty<XElement>();
            foreach (XElement a in list)
            {
                ZipArchiveEntry e = zip.GetEntry((string)a.Attribute("OPFAttachmentURL") ?? "");
                byte[] data = null;
                if (e != null) using (var s = e.Open()) using (var ms = new MemoryStream()) { s.CopyTo(ms); data = ms.ToArray(); }
                m.Attachments.Add(new MapiAttachment { LongFileName = (string)a.Attribute("OPFAttachmentName"), Content = data });
            }
            return m;
        }

        public void Dispose() => zip?.Dispose();
    }
}
