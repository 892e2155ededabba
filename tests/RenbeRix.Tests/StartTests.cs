/*
 * Runs the program's entry point and, once its first window appears, reads its title, menu and
 * grid, then closes it so that Main returns and the assertions can run.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RenbeRix.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainOpensTheMainWindowAsTheFreeEdition()
        {
            Kernel_Email_Converter seen = null;
            string[] items = null;
            int columns = 0;
            TestUi.Run(() => Program.Main(), form =>
            {
                seen = form as Kernel_Email_Converter;
                columns = seen.dataGridView1.Columns.Count;
                items = form.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
                // Closing the main window ends Main's message loop, so Run returns.
                form.Close();
                return true;
            });
            Assert.NotNull(seen);
            Assert.Equal("Obveza Free MBOX Converter", seen.Text);
            Assert.Contains("Add File", items);
            Assert.Equal(5, columns);
        }
    }
}
