/*
 * Maps mail-store folders to tree icon indexes and view-layout codes, and adds one grid row per
 * message to dataGridView1. The two folder methods that take an object act only when type is
 * "pst". They cast the item to an Aspose PST FolderInfo and key on its container class and display
 * name. The two HelpOut variants do the same from a plain class string and folder name.
 * toAddEMLItem and toAddMSGItem build five-cell rows (item icon, attachment icon, three text
 * columns) and pass each grid change to the UI thread through Invoke. Each method catches
 * exceptions from its own body, returning 0 or logging through WriteLog instead of rethrowing.
 */
using System;
using System.Windows.Forms;

namespace RenbeRix
{
    /// <summary>
    /// Main application form for the MBOX / PST / OLM / EML converter.
    /// </summary>
    public partial class Kernel_Email_Converter : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns the tree image index for a PST folder, and returns 0 for any type other than
        /// "pst". With an empty container class, some display names pick special icons (Inbox 15,
        /// Sent Items 17, Deleted Items 7, Outbox 19, Junk E-mail 18) and every other name gets 10.
        /// A folder named Drafts with an empty class therefore gets 10, not 14.
        /// </summary>
        public int funToReturnImageType(object item, string type)
        {
            int imageIndex = 0;
            try
            {
                if (type == "pst")
                {
                    // An item that is not a FolderInfo throws InvalidCastException here, and the
                    // catch turns it into a return of 0.
                    Aspose.Email.Storage.Pst.FolderInfo folder = (Aspose.Email.Storage.Pst.FolderInfo)item;
                    // An empty class is handled by name alone. A null class is not equal to "", so
                    // it goes on to ToUpper below, which throws, and the method returns 0.
                    if (folder.ContainerClass == "")
                    {
                        if (folder.DisplayName == "Deleted Items") { imageIndex = 7; }
                        else if (folder.DisplayName == "Inbox") { imageIndex = 15; }
                        else if (folder.DisplayName == "Outbox") { imageIndex = 19; }
                        else if (folder.DisplayName == "Sent Items") { imageIndex = 17; }
                        else if (folder.DisplayName == "Junk E-mail") { imageIndex = 18; }
                        else { imageIndex = 10; }
                    }
                    else
                    {
                        // Upper-casing lets the Contains checks match classes stored in mixed
                        // case; for example, IPF.Note becomes IPF.NOTE. Only IPF. prefixes are
                        // tested in this branch, unlike funToReturnViewType, so an IPM.Note class
                        // reaches the final else and gets index 10.
                        String tempStr = folder.ContainerClass.ToUpper();
                        // Order matters because Contains is a substring test: a class such as
                        // IPF.Note.OutlookHomepage matches this mail branch before any later check
                        // is tried.
                        if (tempStr.Contains("IPF.NOTE") || tempStr.Contains("IPF.IMAP"))
                        {
                            // Within mail folders the same names as above pick their icons and
                            // Drafts adds 14. Other mail folders get 8 rather than the 10 used for
                            // folders without a class.
                            if (folder.DisplayName == "Drafts") { imageIndex = 14; }
                            else if (folder.DisplayName == "Deleted Items") { imageIndex = 7; }
                            else if (folder.DisplayName == "Inbox") { imageIndex = 15; }
                            else if (folder.DisplayName == "Outbox") { imageIndex = 19; }
                            else if (folder.DisplayName == "Sent Items") { imageIndex = 17; }
                            else if (folder.DisplayName == "Junk E-mail") { imageIndex = 18; }
                            else { imageIndex = 8; }
                        }
                        else if (tempStr.Contains("IPF.CONTACT")) { imageIndex = 6; }
                        else if (tempStr.Contains("IPF.APPOINTMENT")) { imageIndex = 5; }
                        else if (tempStr.Contains("IPF.TASK")) { imageIndex = 12; }
                        else if (tempStr.Contains("IPF.JOURNAL")) { imageIndex = 11; }
                        else if (tempStr.Contains("IPF.STICKYNOTE"))
                        {
                            if (folder.DisplayName == "Notes") { imageIndex = 16; }
                            else { imageIndex = 16; }
                        }
                        else { imageIndex = 10; }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Still 0 if the cast or ToUpper threw before any assignment.
            return imageIndex;
        }

        /// <summary>
        /// Gives the same icon mapping from a raw class string and folder name, for sources that
        /// have no FolderInfo. The tests are case-sensitive and accept both IPF. and IPM. forms, so
        /// the class must arrive upper-cased: "IPF.Note" matches nothing and yields 10. A null
        /// strFolderType throws on Contains and returns 0.
        /// </summary>
        public int funToReturnImageTypeHelpOut(string strFolderType, string fName)
        {
            int imageIndex = 0;
            try
            {
                if (strFolderType.Contains("IPF.NOTE") || strFolderType.Contains("IPF.IMAP") ||
                    strFolderType.Contains("IPM.NOTE") || strFolderType.Contains("IPM.IMAP"))
                {
                    // Both name spellings are accepted: Sent or Sent Items give 17, Trash or
                    // Deleted Items 7, and spam or Junk E-mail 18. Name matches are exact and
                    // case-sensitive, so "Spam" falls through to the generic mail icon 8.
                    if (fName == "Sent" || fName == "Sent Items") { imageIndex = 17; }
                    else if (fName == "Trash" || fName == "Deleted Items") { imageIndex = 7; }
                    else if (fName == "spam" || fName == "Junk E-mail") { imageIndex = 18; }
                    else if (fName == "Drafts") { imageIndex = 14; }
                    else if (fName == "Inbox") { imageIndex = 15; }
                    else if (fName == "Outbox") { imageIndex = 19; }
                    else { imageIndex = 8; }
                }
                else if (strFolderType.Contains("IPF.CONTACT") || strFolderType.Contains("IPM.CONTACT")) { imageIndex = 6; }
                else if (strFolderType.Contains("IPF.APPOINTMENT") || strFolderType.Contains("IPM.APPOINTMENT")) { imageIndex = 5; }
                else if (strFolderType.Contains("IPF.TASK") || strFolderType.Contains("IPM.TASK")) { imageIndex = 12; }
                else if (strFolderType.Contains("IPF.JOURNAL") || strFolderType.Contains("IPM.JOURNAL")) { imageIndex = 11; }
                else if (strFolderType.Contains("IPF.STICKYNOTE") || strFolderType.Contains("IPM.STICKYNOTE")) { imageIndex = 16; }
                else { imageIndex = 10; }
            }
            catch (Exception)
            {
            }
            return imageIndex;
        }

        /// <summary>
        /// Returns a view-layout code from a class string and folder name. The codes are 0 for the
        /// mail folders named below, 1 for other mail, sticky notes and anything unrecognised, 2
        /// for journal, 3 for appointment or schedule, 4 for contact and 5 for task. Matching is
        /// case-sensitive as in funToReturnImageTypeHelpOut, and a null class string returns 0.
        /// </summary>
        public int funToReturnViewTypeHelpOut(string strFolderType, string fName)
        {
            int flag = 0;
            try
            {
                // Unlike the icon mapping, this method also recognises SCHEDULE classes and groups
                // them with appointments under code 3.
                if (strFolderType.Contains("IPM.NOTE") || strFolderType.Contains("IPM.IMAP") || strFolderType.Contains("IPF.NOTE") || strFolderType.Contains("IPF.IMAP"))
                {
                    // Only Sent, Sent Items, Drafts and Outbox give 0. For example, class
                    // "IPM.NOTE" with name "Outbox" gives 0, while the same class with name
                    // "Archive" or "Trash" gives 1.
                    if (fName == "Sent" || fName == "Sent Items") { flag = 0; }
                    else if (fName == "Trash" || fName == "Deleted Items") { flag = 1; }
                    else if (fName == "spam" || fName == "Junk E-mail") { flag = 1; }
                    else if (fName == "Drafts") { flag = 0; }
                    else if (fName == "Inbox") { flag = 1; }
                    else if (fName == "Outbox") { flag = 0; }
                    else { flag = 1; }
                }
                else if (strFolderType.Contains("IPM.CONTACT") || strFolderType.Contains("IPF.CONTACT")) { flag = 4; }
                else if (strFolderType.Contains("IPM.APPOINTMENT") || strFolderType.Contains("IPM.SCHEDULE") || strFolderType.Contains("IPF.APPOINTMENT") || strFolderType.Contains("IPF.SCHEDULE")) { flag = 3; }
                else if (strFolderType.Contains("IPM.TASK") || strFolderType.Contains("IPF.TASK")) { flag = 5; }
                else if (strFolderType.Contains("IPM.JOURNAL") || strFolderType.Contains("IPF.JOURNAL")) { flag = 2; }
                else if (strFolderType.Contains("IPM.STICKYNOTE") || strFolderType.Contains("IPF.STICKYNOTE")) { flag = 1; }
                else { flag = 1; }
            }
            catch (Exception)
            {
            }
            return flag;
        }

        /// <summary>
        /// PST counterpart of funToReturnViewTypeHelpOut using the same codes; any type other than
        /// "pst" returns 0. Here the class is upper-cased first, so mixed-case classes from the
        /// store still match.
        /// </summary>
        public int funToReturnViewType(object item, string type)
        {
            int m_ViewTypeN = 0;
            try
            {
                if (type == "pst")
                {
                    Aspose.Email.Storage.Pst.FolderInfo folder = (Aspose.Email.Storage.Pst.FolderInfo)item;
                    // With no class, Outbox and Sent Items give 0, and every other name, including
                    // Drafts, gives 1.
                    if (folder.ContainerClass == "")
                    {
                        if (folder.DisplayName == "Deleted Items") { m_ViewTypeN = 1; }
                        else if (folder.DisplayName == "Inbox") { m_ViewTypeN = 1; }
                        else if (folder.DisplayName == "Outbox") { m_ViewTypeN = 0; }
                        else if (folder.DisplayName == "Sent Items") { m_ViewTypeN = 0; }
                        else if (folder.DisplayName == "Junk E-mail") { m_ViewTypeN = 1; }
                        else { m_ViewTypeN = 1; }
                    }
                    else
                    {
                        // ToUpper on a null class throws, and the catch then returns 0. Both IPF.
                        // and IPM. forms are accepted. SCHEDULE classes are not checked in this
                        // method, so they end in the default 1 rather than 3.
                        String tempStr = folder.ContainerClass.ToUpper();
                        if (tempStr.Contains("IPF.NOTE") || tempStr.Contains("IPF.IMAP") || tempStr.Contains("IPM.NOTE") || tempStr.Contains("IPM.IMAP"))
                        {
                            // For mail folders, Drafts, Outbox and Sent Items give 0 and all other
                            // names give 1.
                            if (folder.DisplayName == "Drafts") { m_ViewTypeN = 0; }
                            else if (folder.DisplayName == "Deleted Items") { m_ViewTypeN = 1; }
                            else if (folder.DisplayName == "Inbox") { m_ViewTypeN = 1; }
                            else if (folder.DisplayName == "Outbox") { m_ViewTypeN = 0; }
                            else if (folder.DisplayName == "Sent Items") { m_ViewTypeN = 0; }
                            else if (folder.DisplayName == "Junk E-mail") { m_ViewTypeN = 1; }
                            else { m_ViewTypeN = 1; }
                        }
                        else if (tempStr.Contains("IPF.CONTACT") || tempStr.Contains("IPM.CONTACT")) { m_ViewTypeN = 4; }
                        else if (tempStr.Contains("IPF.APPOINTMENT") || tempStr.Contains("IPM.APPOINTMENT")) { m_ViewTypeN = 3; }
                        else if (tempStr.Contains("IPF.TASK") || tempStr.Contains("IPM.TASK")) { m_ViewTypeN = 5; }
                        else if (tempStr.Contains("IPF.JOURNAL") || tempStr.Contains("IPM.JOURNAL")) { m_ViewTypeN = 2; }
                        else if (tempStr.Contains("IPF.STICKYNOTE") || tempStr.Contains("IPM.STICKYNOTE"))
                        {
                            if (folder.DisplayName == "Notes") { m_ViewTypeN = 1; }
                            else { m_ViewTypeN = 1; }
                        }
                        else { m_ViewTypeN = 1; }
                    }
                }
            }
            catch (Exception)
            {
            }
            return m_ViewTypeN;
        }

        /// <summary>
        /// Adds one grid row for a MailMessage and tags it for later lookup. Any item that is not a
        /// MailMessage makes mailItem null, so the Attachments access throws, the error is logged
        /// and no row is added. If str is empty the row's Tag holds the MailMessage itself,
        /// otherwise it holds str, so the Tag can be either type.
        /// </summary>
        public void toAddEMLItem(object item, int i, string str)
        {
            // Written inside the first Invoke delegate and read by the later ones. Control.Invoke
            // blocks until its delegate has run, so the index is set before the Tag and menu steps
            // use it.
            int iRow = 0;
            try
            {
                Aspose.Email.MailMessage mailItem = item as Aspose.Email.MailMessage;
                object[] objSet;
                // Cell 1 shows image 5 only when the message has attachments and is otherwise left
                // empty; cell 0 is always image 0.
                if (mailItem.Attachments.Count > 0)
                {
                    // Column 2 shows From or To depending on that column's current header text, so
                    // each row follows the header already set on the grid. The date is converted
                    // to local time and shown as a long date.
                    objSet = new object[5]
                    {
                        imageList1.Images[0],
                        imageList1.Images[5],
                        dataGridView1.Columns[2].HeaderText == "FROM" ? mailItem.From : mailItem.To,
                        mailItem.Subject,
                        mailItem.Date.ToLocalTime().ToLongDateString()
                    };
                }
                else
                {
                    objSet = new object[5]
                    {
                        imageList1.Images[0],
                        null,
                        dataGridView1.Columns[2].HeaderText == "FROM" ? mailItem.From : mailItem.To,
                        mailItem.Subject,
                        mailItem.Date.ToLocalTime().ToLongDateString()
                    };
                }
                // Grid changes go through Invoke so they run on the control's thread. Rows.Add
                // returns the new row's index, which the Tag and context-menu steps below use.
                dataGridView1.Invoke(new Action(() =>
                {
                    iRow = dataGridView1.Rows.Add(objSet);
                }));
                if (str == "")
                {
                    dataGridView1.Invoke(new Action(() =>
                    {
                        dataGridView1.Rows[iRow].Tag = mailItem;
                    }));
                }
                else
                {
                    dataGridView1.Invoke(new Action(() =>
                    {
                        dataGridView1.Rows[iRow].Tag = str;
                    }));
                }
                // Each row added here gets the separate-items context menu; toAddMSGItem does not
                // set a menu on its rows.
                dataGridView1.Invoke(new Action(() =>
                {
                    dataGridView1.Rows[iRow].ContextMenuStrip = contextMenuStripSeparateItems;
                }));
            }
            catch (Exception ex)
            {
                // Logs a timestamp, the message and the stack trace instead of rethrowing.
                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
            }
        }

        /// <summary>
        /// Adds one grid row for a MAPI message, choosing the cell layout by MessageClass. Contacts
        /// show name, title and company; appointments show subject, start and end; tasks show
        /// subject, start and due. Journals show subject, start and duration; sticky notes show
        /// sender, delivery date and first category. Everything else shows sender or recipient,
        /// subject and date. Every row's Tag is set to str. Class checks run in order and some need
        /// an exact match, so a class such as IPM.Contact.Custom falls through to the mail layout.
        /// </summary>
        public void toAddMSGItem(Aspose.Email.Mapi.MapiMessage msg, string str)
        {
            int iRow;
            string messageClass;

            try
            {
                iRow = 0;
                // A null MessageClass passes the == tests but throws at the first ToUpper or
                // Contains call, so the error is logged and no row is added.
                messageClass = msg.MessageClass;
                // Only these two exact spellings count as contacts.
                if (messageClass == "IPM.Contact" || messageClass == "IPM.CONTACT")
                {
                    // ToMapiMessageItem yields the typed item. If it is not a MapiContact the cast
                    // throws, and the catch logs it and no row is added.
                    Aspose.Email.Mapi.MapiContact contact = (Aspose.Email.Mapi.MapiContact)msg.ToMapiMessageItem();
                    object[] objSet;
                    if (msg.Attachments.Count > 0)
                    {
                        // Image 1 marks a contact row, and image 5 again flags attachments.
                        objSet = new object[5]
                        {
                            imageList1.Images[1],
                            imageList1.Images[5],
                            contact.NameInfo.DisplayName,
                            contact.ProfessionalInfo.Title,
                            contact.ProfessionalInfo.CompanyName
                        };
                    }
                    else
                    {
                        objSet = new object[5]
                        {
                            imageList1.Images[1],
                            null,
                            contact.NameInfo.DisplayName,
                            contact.ProfessionalInfo.Title,
                            contact.ProfessionalInfo.CompanyName
                        };
                    }
                    dataGridView1.Invoke(new Action(() =>
                    {
                        iRow = dataGridView1.Rows.Add(objSet);
                    }));
                    dataGridView1.Invoke(new Action(() =>
                    {
                        dataGridView1.Rows[iRow].Tag = str;
                    }));
                }
                else if (messageClass == "IPM.Appointment" || messageClass == "IPM.APPOINTMENT" || messageClass.ToUpper().StartsWith("IPM.SCHEDULE"))
                {
                    // Reached for the exact Appointment spellings or for any class starting with
                    // IPM.SCHEDULE in any case. Image 2 marks these rows, and both dates are shown
                    // in local time.
                    Aspose.Email.Mapi.MapiCalendar cal = (Aspose.Email.Mapi.MapiCalendar)msg.ToMapiMessageItem();
                    object[] objSet;
                    if (msg.Attachments.Count > 0)
                    {
                        objSet = new object[5]
                        {
                            imageList1.Images[2],
                            imageList1.Images[5],
                            cal.Subject,
                            cal.StartDate.ToLocalTime().ToLongDateString(),
                            cal.EndDate.ToLocalTime().ToLongDateString()
                        };
                    }
                    else
                    {
                        objSet = new object[5]
                        {
                            imageList1.Images[2],
                            null,
                            cal.Subject,
                            cal.StartDate.ToLocalTime().ToLongDateString(),
                            cal.EndDate.ToLocalTime().ToLongDateString()
                        };
                    }
                    dataGridView1.Invoke(new Action(() =>
                    {
                        iRow = dataGridView1.Rows.Add(objSet);
                    }));
                    dataGridView1.Invoke(new Action(() =>
                    {
                        dataGridView1.Rows[iRow].Tag = str;
                    }));
                }
                else if (messageClass == "IPM.Task" || messageClass == "IPM.TASK" || messageClass.Contains("IPM.TASK") || messageClass.Contains("IPM.Task"))
                {
                    // Tasks use a substring test, so any class containing IPM.Task or IPM.TASK
                    // lands here, for example IPM.TaskRequest. If such a class does not convert to
                    // a MapiTask, the cast fails and the error is logged. Image 3 marks these
                    // rows.
                    Aspose.Email.Mapi.MapiTask task = (Aspose.Email.Mapi.MapiTask)msg.ToMapiMessageItem();
                    object[] objSet;
                    if (msg.Attachments.Count > 0)
                    {
                        objSet = new object[5]
                        {
                            imageList1.Images[3],
                            imageList1.Images[5],
                            task.Subject,
                            task.StartDate.ToLocalTime().ToLongDateString(),
                            task.DueDate.ToLocalTime().ToLongDateString()
                        };
                    }
                    else
                    {
                        objSet = new object[5]
                        {
                            imageList1.Images[3],
                            null,
                            task.Subject,
                            task.StartDate.ToLocalTime().ToLongDateString(),
                            task.DueDate.ToLocalTime().ToLongDateString()
                        };
                    }
                    dataGridView1.Invoke(new Action(() =>
                    {
                        iRow = dataGridView1.Rows.Add(objSet);
                    }));
                    dataGridView1.Invoke(new Action(() =>
                    {
                        dataGridView1.Rows[iRow].Tag = str;
                    }));
                }
                else if (messageClass == "IPM.Journal")
                {
                    // Only the exact class IPM.Journal reaches here, so IPM.JOURNAL in capitals
                    // falls to the mail layout. Image 4 marks journal rows, and the last cell is
                    // the Duration value as text.
                    Aspose.Email.Mapi.MapiJournal journal = (Aspose.Email.Mapi.MapiJournal)msg.ToMapiMessageItem();
                    object[] objSet;
                    if (msg.Attachments.Count > 0)
                    {
                        objSet = new object[5]
                        {
                            imageList1.Images[4],
                            imageList1.Images[5],
                            journal.Subject,
                            journal.StartTime.ToLocalTime().ToLongDateString(),
                            journal.Duration.ToString()
                        };
                    }
                    else
                    {
                        objSet = new object[5]
                        {
                            imageList1.Images[4],
                            null,
                            journal.Subject,
                            journal.StartTime.ToLocalTime().ToLongDateString(),
                            journal.Duration.ToString()
                        };
                    }
                    dataGridView1.Invoke(new Action(() =>
                    {
                        iRow = dataGridView1.Rows.Add(objSet);
                    }));
                    dataGridView1.Invoke(new Action(() =>
                    {
                        dataGridView1.Rows[iRow].Tag = str;
                    }));
                }
                else if (messageClass == "IPM.StickyNote" || messageClass.Contains("IPM.StickyNote") || messageClass == "IPM.STICKYNOTE")
                {
                    // Sticky notes use the mail image 0. The last cell is the first category, or a
                    // single space character when there are none, so that cell is never null.
                    object[] objSet;
                    if (msg.Attachments.Count > 0)
                    {
                        objSet = new object[5]
                        {
                            imageList1.Images[0],
                            imageList1.Images[5],
                            msg.SenderName,
                            msg.DeliveryTime.ToLocalTime().ToLongDateString(),
                            msg.Categories != null && msg.Categories.Length > 0 ? (object)msg.Categories[0] : ' '
                        };
                    }
                    else
                    {
                        objSet = new object[5]
                        {
                            imageList1.Images[0],
                            null,
                            msg.SenderName,
                            msg.DeliveryTime.ToLocalTime().ToLongDateString(),
                            msg.Categories != null && msg.Categories.Length > 0 ? (object)msg.Categories[0] : ' '
                        };
                    }
                    dataGridView1.Invoke(new Action(() =>
                    {
                        iRow = dataGridView1.Rows.Add(objSet);
                    }));
                    dataGridView1.Invoke(new Action(() =>
                    {
                        dataGridView1.Rows[iRow].Tag = str;
                    }));
                }
                else if (messageClass == "IPM.Note.OutlookHomepage")
                {
                    // This class uses the mail layout but always takes DeliveryTime, without the
                    // header-date fallback applied in the final branch.
                    object[] objSet;
                    if (msg.Attachments.Count > 0)
                    {
                        objSet = new object[5]
                        {
                            imageList1.Images[0],
                            imageList1.Images[5],
                            dataGridView1.Columns[2].HeaderText == "FROM" ? msg.SenderName : msg.DisplayTo,
                            msg.Subject,
                            msg.DeliveryTime.ToLocalTime().ToLongDateString()
                        };
                    }
                    else
                    {
                        objSet = new object[5]
                        {
                            imageList1.Images[0],
                            null,
                            dataGridView1.Columns[2].HeaderText == "FROM" ? msg.SenderName : msg.DisplayTo,
                            msg.Subject,
                            msg.DeliveryTime.ToLocalTime().ToLongDateString()
                        };
                    }
                    dataGridView1.Invoke(new Action(() =>
                    {
                        iRow = dataGridView1.Rows.Add(objSet);
                    }));
                    dataGridView1.Invoke(new Action(() =>
                    {
                        dataGridView1.Rows[iRow].Tag = str;
                    }));
                }
                else
                {
                    // Default mail layout, built cell by cell so that only the date needs special
                    // handling.
                    object[] objSet = new object[5];
                    objSet[0] = imageList1.Images[0];
                    objSet[1] = msg.Attachments.Count > 0 ? imageList1.Images[5] : null;
                    objSet[2] = dataGridView1.Columns[2].HeaderText == "FROM" ? msg.SenderName : msg.DisplayTo;
                    objSet[3] = msg.Subject;
                    // For MBOX, EML and EMLX views, a DeliveryTime equal to DateTime.MinValue is
                    // treated as missing and the Date header is parsed instead. Other views use
                    // DeliveryTime as it is. m_ViewType is compared with these exact strings.
                    if (m_ViewType.Equals("MBOX Root Folder") || m_ViewType.Equals("MBOX Folder") || m_ViewType.Equals("EML File") || m_ViewType.Equals("EML Folder") || m_ViewType.Equals("EMLX File") || m_ViewType.Equals("EMLX Folder"))
                    {
                        if (msg.DeliveryTime.Equals(DateTime.MinValue))
                        {
                            if (msg.Headers != null)
                            {
                                string dateString = msg.Headers["Date"];
                                if (!string.IsNullOrEmpty(dateString))
                                {
                                    // TryParse uses the current culture. If the header cannot be
                                    // parsed, the cell falls back to DeliveryTime, which on this
                                    // path is the MinValue date.
                                    if (System.DateTime.TryParse(dateString, out DateTime parsed))
                                    {
                                        objSet[4] = parsed.ToLocalTime().ToLongDateString();
                                    }
                                    else
                                    {
                                        objSet[4] = msg.DeliveryTime.ToLocalTime().ToLongDateString();
                                    }
                                }
                                else
                                {
                                    objSet[4] = msg.DeliveryTime.ToLocalTime().ToLongDateString();
                                }
                            }
                            else
                            {
                                objSet[4] = msg.DeliveryTime.ToLocalTime().ToLongDateString();
                            }
                        }
                        else
                        {
                            objSet[4] = msg.DeliveryTime.ToLocalTime().ToLongDateString();
                        }
                    }
                    else
                    {
                        objSet[4] = msg.DeliveryTime.ToLocalTime().ToLongDateString();
                    }
                    // As in the other branches, the row is added first and then tagged through a
                    // second Invoke using the index that Rows.Add returned.
                    dataGridView1.Invoke(new Action(() =>
                    {
                        iRow = dataGridView1.Rows.Add(objSet);
                    }));
                    dataGridView1.Invoke(new Action(() =>
                    {
                        dataGridView1.Rows[iRow].Tag = str;
                    }));
                }
            }
            catch (Exception ex)
            {
                // Logs the failure with a timestamp and stack trace, so a message that cannot be
                // read leaves no row instead of stopping with an exception.
                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
            }
        }
    }
}
