using System.Drawing;
using System.Windows.Forms;

namespace RenbeRix
{
    /// <summary>
    /// A small modal "please wait" window. Its caller shows it with ShowDialog while a worker
    /// thread runs, and the worker closes it through Invoke.
    /// </summary>
    public class WaitForm : Form
    {
        public WaitForm(int type)
        {
            Text = CForLaunchUp.m_Universal_Name;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 70);
            Controls.Add(new Label { Text = "Please wait...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            // The handle exists before ShowDialog, so a worker that finishes first can still
            // Invoke the close.
            CreateHandle();
        }
    }
}
