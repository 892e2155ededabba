using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Olm;

namespace RenbeRix
{
    public partial class Kernel_Email_Converter
    {
        /// <summary>
        /// Shows the clicked row's message (From, To, Subject, Date and the text body) in the
        /// preview pane. Runs on the worker of dataGridView1_CellClick, so it must not throw.
        /// </summary>
        void funToPreviewClickedRow()
        {
            try
            {
                object tag = null;
                dataGridView1.Invoke(new Action(() => tag = dataGridView1.Rows[m_ClickedCell.RowIndex].Tag));
                MailMessage mail = funToReturnRowMessage(tag);
                string text = "From: " + mail.From + "\r\nTo: " + mail.To + "\r\nSubject: " + mail.Subject
                    + "\r\nDate: " + mail.Date.ToLocalTime().ToString() + "\r\n\r\n" + mail.Body.Replace("\r\n", "\n").Replace("\n", "\r\n");
                textBoxPreview.Invoke(new Action(() => textBoxPreview.Text = text));
            }
            catch (Exception ex)
            {
                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
            }
        }

        /// <summary>
        /// The message of a grid row: the kept message of an mbox row, else the item its tag names
        /// in the listed view (a file path, an OLM or a PST entry id).
        /// </summary>
        MailMessage funToReturnRowMessage(object tag)
        {
            if (tag is MailMessage)
                return (MailMessage)tag;
            MapiMessage msg;
            if (m_ViewType == "OLM")
            {
                using (OlmStorage olm = OlmStorage.FromFile(m_ViewFile))
                    msg = olm.ExtractMapiMessage((string)tag);
            }
            else if (m_ViewType == "OST/PST")
                msg = m_PS.ExtractMessage((string)tag);
            else
                msg = MapiMessage.Load((string)tag, funToReturnLoadOptions(m_ViewType));
            return msg.ToMailMessage(new MailConversionOptions());
        }

        private void saveAsEmlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                if (fbd.ShowDialog(this) == DialogResult.OK)
                    funToSaveSelectedAsEml(fbd.SelectedPath);
            }
            catch (Exception ex)
            {
                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
            }
        }

        /// <summary>
        /// Saves each selected row's message as "&lt;subject&gt;.eml" in the folder (a taken name
        /// gets " (1)", " (2)"...), unless the licence check stops it. Usage is recorded as
        /// ExtractAttachment records it: an mbox or PST view uses up its source file, a file view
        /// adds the bytes of the files it saved from (what funToVerifyLicenseConsumptionSelected
        /// measures).
        /// </summary>
        void funToSaveSelectedAsEml(string folder)
        {
            if (funToVerifyLicenseConsumptionSelected())
                return;
            bool bFree = CForLaunchUp.m_bFreeVersion || CForLaunchUp.m_bExpiredVersion;
            using (MigrationLevel ml = new MigrationLevel())
            {
                // The licence helpers show their message through Invoke, which needs the handle.
                IntPtr handle = ml.Handle;
                if (m_ViewType == "MBOX File" || m_ViewType == "OST/PST")
                {
                    if (!(bFree ? ml.funToValidateLicenseFree(m_ViewRootID, m_ViewFile) : ml.funToValidateLicense(m_ViewRootID, m_ViewFile)))
                        return;
                }
                long size = 0;
                foreach (DataGridViewRow row in dataGridView1.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index))
                {
                    try
                    {
                        MailMessage mail = funToReturnRowMessage(row.Tag);
                        MigrationLevel.funToSaveAsEml(mail, folder);
                        if (row.Tag is string && File.Exists((string)row.Tag))
                            size += new FileInfo((string)row.Tag).Length;
                    }
                    catch (Exception ex)
                    {
                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                    }
                }
                if (size > 0)
                    ml.funToStoreUsedSize(size, bFree);
            }
        }
    }
}
