using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace RenbeRix.Tests
{
    public class FormatsTests
    {
        [Fact]
        public void EmlxMsgAndPstFilesListTheirItemsAndTheCheckedFoldersGiveTheirAttachments()
        {
            TestUi.ResetUsage();
            // The grid shows local long dates, so Day converts the fixed UTC time the same way.
            DateTime t = new DateTime(2024, 3, 5, 10, 0, 0, DateTimeKind.Utc);
            string Day(int d) => t.AddDays(d).ToLocalTime().ToLongDateString();
            string dir = TestUi.NewDir("Apple", "Items"), dest = TestUi.NewDir();
            string apple = Path.Combine(dir, "Apple"), items = Path.Combine(dir, "Items");
            var attachments = new[] { ("a.pdf", Encoding.ASCII.GetBytes("a.pdf")), ("b.txt", Encoding.ASCII.GetBytes("b.txt")) };
            string emlx = Samples.Emlx(apple, "1.emlx", Samples.Message("Ann <ann@example.com>", "bob@example.com", "", "One", "1", t, attachments));
            Samples.Emlx(apple, "2.emlx", Samples.Message("Ben <ben@example.com>", "bob@example.com", "", "Two", "2", t.AddDays(1)));
            string msg = Samples.MsgMail(items, "1.msg", "Cid <cid@example.com>", "bob@example.com", "Three", "3", attachments);
            Samples.MsgContact(items, "2.msg", "Dee Doe", "Engineer", "Acme");
            Samples.MsgAppointment(items, "3.msg", "Meeting", t.AddDays(2), t.AddDays(3));
            Samples.MsgTask(items, "4.msg", "Report", t.AddDays(4), t.AddDays(6));
            string pst = Samples.Pst(Path.Combine(dir, "x.pst"));

            Kernel_Email_Converter f = TestUi.MainWindow();
            try
            {
                foreach (string file in new[] { emlx, msg, pst })
                    TestUi.Call(f, "funToAddSourceFile", file);
                TreeNode[] roots = f.treeView1.Nodes.Cast<TreeNode>().ToArray();
                // Adding one EMLX or MSG file adds a node named after its folder. The PST node
                // takes the file name.
                Assert.Equal(new[] { "Apple", "Items", "x.pst" }, roots.Select(n => n.Text));
                // The PST stub has no subfolders or messages, so its node has no children and no
                // rows.
                Assert.Empty(roots[2].Nodes);
                string[][] Rows(TreeNode node)
                {
                    TestUi.Run(() => f.treeView1.SelectedNode = node);
                    return Enumerable.Range(0, f.dataGridView1.Rows.Count).Select(i => TestUi.Row(f, i)).ToArray();
                }

                Assert.Equal(new[] { new[] { "Ann", "One", Day(0) }, new[] { "Ben", "Two", Day(1) } }, Rows(roots[0]));
                // Columns depend on the item kind: mail gives sender, subject and date; a contact
                // gives name, job title and company; appointments and tasks give subject and two
                // dates.
                Assert.Equal(new[] { new[] { "Cid", "Three", Day(0) }, new[] { "Dee Doe", "Engineer", "Acme" },
                    new[] { "Meeting", Day(2), Day(3) }, new[] { "Report", Day(4), Day(6) } }, Rows(roots[1]));
                Assert.Empty(Rows(roots[2]));

                TestUi.Call(f, "funToToggleCheck", roots[0]);
                TestUi.Call(f, "funToToggleCheck", roots[1]);
                // Only the EMLX and MSG mails carry attachments. The contact, appointment and task
                // add none.
                Assert.Equal(new[] { "Apple/a.pdf", "Apple/b.txt", "Items/a.pdf", "Items/b.txt" }, TestUi.Extract(f, dest));
            }
            finally
            {
                f.Close();
            }
        }
    }
}
