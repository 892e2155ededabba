using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace RenbeRix
{
    public partial class Kernel_Email_Converter
    {
        /// <summary>
        /// Adds every node in state 1 or 2, at any depth.
        /// </summary>
        void FindCheckedNodes(List<TreeNode> list, TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.StateImageIndex == 1 || node.StateImageIndex == 2)
                    list.Add(node);
                FindCheckedNodes(list, node.Nodes);
            }
        }

        /// <summary>
        /// Adds the checked nodes of Type "MBOX File", at any depth.
        /// </summary>
        void FindCheckedNodesMboxFile(List<TreeNode> list, TreeNodeCollection nodes)
        {
            List<TreeNode> lstChecked = new List<TreeNode>();
            FindCheckedNodes(lstChecked, nodes);
            list.AddRange(lstChecked.Where(node => ((FolderIdGetSet)node.Tag).Type == "MBOX File"));
        }

        /// <summary>
        /// Roots counted as files against the file quota.
        /// </summary>
        void FindRootNodesForFile(List<TreeNode> list, TreeNodeCollection nodes)
        {
            FindRootNodesOfType(list, nodes, "OST/PST", "Outlook");
        }

        /// <summary>
        /// Roots measured by the size of their files.
        /// </summary>
        void FindRootNodesForSize(List<TreeNode> list, TreeNodeCollection nodes)
        {
            FindRootNodesOfType(list, nodes, "EML Folder", "EMLX Folder", "MSG Folder", "EML File", "EMLX File", "MSG File");
        }

        /// <summary>
        /// The size roots plus OLM roots, which the run takes but the gate neither counts nor
        /// measures.
        /// </summary>
        void FindRootNodesForSizeSend(List<TreeNode> list, TreeNodeCollection nodes)
        {
            FindRootNodesForSize(list, nodes);
            FindRootNodesOfType(list, nodes, "OLM");
        }

        void FindRootNodesForMBOX(List<TreeNode> list, TreeNodeCollection nodes)
        {
            FindRootNodesOfType(list, nodes, "MBOX File", "MBOX Root Folder", "MBOX Folder", "MBOX Root Folder File");
        }

        void FindRootNodesOfType(List<TreeNode> list, TreeNodeCollection nodes, params string[] types)
        {
            foreach (TreeNode node in nodes)
            {
                if (types.Contains(((FolderIdGetSet)node.Tag).Type))
                    list.Add(node);
            }
        }

        /// <summary>
        /// Adds the roots that are checked or hold a checked node.
        /// </summary>
        void FindCheckedRootNodesFile(List<TreeNode> result, List<TreeNode> roots)
        {
            result.AddRange(roots.Where(root => funToCheckedNodesOf(root).Count > 0));
        }

        /// <summary>
        /// Bytes of the files in the checked nodes under these roots: a folder node's own *.eml,
        /// *.emlx or *.msg files (its checked subfolders are nodes of their own), a file node's
        /// file.
        /// </summary>
        long FindCheckedRootNodesSize(List<TreeNode> roots)
        {
            long iSize = 0;
            try
            {
                foreach (TreeNode node in roots.SelectMany(root => funToCheckedNodesOf(root)))
                {
                    FolderIdGetSet objGS = (FolderIdGetSet)node.Tag;
                    string[] files = objGS.Type.EndsWith(" Folder")
                        ? Directory.GetFiles(objGS.Path, "*." + objGS.Type.Split(' ')[0].ToLower())
                        : new string[] { objGS.Path };
                    iSize += files.Sum(file => new FileInfo(file).Length);
                }
            }
            catch (Exception ex)
            {
                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
            }
            return iSize;
        }

        /// <summary>
        /// The root itself when checked, then its checked nodes at any depth.
        /// </summary>
        List<TreeNode> funToCheckedNodesOf(TreeNode root)
        {
            List<TreeNode> lstChecked = new List<TreeNode>();
            if (root.StateImageIndex == 1 || root.StateImageIndex == 2)
                lstChecked.Add(root);
            FindCheckedNodes(lstChecked, root.Nodes);
            return lstChecked;
        }

        /// <summary>
        /// Loads the licensed usage record (used files from "v10", used size from "v12") into
        /// CForLaunchUp, by the same rules as funToUpdateLicenseValuesFree.
        /// </summary>
        void funToUpdateLicenseValues()
        {
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\RECC6BA-753A-7W6S-543H-MBOXPROECA90FDEVK0102F", true)
                    ?? Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\RECC6BA-753A-7W6S-543H-MBOXPROECA90FDEVK0102F", true);
                string m_Used = AesOperation.Decrypt(rk.GetValue("v10").ToString(), funToIV(), funToAESKEY());
                string m_UsedSize = AesOperation.Decrypt(rk.GetValue("v12").ToString(), funToIV(), funToAESKEY());
                if (!m_Used.Equals(""))
                {
                    CForLaunchUp.m_UsedFiles.Clear();
                    foreach (string item in m_Used.Split('_'))
                        CForLaunchUp.m_UsedFiles.Add(AesOperation.Decrypt(item, funToIV(), funToAESKEY()));
                }
                if (!m_UsedSize.Equals(""))
                    CForLaunchUp.m_UsedSize = long.Parse(m_UsedSize);
            }
            catch (Exception ex)
            {
                WriteLog(System.DateTime.Now.ToString() + "___" + ex.Message + "\n\n______________________________________\n\n\n");
            }
        }

        /// <summary>
        /// Creates the usage record when it is missing (under either path that
        /// funToUpdateLicenseValuesFree reads), with "v5", "v6" and "v7" holding the encrypted
        /// empty text, so that the reader finds them.
        /// </summary>
        void funToCreateUsageRecord()
        {
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\RECC6BA-753A-7W6S-543H-MBOXPROECA90FDEVK0102F", true)
                    ?? Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\RECC6BA-753A-7W6S-543H-MBOXPROECA90FDEVK0102F", true)
                    ?? Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\RECC6BA-753A-7W6S-543H-MBOXPROECA90FDEVK0102F");
                foreach (string strValue in new string[] { "v5", "v6", "v7" })
                {
                    if (rk.GetValue(strValue) == null)
                        rk.SetValue(strValue, AesOperation.Encrypt("", funToIV(), funToAESKEY()));
                }
            }
            catch (Exception ex)
            {
                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
            }
        }
    }
}
