using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MimeKit;
using Xunit;

namespace RenbeRix.Tests
{
    /// <summary>
    /// The attachment run as a user reaches it: checked tree nodes, buttonAttachment, the
    /// ExtractAttachments dialog, and the progress window until it reads "Done".
    /// </summary>
    public class AttachmentTests : IDisposable
    {
        readonly string dir = TestUi.NewDir("out");
        readonly string dest;
        readonly Kernel_Email_Converter window;

        public AttachmentTests()
        {
            TestUi.ResetUsage();
            dest = Path.Combine(dir, "out");
            window = TestUi.MainWindow();
        }

        public void Dispose()
        {
            window.Close();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Each attachment's bytes are its own name, so an output file's text shows which
        /// attachment it came from.
        /// </summary>
        static MimeMessage Msg(params string[] names) =>
            Samples.Message("a@example.com", "b@example.com", "", "s", "body", DateTime.Now, names.Select(n => (n, Encoding.ASCII.GetBytes(n))).ToArray());

        // An EML folder "Mail" (two messages: a.pdf and b.txt, then a.pdf) with subfolders "Sub"
        // (a.pdf) and "Other" (b.txt), as Add File makes it.
        TreeNode EmlTree(int state = 1)
        {
            string mail = Directory.CreateDirectory(Path.Combine(dir, "Mail")).FullName;
            Samples.Eml(mail, "1.eml", Msg("a.pdf", "b.txt"));
            Samples.Eml(mail, "2.eml", Msg("a.pdf"));
            TreeNode root = TestUi.Node(window.treeView1.Nodes, "EML Folder", mail, mail, state);
            foreach (var (name, att) in new[] { ("Sub", "a.pdf"), ("Other", "b.txt") })
                Samples.Eml(Directory.CreateDirectory(Path.Combine(mail, name)).FullName, "3.eml", Msg(att));
            TestUi.Node(root.Nodes, "EML Folder", Path.Combine(mail, "Sub"), mail, state);
            TestUi.Node(root.Nodes, "EML Folder", Path.Combine(mail, "Other"), mail, state);
            return root;
        }

        [Fact]
        public void ExtractsAnMboxAndAnEmlFolderTreeIntoTheNodePathsWithUniqueNames()
        {
            string mbox = Samples.Mbox(dir, "in.mbox", Msg("a.pdf", "b.txt"), Msg("a.pdf"));
            TestUi.Node(window.treeView1.Nodes, "MBOX File", mbox, mbox);
            EmlTree();
            string emlx = Directory.CreateDirectory(Path.Combine(dir, "Apple")).FullName;
            // An EMLX starts with a byte count. A non-numeric first line makes the parse fail,
            // which is logged while the run goes on.
            File.WriteAllText(Path.Combine(emlx, "bad.emlx"), "not a count\n");
            TestUi.Node(window.treeView1.Nodes, "EMLX Folder", emlx, emlx);

            string[] files = TestUi.Extract(window, dest, log: true);

            // Duplicate names get " (1)". Ordinal order puts "a (1).pdf" before "a.pdf" because a
            // space (0x20) sorts below '.' (0x2E). Mbox attachments go under the file name plus
            // "mbox".
            Assert.Equal(new[] { "LogReport.txt", "Mail/Other/b.txt", "Mail/Sub/a.pdf", "Mail/a (1).pdf", "Mail/a.pdf", "Mail/b.txt",
                "in.mbox/mbox/a (1).pdf", "in.mbox/mbox/a.pdf", "in.mbox/mbox/b.txt" }, files);
            Assert.Equal("a.pdf", File.ReadAllText(Path.Combine(dest, "Mail", "a (1).pdf")));
            Assert.Contains("Input string was not in a correct format", File.ReadAllText(Path.Combine(dest, "LogReport.txt")));
        }

        [Theory]
        [InlineData("pdf", true, new[] { "Mail/Sub/a.pdf", "Mail/a (1).pdf", "Mail/a.pdf" })]
        [InlineData(".PDF, .zip", false, new[] { "Mail/Other/b.txt", "Mail/b.txt" })]
        public void TheExtensionFilterIncludesOrExcludes(string extensions, bool include, string[] expected)
        {
            EmlTree();
            Assert.Equal(expected, TestUi.Extract(window, dest, extensions, include));
        }

        [Fact]
        public void OnlyACheckedSubfolderAddsItselfToItsMixedRootsOwnFolder()
        {
            // State 0 is unchecked, 2 is mixed and 1 is checked. The mixed root still yields its
            // own two messages, Sub is added, and Other is left out.
            TreeNode root = EmlTree(0);
            root.StateImageIndex = 2;
            root.Nodes[0].StateImageIndex = 1;

            Assert.Equal(new[] { "Mail/Sub/a.pdf", "Mail/a (1).pdf", "Mail/a.pdf", "Mail/b.txt" }, TestUi.Extract(window, dest));
        }

        [Fact]
        public void ACheckedOlmFolderExtractsItselfAndItsSubfolders()
        {
            string olm = Samples.Olm(Path.Combine(dir, "x.olm"), ("Inbox", Msg("a.pdf")), ("Inbox/Sub", Msg("b.txt")), ("Sent", Msg("c.doc")));
            TreeNode inbox = TestUi.Node(window.treeView1.Nodes, "OLM", olm, "Inbox\\", text: "Inbox");
            TestUi.Node(inbox.Nodes, "OLM", olm, "Inbox\\Sub\\", text: "Sub");
            // Sent is unchecked, so c.doc must not appear. Inbox's child Sub is extracted because
            // its parent is checked.
            TestUi.Node(window.treeView1.Nodes, "OLM", olm, "Sent\\", 0, "Sent");

            Assert.Equal(new[] { "Inbox/Sub/b.txt", "Inbox/a.pdf" }, TestUi.Extract(window, dest));
            // The run closes the OLM file that each folder opened.
            Assert.True(TestUi.Released(olm));
        }
    }
}
