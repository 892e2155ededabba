using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RenbeRix
{
    public partial class Kernel_Email_Converter
    {
        void FindCheckedNodes(List<TreeNode> list, TreeNodeCollection nodes) { throw new NotImplementedException(); }
        void FindCheckedNodesMboxFile(List<TreeNode> list, TreeNodeCollection nodes) { throw new NotImplementedException(); }
        void FindRootNodesForFile(List<TreeNode> list, TreeNodeCollection nodes) { throw new NotImplementedException(); }
        void FindRootNodesForSize(List<TreeNode> list, TreeNodeCollection nodes) { throw new NotImplementedException(); }
        void FindRootNodesForSizeSend(List<TreeNode> list, TreeNodeCollection nodes) { throw new NotImplementedException(); }
        void FindRootNodesForMBOX(List<TreeNode> list, TreeNodeCollection nodes) { throw new NotImplementedException(); }
        void FindCheckedRootNodesFile(List<TreeNode> result, List<TreeNode> roots) { throw new NotImplementedException(); }
        long FindCheckedRootNodesSize(List<TreeNode> roots) { throw new NotImplementedException(); }
        void funToUpdateLicenseValues() { throw new NotImplementedException(); }
        void funToCreateUsageRecord() { }
    }
}
