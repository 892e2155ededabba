using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RenbeRix
{
    public partial class MigrationLevel
    {
        /// <summary>
        /// Licensed edition: true for a source already counted; true and recorded while a file
        /// slot of the licence is free; else the limit message and false.
        /// </summary>
        public bool funToValidateLicense(string rootId, string name)
        {
            return funToValidateUsage(rootId, name, CForLaunchUp.m_UsedFiles, null, CForLaunchUp.m_nTotalFile, "v10", null,
                "License limits exceeded. Please upgrade the license.");
        }

        /// <summary>
        /// Free edition: the same rule with one file slot, recorded in "v5" (RootIDs) and "v6"
        /// (names).
        /// </summary>
        public bool funToValidateLicenseFree(string rootId, string name)
        {
            return funToValidateUsage(rootId, name, CForLaunchUp.m_UsedFilesFree, CForLaunchUp.m_UsedFilesNameFree, 1, "v5", "v6",
                "The free version lets you export/extract data from 1 MBOX file up to 250 MB or EML files up to 250 MB.\nTo export/extract multiple MBOX files or EML files more than 250 MB, click the “Buy Premium” button on the toolbar to purchase the full license of the tool.");
        }

        bool funToValidateUsage(string rootId, string name, List<string> lstUsed, List<string> lstNames, int nTotal, string strUsedValue, string strNameValue, string strMessage)
        {
            if (lstUsed.Contains(rootId))
                return true;
            if (lstUsed.Count < nTotal)
            {
                lstUsed.Add(rootId);
                if (lstNames != null)
                    lstNames.Add(name);
                try
                {
                    m_LMkey.SetValue(strUsedValue, funToEncryptList(lstUsed));
                    if (lstNames != null)
                        m_LMkey.SetValue(strNameValue, funToEncryptList(lstNames));
                }
                catch (Exception ex)
                {
                    WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                }
                return true;
            }
            Invoke(new Action(() => MessageBox.Show(this, strMessage, CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk)));
            return false;
        }

        /// <summary>
        /// The usage record's list format: each item encrypted, joined by '_', and the joined
        /// text encrypted again (as funToUpdateLicenseValuesFree reads it).
        /// </summary>
        string funToEncryptList(List<string> lstItems)
        {
            string joined = string.Join("_", lstItems.Select(item => AesOperation.Encrypt(item, funToIV(), funToAESKEY())));
            return AesOperation.Encrypt(joined, funToIV(), funToAESKEY());
        }
    }
}
