using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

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

        public CheckBox checkBoxFilter;
        public RadioButton radioButtonInclude;
        public RadioButton radioButtonExclude;
        public TextBox textBoxExtensions;
        public CheckBox checkBoxLogReport;

        public ExtractAttachments() : base("Extract Attachments")
        {
            checkBoxFilter = new CheckBox { Text = "Filter by extension", Bounds = new Rectangle(12, 46, 200, 22) };
            radioButtonInclude = new RadioButton { Text = "Include", Checked = true, Enabled = false, Bounds = new Rectangle(30, 72, 90, 22) };
            radioButtonExclude = new RadioButton { Text = "Exclude", Enabled = false, Bounds = new Rectangle(130, 72, 90, 22) };
            textBoxExtensions = new TextBox { Enabled = false, Bounds = new Rectangle(30, 98, 438, 22) };
            checkBoxLogReport = new CheckBox { Text = "Save log report", Bounds = new Rectangle(12, 124, 200, 22) };
            checkBoxFilter.CheckedChanged += (s, e) => radioButtonInclude.Enabled = radioButtonExclude.Enabled = textBoxExtensions.Enabled = checkBoxFilter.Checked;
            Controls.Add(new Label { Text = "Extensions, e.g. pdf, .txt", Bounds = new Rectangle(230, 75, 238, 20) });
            Controls.AddRange(new Control[] { checkBoxFilter, radioButtonInclude, radioButtonExclude, textBoxExtensions, checkBoxLogReport });
            buttonOK.Top = buttonCancel.Top = 150;
            ClientSize = new Size(480, 190);
        }

        /// <summary>
        /// Takes the filter and the log report option; "pdf, .txt" gives the entries ".pdf" and
        /// ".txt", the form MigrationLevel.GetExtension returns.
        /// </summary>
        protected override bool funToApplyOptions()
        {
            m_BoolFilter = checkBoxFilter.Checked;
            m_BoolInclude = radioButtonInclude.Checked;
            m_ExtFilter = textBoxExtensions.Text.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(str => str.StartsWith(".") ? str : "." + str).ToList();
            MigrationLevel.m_BoolLogReport = checkBoxLogReport.Checked;
            return true;
        }
    }
}
