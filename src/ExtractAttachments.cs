using System;
using System.Collections.Generic;

namespace RenbeRix
{
    /// <summary>
    /// Destination and options of the attachment run ("Attachment").
    /// </summary>
    public class ExtractAttachments : DestinationDialog
    {
        public static bool m_BoolFolderOpen = false;
        public static bool m_BoolFilter = false;
        public static bool m_BoolInclude = true;
        public static List<string> m_ExtFilter = new List<string>();

        public ExtractAttachments() : base("Extract Attachments")
        {
        }

        protected override bool funToApplyOptions()
        {
            throw new NotImplementedException();
        }
    }
}
