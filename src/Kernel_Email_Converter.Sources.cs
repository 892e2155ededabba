using System;
using System.Windows.Forms;

namespace RenbeRix
{
    public partial class Kernel_Email_Converter
    {
        void funToAddSource()
        {
            throw new NotImplementedException();
        }

        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }
    }
}
