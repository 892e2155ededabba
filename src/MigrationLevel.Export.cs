using System;
using System.IO;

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
                string strName = string.IsNullOrWhiteSpace(mm.Subject) ? "No Subject" : mm.Subject;
                foreach (char cInvalid in Path.GetInvalidFileNameChars())
                    strName = strName.Replace(cInvalid, '_');
                string strPath = strFolder + "\\" + strName + ".eml";
                for (int n = 1; File.Exists(funToVerifyLongPath(strPath)); n++)
                    strPath = strFolder + "\\" + strName + " (" + n + ").eml";
                mm.Save(funToVerifyLongPath(strPath));
            }, null);
        }
    }
}
