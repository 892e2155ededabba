using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Olm;
using Aspose.Email.Storage.Pst;

namespace RenbeRix
{
    public partial class Kernel_Email_Converter
    {
        // Column 2-4 headers of the grid by layout (funToReturnViewType): 0 recipient, 1 sender,
        // 2 journal, 3 calendar, 4 contacts, 5 tasks, as toAddEMLItem and toAddMSGItem fill them.
        static readonly string[][] m_ViewHeaders =
        {
            new[] { "TO", "SUBJECT", "DATE" },
            new[] { "FROM", "SUBJECT", "DATE" },
            new[] { "SUBJECT", "START TIME", "DURATION" },
            new[] { "SUBJECT", "START DATE", "END DATE" },
            new[] { "NAME", "JOB TITLE", "COMPANY" },
            new[] { "SUBJECT", "START DATE", "DUE DATE" }
        };

        /// <summary>
        /// Add File: every picked file becomes tree nodes.
        /// </summary>
        void funToAddSource()
        {
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Multiselect = true;
                ofd.Filter = "All Files (*.*)|*.*";
                if (ofd.ShowDialog(this) == DialogResult.OK)
                {
                    foreach (string path in ofd.FileNames)
                        funToAddSourceFile(path);
                }
            }
            catch (Exception ex)
            {
                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
            }
        }

