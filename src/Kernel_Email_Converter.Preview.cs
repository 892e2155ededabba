using System;

namespace RenbeRix
{
    public partial class Kernel_Email_Converter
    {
        void Celldualclick()
        {
            throw new NotImplementedException();
        }

        private void saveAsEmlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
