namespace RenbeRix
{
    /// <summary>
    /// The saved values of the custom item filter, by item kind; the export resets them.
    /// </summary>
    public static class ClassForValueCustomFilter
    {
        public static bool M_FilterApplied;
        public static bool M_FilterStatusEmail;
        public static bool M_FilterStatusContact;
        public static bool M_FilterStatusCalendar;
        public static bool M_FilterStatusTask;
        public static MailFilterValues MailFilter = new MailFilterValues();
        public static ContactFilterValues ContactFilter = new ContactFilterValues();
        public static CalendarFilterValues CalendarFilter = new CalendarFilterValues();
        public static TaskFilterValues TaskFilter = new TaskFilterValues();

        public class MailFilterValues
        {
            public bool b_From, b_To, b_Cc, b_Bcc, b_Subject, b_Body, b_ReadUnread, b_Read, b_Unread, b_Attachment, b_HasAttachment, b_NoAttachment, b_Date, b_DateFrom, b_DateTo;
            public string strFrom, strTo, strCc, strBcc, strSubject, strBody;
            public System.DateTime strDateFrom, strDateTo;
        }
        public class ContactFilterValues
        {
            public bool b_Name, b_City, b_Email, b_Contact, b_JobTitle, b_Company, b_Attachment, b_HasAttachment, b_NoAttachment, b_Date, b_DateFrom, b_DateTo;
            public string strName, strCity, strEmail, strContact, strJobTitle, strCompany;
            public System.DateTime strDateFrom, strDateTo;
        }
        public class CalendarFilterValues
        {
            public bool b_Organizer, b_Subject, b_Body, b_Attachment, b_HasAttachment, b_NoAttachment, b_Date, b_DateFrom, b_DateTo, b_StartDate, b_StartDateFrom, b_StartDateTo, b_EndDate, b_EndDateFrom, b_EndDateTo, b_Recurrence, b_HasRecurrence, b_NoRecurrence, b_Location;
            public string strOrganizer, strSubject, strBody;
            public System.DateTime strStartDateFrom, strStartDateTo, strEndDateFrom, strEndDateTo, strDateFrom, strDateTo;
        }
        public class TaskFilterValues
        {
            public bool b_Owner, b_Subject, b_Body, b_Attachment, b_HasAttachment, b_NoAttachment, b_Date, b_DateFrom, b_DateTo, b_StartDate, b_StartDateFrom, b_StartDateTo, b_DueDate, b_DueDateFrom, b_DueDateTo, b_Recurrence, b_HasRecurrence, b_NoRecurrence, b_Recepient, b_HasRecepient, b_NoRecepient;
            public string strOwner, strSubject, strBody;
            public System.DateTime strStartDateFrom, strStartDateTo, strDueDateFrom, strDueDateTo, strDateFrom, strDateTo;
        }
    }

    /// <summary>
    /// The custom filter window's state that the main window resets.
    /// </summary>
    public static class CustomFilter
    {
        public static bool m_RestoreFilter;
    }
}
