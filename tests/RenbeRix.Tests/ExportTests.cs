using System;
using System.IO;
using System.Linq;
using MimeKit;
using Xunit;

namespace RenbeRix.Tests
{
    public class ExportTests
    {
        [Fact]
        public void ExportButtonWritesEachMessageAsEmlInTheTreesFolders()
        {
            TestUi.ResetUsage();
            string dir = TestUi.NewDir(), dest = TestUi.NewDir();
            // Two messages share the subject "Same", so the second becomes "Same (1).eml". A '/'
            // in "a/b" becomes '_' in the file name.
            string mbox = Samples.Mbox(dir, "Inbox.mbox",
                Samples.Message("Ann <ann@example.com>", "bob@example.com", null, "Same", "1", DateTime.Now, ("a.pdf", new byte[] { 1, 2 })),
                Samples.Message("Ann <ann@example.com>", "bob@example.com", null, "Same", "2", DateTime.Now),
                Samples.Message("Ann <ann@example.com>", "bob@example.com", null, "a/b", "3", DateTime.Now));
            string eml = Directory.CreateDirectory(Path.Combine(dir, "Mail")).FullName;
            string sub = Directory.CreateDirectory(Path.Combine(eml, "Sub")).FullName;
            // An empty subject is saved as "No Subject.eml".
            Samples.Eml(eml, "a.eml", Samples.Message("carl@example.com", "bob@example.com", null, "", "4", DateTime.Now));
            Samples.Eml(sub, "b.eml", Samples.Message("dora@example.com", "bob@example.com", null, "five", "5", DateTime.Now));

            Kernel_Email_Converter main = TestUi.MainWindow();
            TestUi.Node(main.treeView1.Nodes, "MBOX File", mbox, mbox);
            TestUi.Node(TestUi.Node(main.treeView1.Nodes, "EML Folder", eml, eml).Nodes, "EML Folder", sub, eml);
            string end = TestUi.Press(main, "buttonExport_Click", dest);
            main.Close();

            Assert.Equal("Export Completed.", end);
            string Read(string path) => MimeMessage.Load(Path.Combine(dest, path)).Subject;
            // Ordinal order puts "Same (1).eml" first because a space sorts below '.'.
            Assert.Equal(new[] { "Same (1).eml", "Same.eml", "a_b.eml" }, Directory.GetFiles(Path.Combine(dest, "Inbox.mbox")).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            // The first message, with the attachment, keeps the plain name. The later duplicate
            // gets the suffix.
            MimeMessage first = MimeMessage.Load(Path.Combine(dest, "Inbox.mbox", "Same.eml"));
            Assert.Equal("ann@example.com", first.From.Mailboxes.Single().Address);
            Assert.Equal("a.pdf", first.Attachments.Single().ContentDisposition.FileName);
            Assert.Equal("", Read("Mail/No Subject.eml"));
            Assert.Equal("five", Read("Mail/Sub/five.eml"));
        }
    }
}
