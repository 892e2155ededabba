using System;
using System.IO;
using System.Linq;
using Xunit;

namespace RenbeRix.Tests
{
    public class AddressTests
    {
        [Fact]
        public void EmailButtonWritesEachAddressOnceIgnoringCase()
        {
            TestUi.ResetUsage();
            string dir = TestUi.NewDir(), dest = TestUi.NewDir();
            string mbox = Samples.Mbox(dir, "Inbox.mbox",
                Samples.Message("Ann <ann@example.com>", "bob@example.com", "Carl <carl@example.com>", "one", "1", DateTime.Now),
                Samples.Message("Ann <ann@example.com>", "Dora <dora@example.com>", "BOB@Example.com", "two", "2", DateTime.Now),
                Samples.Message("Ann <ann@example.com>", "eve@example.com", null, "three", "3", DateTime.Now));
            string eml = Directory.CreateDirectory(Path.Combine(dir, "Mail")).FullName;
            string sub = Directory.CreateDirectory(Path.Combine(eml, "Sub")).FullName;
            string a = Samples.Eml(eml, "a.eml", Samples.Message("ANN@example.com", "fred@example.com", null, "four", "4", DateTime.Now));
            string b = Samples.Eml(sub, "b.eml", Samples.Message("gina@example.com", "Eve@Example.com", null, "five", "5", DateTime.Now));
            string olm = Samples.Olm(Path.Combine(dir, "a.olm"), ("Inbox", Samples.Message("Ann <ann@example.com>", "bob@example.com", null, "six", "6", DateTime.Now)),
                ("Inbox/Sub", Samples.Message("gina@example.com", "fred@example.com", null, "seven", "7", DateTime.Now)));

            Kernel_Email_Converter main = TestUi.MainWindow();
            TestUi.Node(main.treeView1.Nodes, "MBOX File", mbox, mbox);
            TestUi.Node(TestUi.Node(main.treeView1.Nodes, "EML Folder", eml, eml).Nodes, "EML Folder", sub, eml);
            // OLM nodes carry the folder path with a trailing backslash as their tag. The child
            // node names the Inbox/Sub folder.
            TestUi.Node(TestUi.Node(main.treeView1.Nodes, "OLM", olm, "Inbox\\", text: "Inbox").Nodes, "OLM", olm, "Inbox\\Sub\\", text: "Sub");
            string end = TestUi.Press(main, "buttonEmail_Click", dest);
            main.Close();

            Assert.Equal("Extraction Completed.", end);
            string[] lines = File.ReadAllLines(Path.Combine(dest, "EmailAddresses.csv"));
            Assert.Equal("Name,Email Address", lines[0]);
            // Local parts are lowercased and sorted, so this checks each address appears once, not
            // which casing wins.
            Assert.Equal(new[] { "ann", "bob", "carl", "dora", "eve", "fred", "gina" },
                lines.Skip(1).Select(l => l.Split(',')[1].Trim('"').Split('@')[0].ToLower()).OrderBy(a => a));
            // A display name is written quoted in the Name column.
            Assert.Contains("\"Carl\",\"carl@example.com\"", lines);
            // The usage record as ExtractAttachment keeps it: the mbox takes the free file, the EML
            // files count bytes.
            Assert.Equal(new[] { mbox }, CForLaunchUp.m_UsedFilesFree);
            // Neither record mentions the OLM file, so only the mbox and the two EML sizes count.
            Assert.Equal(new FileInfo(a).Length + new FileInfo(b).Length, CForLaunchUp.m_UsedSizeFree);
            // The run closes the OLM file that each folder opened.
            Assert.True(TestUi.Released(olm));
        }
    }
}
