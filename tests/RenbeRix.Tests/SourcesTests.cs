/*
 * Two UI tests drive a new main window by calling its handlers through reflection. The first adds
 * an mbox file, a non-store file and an EML file, then checks the source tree and the grid rows
 * each node lists. The second checks how clicking a folder's check image spreads its state to its
 * subfolders and its parent.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RenbeRix.Tests
{
    public class SourcesTests
    {
        static MimeKit.MimeMessage Msg(string from, string subject, DateTime date) =>
            Samples.Message(from, "bob@example.com", "", subject, "body of " + subject, date);

        [Fact]
        public void AddedMboxAndEmlFolderListTheirOwnMessages()
        {
            DateTime t = new DateTime(2024, 3, 5, 10, 0, 0, DateTimeKind.Utc);
            string dir = TestUi.NewDir("Mail/Sub");
            string mbox = Samples.Mbox(dir, "inbox.mbox", Msg("Ann <ann@example.com>", "One", t),
                Msg("Ben <ben@example.com>", "Two", t.AddDays(1)), Msg("Cid <cid@example.com>", "Three", t.AddDays(2)));
            string top = Samples.Eml(Path.Combine(dir, "Mail"), "top.eml", Msg("Dee <dee@example.com>", "Top", t));
            Samples.Eml(Path.Combine(dir, "Mail", "Sub"), "deep.eml", Msg("Eve <eve@example.com>", "Deep", t.AddDays(5)));
            // A file with a .pst name that holds plain text; the root assertion below expects it
            // to add no node.
            File.WriteAllText(Path.Combine(dir, "bad.pst"), "not a store");
            // The expected date column is the UTC send time shown as a local long date, so the
            // check holds in any time zone.
            string Day(int d) => t.AddDays(d).ToLocalTime().ToLongDateString();

            Kernel_Email_Converter f = TestUi.MainWindow();
            try
            {
                foreach (string file in new[] { mbox, Path.Combine(dir, "bad.pst"), top })
                    TestUi.Call(f, "funToAddSourceFile", file);
                TreeNodeCollection roots = f.treeView1.Nodes;
                // Roots follow the order they were added: the mbox by its file name, then the EML
                // file by its folder, Mail, whose Sub folder becomes its only child.
                Assert.Equal(new[] { "inbox.mbox", "Mail" }, roots.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal("Sub", roots[1].Nodes.Cast<TreeNode>().Single().Text);

                TestUi.Run(() => f.treeView1.SelectedNode = roots[0]);
                Assert.Equal(3, f.dataGridView1.Rows.Count);
                Assert.Equal(new[] { "Ann <ann@example.com>", "One", Day(0) }, TestUi.Row(f, 0));
                Assert.Equal(new[] { "Cid <cid@example.com>", "Three", Day(2) }, TestUi.Row(f, 2));

                TestUi.Run(() => f.treeView1.SelectedNode = roots[1]);
                // EML rows put only the display name in the sender column, while the mbox rows
                // above show the full address.
                Assert.Equal(new[] { "Dee", "Top", Day(0) }, TestUi.Row(f, 0));
                Assert.Single(f.dataGridView1.Rows.Cast<DataGridViewRow>());

                TestUi.Run(() => f.treeView1.SelectedNode = roots[1].Nodes[0]);
                Assert.Equal(new[] { "Eve", "Deep", Day(5) }, TestUi.Row(f, 0));
                Assert.Single(f.dataGridView1.Rows.Cast<DataGridViewRow>());
                Assert.Equal("EML Folder", Kernel_Email_Converter.m_ViewType);
                Assert.Equal(Path.Combine(dir, "Mail"), f.m_ViewRootID);
            }
            finally
            {
                f.Close();
            }
        }

        [Fact]
        public void CheckingAFolderChecksItsSubfoldersAndMarksItsParentMixed()
        {
            string dir = TestUi.NewDir("Mail/A/Deep", "Mail/B");
            string top = Samples.Eml(Path.Combine(dir, "Mail"), "top.eml", Msg("Dee <dee@example.com>", "Top", DateTime.UtcNow));
            Kernel_Email_Converter f = TestUi.MainWindow();
            try
            {
                TestUi.Call(f, "funToAddSourceFile", top);
                TreeNode root = f.treeView1.Nodes[0];
                // Click positions come from node bounds, so every node is expanded and the pending
                // messages are pumped first.
                root.ExpandAll();
                Application.DoEvents();
                TreeNode a = root.Nodes[0], deep = a.Nodes[0], b = root.Nodes[1];
                // One digit per node, in root, A, Deep, B order; 0 is unchecked, 1 checked and 2
                // mixed, as the asserts below show.
                string States() => string.Concat(new[] { root, a, deep, b }.Select(n => n.StateImageIndex));
                void Click(TreeNode n, bool onCheck)
                {
                    int y = n.Bounds.Top + n.Bounds.Height / 2;
                    // For a check click, x is the leftmost pixel the tree reports as the state
                    // image; otherwise the click lands two pixels into the label.
                    int x = onCheck ? Enumerable.Range(0, n.Bounds.Left).First(i => f.treeView1.HitTest(i, y).Location == TreeViewHitTestLocations.StateImage) : n.Bounds.Left + 2;
                    TestUi.Call(f, "treeView1_NodeMouseClick", f.treeView1, new TreeNodeMouseClickEventArgs(n, MouseButtons.Left, 1, x, y));
                }

                Assert.Equal("0000", States());
                Click(a, true);
                Assert.Equal("2110", States());
                Click(b, true);
                Assert.Equal("1111", States());
                Click(a, true);
                Assert.Equal("2001", States());
                Click(b, false);
                // A click on a label rather than the check image leaves every state as it was.
                Assert.Equal("2001", States());
                // Clicking a mixed root checks it and every folder below it.
                Click(root, true);
                Assert.Equal("1111", States());
                Click(root, true);
                Assert.Equal("0000", States());
            }
            finally
            {
                f.Close();
            }
        }
    }
}
