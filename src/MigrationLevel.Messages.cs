using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Olm;
using Aspose.Email.Storage.Pst;

namespace RenbeRix
{
    public partial class MigrationLevel
    {
        /// <summary>
        /// The walk shared by the address and export runs: the roots of
        /// Kernel_Email_Converter.m_ListRoot with ExtractAttachment's licence checks, node lists,
        /// caps, usage record, progress and Stop. funToMessage gets every message with the tree
        /// node that holds it; funToFinish (may be null) runs after the walk, before the window
        /// shows the end. strRun and strItem name the run in the labels ("Extraction",
        /// "Extracting").
        /// </summary>
        void funToWalkMessages(string strRun, string strItem, Action<TreeNode, MailMessage> funToMessage, Action funToFinish)
        {
            try
            {
                progressBar1.Invoke(new Action(() => progressBar1.Minimum = 0));
                m_bAbort = false;
                bool bFree = CForLaunchUp.m_bFreeVersion || CForLaunchUp.m_bExpiredVersion;
                Func<string, string, bool> funToValidate = bFree ? (Func<string, string, bool>)funToValidateLicenseFree : funToValidateLicense;
                foreach (TreeNode tr in Kernel_Email_Converter.m_ListRoot)
                {
                    if (m_bAbort)
                        break;
                    FolderIdGetSet objGS = (FolderIdGetSet)tr.Tag;
                    if (objGS.Type == "Outlook" && !funToValidate(objGS.RootID, objGS.RootID))
                        continue;
                    if (objGS.Type == "OST/PST" && !funToValidate(objGS.RootID, objGS.Path))
                        continue;

                    // ExtractAttachment's node list: a checked root alone (with its checked
                    // subfolders for the types whose handler reads only its own folder), a mixed
                    // root with its checked nodes, else only the checked nodes below it.
                    List<TreeNode> lstNode = new List<TreeNode>();
                    if (tr.StateImageIndex == 1 || tr.StateImageIndex == 2)
                        lstNode.Add(tr);
                    if (tr.StateImageIndex != 1 || objGS.Type == "MBOX Root Folder" || objGS.Type == "MBOX Root Folder File" || objGS.Type == "OLM")
                        FindCheckedNodesOthers(lstNode, tr.Nodes);

                    foreach (TreeNode trN in lstNode)
                    {
                        if (m_bAbort)
                            break;
                        FolderIdGetSet objGS2 = (FolderIdGetSet)trN.Tag;
                        if (objGS2.Type == "MBOX File" && !funToValidate(objGS2.RootID, objGS2.RootID))
                            continue;
                        // A checked EML, EMLX, MSG or PST folder covers its whole subtree.
                        bool bSubtree = trN.StateImageIndex == 1 && (objGS2.Type == "EML Folder" || objGS2.Type == "EMLX Folder" || objGS2.Type == "MSG Folder" || objGS2.Type == "OST/PST");
                        funToWalkNode(trN, bSubtree, bFree, strItem, funToMessage);
                    }
                }
                if (m_PS != null)
                    m_PS.Dispose();
                m_PS = null;
                if (funToFinish != null)
                    funToFinish();

                label1.Invoke(new Action(() => label1.Text = m_bAbort ? "Data " + strRun.ToLower() + " aborted by the user." : strRun + " Completed."));
                button1.Invoke(new Action(() => button1.Text = "Done"));
                if (progressBar1.Maximum == 0)
                    progressBar1.Invoke(new Action(() => progressBar1.Maximum = 1));
                try
                {
                    progressBar1.Invoke(new Action(() => progressBar1.Value = progressBar1.Maximum));
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                funToWriteLogs(ex);
            }
            try
            {
                if (m_PS != null)
                    m_PS.Dispose();
                if (m_OLM != null)
                    m_OLM.Dispose();
                button2.Invoke(new Action(() => button2.Enabled = true));
                if (m_LMkey != null)
                    m_LMkey.Close();
                if (m_CUkey != null)
                    m_CUkey.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// One node: its own messages (and with bSubtree those of its subfolders' nodes), run
        /// by funToRunItems.
        /// </summary>
        void funToWalkNode(TreeNode trN, bool bSubtree, bool bFree, string strItem, Action<TreeNode, MailMessage> funToMessage)
        {
            FolderIdGetSet objGS2 = (FolderIdGetSet)trN.Tag;
            try
            {
                progressBar1.Invoke(new Action(() => progressBar1.Value = 0));
            }
            catch (Exception)
            {
            }
            progressBar1.Invoke(new Action(() => progressBar1.Maximum = 0));
            try
            {
                string[] files = funToListNodeFiles(objGS2);
                List<MailMessage> lstMM = files == null ? funToReadNodeMessages(objGS2, bFree) : null;
                funToRunItems(objGS2.Path, strItem, files != null ? files.Length : lstMM.Count, files,
                    i => funToMessage(trN, files != null ? funToLoadFileMessage(files[i]) : lstMM[i]));
            }
            catch (Exception ex)
            {
                funToWriteLogs(ex);
            }
            if (bSubtree)
            {
                foreach (TreeNode child in trN.Nodes)
                {
                    if (m_bAbort)
                        break;
                    funToWalkNode(child, true, bFree, strItem, funToMessage);
                }
            }
        }

        /// <summary>
        /// The message files of a file-based node: *.eml, *.emlx or *.msg directly in its folder,
        /// or its one file; null for the other types.
        /// </summary>
        string[] funToListNodeFiles(FolderIdGetSet objGS)
        {
            string searchPattern = null;
            switch (objGS.Type)
            {
                case "EML Folder":
                case "MBOX Root Folder":
                case "MBOX Folder":
                    searchPattern = "*.eml";
                    break;
                case "EMLX Folder":
                    searchPattern = "*.emlx";
                    break;
                case "MSG Folder":
                    searchPattern = "*.msg";
                    break;
                case "EML File":
                case "EMLX File":
                case "MSG File":
                    return new string[] { objGS.Path };
                default:
                    return null;
            }
            return funToListFiles(objGS.Path, searchPattern);
        }

        MailMessage funToLoadFileMessage(string file)
        {
            string ext = Path.GetExtension(file).ToLower();
            LoadOptions options = ext == ".emlx" ? new EmlxLoadOptions() : ext == ".msg" ? (LoadOptions)new MsgLoadOptions() : new EmlLoadOptions();
            return MapiMessage.Load(funToReturnLongPathValid(funToVerifyLongPath(file)), options).ToMailMessage(new MailConversionOptions());
        }

        /// <summary>
        /// The messages of an mbox file, an OLM folder (the free edition takes 10 a folder, as
        /// ExtractAttachment does) or a PST folder.
        /// </summary>
        List<MailMessage> funToReadNodeMessages(FolderIdGetSet objGS, bool bFree)
        {
            List<MailMessage> lstMM = new List<MailMessage>();
            if (objGS.Type == "MBOX File")
            {
                lstMM = funToReadMBOX(objGS.Path);
            }
            else if (objGS.Type == "OLM")
            {
                if (m_OLM != null)
                    m_OLM.Dispose();
                m_OLM = OlmStorage.FromFile(objGS.Path);
                OlmFolder olmFolder = null;
                foreach (string strr in objGS.RootID.Substring(0, objGS.RootID.Length - 1).Split('\\'))
                    olmFolder = olmFolder == null ? m_OLM.GetFolder(strr, true) : olmFolder.GetSubFolder(strr, true);
                IEnumerable<OlmMessageInfo> messages = bFree && olmFolder.MessageCount > 10 ? olmFolder.EnumerateMessages(0, 10) : olmFolder.EnumerateMessages();
                foreach (OlmMessageInfo info in messages)
                    lstMM.Add(m_OLM.ExtractMapiMessage(info).ToMailMessage(new MailConversionOptions()));
            }
            else if (objGS.Type == "OST/PST")
            {
                if (m_PS != null)
                    m_PS.Dispose();
                m_PS = PersonalStorage.FromFile(objGS.Path);
                FolderInfo selectedFolder;
                if (m_PS.TryToGetFolderById(objGS.Id, out selectedFolder))
                    foreach (MessageInfo info in selectedFolder.GetContents())
                        lstMM.Add(m_PS.ExtractMessage(info).ToMailMessage(new MailConversionOptions()));
            }
            return lstMM;
        }

        /// <summary>
        /// The usage record as ExtractAttachment writes it: the free edition adds to m_UsedSizeFree
        /// ("v7" under HKLM), the licensed one to m_UsedSize ("v12" under HKLM and HKCU).
        /// </summary>
        public void funToStoreUsedSize(long size, bool bFree)
        {
            try
            {
                if (bFree)
                {
                    CForLaunchUp.m_UsedSizeFree = CForLaunchUp.m_UsedSizeFree + size;
                    m_LMkey.SetValue("v7", AesOperation.Encrypt(CForLaunchUp.m_UsedSizeFree.ToString(), funToIV(), funToAESKEY()));
                }
                else
                {
                    CForLaunchUp.m_UsedSize = CForLaunchUp.m_UsedSize + size;
                    string strNumber9 = AesOperation.Encrypt(CForLaunchUp.m_UsedSize.ToString(), funToIV(), funToAESKEY());
                    m_LMkey.SetValue("v12", strNumber9);
                    m_CUkey.SetValue("v12", strNumber9);
                }
            }
            catch (Exception ex)
            {
                funToWriteLogs(ex);
            }
        }
    }
}
