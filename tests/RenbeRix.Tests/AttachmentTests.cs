using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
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
        readonly string dir = Path.Combine(Path.GetTempPath(), "attach-" + Guid.NewGuid().ToString("N"));
        readonly string dest;
        readonly Kernel_Email_Converter window;

        public AttachmentTests()
        {
            foreach (RegistryKey hive in new[] { Registry.LocalMachine, Registry.CurrentUser })
                hive.DeleteSubKeyTree("SOFTWARE\\Microsoft\\RECC6BA-753A-7W6S-543H-MBOXPROECA90FDEVK0102F", false);
            CForLaunchUp.m_UsedFilesFree.Clear();
            CForLaunchUp.m_UsedFilesNameFree.Clear();
            CForLaunchUp.m_UsedSizeFree = 0;
            dest = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;
            window = TestUi.MainWindow();
        }

        public void Dispose()
        {
            window.Close();
            Directory.Delete(dir, true);
        }

        static MimeMessage Msg(params string[] names) =>
            Samples.Message("a@example.com", "b@example.com", "", "s", "body", DateTime.Now, names.Select(n => (n, Encoding.ASCII.GetBytes(n))).ToArray());

        static TreeNode Node(TreeNodeCollection nodes, string text, string type, string path, string rootId, int state = 1)
        {
            TreeNode node = nodes.Add(text);
            node.Tag = new FolderIdGetSet { Type = type, Path = path, RootID = rootId };
            node.StateImageIndex = state;
            return node;
        }

        // An EML folder "Mail" (two messages: a.pdf and b.txt, then a.pdf) with subfolders "Sub"
        // (a.pdf) and "Other" (b.txt), as Add File makes it.
        TreeNode EmlTree(int state = 1)
        {
            string mail = Directory.CreateDirectory(Path.Combine(dir, "Mail")).FullName;
            Samples.Eml(mail, "1.eml", Msg("a.pdf", "b.txt"));
            Samples.Eml(mail, "2.eml", Msg("a.pdf"));
            TreeNode root = Node(window.treeView1.Nodes, "Mail", "EML Folder", mail, mail, state);
            foreach (var (name, att) in new[] { ("Sub", "a.pdf"), ("Other", "b.txt") })
                Samples.Eml(Directory.CreateDirectory(Path.Combine(mail, name)).FullName, "3.eml", Msg(att));
            Node(root.Nodes, "Sub", "EML Folder", Path.Combine(mail, "Sub"), mail, state);
            Node(root.Nodes, "Other", "EML Folder", Path.Combine(mail, "Other"), mail, state);
            return root;
        }

        // Presses buttonAttachment, answers the dialog, closes the progress window once done;
        // returns the saved files relative to the destination.
        string[] Extract(string extensions = null, bool include = true, bool log = false)
        {
            string label = null;
            TestUi.Run(() => TestUi.Call(window, "buttonAttachment_Click", null, EventArgs.Empty), form =>
            {
                if (form is ExtractAttachments d)
                {
                    d.textBoxDestination.Text = dest;
                    d.checkBoxFilter.Checked = extensions != null;
                    d.textBoxExtensions.Text = extensions ?? "";
                    (include ? d.radioButtonInclude : d.radioButtonExclude).Checked = true;
                    d.checkBoxLogReport.Checked = log;
                    d.BeginInvoke(new Action(d.buttonOK.PerformClick));
                    return true;
                }
                if (!(form is MigrationLevel m) || m.button1.Text != "Done")
                    return false;
                label = m.label1.Text;
                m.button1.PerformClick();
                return true;
            }, window);
            Assert.Equal("Extraction Completed.", label);
            return Directory.GetFiles(dest, "*", SearchOption.AllDirectories).Select(f => f.Substring(dest.Length + 1)).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void ExtractsAnMboxAndAnEmlFolderTreeIntoTheNodePathsWithUniqueNames()
        {
            string mbox = Samples.Mbox(dir, "in.mbox", Msg("a.pdf", "b.txt"), Msg("a.pdf"));
            Node(window.treeView1.Nodes, "in.mbox", "MBOX File", mbox, mbox);
            EmlTree();
            string emlx = Directory.CreateDirectory(Path.Combine(dir, "Apple")).FullName;
            File.WriteAllText(Path.Combine(emlx, "bad.emlx"), "not a count\n");
            Node(window.treeView1.Nodes, "Apple", "EMLX Folder", emlx, emlx);

            string[] files = Extract(log: true);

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
            Assert.Equal(expected, Extract(extensions, include));
        }

        [Fact]
        public void OnlyACheckedSubfolderAddsItselfToItsMixedRootsOwnFolder()
        {
            TreeNode root = EmlTree(0);
            root.StateImageIndex = 2;
            root.Nodes[0].StateImageIndex = 1;

            Assert.Equal(new[] { "Mail/Sub/a.pdf", "Mail/a (1).pdf", "Mail/a.pdf", "Mail/b.txt" }, Extract());
        }

        [Fact]
        public void ACheckedOlmFolderExtractsItselfAndItsSubfolders()
        {
            string olm = Samples.Olm(Path.Combine(dir, "x.olm"), ("Inbox", Msg("a.pdf")), ("Inbox/Sub", Msg("b.txt")), ("Sent", Msg("c.doc")));
            TreeNode inbox = Node(window.treeView1.Nodes, "Inbox", "OLM", olm, "Inbox\\");
            Node(inbox.Nodes, "Sub", "OLM", olm, "Inbox\\Sub\\");
            Node(window.treeView1.Nodes, "Sent", "OLM", olm, "Sent\\", 0);

            Assert.Equal(new[] { "Inbox/Sub/b.txt", "Inbox/a.pdf" }, Extract());
        }
    }
}