        /// <summary>
        /// Adds the nodes of one picked file by its extension: the folder of an .eml, .emlx or
        /// .msg file with its subfolders, a .pst/.ost store with its folders, the folders of an
        /// .olm file, and any other file as an mbox. A source already in the tree is not added
        /// again; a file that cannot be read is logged.
        /// </summary>
        void funToAddSourceFile(string path)
        {
            try
            {
                string ext = Path.GetExtension(path).ToLower();
                if (ext == ".eml" || ext == ".emlx" || ext == ".msg")
                {
                    string folder = Path.GetDirectoryName(path);
                    funToAddRootNode(funToAddFolderNode(folder, ext.Substring(1).ToUpper() + " Folder", folder));
                }
                else if (ext == ".pst" || ext == ".ost")
                {
                    using (PersonalStorage ps = PersonalStorage.FromFile(path))
                        funToAddRootNode(funToAddPstNode(ps.RootFolder, Path.GetFileName(path), path));
                }
                else if (ext == ".olm")
                {
                    using (OlmStorage olm = OlmStorage.FromFile(path))
                        foreach (OlmFolder folder in olm.FolderHierarchy)
                            funToAddRootNode(funToAddOlmNode(folder, path, ""));
                }
                else
                {
                    funToAddRootNode(funToNewNode(Path.GetFileName(path), "MBOX File", path, Path.GetFullPath(path), "", funToReturnImageTypeHelpOut("IPF.NOTE", Path.GetFileName(path))));
                }
            }
            catch (Exception ex)
            {
                WriteLog(DateTime.Now.ToString() + "___" + path + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
            }
        }

        void funToAddRootNode(TreeNode node)
        {
            FolderIdGetSet gs = (FolderIdGetSet)node.Tag;
            if (!treeView1.Nodes.Cast<TreeNode>().Select(n => (FolderIdGetSet)n.Tag).Any(t => t.Type == gs.Type && t.Path == gs.Path && t.RootID == gs.RootID))
                treeView1.Nodes.Add(node);
        }

        TreeNode funToNewNode(string text, string type, string path, string rootId, string id, int image)
        {
            TreeNode node = new TreeNode(text);
            node.Tag = new FolderIdGetSet { Type = type, Path = path, RootID = rootId, Id = id };
            node.ImageIndex = image;
            node.SelectedImageIndex = image;
            node.StateImageIndex = 0;
            return node;
        }

        TreeNode funToAddFolderNode(string folder, string type, string rootId)
        {
            string name = Path.GetFileName(folder);
            TreeNode node = funToNewNode(name, type, folder, rootId, "", funToReturnImageTypeHelpOut(funToReturnFolderClass(type, folder), name));
            foreach (string sub in Directory.GetDirectories(folder).OrderBy(d => d))
                node.Nodes.Add(funToAddFolderNode(sub, type, rootId));
            return node;
        }

        TreeNode funToAddPstNode(FolderInfo folder, string text, string path)
        {
            TreeNode node = funToNewNode(text, "OST/PST", path, path, folder.EntryIdString, funToReturnImageType(folder, "pst"));
            foreach (FolderInfo sub in folder.GetSubFolders())
                node.Nodes.Add(funToAddPstNode(sub, sub.DisplayName, path));
            return node;
        }

        // RootID holds the folder names joined by '\' and ending in '\', as ExtractAttachment
        // walks it.
        TreeNode funToAddOlmNode(OlmFolder folder, string path, string parentId)
        {
            string rootId = parentId + folder.Name + "\\";
            TreeNode node = funToNewNode(folder.Name, "OLM", path, rootId, "", funToReturnImageTypeHelpOut("IPF.NOTE", folder.Name));
            foreach (OlmFolder sub in folder.SubFolders)
                node.Nodes.Add(funToAddOlmNode(sub, path, rootId));
            return node;
        }

        /// <summary>
        /// The class string of a file folder for its icon and layout: an MSG folder takes the
        /// message class of its first item (a folder of contacts lists as contacts), the others
        /// hold mail.
        /// </summary>
        string funToReturnFolderClass(string type, string folder)
        {
            if (type == "MSG Folder")
            {
                string first = Directory.GetFiles(folder, "*.msg").OrderBy(f => f).FirstOrDefault();
                if (first != null)
                    return MapiMessage.Load(first, new MsgLoadOptions()).MessageClass.ToUpper();
            }
            return "IPF.NOTE";
        }

        /// <summary>
        /// The load options for a file of the given view type.
        /// </summary>
        LoadOptions funToReturnLoadOptions(string type)
        {
            if (type.StartsWith("EMLX"))
                return new EmlxLoadOptions();
            if (type.StartsWith("EML"))
                return new EmlLoadOptions();
            return new MsgLoadOptions();
        }

        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                if (treeView1.HitTest(e.Location).Location == TreeViewHitTestLocations.StateImage)
                    funToToggleCheck(e.Node);
            }
            catch (Exception ex)
            {
                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
            }
        }

        /// <summary>
        /// A click on a node's check: the node and its subtree become checked (from unchecked or
        /// mixed) or unchecked (from checked); each ancestor is then checked when all its children
        /// are, unchecked when none is, else mixed.
        /// </summary>
        void funToToggleCheck(TreeNode node)
        {
            funToSetCheckState(node, node.StateImageIndex == 1 ? 0 : 1);
            for (TreeNode parent = node.Parent; parent != null; parent = parent.Parent)
            {
                var states = parent.Nodes.Cast<TreeNode>().Select(n => n.StateImageIndex).ToList();
                parent.StateImageIndex = states.All(s => s == 1) ? 1 : states.All(s => s == 0) ? 0 : 2;
            }
        }

        void funToSetCheckState(TreeNode node, int state)
        {
            node.StateImageIndex = state;
            foreach (TreeNode child in node.Nodes)
                funToSetCheckState(child, state);
        }

        /// <summary>
        /// Lists the selected node's own items in the grid, on a worker behind the wait window.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                FolderIdGetSet gs = (FolderIdGetSet)e.Node.Tag;
                dataGridView1.Rows.Clear();
                m_ViewType = gs.Type;
                m_ViewRootID = gs.RootID;
                m_ViewFile = gs.Path;
                FolderInfo pstFolder = null;
                int layout;
                if (gs.Type == "OST/PST")
                {
                    if (m_PS != null)
                        m_PS.Dispose();
                    m_PS = PersonalStorage.FromFile(gs.Path);
                    m_PS.TryToGetFolderById(gs.Id, out pstFolder);
                    layout = funToReturnViewType(pstFolder, "pst");
                }
                else
                {
                    layout = funToReturnViewTypeHelpOut(funToReturnFolderClass(gs.Type, gs.Path), e.Node.Text);
                }
                for (int c = 0; c < 3; c++)
                    dataGridView1.Columns[c + 2].HeaderText = m_ViewHeaders[layout][c];

                WaitForm progressDialog = new WaitForm(5);
                Thread loadThread = new Thread(delegate ()
                {
                    try
                    {
                        funToListItems(gs, pstFolder);
                    }
                    catch (Exception ex)
                    {
                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                    }
                    progressDialog.Invoke(new Action(() =>
                    {
                        progressDialog.Close();
                    }));
                });
                loadThread.Start();
                progressDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
            }
        }

        /// <summary>
        /// Adds the rows of one folder: an mbox's messages (each row keeps its message), the
        /// files of an EML/EMLX/MSG folder (row tag: the file), and the messages of an OLM or
        /// PST folder (row tag: the entry id).
        /// </summary>
        void funToListItems(FolderIdGetSet gs, FolderInfo pstFolder)
        {
            if (gs.Type == "MBOX File")
            {
                int i = 0;
                foreach (MailMessage message in MigrationLevel.funToReadMBOX(gs.Path))
                    toAddEMLItem(message, i++, "");
            }
            else if (gs.Type == "EML Folder" || gs.Type == "EMLX Folder" || gs.Type == "MSG Folder")
            {
                foreach (string file in Directory.GetFiles(gs.Path, "*." + gs.Type.Split(' ')[0].ToLower()).OrderBy(f => f))
                {
                    try
                    {
                        toAddMSGItem(MapiMessage.Load(file, funToReturnLoadOptions(gs.Type)), file);
                    }
                    catch (Exception ex)
                    {
                        WriteLog(DateTime.Now.ToString() + "___" + file + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                    }
                }
            }
            else if (gs.Type == "OLM")
            {
                using (OlmStorage olm = OlmStorage.FromFile(gs.Path))
                {
                    OlmFolder folder = null;
                    foreach (string name in gs.RootID.Substring(0, gs.RootID.Length - 1).Split('\\'))
                        folder = folder == null ? olm.GetFolder(name, true) : folder.GetSubFolder(name, true);
                    foreach (OlmMessageInfo info in folder.EnumerateMessages())
                        toAddMSGItem(olm.ExtractMapiMessage(info), info.EntryIdString);
                }
            }
            else if (gs.Type == "OST/PST" && pstFolder != null)
            {
                foreach (MessageInfo info in pstFolder.GetContents())
                    toAddMSGItem(m_PS.ExtractMessage(info.EntryIdString), info.EntryIdString);
            }
        }
    }
}
