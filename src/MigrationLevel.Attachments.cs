using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;

namespace RenbeRix
{
    public partial class MigrationLevel
    {
        /// <summary>
        /// The extension of an attachment name in the form of ExtractAttachments.m_ExtFilter
        /// entries: ".pdf" for "a.pdf", "" for a name without one.
        /// </summary>
        static string GetExtension(string name)
        {
            int iDot = name.LastIndexOf('.');
            return iDot < 0 || iDot == name.Length - 1 || name.IndexOfAny(new[] { '\\', '/' }, iDot) >= 0 ? "" : name.Substring(iDot);
        }

        /// <summary>
        /// Saves an attachment under path, or under "name (1).ext", "name (2).ext"... when that
        /// name is taken. kind "MSG" carries a MapiAttachment, the other kinds an Attachment.
        /// </summary>
        void FunToSaveAttachmentUnique(string path, string kind, object attach)
        {
            using (FileStream fs = new FileStream(funToVerifyLongPath(funToUniquePath(path)), FileMode.CreateNew))
            {
                if (kind == "MSG")
                {
                    byte[] content = ((MapiAttachment)attach).Content;
                    fs.Write(content, 0, content.Length);
                }
                else
                {
                    Stream stream = ((Attachment)attach).ContentStream;
                    if (stream.CanSeek)
                        stream.Position = 0;
                    stream.CopyTo(fs);
                }
            }
        }

        /// <summary>
        /// path when no file stands there, else the first free "name (1).ext", "name (2).ext"...
        /// </summary>
        public static string funToUniquePath(string path)
        {
            int iSlash = path.LastIndexOf('\\');
            string strName = path.Substring(iSlash + 1);
            string strExt = GetExtension(strName);
            string strPath = path;
            for (int n = 1; File.Exists(funToVerifyLongPath(strPath)); n++)
                strPath = path.Substring(0, iSlash + 1) + strName.Substring(0, strName.Length - strExt.Length) + " (" + n + ")" + strExt;
            return strPath;
        }

        /// <summary>
        /// Replaces the characters a folder name cannot hold with '_'; the separators and the
        /// drive's ':' stay.
        /// </summary>
        string funToMakeDirAcceptable(string path)
        {
            foreach (char cInvalid in Path.GetInvalidFileNameChars())
            {
                if (cInvalid != '\\' && cInvalid != '/' && cInvalid != ':')
                    path = path.Replace(cInvalid, '_');
            }
            return path;
        }

        /// <summary>
        /// Creates the output folder of a node that has count items (an empty source gets none)
        /// and returns it.
        /// </summary>
        string strToCreateDirectory(string path, int count)
        {
            if (count > 0)
                Directory.CreateDirectory(funToVerifyLongPath(path));
            return path;
        }

        /// <summary>
        /// A path of MAX_PATH (260) characters or more gets its extended-length form; a shorter
        /// one is returned as it is.
        /// </summary>
        static string funToVerifyLongPath(string path)
        {
            return path.Length >= 260 ? funToReturnLongPathValid(path) : path;
        }

        /// <summary>
        /// The extended-length form of a path, as ExtractAttachment's listing fallback builds it:
        /// "\\server\share\x" gives "\\?\UNC\server\share\x", "C:\x" gives "\\?\C:\x"; a
        /// path that already starts with "\\?\" (or has neither form) is returned as it is.
        /// </summary>
        static string funToReturnLongPathValid(string path)
        {
            if (path.StartsWith("\\\\?\\"))
                return path;
            if (path.StartsWith("\\\\"))
                return "\\\\?\\UNC\\" + path.TrimStart('\\');
            if (path.Contains(":"))
                return "\\\\?\\" + path;
            return path;
        }

