using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MimeKit;
using Xunit;

namespace RenbeRix.Tests
{
    public class PreviewTests
    {
        /// <summary>
        /// Expected preview dates use T.ToLocalTime() with default formatting, matching whatever
        /// zone and culture the test runs under.
        /// </summary>
        static readonly DateTime T = new DateTime(2024, 3, 5, 10, 0, 0, DateTimeKind.Utc);

        static MimeMessage Msg(string from, string subject, params (string, byte[])[] attachments) =>
            Samples.Message(from, "Bob <bob@example.com>", "", subject, "Hello from " + subject, T, attachments);

        static Kernel_Email_Converter Window(params string[] files)
        {
            Kernel_Email_Converter f = TestUi.MainWindow();
            foreach (string file in files)
                TestUi.Call(f, "funToAddSourceFile", file);
            return f;
        }

        /// <summary>
        /// Grid selection is cleared first, so only the listed row indices end up selected.
        /// </summary>
        static void Select(Kernel_Email_Converter f, int node, params int[] rows)
        {
            TestUi.Run(() => f.treeView1.SelectedNode = f.treeView1.Nodes[node]);
            f.dataGridView1.ClearSelection();
            foreach (int row in rows)
                f.dataGridView1.Rows[row].Selected = true;
        }

        [Fact]
        public void ClickingARowShowsItsMessageInThePreview()
        {
            string dir = TestUi.NewDir("Mail");
            string mbox = Samples.Mbox(dir, "in.mbox", Msg("Ann <ann@example.com>", "One"), Msg("Ben <ben@example.com>", "Two"));
            string eml = Samples.Eml(Path.Combine(dir, "Mail"), "c.eml", Msg("Cid <cid@example.com>", "Three"));
            string olm = Samples.Olm(Path.Combine(dir, "a.olm"), ("Inbox", Msg("Dee <dee@example.com>", "Four")));
            Kernel_Email_Converter f = Window(mbox, eml, olm);
            try
            {
                string Preview(int node, int row)
                {
                    Select(f, node);
                    // Only the row index matters to the preview. Column 3 is arbitrary.
                    TestUi.Run(() => TestUi.Call(f, "dataGridView1_CellClick", f.dataGridView1, new DataGridViewCellEventArgs(3, row)));
                    // Trailing line breaks in the preview are ignored.
                    return f.textBoxPreview.Text.TrimEnd();
                }
                string Expected(string from, string subject) => "From: " + from + "\r\nTo: Bob <bob@example.com>\r\nSubject: " + subject
                    + "\r\nDate: " + T.ToLocalTime() + "\r\n\r\nHello from " + subject;

                // Node 0 is the mbox and row 1 its second message, so this checks the row picks
                // the message, not just the file.
                Assert.Equal(Expected("Ben <ben@example.com>", "Two"), Preview(0, 1));
                Assert.Equal(Expected("Cid <cid@example.com>", "Three"), Preview(1, 0));
                Assert.Equal(Expected("Dee <dee@example.com>", "Four"), Preview(2, 0));
            }
            finally
            {
                f.Close();
            }
        }

        [Fact]
        public void SavingSelectedMessagesWritesEmlFilesAndRecordsTheUsage()
        {
            TestUi.ResetUsage();
            string dir = TestUi.NewDir("Mail"), outDir = TestUi.NewDir();
            // Rows 0 and 2 share the subject "Q1/report", so they become "Q1_report.eml" and
            // "Q1_report (1).eml". Row 1 ("Skip") is not selected, hence two files.
            string mbox = Samples.Mbox(dir, "in.mbox", Msg("Ann <ann@example.com>", "Q1/report", ("a.pdf", new byte[] { 1, 2 }), ("b.txt", new byte[] { 65 })),
                Msg("Ben <ben@example.com>", "Skip"), Msg("Cid <cid@example.com>", "Q1/report", ("c.txt", new byte[] { 67 })));
            string eml = Samples.Eml(Path.Combine(dir, "Mail"), "d.eml", Msg("Dee <dee@example.com>", "Four"));
            Kernel_Email_Converter f = Window(mbox, eml);
            try
            {
                Select(f, 0, 0, 2);
                TestUi.Run(() => TestUi.Call(f, "funToSaveSelectedAsEml", outDir));
                Assert.Equal(2, Directory.GetFiles(outDir).Length);
                MimeMessage[] saved = new[] { "Q1_report.eml", "Q1_report (1).eml" }.Select(n => MimeMessage.Load(Path.Combine(outDir, n))).ToArray();
                Assert.All(saved, m => Assert.Equal("Q1/report", m.Subject));
                Assert.Equal(new[] { "a.pdf", "b.txt" }, saved[0].Attachments.Select(a => a.ContentDisposition.FileName));
                Assert.Equal(new[] { "c.txt" }, saved[1].Attachments.Select(a => a.ContentDisposition.FileName));

                Select(f, 1, 0);
                TestUi.Run(() => TestUi.Call(f, "funToSaveSelectedAsEml", outDir));
                Assert.Equal("Four", MimeMessage.Load(Path.Combine(outDir, "Four.eml")).Subject);

                // The record, read back as the program reads it: the mbox used, the EML bytes.
                CForLaunchUp.m_UsedFilesFree.Clear();
                CForLaunchUp.m_UsedSizeFree = 0;
                TestUi.Call(f, "funToUpdateLicenseValuesFree");
                // The record holds full paths, so the mbox is compared by its full path.
                Assert.Equal(new[] { Path.GetFullPath(mbox) }, CForLaunchUp.m_UsedFilesFree);
                // The mbox counts as the one free file, so only the EML adds bytes.
                Assert.Equal(new FileInfo(eml).Length, CForLaunchUp.m_UsedSizeFree);
            }
            finally
            {
                f.Close();
            }
        }

        [Fact]
        public void SavingFromASecondMboxIsRefusedOnceTheFreeFileIsUsed()
        {
            TestUi.ResetUsage();
            string dir = TestUi.NewDir(), outDir = TestUi.NewDir();
            // Full path, because the usage record matches files by full path.
            string first = Path.GetFullPath(Samples.Mbox(dir, "first.mbox", Msg("Ann <ann@example.com>", "One")));
            string second = Samples.Mbox(dir, "second.mbox", Msg("Ben <ben@example.com>", "Two"));
            // An earlier run used the first mbox.
            using (MigrationLevel ml = new MigrationLevel())
                ml.funToValidateLicenseFree(first, first);
            Kernel_Email_Converter f = Window(second);
            try
            {
                Select(f, 0, 0);
                TestUi.Run(() => TestUi.Call(f, "funToSaveSelectedAsEml", outDir));
                // With the one free mbox already used, saving from another is refused with a
                // message and writes nothing.
                Assert.StartsWith("The free version lets you export/extract data from 1 MBOX file", Assert.Single(TestUi.Messages));
                Assert.Empty(Directory.GetFiles(outDir));
            }
            finally
            {
                f.Close();
            }
        }
    }
}
