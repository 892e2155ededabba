// Stand-in for Aspose.Email written for this project: an mbox reader built on MimeKit's MimeParser.
using System;
using System.IO;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxLoadOptions { }

    public class MboxrdStorageReader : IDisposable
    {
        readonly Stream stream;
        readonly MimeParser parser;

        public MboxrdStorageReader(string path, MboxLoadOptions options)
        {
            stream = File.OpenRead(path);
            parser = new MimeParser(stream, MimeFormat.Mbox);
        }

        public MailMessage ReadNextMessage()
        {
            if (parser.IsEndOfStream) return null;
            try { return MailMessage.FromMime(parser.ParseMessage()); }
            catch (FormatException) { return null; }
        }

        public void Dispose() => stream.Dispose();
    }
}