        /// <summary>
        /// Adds every node in state 1 or 2 at any depth. The subfolders of a state-1 node are
        /// added only where that node's handler reads its own folder alone (the MBOX folder
        /// types and OLM); the other handlers take the whole subtree themselves.
        /// </summary>
        void FindCheckedNodesOthers(List<TreeNode> list, TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.StateImageIndex == 1 || node.StateImageIndex == 2)
                    list.Add(node);
                string type = ((FolderIdGetSet)node.Tag).Type;
                if (node.StateImageIndex == 2 || (node.StateImageIndex == 1 && (type == "MBOX Root Folder" || type == "MBOX Folder" || type == "MBOX Root Folder File" || type == "OLM")))
                    FindCheckedNodesOthers(list, node.Nodes);
            }
        }

        /// <summary>
        /// Reads every message of an mbox file.
        /// </summary>
        public static List<MailMessage> funToReadMBOX(string path)
        {
            List<MailMessage> lstMessages = new List<MailMessage>();
            using (MboxrdStorageReader reader = new MboxrdStorageReader(path, new MboxLoadOptions()))
            {
                MailMessage msg;
                while ((msg = reader.ReadNextMessage()) != null)
                    lstMessages.Add(msg);
            }
            return lstMessages;
        }

        /// <summary>
        /// A PST/OST folder node and its subfolder nodes, each into
        /// m_MainPath\(node FullPath without ':'), with the single-folder handler's fallback.
        /// </summary>
        void ExtractRecursivePST(TreeNode node, string id, string path)
        {
            FolderIdGetSet objGS = (FolderIdGetSet)node.Tag;
            string strPath = funToMakeDirAcceptable(Kernel_Email_Converter.m_MainPath + "\\" + node.FullPath.Replace(":", ""));
            try
            {
                if (m_PS != null)
                    m_PS.Dispose();
                m_PS = PersonalStorage.FromFile(path);
                FolderInfo selectedFolder;
                m_PS.TryToGetFolderById(id, out selectedFolder);
                try
                {
                    FunToExtractAttachmentPstMIC(strPath, objGS, objGS, selectedFolder.GetContents(), true);
                }
                catch (Exception exceptionReadMessage) when (exceptionReadMessage.Message.Equals("Could not read messages in folder"))
                {
                    WriteLog(DateTime.Now.ToString() + "___" + exceptionReadMessage.Message + "\n" + exceptionReadMessage.StackTrace + "\n__\n\n\n");
                    m_PS.Dispose();
                    m_PS = PersonalStorage.FromFile(path, false);
                    m_PS.TryToGetFolderById(id, out selectedFolder);
                    FunToExtractAttachmentPstMID(strPath, objGS, objGS, m_PS.FindMessages(selectedFolder.EntryIdString), true);
                }
            }
            catch (Exception ex)
            {
                funToWriteLogs(ex);
                if (m_PS != null)
                    m_PS.Dispose();
            }
            foreach (TreeNode trSub in node.Nodes)
            {
                if (m_bAbort)
                    break;
                ExtractRecursivePST(trSub, ((FolderIdGetSet)trSub.Tag).Id, path);
            }
        }

        void ExportRecursiveEMLFolder(TreeNode node, string path)
        {
            funToExportRecursive(node, path, "*.eml", new EmlLoadOptions { PreserveTnefAttachments = true });
        }

        void ExportRecursiveEMLXFolder(TreeNode node, string path)
        {
            funToExportRecursive(node, path, "*.emlx", new EmlxLoadOptions { PreserveEmbeddedMessageFormat = true });
        }

        void ExportRecursiveMSGFolder(TreeNode node, string path)
        {
            funToExportRecursive(node, path, "*.msg", new MsgLoadOptions());
        }

        /// <summary>
        /// An MBOX file, as ExtractAttachment's "MBOX File" block reads it (its licence check stays
        /// with the caller): into m_MainPath\(node FullPath without ':')\(text after the file
        /// name's last '.'), no bytes counted and no cap.
        /// </summary>
        void ExportMBOXFolder(TreeNode node, string id, string path)
        {
            List<MailMessage> lstMM = funToReadMBOX(path);
            string[] arrForPath = path.Split('\\', '/').Last().Split('.');
            string strPath = funToMakeDirAcceptable(Kernel_Email_Converter.m_MainPath + "\\" + node.FullPath.Replace(":", "")) + "\\" + arrForPath[arrForPath.Length - 1];
            string saveFolder = strToCreateDirectory(strPath, lstMM.Count);
            funToRunItems(path, "Extracting", lstMM.Count, null, i => funToSaveAttachments(MapiMessage.FromMailMessage(lstMM[i]).Attachments, saveFolder));
        }

        void ExportSearchEMLFolder(TreeNode node)
        {
            funToExportFiles(node, ((FolderIdGetSet)node.Tag).Path, null, new EmlLoadOptions { PreserveTnefAttachments = true });
        }

        void ExportSearchEMLXFolder(TreeNode node)
        {
            funToExportFiles(node, ((FolderIdGetSet)node.Tag).Path, null, new EmlxLoadOptions { PreserveEmbeddedMessageFormat = true });
        }

        void ExportSearchMSGFolder(TreeNode node)
        {
            funToExportFiles(node, ((FolderIdGetSet)node.Tag).Path, null, new MsgLoadOptions());
        }

        /// <summary>
        /// The messages of a PST/OST folder into path. bRecursive tells a whole-folder run from a
        /// single folder; both read the messages the same way.
        /// </summary>
        void FunToExtractAttachmentPstMIC(string path, FolderIdGetSet gs, FolderIdGetSet gs1, MessageInfoCollection messages, bool bRecursive)
        {
            FunToExtractAttachmentPstMID(path, gs, gs1, messages.Select(m => m.EntryIdString).ToList(), bRecursive);
        }

        /// <summary>
        /// The messages of a PST/OST folder, by entry id, from m_PS into path.
        /// </summary>
        void FunToExtractAttachmentPstMID(string path, FolderIdGetSet gs, FolderIdGetSet gs1, IList<string> entryIds, bool bRecursive)
        {
            string saveFolder = strToCreateDirectory(path, entryIds.Count);
            funToRunItems(gs.Path, "Extracting", entryIds.Count, null, i => funToSaveAttachments(m_PS.ExtractMessage(entryIds[i]).Attachments, saveFolder));
        }

        /// <summary>
        /// A file-based folder node (EML, EMLX, MSG) and then each of its subfolder nodes.
        /// </summary>
        void funToExportRecursive(TreeNode node, string path, string searchPattern, LoadOptions load)
        {
            funToExportFiles(node, path, searchPattern, load);
            foreach (TreeNode trSub in node.Nodes)
            {
                if (m_bAbort)
                    break;
                funToExportRecursive(trSub, ((FolderIdGetSet)trSub.Tag).Path, searchPattern, load);
            }
        }

        /// <summary>
        /// The message files of one node into m_MainPath\(node FullPath without ':'): the files
        /// directly in the folder path that match searchPattern (listed again in the
        /// extended-length form when the first listing throws), or the one file path when
        /// searchPattern is null.
        /// </summary>
        void funToExportFiles(TreeNode node, string path, string searchPattern, LoadOptions load)
        {
            string[] files = searchPattern == null ? new[] { path } : funToListFiles(path, searchPattern);
            string strPath = funToMakeDirAcceptable(Kernel_Email_Converter.m_MainPath + "\\" + node.FullPath.Replace(":", ""));
            string saveFolder = strToCreateDirectory(strPath, files.Length);
            funToRunItems(path, "Extracting", files.Length, files, i => funToSaveAttachments(MapiMessage.Load(funToReturnLongPathValid(funToVerifyLongPath(files[i])), load).Attachments, saveFolder));
        }

        /// <summary>
        /// The files in a folder that match searchPattern, listed again in the extended-length
        /// form when the first listing throws, as ExtractAttachment does.
        /// </summary>
        string[] funToListFiles(string path, string searchPattern)
        {
            string folderPath = funToVerifyLongPath(path);
            try
            {
                return Directory.GetFiles(folderPath, searchPattern);
            }
            catch (Exception)
            {
                return Directory.GetFiles(funToReturnLongPathValid(folderPath), searchPattern);
            }
        }

        /// <summary>
        /// Runs one folder's iTotal items as ExtractAttachment's blocks do: the label shows
        /// strSource, the bar and "(strItem) item No.- i of n" follow the items, m_bAbort stops the
        /// loop, and a failed item is logged and skipped. When the items are files, their bytes
        /// are counted before each is read: free or expired copies stop once the bytes counted
        /// plus CForLaunchUp.m_UsedSizeFree reach 250 GB, and the bytes go to the usage record
        /// after the loop.
        /// </summary>
        void funToRunItems(string strSource, string strItem, int iTotal, string[] files, Action<int> funToItem)
        {
            bool bFree = CForLaunchUp.m_bFreeVersion || CForLaunchUp.m_bExpiredVersion;
            labelMigratingFolder.Invoke(new Action(() => labelMigratingFolder.Text = strSource));
            labelMigratingFolder.Invoke(new Action(() => toolTip1.SetToolTip(labelMigratingFolder, strSource)));
            long sizeSelectedLDC = 0;
            try
            {
                progressBar1.Invoke(new Action(() => progressBar1.Value = 0));
            }
            catch (Exception)
            {
            }
            progressBar1.Invoke(new Action(() => progressBar1.Maximum = iTotal));
            for (int i = 1; i <= iTotal; i++)
            {
                try
                {
                    if (m_bAbort)
                        break;
                    if (files != null)
                    {
                        if (bFree && (sizeSelectedLDC + CForLaunchUp.m_UsedSizeFree) >= 268435456000)
                            break;
                        sizeSelectedLDC += new FileInfo(funToVerifyLongPath(files[i - 1])).Length;
                    }
                    int iItem = i;
                    try
                    {
                        progressBar1.Invoke(new Action(() => progressBar1.Value = iItem));
                        label1.Invoke(new Action(() => label1.Text = strItem + " item No.- " + iItem.ToString() + " of " + iTotal.ToString()));
                    }
                    catch (Exception)
                    {
                    }
                    funToItem(i - 1);
                }
                catch (Exception ex)
                {
                    funToWriteLogs(ex);
                }
            }
            if (sizeSelectedLDC > 0)
                funToStoreUsedSize(sizeSelectedLDC, bFree);
        }

        /// <summary>
        /// Saves one message's attachments into saveFolder with ExtractAttachment's rules: unnamed
        /// ones and ones without content are skipped; with m_BoolFilter on, include mode saves only
        /// the extensions in m_ExtFilter and exclude mode only the others; invalid name characters
        /// become '_'; a taken name gets " (n)". A failed attachment is logged and skipped.
        /// </summary>
        void funToSaveAttachments(MapiAttachmentCollection attachments, string saveFolder)
        {
            foreach (MapiAttachment attach in attachments)
            {
                if (string.IsNullOrEmpty(attach.LongFileName) || attach.Content == null)
                    continue;
                if (ExtractAttachments.m_BoolFilter && ExtractAttachments.m_ExtFilter.Any(str => GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase)) != ExtractAttachments.m_BoolInclude)
                    continue;
                try
                {
                    string nameAttach = attach.LongFileName;
                    foreach (char cInvalid in Path.GetInvalidFileNameChars())
                        nameAttach = nameAttach.Replace(cInvalid, '_');
                    FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                }
                catch (Exception ex)
                {
                    funToWriteLogs(ex);
                }
            }
        }

        // The log pair of ExtractAttachment's catches: WriteLog always, WriteLogOuter when chosen.
        void funToWriteLogs(Exception ex)
        {
            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
            if (m_BoolLogReport)
            {
                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
            }
        }
    }
}
