// Stand-in for Aspose.Email written for this project: an mboxrd reader built on MimeKit's MimeParser.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxLoadOptions { }

    public class MboxrdStorageReader : IDisposable
    {
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        readonly Stream stream;
        readonly BinaryReader raw;
        readonly MimeParser parser;
        long begin, end;

        public MboxrdStorageReader(string path, MboxLoadOptions options)
        {
            stream = File.OpenRead(path);
            raw = new BinaryReader(File.OpenRead(path));
            parser = new MimeParser(stream, MimeFormat.Mbox);
            parser.MimeMessageEnd += (s, e) => { if (e.Parent == null) { begin = e.BeginOffset; end = e.EndOffset; } };
        }

        public MailMessage ReadNextMessage()
        {
            if (parser.IsEndOfStream) return null;
            try { parser.ParseMessage(); }
            catch (FormatException) { return null; }
            // The parser splits the messages; each one is then re-read from its own bytes with
            // the mboxrd quoting of body lines (">From ") undone.
            raw.BaseStream.Position = begin;
            string text = Latin1.GetString(raw.ReadBytes((int)(end - begin)));
            text = Regex.Replace(text, "^>(>*From )", "$1", RegexOptions.Multiline);
            using (var ms = new MemoryStream(Latin1.GetBytes(text)))
                return MailMessage.FromMime(MimeMessage.Load(ms));
        }

        public void Dispose() { stream.Dispose(); raw.Dispose(); }
    }
}
