using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Aspose.Email;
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
        void FindCheckedNodesOthers(List<TreeNode> list, TreeNodeCollection nodes) { throw new NotImplementedException(); }
        public List<MailMessage> funToReadMBOX(string path) { throw new NotImplementedException(); }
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
