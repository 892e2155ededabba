/*
 * Tests of the free edition's limits, driven through the main window's button handlers. Each test
 * starts from a deleted usage record and a new temp folder. Press calls a handler by name through
 * TestUi.Run, which collects any message box text in TestUi.Messages and reports the first other
 * window opened. Tree nodes are added with TestUi.Node, using check state 1 for checked and 0 for
 * unchecked. One test writes the used free size "v7" straight into HKLM, encrypted with the
 * window's own funToIV and funToAESKEY.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace RenbeRix.Tests
{
    /// <summary>
    /// The free edition's gate as the three buttons apply it: at least one checked folder, one
    /// mbox file (remembered in the usage record across restarts), and 250 MB in all.
    /// </summary>
    public class LicenceTests
    {
        /// <summary>
        /// Only the start of the free edition's message, so the tests compare with StartsWith.
        /// </summary>
        const string FreeMessage = "The free version lets you export/extract data from 1 MBOX file up to 250 MB";
        readonly string m_Dir = TestUi.NewDir();

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own m_Dir and a
        /// cleared record.
        /// </summary>
        public LicenceTests()
        {
            TestUi.ResetUsage();
        }

        // Presses a button; returns the name of the dialog it opened (closed at once), or null.
        static string Press(Kernel_Email_Converter f, string button)
        {
            string opened = null;
            // Handlers take (sender, EventArgs). The main window is passed as skip, so only
            // windows the button opens reach the callback, which closes them at once.
            TestUi.Run(() => TestUi.Call(f, button, null, EventArgs.Empty),
                form => { opened = form.GetType().Name; form.Close(); return true; }, f);
            return opened;
        }

        string Mbox(string name)
        {
            // One message whose subject is the file name.
            return Samples.Mbox(m_Dir, name, Samples.Message("a@example.com", "b@example.com", "", name, "text", DateTime.Now));
        }

        [Fact]
        public void EachButtonAsksForACheckedFolder()
        {
            Kernel_Email_Converter f = TestUi.MainWindow();
            // State 0 leaves the only node unchecked, so every button must refuse before opening a
            // dialog.
            TestUi.Node(f.treeView1.Nodes, "MBOX File", Mbox("a.mbox"), Path.Combine(m_Dir, "a.mbox"), 0);
            foreach (string button in new[] { "buttonEmail_Click", "buttonAttachment_Click", "buttonExport_Click" })
            {
                Assert.Null(Press(f, button));
                Assert.Equal(new[] { "Please select at least one folder to continue." }, TestUi.Messages);
            }
            f.Close();
        }

        [Fact]
        public void OneMboxIsFreeAndTheUsedOneIsRememberedAfterARestart()
        {
            string a = Mbox("a.mbox"), b = Mbox("b.mbox");
            Kernel_Email_Converter f = TestUi.MainWindow();
            TreeNode nodeA = TestUi.Node(f.treeView1.Nodes, "MBOX File", a, a, 1);
            Assert.Equal("ExtractAttachments", Press(f, "buttonAttachment_Click"));
            Assert.Empty(TestUi.Messages);

            // What ExtractAttachment does with the checked mbox.
            using (MigrationLevel m = new MigrationLevel())
                Assert.True(m.funToValidateLicenseFree(a, a));
            // Mailbox a now fills the single free slot, so a checked b alone gets the free
            // message.
            nodeA.StateImageIndex = 0;
            TestUi.Node(f.treeView1.Nodes, "MBOX File", b, b, 1);
            Assert.Null(Press(f, "buttonEmail_Click"));
            Assert.StartsWith(FreeMessage, TestUi.Messages.Single());
            f.Close();

            // A restart: the used list is read back from the registry.
            CForLaunchUp.m_UsedFilesFree.Clear();
            // Only the in-memory lists are cleared; the HKLM record of a stays.
            CForLaunchUp.m_UsedFilesNameFree.Clear();
            f = TestUi.MainWindow();
            nodeA = TestUi.Node(f.treeView1.Nodes, "MBOX File", a, a, 0);
            TreeNode nodeB = TestUi.Node(f.treeView1.Nodes, "MBOX File", b, b, 1);
            // Export refuses b as well, because a still holds the slot.
            Assert.Null(Press(f, "buttonExport_Click"));
            Assert.StartsWith(FreeMessage, TestUi.Messages.Single());
            nodeA.StateImageIndex = 1;
            nodeB.StateImageIndex = 0;
            // Mailbox a is already recorded, so it passes and opens the export dialog.
            Assert.Equal("ExportFileDialogMain", Press(f, "buttonExport_Click"));
            Assert.Empty(TestUi.Messages);
            f.Close();
        }

        [Fact]
        public void EmlFoldersLargerThanWhatIsLeftAreRefused()
        {
            string sub = Directory.CreateDirectory(Path.Combine(m_Dir, "Inbox")).FullName;
            // The total is the size of the two m.eml files, one in m_Dir and one in Inbox.
            long size = new[] { m_Dir, sub }.Sum(dir => new FileInfo(Samples.Eml(dir, "m.eml",
                Samples.Message("a@example.com", "b@example.com", "", "hi", "text", DateTime.Now))).Length);
            Kernel_Email_Converter f = TestUi.MainWindow();
            // Used so far: all but (size - 1) bytes of the 250 MB, so only both folders together
            // are too large.
            long left = size - 1;
            // 262144000 is 250 × 1024 × 1024. Writing that minus left as used leaves exactly left
            // bytes, for example 599 when size is 600.
            Registry.LocalMachine.OpenSubKey(TestUi.UsageKey, true).SetValue("v7",
                AesOperation.Encrypt((262144000 - left).ToString(), (string)TestUi.Call(f, "funToIV"), (string)TestUi.Call(f, "funToAESKEY")));
            TreeNode root = TestUi.Node(f.treeView1.Nodes, "EML Folder", m_Dir, m_Dir, 1);
            TestUi.Node(root.Nodes, "EML Folder", sub, m_Dir, 1);
            Assert.Null(Press(f, "buttonAttachment_Click"));
            // The message gives the remaining allowance as funToConvertSize formats it.
            Assert.StartsWith("Your current license allows you to process 1 MBOX file and EML files up to " + f.funToConvertSize(left) + ".",
                TestUi.Messages.Single());
            f.Close();
        }
    }
}
