using System;
using System.IO;
using Aspose.Email;

namespace RenbeRix
{
    public partial class MigrationLevel
    {
        /// <summary>
        /// The "Export" run: each message of the checked folders as an .eml file under
        /// m_MainPath\&lt;node FullPath without ':'&gt;, named from its subject; a taken name gets
        /// " (1)", " (2)"...
        /// </summary>
        public void ExportMessages()
        {
            funToWalkMessages("Export", "Exporting", (trN, mm) =>
            {
                string strFolder = funToMakeDirAcceptable(Kernel_Email_Converter.m_MainPath + "\\" + trN.FullPath.Replace(":", ""));
                Directory.CreateDirectory(funToVerifyLongPath(strFolder));
                funToSaveAsEml(mm, strFolder);
            }, null);
        }

        /// <summary>
        /// Saves a message as "(subject).eml" in the folder, with invalid name characters replaced
        /// by '_' and " (1)", " (2)"... when the name is taken.
        /// </summary>
        public static void funToSaveAsEml(MailMessage mm, string strFolder)
        {
            string strName = string.IsNullOrWhiteSpace(mm.Subject) ? "No Subject" : mm.Subject;
            foreach (char cInvalid in Path.GetInvalidFileNameChars())
                strName = strName.Replace(cInvalid, '_');
            mm.Save(funToVerifyLongPath(funToUniquePath(strFolder + "\\" + strName + ".eml")));
        }
    }
}
