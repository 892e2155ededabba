/*
 * Restores the free edition's usage records from encrypted registry values, gates three actions on
 * a license-consumption check, and formats byte counts for display. The email, attachment and
 * export handlers each gather the checked nodes of treeView1, derive checked file, size and MBOX
 * root nodes, and call funToVerifyLicenseConsumption. Only when that returns false do they publish
 * the selection through the shared fields m_List and m_ListRoot, set m_Choosed to name the action,
 * and open a modal dialog. The export path first clears every saved custom filter through
 * funToResetSavedFilter. Usage data lives in static CForLaunchUp fields that
 * funToUpdateLicenseValuesFree replaces from the registry.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;
using Microsoft.Win32;

namespace RenbeRix
{
    public partial class Kernel_Email_Converter : Form
    {
        /// <summary>
        /// Loads the free-edition usage records from values v5, v6 and v7 into CForLaunchUp. Each
        /// value is decrypted once as a whole. The file and name values are then split on '_' and
        /// each piece is decrypted again, so every entry is encrypted on its own inside an
        /// encrypted list. All three decryptions use the same IV and key from funToIV and
        /// funToAESKEY. Any failure goes to the log and stops the load at that point. A field that
        /// was already replaced keeps its new contents, and the rest keep their previous values.
        /// </summary>
        void funToUpdateLicenseValuesFree()
        {
            try
            {
                // Opening with writable set to true asks for write access under HKLM. If the
                // process lacks that permission, the call throws and the catch below logs it.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\RECC6BA-753A-7W6S-543H-MBOXPROECA90FDEVK0102F", true);
                // If the key is not found in the native view, the code tries the WOW6432Node path.
                // If neither exists, rk stays null and the GetValue call below throws a
                // NullReferenceException, which the catch logs.
                if (rk == null)
                { rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\RECC6BA-753A-7W6S-543H-MBOXPROECA90FDEVK0102F", true); }
                // GetValue returns null for a missing value, so ToString throws here. That ends
                // the load before any CForLaunchUp field is touched.
                string m_Used = rk.GetValue("v5").ToString();
                string m_UsedName = rk.GetValue("v6").ToString();
                string m_UsedSize = rk.GetValue("v7").ToString();

                // This outer decryption yields either an empty string or a '_'-separated list
                // whose items are still encrypted.
                m_Used = AesOperation.Decrypt(m_Used, funToIV(), funToAESKEY());
                m_UsedName = AesOperation.Decrypt(m_UsedName, funToIV(), funToAESKEY());
                m_UsedSize = AesOperation.Decrypt(m_UsedSize, funToIV(), funToAESKEY());

                // An empty decrypted list means nothing is recorded, so m_UsedFilesFree keeps
                // whatever it held before.
                if (!m_Used.Equals(""))
                {

                    // For example, "A_B" splits into "A" and "B", and each piece is decrypted
                    // separately in the loop.
                    List<string> lstFirst = m_Used.Split('_').ToList();
                    if (lstFirst.Count > 0)
                    {
                        // The list is cleared before it is refilled, so it mirrors the registry
                        // instead of piling up duplicates across repeated loads.
                        CForLaunchUp.m_UsedFilesFree.Clear();
                        foreach (string item in lstFirst)
                        {
                            // A piece that fails to decrypt throws and ends the load. Items
                            // already added stay in the list, so it can hold only part of the
                            // registry contents.
                            string m_Item = AesOperation.Decrypt(item, funToIV(), funToAESKEY());
                            CForLaunchUp.m_UsedFilesFree.Add(m_Item);

                        }

                    }
                }
                if (!m_UsedName.Equals(""))
                {
                    // The name list is rebuilt the same way as the file list: split on '_', clear,
                    // then decrypt and add each piece.
                    List<string> lstFirst = m_UsedName.Split('_').ToList();
                    if (lstFirst.Count > 0)
                    {
                        CForLaunchUp.m_UsedFilesNameFree.Clear();
                        foreach (string item in lstFirst)
                        {
                            string m_Item = AesOperation.Decrypt(item, funToIV(), funToAESKEY());
                            CForLaunchUp.m_UsedFilesNameFree.Add(m_Item);
                        }

                    }

                }
                if (!m_UsedSize.Equals(""))
                {
                    // long.Parse throws on text that is not a whole number. The catch logs it, and
                    // m_UsedSizeFree keeps its earlier value.
                    CForLaunchUp.m_UsedSizeFree = long.Parse(m_UsedSize);
                }




            }
            catch (Exception ex)
            {
                // Only the message is logged here, with no stack trace, while the button handlers
                // below also record ex.StackTrace.
                WriteLog(System.DateTime.Now.ToString() + "___" + ex.Message + "\n\n______________________________________\n\n\n");
            }
        }
        /// <summary>
        /// Opens the email-address extraction dialog for the checked tree selection, unless
        /// funToVerifyLicenseConsumption returns true for the checked file and MBOX nodes and their
        /// size.
        /// </summary>
        private void buttonEmail_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog's static folder-open flag is reset before each run, so a value left
                // by an earlier dialog session does not carry over.
                ExtractEmailAddresses.m_BoolFolderOpen = false;
                // Both shared selections are cleared first. If nothing is checked or the check
                // blocks the action, no stale selection from an earlier action remains for a
                // dialog to read.
                m_List = null;
                m_ListRoot = null;
                m_Choosed = "Email";
                List<TreeNode> m_CheckedNodes = new List<TreeNode>();

                // FindCheckedNodes fills the list with checked nodes found from the tree's
                // top-level collection. An empty result leads to the prompt in the else branch.
                FindCheckedNodes(m_CheckedNodes, treeView1.Nodes);

                if (m_CheckedNodes.Count > 0)
                {
                    List<TreeNode> m_CheckedNodesPst = new List<TreeNode>();

                    // Checked MBOX-file nodes are gathered separately and appended to the checked
                    // file roots below, so the consumption check counts them together.
                    FindCheckedNodesMboxFile(m_CheckedNodesPst, treeView1.Nodes);
                    List<TreeNode> m_RootNodes = new List<TreeNode>();
                    List<TreeNode> m_RootNodesSize = new List<TreeNode>();
                    FindRootNodesForFile(m_RootNodes, treeView1.Nodes);
                    FindRootNodesForSize(m_RootNodesSize, treeView1.Nodes);
                    List<TreeNode> m_RootNodesChecked = new List<TreeNode>();
                    List<TreeNode> m_RootNodesCheckedSize = new List<TreeNode>();

                    FindCheckedRootNodesFile(m_RootNodesChecked, m_RootNodes);

                    FindCheckedRootNodesFile(m_RootNodesCheckedSize, m_RootNodesSize);


                    m_RootNodesChecked.AddRange(m_CheckedNodesPst);

                    // The byte total is computed from m_RootNodesSize, the root nodes found for
                    // size, and is passed to the consumption check along with the combined file
                    // list.
                    long m_Size = FindCheckedRootNodesSize(m_RootNodesSize);
                    // A false result lets the action proceed. When it is true, the handler does
                    // nothing more here.
                    if (!funToVerifyLicenseConsumption(m_RootNodesChecked, m_Size))
                    {



                        // The root lists are built again for the dialog. Sizes now come from
                        // FindRootNodesForSizeSend, and MBOX roots are added as a third group.
                        List<TreeNode> m_RootNodes1 = new List<TreeNode>();
                        List<TreeNode> m_RootNodes1Size = new List<TreeNode>();
                        List<TreeNode> m_RootNodes1MBOX = new List<TreeNode>();

                        FindRootNodesForFile(m_RootNodes1, treeView1.Nodes);
                        FindRootNodesForMBOX(m_RootNodes1MBOX, treeView1.Nodes);

                        FindRootNodesForSizeSend(m_RootNodes1Size, treeView1.Nodes);
                        List<TreeNode> m_RootNodesChecked1 = new List<TreeNode>();
                        List<TreeNode> m_RootNodesCheckedSize1 = new List<TreeNode>();
                        List<TreeNode> m_RootNodesChecked1MBOX = new List<TreeNode>();

                        FindCheckedRootNodesFile(m_RootNodesChecked1, m_RootNodes1);

                        FindCheckedRootNodesFile(m_RootNodesCheckedSize1, m_RootNodes1Size);
                        FindCheckedRootNodesFile(m_RootNodesChecked1MBOX, m_RootNodes1MBOX);



                        // m_List references the same list built above rather than a copy.
                        m_List = m_CheckedNodes;
                        // m_ListRoot is ordered with file roots first, then size roots, then MBOX
                        // roots. Code that reads it sees them in that order.
                        m_ListRoot = new List<TreeNode>();
                        m_ListRoot.AddRange(m_RootNodesChecked1);
                        m_ListRoot.AddRange(m_RootNodesCheckedSize1);
                        m_ListRoot.AddRange(m_RootNodesChecked1MBOX);

                        // m_PS is disposed before the dialog opens. The field still references the
                        // disposed object afterwards.
                        if (m_PS != null)
                        {

                            m_PS.Dispose();
                        }
                        ExtractEmailAddresses f = new ExtractEmailAddresses();
                        f.Owner = this;
                        // Capping MaximumSize at the owner's size keeps the dialog from growing
                        // larger than the main window.
                        f.MaximumSize = this.Size;
                        f.ShowDialog();
                        // A form shown with ShowDialog is not disposed when it closes, so it is
                        // disposed here explicitly.
                        f.Dispose();
                    }


                }
                else
                {
                    MessageBox.Show(this, "Please select at least one folder to continue.", CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Information);

                }

            }
            catch (Exception ex)
            {
                // The failure is logged with its stack trace, then the message is shown to the
                // user with this form as owner.
                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                MessageBox.Show(this, ex.Message, CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Works like buttonEmail_Click. The differences are that it resets ExtractAttachments'
        /// flag, sets m_Choosed to "Attachment", and opens the attachment extraction dialog with
        /// the same m_List and m_ListRoot contents.
        /// </summary>
        private void buttonAttachment_Click(object sender, EventArgs e)
        {
            try
            {
                ExtractAttachments.m_BoolFolderOpen = false;
                m_List = null;
                m_Choosed = "Attachment";
                m_ListRoot = null;
                List<TreeNode> m_CheckedNodes = new List<TreeNode>();
                // An empty result skips all license work and shows the same prompt as the email
                // path.
                FindCheckedNodes(m_CheckedNodes, treeView1.Nodes);


                if (m_CheckedNodes.Count > 0)
                {


                    List<TreeNode> m_CheckedNodesPst = new List<TreeNode>();

                    FindCheckedNodesMboxFile(m_CheckedNodesPst, treeView1.Nodes);
                    List<TreeNode> m_RootNodes = new List<TreeNode>();
                    List<TreeNode> m_RootNodesSize = new List<TreeNode>();
                    FindRootNodesForFile(m_RootNodes, treeView1.Nodes);
                    FindRootNodesForSize(m_RootNodesSize, treeView1.Nodes);
                    List<TreeNode> m_RootNodesChecked = new List<TreeNode>();
                    List<TreeNode> m_RootNodesCheckedSize = new List<TreeNode>();

                    FindCheckedRootNodesFile(m_RootNodesChecked, m_RootNodes);

                    FindCheckedRootNodesFile(m_RootNodesCheckedSize, m_RootNodesSize);


                    // MBOX-file nodes join the file roots before sizing, exactly as in the email
                    // path, so both actions are counted the same way.
                    m_RootNodesChecked.AddRange(m_CheckedNodesPst);

                    long m_Size = FindCheckedRootNodesSize(m_RootNodesSize);

                    // The attachment dialog opens only when the consumption check returns false.
                    if (!funToVerifyLicenseConsumption(m_RootNodesChecked, m_Size))
                    {




                        // These are the same three root groups as in the email path, published in
                        // the same file, size, MBOX order.
                        List<TreeNode> m_RootNodes1 = new List<TreeNode>();
                        List<TreeNode> m_RootNodes1Size = new List<TreeNode>();
                        List<TreeNode> m_RootNodes1MBOX = new List<TreeNode>();

                        FindRootNodesForFile(m_RootNodes1, treeView1.Nodes);
                        FindRootNodesForMBOX(m_RootNodes1MBOX, treeView1.Nodes);

                        FindRootNodesForSizeSend(m_RootNodes1Size, treeView1.Nodes);
                        List<TreeNode> m_RootNodesChecked1 = new List<TreeNode>();
                        List<TreeNode> m_RootNodesCheckedSize1 = new List<TreeNode>();
                        List<TreeNode> m_RootNodesChecked1MBOX = new List<TreeNode>();

                        FindCheckedRootNodesFile(m_RootNodesChecked1, m_RootNodes1);

                        FindCheckedRootNodesFile(m_RootNodesCheckedSize1, m_RootNodes1Size);
                        FindCheckedRootNodesFile(m_RootNodesChecked1MBOX, m_RootNodes1MBOX);



                        m_List = m_CheckedNodes;
                        m_ListRoot = new List<TreeNode>();
                        m_ListRoot.AddRange(m_RootNodesChecked1);
                        m_ListRoot.AddRange(m_RootNodesCheckedSize1);
                        m_ListRoot.AddRange(m_RootNodesChecked1MBOX);

                        if (m_PS != null)
                        {

                            m_PS.Dispose();
                        }
                        // The dialog's owner is this form, and it is disposed after ShowDialog
                        // returns.
                        ExtractAttachments f = new ExtractAttachments();
                        f.Owner = this;
                        f.MaximumSize = this.Size;
                        f.ShowDialog();
                        f.Dispose();
                    }
                }
                else
                {
                    MessageBox.Show(this, "Please select at least one folder to continue.", CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
            }
            catch (Exception ex)
            {
                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                MessageBox.Show(this, ex.Message, CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns every saved custom filter for mail, contact, calendar and task items to its
        /// empty state: each status flag and switch set to false, each text field set to "", and
        /// each date range set from seven days ago to now. For example, a call at 10:00 sets every
        /// From date to 10:00 seven days earlier. Each bound reads DateTime.Now on its own, so From
        /// and To in one pair can differ by a few ticks. Exceptions are swallowed without logging.
        /// </summary>
        void funToResetSavedFilter()
        {
            try
            {
                #region Email
                // The group status flag is cleared along with its fields, so the group reads as
                // both inactive and empty.
                ClassForValueCustomFilter.M_FilterStatusEmail = false;
                ClassForValueCustomFilter.MailFilter.b_From = false;
                ClassForValueCustomFilter.MailFilter.b_To = false;
                ClassForValueCustomFilter.MailFilter.b_Cc = false;
                ClassForValueCustomFilter.MailFilter.b_Bcc = false;
                ClassForValueCustomFilter.MailFilter.b_Subject = false;
                ClassForValueCustomFilter.MailFilter.b_Body = false;
                ClassForValueCustomFilter.MailFilter.b_ReadUnread = false;
                ClassForValueCustomFilter.MailFilter.b_Read = false;
                ClassForValueCustomFilter.MailFilter.b_Unread = false;
                ClassForValueCustomFilter.MailFilter.b_Attachment = false;
                ClassForValueCustomFilter.MailFilter.b_HasAttachment = false;
                ClassForValueCustomFilter.MailFilter.b_NoAttachment = false;
                ClassForValueCustomFilter.MailFilter.b_Date = false;
                ClassForValueCustomFilter.MailFilter.b_DateFrom = false;
                ClassForValueCustomFilter.MailFilter.b_DateTo = false;
                ClassForValueCustomFilter.MailFilter.strFrom = "";
                ClassForValueCustomFilter.MailFilter.strTo = "";
                ClassForValueCustomFilter.MailFilter.strCc = "";
                ClassForValueCustomFilter.MailFilter.strBcc = "";
                ClassForValueCustomFilter.MailFilter.strSubject = "";
                ClassForValueCustomFilter.MailFilter.strBody = "";
                ClassForValueCustomFilter.MailFilter.strDateFrom = DateTime.Now.AddDays(-7);
                ClassForValueCustomFilter.MailFilter.strDateTo = DateTime.Now;
                #endregion
                #region Contact
                // The contact filter has its own date pair, reset to the same seven-day window.
                ClassForValueCustomFilter.M_FilterStatusContact = false;
                ClassForValueCustomFilter.ContactFilter.b_Name = false;
                ClassForValueCustomFilter.ContactFilter.b_City = false;
                ClassForValueCustomFilter.ContactFilter.b_Email = false;
                ClassForValueCustomFilter.ContactFilter.b_Contact = false;
                ClassForValueCustomFilter.ContactFilter.b_JobTitle = false;
                ClassForValueCustomFilter.ContactFilter.b_Company = false;
                ClassForValueCustomFilter.ContactFilter.strName = "";
                ClassForValueCustomFilter.ContactFilter.strCity = "";
                ClassForValueCustomFilter.ContactFilter.strEmail = "";
                ClassForValueCustomFilter.ContactFilter.strContact = "";
                ClassForValueCustomFilter.ContactFilter.strJobTitle = "";
                ClassForValueCustomFilter.ContactFilter.strCompany = "";
                ClassForValueCustomFilter.ContactFilter.b_Attachment = false;
                ClassForValueCustomFilter.ContactFilter.b_HasAttachment = false;
                ClassForValueCustomFilter.ContactFilter.b_NoAttachment = false;
                ClassForValueCustomFilter.ContactFilter.b_Date = false;
                ClassForValueCustomFilter.ContactFilter.b_DateFrom = false;
                ClassForValueCustomFilter.ContactFilter.b_DateTo = false;
                ClassForValueCustomFilter.ContactFilter.strDateFrom = DateTime.Now.AddDays(-7);
                ClassForValueCustomFilter.ContactFilter.strDateTo = DateTime.Now;

                #endregion
                #region Calendar
                // Calendar items keep three separate ranges: general, start and end. All three get
                // the seven-day default.
                ClassForValueCustomFilter.M_FilterStatusCalendar = false;
                ClassForValueCustomFilter.CalendarFilter.b_Organizer = false;
                ClassForValueCustomFilter.CalendarFilter.b_Subject = false;
                ClassForValueCustomFilter.CalendarFilter.b_Body = false;
                ClassForValueCustomFilter.CalendarFilter.strOrganizer = "";
                ClassForValueCustomFilter.CalendarFilter.strSubject = "";
                ClassForValueCustomFilter.CalendarFilter.strBody = "";
                ClassForValueCustomFilter.CalendarFilter.b_Attachment = false;
                ClassForValueCustomFilter.CalendarFilter.b_HasAttachment = false;
                ClassForValueCustomFilter.CalendarFilter.b_NoAttachment = false;
                ClassForValueCustomFilter.CalendarFilter.b_Date = false;
                ClassForValueCustomFilter.CalendarFilter.b_DateFrom = false;
                ClassForValueCustomFilter.CalendarFilter.b_DateTo = false;
                ClassForValueCustomFilter.CalendarFilter.b_StartDate = false;
                ClassForValueCustomFilter.CalendarFilter.b_StartDateFrom = false;
                ClassForValueCustomFilter.CalendarFilter.b_StartDateTo = false;
                ClassForValueCustomFilter.CalendarFilter.b_EndDate = false;
                ClassForValueCustomFilter.CalendarFilter.b_EndDateFrom = false;
                ClassForValueCustomFilter.CalendarFilter.b_EndDateTo = false;
                ClassForValueCustomFilter.CalendarFilter.b_Recurrence = false;
                ClassForValueCustomFilter.CalendarFilter.b_HasRecurrence = false;
                ClassForValueCustomFilter.CalendarFilter.b_NoRecurrence = false;
                ClassForValueCustomFilter.CalendarFilter.b_Location = false;
                ClassForValueCustomFilter.CalendarFilter.strStartDateFrom = DateTime.Now.AddDays(-7);
                ClassForValueCustomFilter.CalendarFilter.strStartDateTo = DateTime.Now;
                ClassForValueCustomFilter.CalendarFilter.strEndDateFrom = DateTime.Now.AddDays(-7);
                ClassForValueCustomFilter.CalendarFilter.strEndDateTo = DateTime.Now;
                ClassForValueCustomFilter.CalendarFilter.strDateFrom = DateTime.Now.AddDays(-7);
                ClassForValueCustomFilter.CalendarFilter.strDateTo = DateTime.Now;
                #endregion
                #region Task
                // Task items keep general, start and due ranges, plus a recipient switch, and all
                // of them are reset.
                ClassForValueCustomFilter.M_FilterStatusTask = false;
                ClassForValueCustomFilter.TaskFilter.b_Owner = false;
                ClassForValueCustomFilter.TaskFilter.b_Subject = false;
                ClassForValueCustomFilter.TaskFilter.b_Body = false;
                ClassForValueCustomFilter.TaskFilter.strOwner = "";
                ClassForValueCustomFilter.TaskFilter.strSubject = "";
                ClassForValueCustomFilter.TaskFilter.strBody = "";
                ClassForValueCustomFilter.TaskFilter.b_Attachment = false;
                ClassForValueCustomFilter.TaskFilter.b_HasAttachment = false;
                ClassForValueCustomFilter.TaskFilter.b_NoAttachment = false;
                ClassForValueCustomFilter.TaskFilter.b_Date = false;
                ClassForValueCustomFilter.TaskFilter.b_DateFrom = false;
                ClassForValueCustomFilter.TaskFilter.b_DateTo = false;
                ClassForValueCustomFilter.TaskFilter.b_StartDate = false;
                ClassForValueCustomFilter.TaskFilter.b_StartDateFrom = false;
                ClassForValueCustomFilter.TaskFilter.b_StartDateTo = false;
                ClassForValueCustomFilter.TaskFilter.b_DueDate = false;
                ClassForValueCustomFilter.TaskFilter.b_DueDateFrom = false;
                ClassForValueCustomFilter.TaskFilter.b_DueDateTo = false;
                ClassForValueCustomFilter.TaskFilter.b_Recurrence = false;
                ClassForValueCustomFilter.TaskFilter.b_HasRecurrence = false;
                ClassForValueCustomFilter.TaskFilter.b_NoRecurrence = false;
                ClassForValueCustomFilter.TaskFilter.b_Recepient = false;
                ClassForValueCustomFilter.TaskFilter.b_HasRecepient = false;
                ClassForValueCustomFilter.TaskFilter.b_NoRecepient = false;
                ClassForValueCustomFilter.TaskFilter.strStartDateFrom = DateTime.Now.AddDays(-7);
                ClassForValueCustomFilter.TaskFilter.strStartDateTo = DateTime.Now;
                ClassForValueCustomFilter.TaskFilter.strDueDateFrom = DateTime.Now.AddDays(-7);
                ClassForValueCustomFilter.TaskFilter.strDueDateTo = DateTime.Now;
                ClassForValueCustomFilter.TaskFilter.strDateFrom = DateTime.Now.AddDays(-7);
                ClassForValueCustomFilter.TaskFilter.strDateTo = DateTime.Now;
                #endregion
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Opens the export dialog for the checked selection. It first clears any applied or
        /// restorable custom filter and resets all saved filter values, so the export always starts
        /// unfiltered. The license and selection handling otherwise matches the extraction
        /// handlers.
        /// </summary>
        private void buttonExport_Click(object sender, EventArgs e)
        {
            try
            {
                // Clearing M_FilterApplied and m_RestoreFilter before the reset keeps a filter
                // from an earlier session from being reapplied when the dialog opens.
                ClassForValueCustomFilter.M_FilterApplied = false;
                CustomFilter.m_RestoreFilter = false;
                // The reset happens before the empty-selection check, so saved filters are cleared
                // even when the user is only prompted to select a folder.
                funToResetSavedFilter();
                m_List = null;
                m_Choosed = "Export";
                m_ListRoot = null;
                CustomFilter.m_RestoreFilter = false;
                List<TreeNode> m_CheckedNodes = new List<TreeNode>();

                FindCheckedNodes(m_CheckedNodes, treeView1.Nodes);

                if (m_CheckedNodes.Count > 0)
                {

                    List<TreeNode> m_CheckedNodesPst = new List<TreeNode>();

                    FindCheckedNodesMboxFile(m_CheckedNodesPst, treeView1.Nodes);
                    List<TreeNode> m_RootNodes = new List<TreeNode>();
                    List<TreeNode> m_RootNodesSize = new List<TreeNode>();
                    FindRootNodesForFile(m_RootNodes, treeView1.Nodes);
                    FindRootNodesForSize(m_RootNodesSize, treeView1.Nodes);
                    List<TreeNode> m_RootNodesChecked = new List<TreeNode>();
                    List<TreeNode> m_RootNodesCheckedSize = new List<TreeNode>();

                    FindCheckedRootNodesFile(m_RootNodesChecked, m_RootNodes);

                    FindCheckedRootNodesFile(m_RootNodesCheckedSize, m_RootNodesSize);


                    m_RootNodesChecked.AddRange(m_CheckedNodesPst);

                    long m_Size = FindCheckedRootNodesSize(m_RootNodesSize);

                    // As in the other handlers, the export dialog opens only when
                    // funToVerifyLicenseConsumption returns false.
                    if (!funToVerifyLicenseConsumption(m_RootNodesChecked, m_Size))
                    {




                        List<TreeNode> m_RootNodes1 = new List<TreeNode>();
                        List<TreeNode> m_RootNodes1Size = new List<TreeNode>();
                        List<TreeNode> m_RootNodes1MBOX = new List<TreeNode>();

                        FindRootNodesForFile(m_RootNodes1, treeView1.Nodes);
                        FindRootNodesForMBOX(m_RootNodes1MBOX, treeView1.Nodes);

                        FindRootNodesForSizeSend(m_RootNodes1Size, treeView1.Nodes);
                        List<TreeNode> m_RootNodesChecked1 = new List<TreeNode>();
                        List<TreeNode> m_RootNodesCheckedSize1 = new List<TreeNode>();
                        List<TreeNode> m_RootNodesChecked1MBOX = new List<TreeNode>();

                        FindCheckedRootNodesFile(m_RootNodesChecked1, m_RootNodes1);

                        FindCheckedRootNodesFile(m_RootNodesCheckedSize1, m_RootNodes1Size);
                        FindCheckedRootNodesFile(m_RootNodesChecked1MBOX, m_RootNodes1MBOX);



                        // ExportFileDialogMain reads the same shared fields as the extraction
                        // dialogs, and m_Choosed is "Export" here.
                        m_List = m_CheckedNodes;
                        m_ListRoot = new List<TreeNode>();
                        m_ListRoot.AddRange(m_RootNodesChecked1);
                        m_ListRoot.AddRange(m_RootNodesCheckedSize1);
                        m_ListRoot.AddRange(m_RootNodesChecked1MBOX);

                        if (m_PS != null)
                        {

                            m_PS.Dispose();
                        }
                        // The export dialog is shown modally with this form as owner and is
                        // disposed once it closes.
                        ExportFileDialogMain f = new ExportFileDialogMain();
                        f.Owner = this;
                        f.MaximumSize = this.Size;
                        f.ShowDialog();
                        f.Dispose();
                    }


                }
                else
                {
                    MessageBox.Show(this, "Please select at least one folder to continue.", CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Information);

                }


            }
            catch (Exception ex)
            {
                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                MessageBox.Show(this, ex.Message, CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Formats a byte count as one scaled value with two decimals. The code divides by 1024
        /// until the value drops below 1024 or PB is reached. For example, 1,572,864 becomes 1,536
        /// KB and then 1.5 MB, giving "1.50 MB". The decimal separator follows the current culture.
        /// </summary>
        public string funToConvertSize(long bytes)
        {
            string fileSize = "";
            try
            {
                string[] sizes = { "Bytes", "KB", "MB", "GB", "TB", "PB" };
                int order = 0;
                double len = bytes;
                // The order bound stops scaling at PB, so larger counts stay in PB and can exceed
                // 1024.
                while (len >= 1024 && order < sizes.Length - 1)
                {
                    order++;
                    len = len / 1024;
                }
                // Zero gives "0.00 Bytes" because the loop never runs.
                fileSize = $"{len:F2} {sizes[order]}";
            }
            catch (Exception ex)
            {

            }
            return fileSize;
        }
        /// <summary>
        /// Splits a byte count into whole GB, MB, KB and byte parts and joins the nonzero parts
        /// with spaces. GB is the largest unit, so terabyte-range counts show as a large GB figure.
        /// </summary>
        public string funToConvertSizeParts(long bytes)
        {
            long KB = 1024;
            long MB = 1024 * KB;
            long GB = 1024 * MB;
            string fileSize = "";

            try
            {
                // Each division takes the whole units and the following modulo keeps the
                // remainder. For example, 1,075,839,488 gives 1 GB, then 2 MB, then 0 KB and 512
                // bytes, which reads "1 GB 2 MB 512 Bytes".
                long gigabytes = bytes / GB;
                bytes %= GB;

                long megabytes = bytes / MB;
                bytes %= MB;

                long kilobytes = bytes / KB;
                bytes %= KB;
                List<string> AddedList = new List<string>();
                if (gigabytes > 0)
                {
                    AddedList.Add($"{gigabytes} GB");
                }
                if (megabytes > 0)
                {
                    AddedList.Add($"{megabytes} MB");
                }
                if (kilobytes > 0)
                {
                    AddedList.Add($"{kilobytes} KB");
                }
                // When every part is zero, this adds "0 Bytes", so an input of 0 never returns an
                // empty string.
                if (bytes > 0 || AddedList.Count == 0)
                {
                    AddedList.Add($"{bytes} Bytes");
                }
                // Parts appear from largest to smallest, and a zero part in the middle is left
                // out.
                fileSize = string.Join(" ", AddedList);
            }
            catch (Exception ex)
            {
            }
            return fileSize;
        }
    }
}
