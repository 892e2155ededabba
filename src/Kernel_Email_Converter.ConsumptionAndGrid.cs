/*
 * Decides whether the license still covers the files and bytes the user wants to export, and
 * handles clicks, right-clicks and header painting for the item grid. Both check methods first
 * refresh the shared license counters on CForLaunchUp, using the paid or free path. They then
 * compare the remaining file slots and bytes with the request and return true when they have shown
 * a limit message, so the caller should stop; false lets the export go ahead. One check works from
 * checked parent tree nodes and a byte total passed in, the other from the current view
 * (m_ViewType, m_ViewRootID, m_ViewFile) or the grid's selected rows. A cell click loads the
 * clicked row's preview on a worker thread while a modal wait form blocks the UI, with m_bLoading
 * shared between them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.IO.Compression;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Data.OleDb;
using System.Net.Mail;
using System.Net.Sockets;

namespace RenbeRix
{
    public partial class Kernel_Email_Converter : Form
    {
        /// <summary>
        /// Returns true when a limit message was shown and the export must not start, false
        /// otherwise. nCheck starts as the number of checked parent files and drops by one for each
        /// file whose RootID is already in the used list, since those were counted before. For
        /// example, 3 checked nodes with 1 already used give nCheck 2. iSize is the byte total of
        /// the request.
        /// </summary>
        public bool funToVerifyLicenseConsumption(List<TreeNode> checked_nodesParentFile, long iSize)
        {
            try
            {
                int nCheck = checked_nodesParentFile.Count;

                // The paid rules apply only when the license is neither free nor expired; every
                // other combination falls through to the free rules.
                if (CForLaunchUp.m_bFreeVersion == false && CForLaunchUp.m_bExpiredVersion == false)
                {
                    // Refreshes the counters before they are read, so the comparisons below use
                    // current values.
                    funToUpdateLicenseValues();
                    // For any other product name no check runs, and the method returns false.
                    if ((CForLaunchUp.m_Universal_Name).Equals("Obveza Free MBOX Converter")
                        || (CForLaunchUp.m_Universal_Name).Equals("Obveza MBOX Converter"))
                    {
                        if (CForLaunchUp.m_UsedFiles.Count > 0)
                        {
                            foreach (TreeNode vTreeNode in checked_nodesParentFile)
                            {
                                FolderIdGetSet vNodeData = (FolderIdGetSet)vTreeNode.Tag;
                                if (CForLaunchUp.m_UsedFiles.Contains(vNodeData.RootID))
                                {
                                    nCheck = nCheck - 1;
                                }
                            }
                        }
                        // m_nTotalSize is in gigabytes; the long literals make the product a long,
                        // so it cannot overflow int. A value of 2 gives 2,147,483,648 bytes.
                        long totalsize = CForLaunchUp.m_nTotalSize * 1024L * 1024L * 1024L;
                        // Allowed when the new files fit in the unused file slots and the unused
                        // bytes cover iSize; the empty branch leads to return false. With 5 slots,
                        // 3 used and nCheck 2, the count test passes because 2 ≤ 2.
                        if (nCheck <= (CForLaunchUp.m_nTotalFile - CForLaunchUp.m_UsedFiles.Count) && (totalsize - CForLaunchUp.m_UsedSize) >= iSize)
                        {

                        }
                        else
                        {
                            // When either quota is exactly zero, a short upgrade prompt is shown;
                            // otherwise the prompt states how many files and bytes are left.
                            if ((CForLaunchUp.m_nTotalFile - CForLaunchUp.m_UsedFiles.Count) == 0 || (totalsize - CForLaunchUp.m_UsedSize) == 0)
                            {
                                if (MessageBox.Show(this, "License limits exceeded. Please upgrade the license.\nDo you want to upgrade?", CForLaunchUp.m_Universal_Name, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                                {
                                    System.Diagnostics.Process.Start("https://store.example/mbox-to-pst/");
                                }
                                // True is returned whatever the user answers, so choosing Yes only
                                // opens the store page and does not let the export go on.
                                return true;
                            }
                            else
                            {
                                // The remaining byte allowance is turned into readable text by
                                // funToConvertSize for the message.
                                long iRemain = totalsize - CForLaunchUp.m_UsedSize;
                                string iResult = funToConvertSize(iRemain);

                                if (MessageBox.Show(this, "Your current license allows you to process " + (CForLaunchUp.m_nTotalFile - CForLaunchUp.m_UsedFiles.Count).ToString() + " MBOX file and EML files up to "
                                    + iResult + ". To process additional files, please upgrade your license.\nDo you want to buy a license now? ", CForLaunchUp.m_Universal_Name, MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Asterisk) == DialogResult.Yes)
                                {
                                    System.Diagnostics.Process.Start("https://store.example/mbox-to-pst/");
                                }

                                return true;
                            }
                        }
                    }
                }
                else
                {
                    // Free and expired licenses use the separate free counters, with an allowance
                    // of one file.
                    funToUpdateLicenseValuesFree();

                    if ((CForLaunchUp.m_Universal_Name).Equals("Obveza Free MBOX Converter") || (CForLaunchUp.m_Universal_Name).Equals("Obveza MBOX Converter"))
                    {
                        try
                        {
                            // When nothing has been used yet the loop is skipped and nCheck keeps
                            // the full count; otherwise the first checked node that is not already
                            // used blocks at once.
                            if (CForLaunchUp.m_UsedFilesFree.Count > 0)
                            {
                                foreach (TreeNode vTreeNode in checked_nodesParentFile)
                                {
                                    FolderIdGetSet vNodeData = (FolderIdGetSet)vTreeNode.Tag;
                                    if (CForLaunchUp.m_UsedFilesFree.Contains(vNodeData.RootID))
                                    {
                                        nCheck = nCheck - 1;
                                    }
                                    else
                                    {
                                        MessageBox.Show(this, "The free version lets you export/extract data from 1 MBOX file up to 250 MB or EML files up to 250 MB.\nTo export/extract multiple MBOX files or EML files more than 250 MB, click the “Buy Premium” button on the toolbar to purchase the full license of the tool.", CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                        return true;
                                    }
                                }
                            }
                            // More than one new file is more than the free allowance.
                            if (nCheck > 1)
                            {
                                MessageBox.Show(this, "The free version lets you export/extract data from 1 MBOX file up to 250 MB or EML files up to 250 MB.\nTo export/extract multiple MBOX files or EML files more than 250 MB, click the “Buy Premium” button on the toolbar to purchase the full license of the tool.", CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return true;
                            }
                            else
                            {
                                // The single file's size is read from disk through the path in its
                                // Tag. With an empty list, index 0 throws, and the empty catch
                                // below swallows that, so the byte checks after it still run.
                                System.IO.FileInfo EMLFile = new System.IO.FileInfo(((FolderIdGetSet)checked_nodesParentFile[0].Tag).Path);
                                // 262144000 is 250 × 1024 × 1024 bytes, the 250 MB named in the
                                // message.
                                long freesize = 262144000;
                                if (EMLFile.Length > freesize)
                                {
                                    MessageBox.Show(this, "The free version lets you export/extract data from 1 MBOX file up to 250 MB or EML files up to 250 MB.\nTo export/extract multiple MBOX files or EML files more than 250 MB, click the “Buy Premium” button on the toolbar to purchase the full license of the tool.", CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    return true;
                                }
                            }
                        }
                        catch (Exception) { }
                        // The same 250 MB allowance, now compared with the requested iSize and the
                        // bytes already used on the free license.
                        long iFreeLimit = 262144000;

                        // On a first free use, with no bytes used yet, a request above 250 MB is
                        // blocked outright.
                        if ((iFreeLimit < iSize) && CForLaunchUp.m_UsedSizeFree <= 0)
                        {
                            MessageBox.Show(this, "The free version lets you export/extract data from 1 MBOX file up to 250 MB or EML files up to 250 MB.\nTo export/extract multiple MBOX files or EML files more than 250 MB, click the “Buy Premium” button on the toolbar to purchase the full license of the tool.", CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return true;
                        }
                        else if (iSize > (iFreeLimit - CForLaunchUp.m_UsedSizeFree))
                        {
                            // The request is larger than what is left of the free bytes. With 200
                            // MB used and a 100 MB request, 50 MB remain, 100 > 50 blocks, and the
                            // message shows 50 MB and 1 minus the used-file count.
                            long iRemain = iFreeLimit - CForLaunchUp.m_UsedSizeFree;
                            string iResult = funToConvertSize(iRemain);
                            if (MessageBox.Show(this, "Your current license allows you to process " + (1 - CForLaunchUp.m_UsedFilesFree.Count).ToString() + " MBOX file and EML files up to "
                                    + iResult + ". To process additional files, please upgrade your license.\nDo you want to buy a license now? ", CForLaunchUp.m_Universal_Name, MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Asterisk) == DialogResult.Yes)
                            {
                                System.Diagnostics.Process.Start("https://store.example/mbox-to-pst/");
                            }
                            return true;
                        }
                        else if (nCheck > 0 && CForLaunchUp.m_UsedFilesFree.Count > 0 && iFreeLimit <= CForLaunchUp.m_UsedSizeFree)
                        {
                            // Reached when the free bytes are used up, a file is already recorded,
                            // and at least one checked file is still pending.
                            MessageBox.Show(this, "The free version lets you export/extract data from 1 MBOX file up to 250 MB or EML files up to 250 MB.\nTo export/extract multiple MBOX files or EML files more than 250 MB, click the “Buy Premium” button on the toolbar to purchase the full license of the tool.", CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace and the method goes on to return
                // false, so the export is not blocked.
                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
            }

            return false;
        }

        /// <summary>
        /// Applies the same limits as funToVerifyLicenseConsumption to what the user is viewing
        /// rather than to checked tree nodes. An MBOX view is judged by its file slot through
        /// m_ViewRootID; any other view is judged by the summed sizes of the selected grid rows.
        /// Returns true when a message was shown and the caller should stop.
        /// </summary>
        public bool funToVerifyLicenseConsumptionSelected()
        {
            try
            {
                if (CForLaunchUp.m_bFreeVersion == false && CForLaunchUp.m_bExpiredVersion == false)
                {
                    funToUpdateLicenseValues();
                    if ((CForLaunchUp.m_Universal_Name).Equals("Obveza Free MBOX Converter") || (CForLaunchUp.m_Universal_Name).Equals("Obveza MBOX Converter"))
                    {
                        if (m_ViewType.Equals("MBOX File"))
                        {
                            // Allowed when the viewed MBOX is already counted or at least one file
                            // slot is still free.
                            if (CForLaunchUp.m_UsedFiles.Contains(m_ViewRootID) || (CForLaunchUp.m_nTotalFile - CForLaunchUp.m_UsedFiles.Count) > 0)
                            {
                            }
                            else
                            {
                                if (MessageBox.Show(this, "License limits exceeded. Please upgrade the license.\nDo you want to upgrade?", CForLaunchUp.m_Universal_Name, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                                {
                                    System.Diagnostics.Process.Start("https://store.example/mbox-to-pst/");
                                }
                                return true;
                            }
                        }
                        else
                        {
                            // Sums the on-disk lengths of the selected rows, whose Tag must hold a
                            // file path. A missing file makes Length throw; the outer catch logs
                            // it and false is returned.
                            long total = 0;
                            foreach (DataGridViewRow item in dataGridView1.SelectedRows)
                            {
                                System.IO.FileInfo EMLFile = new System.IO.FileInfo((String)item.Tag);
                                total += EMLFile.Length;
                            }

                            long g = CForLaunchUp.m_nTotalSize * 1024L * 1024L * 1024L;
                            // The selection needs more bytes than remain, so the prompt reports
                            // the remaining file count and byte allowance.
                            if ((g - CForLaunchUp.m_UsedSize) < total)
                            {
                                long iRemain = g - CForLaunchUp.m_UsedSize;
                                string iResult = funToConvertSize(iRemain);
                                if (MessageBox.Show(this, "Currently your license has limit for " + (CForLaunchUp.m_nTotalFile - CForLaunchUp.m_UsedFiles.Count).ToString() + " files and " + iResult + " size of EML's.\nNeed to buy the license for additional files.\nDo you want to buy?", CForLaunchUp.m_Universal_Name, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                                {
                                    System.Diagnostics.Process.Start("https://store.example/mbox-to-pst/");
                                }
                                return true;
                            }
                            else if ((g - CForLaunchUp.m_UsedSize) == 0)
                            {
                                // Covers a zero remaining allowance when the selection total is
                                // also zero, which the strict less-than test above lets pass.
                                if (MessageBox.Show(this, "License limits exceeded. Please upgrade the license.\nDo you want to upgrade?", CForLaunchUp.m_Universal_Name, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                                {
                                    System.Diagnostics.Process.Start("https://store.example/mbox-to-pst/");
                                }
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    // Free and expired licenses: one MBOX file and 250 MB in all.
                    funToUpdateLicenseValuesFree();
                    if ((CForLaunchUp.m_Universal_Name).Equals("Obveza Free MBOX Converter") || (CForLaunchUp.m_Universal_Name).Equals("Obveza MBOX Converter"))
                    {
                        if (m_ViewType.Equals("MBOX File"))
                        {
                            // The single free slot is open if this MBOX is the one already used or
                            // if no file has been used yet.
                            if (CForLaunchUp.m_UsedFilesFree.Contains(m_ViewRootID) || (1 - CForLaunchUp.m_UsedFilesFree.Count) > 0)
                            {
                            }
                            else
                            {
                                MessageBox.Show(this, "The free version lets you export/extract data from 1 MBOX file up to 250 MB or EML files up to 250 MB.\nTo export/extract multiple MBOX files or EML files more than 250 MB, click the “Buy Premium” button on the toolbar to purchase the full license of the tool", CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return true;
                            }
                            // Even an MBOX that already passed the slot test is blocked when its
                            // file on disk is larger than 250 MB.
                            System.IO.FileInfo MBOXFile = new System.IO.FileInfo(m_ViewFile);
                            long freesize = 262144000;
                            if (MBOXFile.Length > freesize)
                            {
                                MessageBox.Show(this, "The free version lets you export/extract data from 1 MBOX file up to 250 MB or EML files up to 250 MB.\nTo export/extract multiple MBOX files or EML files more than 250 MB, click the “Buy Premium” button on the toolbar to purchase the full license of the tool", CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return true;
                            }
                        }
                        else
                        {
                            long total = 0;
                            foreach (DataGridViewRow item in dataGridView1.SelectedRows)
                            {
                                System.IO.FileInfo EMLFile = new System.IO.FileInfo((String)item.Tag);
                                total += EMLFile.Length;
                            }

                            long iFreeLimit = 262144000;

                            // The same three-way free byte test as the tree-node check, applied to
                            // the summed size of the selected rows; there is no third branch here.
                            if ((iFreeLimit < total) && CForLaunchUp.m_UsedSizeFree <= 0)
                            {
                                MessageBox.Show(this, "The free version lets you export/extract data from 1 MBOX file up to 250 MB or EML files up to 250 MB.\nTo export/extract multiple MBOX files or EML files more than 250 MB, click the “Buy Premium” button on the toolbar to purchase the full license of the tool", CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return true;
                            }
                            else if (total > (iFreeLimit - CForLaunchUp.m_UsedSizeFree))
                            {
                                long iRemain = iFreeLimit - CForLaunchUp.m_UsedSizeFree;
                                string iResult = funToConvertSize(iRemain);
                                if (MessageBox.Show(this, "Your current license allows you to process " + (1 - CForLaunchUp.m_UsedFilesFree.Count).ToString() + " MBOX file and EML files up to "
                                        + iResult + ". To process additional files, please upgrade your license.\nDo you want to buy a license now? ", CForLaunchUp.m_Universal_Name, MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Asterisk) == DialogResult.Yes)
                                {
                                    System.Diagnostics.Process.Start("https://store.example/mbox-to-pst/");
                                }
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
            }

            return false;
        }


        /// <summary>
        /// Loads a preview of the clicked row on a worker thread while a modal wait form keeps the
        /// user from using the rest of the window.
        /// </summary>
        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {

            try
            {
                m_ClickedCell = e;
                // A load is already running. The click is dropped rather than queued, although
                // m_ClickedCell has already been overwritten above.
                if (m_bLoading)
                {
                    return;
                }
                // Row index -1 is the column header row, which has nothing to preview.
                if (e.RowIndex == -1)
                {
                    return;
                }
                // Ctrl-clicks only change the multi-row selection and trigger no preview.
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    return;
                }
                WaitForm progressDialog = new WaitForm(5);

                Thread loadThread = new Thread(delegate ()
                {
                    try
                    {
                        try
                        {
                            // The flag is set on the worker thread, and the check above returns
                            // early while it stays true.
                            m_bLoading = true;
                            funToPreviewClickedRow();
                        }
                        finally
                        {
                            // The wait form belongs to the UI thread, so it is closed through
                            // Invoke, and m_bLoading is cleared, even when funToPreviewClickedRow
                            // throws.
                            progressDialog.Invoke(new Action(() =>
                            {
                                progressDialog.Close();
                            }));
                            m_bLoading = false;
                        }
                    }
                    catch (Exception)
                    {

                    }
                });
                // The worker is started before ShowDialog, which does not return until the worker
                // closes the form through Invoke.
                loadThread.Start();
                progressDialog.ShowDialog(); // show the progress indicator modally, preventing the user interacting with the rest of the program
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A right-click on an already selected data row attaches the separate-items context menu
        /// to that row and pops it up at the cursor.
        /// </summary>
        private void dataGridView1_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex > -1 && dataGridView1.Rows[e.RowIndex].Selected && e.Button == MouseButtons.Right)
                {
                    dataGridView1.Rows[e.RowIndex].ContextMenuStrip = contextMenuStripSeparateItems;
                    // In the MBOX Folder view the menu is attached to the row but not shown.
                    if (m_ViewType != "MBOX Folder")
                    {
                        contextMenuStripSeparateItems.Show(Control.MousePosition.X, Control.MousePosition.Y);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                    // The error is logged and also shown to the user; the inner catch keeps a
                    // failure here from escaping the event handler.
                    MessageBox.Show(this, ex.Message, CForLaunchUp.m_Universal_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Draws an icon at the right edge of the header cells of the first two columns; all other
        /// cells are painted normally.
        /// </summary>
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1 && e.ColumnIndex == 1)
                {
                    // Handled stops the default painting, so the background and header text are
                    // drawn by hand before the icon goes on top.
                    e.Handled = true;
                    e.PaintBackground(e.ClipBounds, true);
                    e.PaintContent(e.ClipBounds);
                    // Column 1's header uses image 9 of imageList1 and column 0's uses image 10,
                    // so the list must hold at least 11 images; an index error is swallowed by the
                    // empty catch.
                    Image img = imageList1.Images[9];

                    int x = e.CellBounds.Right - img.Width - 5; //5 pixels away from right border
                    // Centers the icon vertically: a 24-pixel cell with a 16-pixel image gives y =
                    // CellBounds.Y + 4.
                    int y = e.CellBounds.Y + (e.CellBounds.Height - img.Height) / 2;
                    e.Graphics.DrawImage(img, x, y, img.Width, img.Height);
                }
                else if (e.RowIndex == -1 && e.ColumnIndex == 0)
                {
                    e.Handled = true;
                    e.PaintBackground(e.ClipBounds, true);
                    e.PaintContent(e.ClipBounds);
                    Image img = imageList1.Images[10];

                    int x = e.CellBounds.Right - img.Width - 5; //5 pixels away from right border
                    int y = e.CellBounds.Y + (e.CellBounds.Height - img.Height) / 2;
                    e.Graphics.DrawImage(img, x, y, img.Width, img.Height);
                }
            }
            catch (Exception)
            {
            }
        }




        /// <summary>
        /// The Add File menu item uses the same add-source routine, funToAddSource.
        /// </summary>
        private void addFileToolStripMenuItemAddFile_Click(object sender, EventArgs e)
        {
            funToAddSource();
        }





    }
}
