using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;

namespace RenbeRix
{
    public partial class MigrationLevel
    {
        string GetExtension(string name) { throw new NotImplementedException(); }
        void FunToSaveAttachmentUnique(string path, string kind, object attach) { throw new NotImplementedException(); }
        string funToMakeDirAcceptable(string path) { throw new NotImplementedException(); }
        string strToCreateDirectory(string path, int count) { throw new NotImplementedException(); }
        string funToVerifyLongPath(string path) { throw new NotImplementedException(); }
        string funToReturnLongPathValid(string path) { throw new NotImplementedException(); }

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
        void ExtractRecursivePST(TreeNode node, string id, string path) { throw new NotImplementedException(); }
        void ExportRecursiveEMLFolder(TreeNode node, string path) { throw new NotImplementedException(); }
        void ExportRecursiveEMLXFolder(TreeNode node, string path) { throw new NotImplementedException(); }
        void ExportRecursiveMSGFolder(TreeNode node, string path) { throw new NotImplementedException(); }
        void ExportMBOXFolder(TreeNode node, string id, string path) { throw new NotImplementedException(); }
        void ExportSearchEMLFolder(TreeNode node) { throw new NotImplementedException(); }
        void ExportSearchEMLXFolder(TreeNode node) { throw new NotImplementedException(); }
        void ExportSearchMSGFolder(TreeNode node) { throw new NotImplementedException(); }
        void FunToExtractAttachmentPstMIC(string path, FolderIdGetSet gs, FolderIdGetSet gs1, MessageInfoCollection messages, bool b) { throw new NotImplementedException(); }
        void FunToExtractAttachmentPstMID(string path, FolderIdGetSet gs, FolderIdGetSet gs1, IList<string> entryIds, bool b) { throw new NotImplementedException(); }
    }
}
