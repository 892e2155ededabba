using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace RenbeRix.Tests
{
    /// <summary>
    /// What the address and export tests share: a clean usage record, tree nodes as Add File
    /// makes them, and a button press answered as a user would.
    /// </summary>
    static class Jobs
    {
        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "rbx-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static void ResetUsage()
        {
            foreach (RegistryKey hive in new[] { Registry.LocalMachine, Registry.CurrentUser })
                hive.DeleteSubKeyTree("SOFTWARE\\Microsoft\\RECC6BA-753A-7W6S-543H-MBOXPROECA90FDEVK0102F", false);
            CForLaunchUp.m_UsedFiles.Clear();
            CForLaunchUp.m_UsedFilesFree.Clear();
            CForLaunchUp.m_UsedFilesNameFree.Clear();
            CForLaunchUp.m_UsedSize = 0;
            CForLaunchUp.m_UsedSizeFree = 0;
        }

        // A checked node; rootId is the root's path (the mbox file, the EML folder).
        public static TreeNode Node(string type, string path, string rootId, params TreeNode[] children)
        {
            TreeNode node = new TreeNode(Path.GetFileName(path)) { StateImageIndex = 1, Tag = new FolderIdGetSet { Type = type, Path = path, RootID = rootId, Id = "" } };
            node.Nodes.AddRange(children);
            return node;
        }

        /// <summary>
        /// Shows a main window with the roots, presses button, sets the dialog's destination and
        /// clicks OK, waits for MigrationLevel's "Done" and closes it; returns its end label
        /// (null when no run started).
        /// </summary>
        public static string Press(string button, string dest, params TreeNode[] roots)
        {
            Kernel_Email_Converter main = TestUi.MainWindow();
            main.treeView1.Nodes.AddRange(roots);
            string end = null;
            TestUi.Run(() => TestUi.Call(main, button, null, EventArgs.Empty), form =>
            {
                if (form is DestinationDialog dialog)
                {
                    dialog.textBoxDestination.Text = dest;
                    dialog.BeginInvoke(new Action(dialog.buttonOK.PerformClick));
                    return true;
                }
                MigrationLevel run = form as MigrationLevel;
                if (run == null || run.button1.Text != "Done")
                    return false;
                end = run.label1.Text;
                run.Close();
                return true;
            }, main);
            main.Close();
            return end;
        }
    }

    public class AddressTests
    {
        [Fact]
        public void EmailButtonWritesEachAddressOnceIgnoringCase()
        {
            Jobs.ResetUsage();
            string dir = Jobs.NewDir(), dest = Jobs.NewDir();
            string mbox = Samples.Mbox(dir, "Inbox.mbox",
                Samples.Message("Ann <ann@example.com>", "bob@example.com", "Carl <carl@example.com>", "one", "1", DateTime.Now),
                Samples.Message("Ann <ann@example.com>", "Dora <dora@example.com>", "BOB@Example.com", "two", "2", DateTime.Now),
                Samples.Message("Ann <ann@example.com>", "eve@example.com", null, "three", "3", DateTime.Now));
            string eml = Directory.CreateDirectory(Path.Combine(dir, "Mail")).FullName;
            string sub = Directory.CreateDirectory(Path.Combine(eml, "Sub")).FullName;
            string a = Samples.Eml(eml, "a.eml", Samples.Message("ANN@example.com", "fred@example.com", null, "four", "4", DateTime.Now));
            string b = Samples.Eml(sub, "b.eml", Samples.Message("gina@example.com", "Eve@Example.com", null, "five", "5", DateTime.Now));

            string end = Jobs.Press("buttonEmail_Click", dest, Jobs.Node("MBOX File", mbox, mbox), Jobs.Node("EML Folder", eml, eml, Jobs.Node("EML Folder", sub, eml)));

            Assert.Equal("Extraction Completed.", end);
            string[] lines = File.ReadAllLines(Path.Combine(dest, "EmailAddresses.csv"));
            Assert.Equal("Name,Email Address", lines[0]);
            Assert.Equal(new[] { "ann", "bob", "carl", "dora", "eve", "fred", "gina" },
                lines.Skip(1).Select(l => l.Split(',')[1].Trim('"').Split('@')[0].ToLower()).OrderBy(a => a));
            Assert.Contains("\"Carl\",\"carl@example.com\"", lines);
            // The usage record as Extract2 keeps it: the mbox takes the free file, the EML files count bytes.
            Assert.Equal(new[] { mbox }, CForLaunchUp.m_UsedFilesFree);
            Assert.Equal(new FileInfo(a).Length + new FileInfo(b).Length, CForLaunchUp.m_UsedSizeFree);
        }
    }
}
