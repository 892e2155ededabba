/*
 * Extracts mail attachments from the sources checked in a WinForms tree (PST/OST stores, OLM
 * archives, MBOX data, and folders of EML, EMLX or MSG files) into folders under an output root
 * that mirror each node's tree path. For each root it may run a license check, builds a node list
 * from the check state, and sends each node either to a per-format helper or to an inline loop.
 * The inline loops load messages, filter attachments by extension and save them. Progress reaches
 * the form through Invoke, m_bAbort stops the walk, and bytes read from folder sources are added
 * to usage totals kept encrypted in the registry.
 */
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Olm;
using Aspose.Email.Storage.Pst;
using Microsoft.Win32;
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Security.Cryptography;
using Aspose.Email.Mime;
using System.Collections;
using System.Diagnostics;

namespace RenbeRix
{
    public partial class MigrationLevel : Form
    {
        /// <summary>
        /// Extracts attachments for every node chosen under the roots in
        /// Kernel_Email_Converter.m_ListRoot into folders under Kernel_Email_Converter.m_MainPath.
        /// Every control update goes through Invoke, so the method can run off the UI thread.
        /// m_bAbort is the abort flag; it is read before each root, each node and each item.
        /// </summary>
        public void ExtractAttachment()
        {
            // Everything up to the completion text runs inside this try. Some exceptions have no
            // narrower catch, such as a failed second directory listing, an OLM folder lookup or
            // an OLM message that fails to extract. Such an exception ends the whole run here: the
            // remaining nodes and roots are skipped, and the completion text and the Done button
            // text are not set. Only the logging in the catch and the cleanup block after it run.
            try
            {
                // The minimum is fixed once for the run. The maximum and the value are set again
                // for every node, and again by each handler once it knows its item count.
                progressBar1.Invoke(new Action(() => progressBar1.Minimum = 0));

                // Cleared before the first root, so a flag left true by an earlier aborted run
                // does not stop this run at once. After this the method only reads it. The root,
                // node and item loops test it before each step, so an item that the loops shown
                // here are already handling is finished before they break.
                m_bAbort = false;
                // Roots are handled in list order, and all nodes of one root are finished before
                // the next root starts. The license test and the node list below are worked out
                // again for every root.
                foreach (TreeNode tr in Kernel_Email_Converter.m_ListRoot)
                {
                    // A break in the node or item loops leaves only those loops. This test is what
                    // stops the remaining roots, so after an abort no further root is started.
                    if (m_bAbort)
                        break;
                    // The root's Tag has to hold a FolderIdGetSet. Another object type makes this
                    // cast throw, and a null Tag makes the Type test below throw. Either exception
                    // reaches the method-level catch and ends the run.
                    FolderIdGetSet objGS = (FolderIdGetSet)tr.Tag;

                    // Licensed mode is neither free nor expired and calls funToValidateLicense;
                    // free or expired mode, in the else branch, calls funToValidateLicenseFree
                    // with the same arguments. At this level only Outlook and OST/PST roots are
                    // tested. MBOX File nodes are tested one by one in the node loop, and roots of
                    // other types go on with no test.
                    if (CForLaunchUp.m_bFreeVersion == false && CForLaunchUp.m_bExpiredVersion == false)
                    {
                        // Both the licensed branch and the free branch limit the root test to
                        // these two type strings; a root whose Type differs in case or spelling
                        // skips the test and goes straight to building its node list.
                        if (objGS.Type.Equals("Outlook") || objGS.Type.Equals("OST/PST"))
                        {
                            if (objGS.Type.Equals("Outlook"))
                            {
                                // An Outlook root passes its RootID as both arguments. A false
                                // result skips this root and every node that would have been
                                // collected under it, with no message written by this loop.
                                if (!funToValidateLicense(objGS.RootID, objGS.RootID))
                                    continue;
                            }
                            else
                            {
                                // An OST/PST root passes its RootID and the store file's Path. A
                                // false result skips the root and its listed nodes in the same way
                                // as for Outlook.
                                if (!funToValidateLicense(objGS.RootID, objGS.Path))
                                    continue;
                            }
                        }
                    }
                    else
                    {
                        // In free or expired mode the same type tests choose the same argument
                        // pairs. A change to the argument rule therefore has to be made in both
                        // branches to keep the two modes testing the same roots the same way.
                        if (objGS.Type.Equals("Outlook") || objGS.Type.Equals("OST/PST"))
                        {
                            if (objGS.Type.Equals("Outlook"))
                            {
                                // The free check for an Outlook root also takes RootID twice;
                                // continue moves to the next root in m_ListRoot.
                                if (!funToValidateLicenseFree(objGS.RootID, objGS.RootID))
                                    continue;
                            }
                            else
                            {
                                // The free check for an OST/PST root takes RootID and the store
                                // file's Path, as in licensed mode.
                                if (!funToValidateLicenseFree(objGS.RootID, objGS.Path))
                                    continue;
                            }
                        }
                    }

                    // Builds this root's node list. State image 1 lists the root alone, and for
                    // MBOX root types and OLM it also adds what FindCheckedNodesOthers collects
                    // from its children. State image 2 lists the root and what FindCheckedNodesOthers
                    // collects. Any other state lists only what FindCheckedNodesOthers collects,
                    // so the root itself is not extracted.
                    List<TreeNode> lstNode = new List<TreeNode>();
                    if (tr.StateImageIndex == 1 || tr.StateImageIndex == 2)
                    {
                        if (tr.StateImageIndex == 1)
                        {
                            lstNode.Add(tr);
                            // The MBOX folder and OLM handling in this method lists only the
                            // node's own folder. Without this step, child nodes under an MBOX or
                            // OLM root in state image 1 would never reach the node loop.
                            if (objGS.Type == "MBOX Root Folder" || objGS.Type == "MBOX Root Folder File" || objGS.Type == "OLM")
                            {
                                // With no children the call is skipped and the list holds only the
                                // root. With children, the root stays first and the collected
                                // nodes follow it.
                                if (tr.Nodes.Count > 0)
                                    FindCheckedNodesOthers(lstNode, tr.Nodes);
                            }
                        }
                        else
                        {
                            lstNode.Add(tr);
                            // The root is added before the collected children, so its own folder
                            // is handled first. The children follow in the order
                            // FindCheckedNodesOthers appended them.
                            FindCheckedNodesOthers(lstNode, tr.Nodes);
                        }
                    }
                    else
                    {
                        // Only the collected children are listed here. When none are collected,
                        // the node loop does not run for this root. The bar and labels then keep
                        // what the previous root left until the next root or the end of the run.
                        FindCheckedNodesOthers(lstNode, tr.Nodes);
                    }

                    // Nodes run one after another in list order, and no try surrounds a single
                    // node. An exception that a handler does not catch itself therefore ends the
                    // whole run instead of moving on to the next node.
                    foreach (TreeNode trN in lstNode)
                    {
                        {
                            // This break leaves only the node loop; the root loop's abort test
                            // then stops the rest of the run.
                            if (m_bAbort)
                                break;

                            // Control.Invoke waits until the UI thread has run the delegate, so
                            // the label shows the node's tree path before its extraction starts.
                            // The folder handlers replace it with the source Path, and the OLM
                            // handler replaces it with the output path relative to m_MainPath.
                            labelMigratingFolder.Invoke(new Action(() => labelMigratingFolder.Text = trN.FullPath));
                            // The tooltip is set through the label's Invoke so SetToolTip runs on
                            // the label's UI thread. It carries the same tree path as the label
                            // text until a handler changes both.
                            labelMigratingFolder.Invoke(new Action(() => toolTip1.SetToolTip(labelMigratingFolder, trN.FullPath)));

                            try
                            {
                                // Value is set to 0 before Maximum is set to 0 a few lines below.
                                // A failure of this one update is swallowed so it cannot stop the
                                // node.
                                progressBar1.Invoke(new Action(() => progressBar1.Value = 0));
                            }
                            catch (Exception)
                            {
                            }

                            // Reset for every node before any handler runs; this method does not
                            // read it afterwards.
                            iProcessing = 0;
                            // A maximum of 0 stands for a node whose item count is not known yet
                            // or is zero. Each inline handler sets its own maximum later. At the
                            // end of the run a maximum of 0 is raised to 1 so the bar can be shown
                            // full.
                            progressBar1.Invoke(new Action(() => progressBar1.Maximum = 0));
                            // Dispatch uses the node's own Tag. objGS from the root is not read in
                            // this loop, so Type, Path, Id and RootID for a child come only from
                            // here. The same cast rules apply: a wrong or missing Tag ends the run
                            // at the method-level catch.
                            FolderIdGetSet objGS2 = (FolderIdGetSet)trN.Tag;
                            // Three groups follow. State image 1 calls the whole-folder handlers,
                            // except for OLM. A node with a parent in any other state, and every
                            // OLM node (root or not, in any state), is extracted as a single
                            // folder; an OLM node's checked subfolders are listed as nodes of
                            // their own. A parentless node in another state (a root in state image
                            // 2) falls to the last group, which covers only the EMLX, EML, MBOX and
                            // MSG folder types and OST/PST.
                            if (trN.StateImageIndex == 1 && !(objGS2).Type.Equals("OLM"))
                            {
                                // In the whole-folder group the helpers below receive the node and
                                // do their own work. A node whose type matches none of these
                                // tests, for example an Outlook root, goes through this group
                                // without any extraction.
                                if ((objGS2).Type.Equals("OST/PST"))
                                {
                                    // ExtractRecursivePST receives the node, the folder's Id
                                    // within the store and the store file's Path. This branch does
                                    // not open m_PS itself, unlike the single-folder OST/PST
                                    // handlers further down.
                                    ExtractRecursivePST(trN, objGS2.Id, objGS2.Path);
                                }
                                else if ((objGS2).Type.Equals("EML Folder"))
                                {
                                    // EML Folder, EMLX Folder and MSG Folder nodes in state image
                                    // 1 go to their recursive helpers with the node and the
                                    // folder's Path. In this group only the two MBOX folder types
                                    // are read inline.
                                    ExportRecursiveEMLFolder(trN, objGS2.Path);
                                }
                                else if ((objGS2).Type == "MBOX Root Folder" || (objGS2).Type == "MBOX Folder")
                                {
                                    // The output folder mirrors the tree path. With m_MainPath
                                    // "E:\Out" and FullPath "C:\Mail\Inbox", removing every ':'
                                    // gives "E:\Out\C\Mail\Inbox", which funToMakeDirAcceptable
                                    // then adjusts. Without the removal the drive colon would sit
                                    // in the middle of the output path.
                                    string mainPath = Kernel_Email_Converter.m_MainPath + "\\" + trN.FullPath.Replace(":", "");
                                    mainPath = funToMakeDirAcceptable(mainPath);

                                    // From here on the label and tooltip show the folder's Path on
                                    // disk instead of the tree path set at the start of the node.
                                    labelMigratingFolder.Invoke(new Action(() => labelMigratingFolder.Text = (objGS2).Path));
                                    labelMigratingFolder.Invoke(new Action(() => toolTip1.SetToolTip(labelMigratingFolder, (objGS2).Path)));

                                    string saveFolder = "";

                                    // Only the files directly inside objGS2.Path that match the
                                    // pattern are listed; this call does not search subfolders.
                                    string searchPattern = "*.eml";
                                    // The first listing uses the path as funToVerifyLongPath
                                    // returns it. The catch below builds an extended-length form
                                    // itself if that attempt throws.
                                    string folderPath = funToVerifyLongPath(objGS2.Path);
                                    string[] files = null;
                                    try
                                    {
                                        // Any exception here, not only one caused by path length,
                                        // leads to the prefixed retry below.
                                        files = Directory.GetFiles(folderPath, searchPattern);
                                    }
                                    catch (Exception)
                                    {
                                        // A UNC path gets the extended UNC prefix:
                                        // "\\nas\share\Mail" loses its leading backslashes and
                                        // becomes "\\?\UNC\nas\share\Mail". A path that already
                                        // starts with "\\?\" is left as it is.
                                        if (folderPath.StartsWith("\\\\") && !folderPath.StartsWith("\\\\?\\"))
                                        {
                                            folderPath = folderPath.TrimStart('\\');
                                            folderPath = "\\\\?\\UNC\\" + folderPath;
                                        }
                                        // A drive path gets the plain prefix, so "C:\Mail" becomes
                                        // "\\?\C:\Mail". The StartsWith test also stops a path
                                        // converted just above from gaining a second prefix.
                                        if (folderPath.Contains(":") && !folderPath.StartsWith("\\\\?\\"))
                                        {
                                            folderPath = "\\\\?\\" + folderPath;
                                        }
                                        // The retry has no try of its own. If it throws as well,
                                        // the exception leaves this handler and the method-level
                                        // catch ends the run.
                                        files = Directory.GetFiles(folderPath, searchPattern);
                                    }
                                    // The number of matching files sets the progress maximum and
                                    // the "of N" part of the label. With 0 files the loop below
                                    // does not run, and no usage total is written because no bytes
                                    // were counted.
                                    int iTotal = files.Length;

                                    // saveFolder is the folder that receives every attachment saved
                                    // for this node. It is requested even when iTotal is 0.
                                    saveFolder = strToCreateDirectory(mainPath, iTotal);

                                    // Item numbers start at 1. With 3 files the bar takes the
                                    // values 1, 2 and 3 against a maximum of 3, and the label
                                    // reads "1 of 3" up to "3 of 3".
                                    int i = 1;

                                    // Sum of FileInfo.Length, in bytes, over the files taken for
                                    // this node. It starts at 0 for each node and feeds both the
                                    // ceiling test and the usage total written after the loop.
                                    long sizeSelectedLDC1 = 0;
                                    // Byte ceiling that the free or expired mode test compares
                                    // with this node's bytes plus the stored free total.
                                    long maxSIzeLDC1 = 268435456000;

                                    // The maximum is set before the loop so that the first value
                                    // of 1 is within range. This Invoke has no try of its own, so
                                    // a failure here reaches the method-level catch.
                                    progressBar1.Invoke(new Action(() => progressBar1.Maximum = iTotal));

                                    foreach (string file in files)
                                    {
                                        // Each file has its own try, so a file that cannot be
                                        // sized, loaded or read is logged and the next file is
                                        // tried.
                                        try
                                        {
                                            // The path is built before the abort test. The same
                                            // string is used for FileInfo and, through
                                            // funToReturnLongPathValid, for the load.
                                            string tempLPF = funToVerifyLongPath(file);
                                            // Breaking here skips the i++ after the catch. The
                                            // usage block after the loop still runs, so the bytes
                                            // counted before the abort are stored.
                                            if (m_bAbort)
                                                break;

                                            // Free or expired mode stops the node once this node's
                                            // bytes plus m_UsedSizeFree reach maxSIzeLDC1. The
                                            // test runs before the current file's size is added,
                                            // so the file that crosses the ceiling is still read.
                                            // With 100 bytes left and three files of 60 bytes, the
                                            // first two are taken and the test before the third
                                            // breaks the loop.
                                            if (CForLaunchUp.m_bFreeVersion || CForLaunchUp.m_bExpiredVersion)
                                            {
                                                if ((sizeSelectedLDC1 + CForLaunchUp.m_UsedSizeFree) >= maxSIzeLDC1)
                                                    break;
                                            }

                                            // The file's size is counted before the message is
                                            // loaded, so a file whose load or save fails later
                                            // still counts toward the ceiling and the usage total.
                                            // If reading Length throws, for example for a file
                                            // removed since the listing, nothing is added and the
                                            // per-file catch logs it.
                                            FileInfo selectedFileInfo1 = new FileInfo(tempLPF);
                                            sizeSelectedLDC1 += selectedFileInfo1.Length;

                                            // Control.Invoke waits for the UI thread, so the
                                            // lambdas read i before the i++ at the end of this
                                            // iteration changes it. Failures of these two updates
                                            // are swallowed and the file is still extracted.
                                            try
                                            {
                                                progressBar1.Invoke(new Action(() => progressBar1.Value = i));
                                                label1.Invoke(new Action(() => label1.Text = "Extracting item No.- " + i.ToString() + " of " + iTotal.ToString()));
                                            }
                                            catch (Exception)
                                            {
                                            }

                                            // A new options object is made for each file, and
                                            // PreserveTnefAttachments is set on it before the EML
                                            // file is loaded as a MapiMessage.
                                            EmlLoadOptions load = new EmlLoadOptions();
                                            load.PreserveTnefAttachments = true;

                                            // Only the loaded message's attachment collection is
                                            // kept. If loading throws, the per-file catch logs it
                                            // and no attachment of this file is saved.
                                            MapiAttachmentCollection attachmentCollection = MapiMessage.Load(funToReturnLongPathValid(tempLPF), load).Attachments;

                                            // A message without attachments leaves nothing to
                                            // save, but its bytes were already counted above.
                                            if (attachmentCollection.Count != 0)
                                            {
                                                foreach (MapiAttachment attach in attachmentCollection)
                                                {
                                                    // An attachment with a null or empty LongFileName is
                                                    // skipped before any filter test, because the name
                                                    // becomes the file name inside saveFolder.
                                                    if (!string.IsNullOrEmpty(attach.LongFileName))
                                                    {
                                                        // With m_BoolFilter off, every named attachment that
                                                        // has content is saved. With it on, m_BoolInclude
                                                        // chooses between keeping only the listed extensions
                                                        // and keeping everything except them.
                                                        if (ExtractAttachments.m_BoolFilter)
                                                        {
                                                            // Include mode keeps an attachment only when its
                                                            // extension matches an entry of m_ExtFilter, so an
                                                            // empty filter list saves nothing in this mode.
                                                            if (ExtractAttachments.m_BoolInclude)
                                                            {
                                                                // attachIs turns true on the first match and stays
                                                                // true. The loop does not stop early, so duplicate
                                                                // entries in the filter list change nothing.
                                                                bool attachIs = false;
                                                                foreach (string str in ExtractAttachments.m_ExtFilter)
                                                                {
                                                                    // The value GetExtension returns for the name is
                                                                    // compared with each entry, ignoring case under the
                                                                    // current culture. The entries "PDF" and "pdf"
                                                                    // therefore select the same attachments.
                                                                    if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                    {
                                                                        attachIs = true;
                                                                    }
                                                                }
                                                                if (attachIs)
                                                                {
                                                                    // The save is wrapped per attachment, so one failing
                                                                    // attachment is logged and the rest of the same
                                                                    // message are still tried.
                                                                    try
                                                                    {
                                                                        // Each character from Path.GetInvalidFileNameChars
                                                                        // is replaced with '_'. "a:b?.pdf" is saved as
                                                                        // "a_b_.pdf", and a '\' or '/' in the name cannot
                                                                        // add a folder level under saveFolder.
                                                                        string nameAttach = attach.LongFileName;
                                                                        foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                        {
                                                                            if (nameAttach.Contains(cInvalid))
                                                                            {
                                                                                nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                            }
                                                                        }
                                                                        // An attachment whose Content is null is skipped
                                                                        // with no log entry. The target path is saveFolder,
                                                                        // a backslash and the cleaned name, and "MSG" is the
                                                                        // tag passed with MapiAttachment objects in this
                                                                        // handler.
                                                                        if (attach.Content != null)
                                                                            FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        // The detailed log line holds the time, the message
                                                                        // and the stack trace, followed by a long separator.
                                                                        // Logging does not stop the attachment loop.
                                                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                        // With m_BoolLogReport set, a shorter entry holding
                                                                        // only the time and the message is also written
                                                                        // through WriteLogOuter.
                                                                        if (m_BoolLogReport)
                                                                        {
                                                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Exclude mode works the other way round: attachIs
                                                                // starts true and turns false on any match. An empty
                                                                // filter list therefore saves every named
                                                                // attachment, while an attachment whose extension is
                                                                // listed is left out.
                                                                bool attachIs = true;
                                                                foreach (string str in ExtractAttachments.m_ExtFilter)
                                                                {
                                                                    // This is the same case-ignoring comparison as in
                                                                    // include mode, with the opposite effect on
                                                                    // attachIs.
                                                                    if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                    {
                                                                        attachIs = false;
                                                                    }
                                                                }
                                                                if (attachIs)
                                                                {
                                                                    try
                                                                    {
                                                                        // Name cleanup and saving are the same as in the
                                                                        // include branch; only the decision held in attachIs
                                                                        // differs.
                                                                        string nameAttach = attach.LongFileName;
                                                                        foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                        {
                                                                            if (nameAttach.Contains(cInvalid))
                                                                            {
                                                                                nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                            }
                                                                        }
                                                                        if (attach.Content != null)
                                                                            FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                        if (m_BoolLogReport)
                                                                        {
                                                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // With no filter, each named attachment that has
                                                            // content is saved after the same name cleanup.
                                                            try
                                                            {
                                                                string nameAttach = attach.LongFileName;
                                                                foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                {
                                                                    if (nameAttach.Contains(cInvalid))
                                                                    {
                                                                        nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                    }
                                                                }
                                                                if (attach.Content != null)
                                                                    FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                if (m_BoolLogReport)
                                                                {
                                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Catches failures for the whole file, such as a
                                            // missing file or a load error, and logs them. Control
                                            // then reaches i++, so a failed file still uses up its
                                            // item number.
                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                            if (m_BoolLogReport)
                                            {
                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                            }
                                        }
                                        // Advances once per tried file, whether it succeeded or
                                        // not. A break above skips it, but the loop ends at that
                                        // point anyway.
                                        i++;
                                    }

                                    // After the loop, the bytes counted for this node are added to
                                    // the total of the current mode and stored. This also runs
                                    // after an abort or a ceiling break, covering the files taken
                                    // before it.
                                    if (CForLaunchUp.m_bFreeVersion == false && CForLaunchUp.m_bExpiredVersion == false)
                                    {
                                        // The MBOX handlers store bytes only when
                                        // Kernel_Email_Converter.m_ViewType is "MBOX Folder" or
                                        // "MBOX Root Folder" and at least one byte was counted. In
                                        // any other view the bytes read here are not added to a
                                        // total.
                                        if ((Kernel_Email_Converter.m_ViewType == "MBOX Folder" || Kernel_Email_Converter.m_ViewType == "MBOX Root Folder") && sizeSelectedLDC1 > 0)
                                        {
                                            // A failure while encrypting or writing is logged and
                                            // does not stop the run.
                                            try
                                            {
                                                // The in-memory total grows before the encryption
                                                // and registry writes. If a write throws, m_UsedSize
                                                // keeps the new value while the stored copy stays
                                                // behind.
                                                CForLaunchUp.m_UsedSize = CForLaunchUp.m_UsedSize + sizeSelectedLDC1;
                                                string strNumber9 = CForLaunchUp.m_UsedSize.ToString();
                                                // The total is stored as its decimal string,
                                                // encrypted by AesOperation.Encrypt with the values
                                                // from funToIV and funToAESKEY. Reading it back
                                                // takes the same pair and a number parse.
                                                strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                                // The licensed total is written to "v12" under
                                                // m_LMkey and then under m_CUkey. If the first
                                                // SetValue throws, the second is not tried. A null
                                                // key also throws here, and the catch logs it.
                                                m_LMkey.SetValue("v12", strNumber9);
                                                m_CUkey.SetValue("v12", strNumber9);
                                            }
                                            catch (Exception ex)
                                            {
                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                if (m_BoolLogReport)
                                                {
                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Free or expired mode applies the same m_ViewType and
                                        // byte tests before adding to the free total.
                                        if ((Kernel_Email_Converter.m_ViewType == "MBOX Folder" || Kernel_Email_Converter.m_ViewType == "MBOX Root Folder") && sizeSelectedLDC1 > 0)
                                        {
                                            try
                                            {
                                                // m_UsedSizeFree is the figure the ceiling test
                                                // reads, so adding to it here shrinks the room left
                                                // for the following nodes of this run.
                                                CForLaunchUp.m_UsedSizeFree = CForLaunchUp.m_UsedSizeFree + sizeSelectedLDC1;
                                                string strNumber9 = CForLaunchUp.m_UsedSizeFree.ToString();
                                                strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                                // The free total goes to "v7" under m_LMkey only;
                                                // m_CUkey is not written in this mode.
                                                m_LMkey.SetValue("v7", strNumber9);
                                            }
                                            catch (Exception ex)
                                            {
                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                if (m_BoolLogReport)
                                                {
                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                }
                                            }
                                        }
                                    }
                                }
                                else if ((objGS2).Type.Equals("EMLX Folder"))
                                {
                                    // The EMLX helper receives the node and the folder's Path.
                                    // This method counts no bytes and writes no usage total for
                                    // this branch.
                                    ExportRecursiveEMLXFolder(trN, objGS2.Path);
                                }
                                else if ((objGS2).Type.Equals("MSG Folder"))
                                {
                                    ExportRecursiveMSGFolder(trN, objGS2.Path);
                                }
                                else if ((objGS2).Type.Equals("MBOX File"))
                                {
                                    // An MBOX File node is license-checked on its own, even though
                                    // its root was not tested at the root level. Licensed mode
                                    // calls funToValidateLicense and free or expired mode calls
                                    // funToValidateLicenseFree, both with RootID as both
                                    // arguments.
                                    if (CForLaunchUp.m_bFreeVersion == false && CForLaunchUp.m_bExpiredVersion == false)
                                    {
                                        if ((objGS2).Type.Equals("MBOX File"))
                                        {
                                            // continue moves to the next node in lstNode, not to
                                            // the next root, so the other nodes of the same root
                                            // are still extracted.
                                            if (!funToValidateLicense(objGS2.RootID, objGS2.RootID))
                                                continue;
                                        }
                                    }
                                    else
                                    {
                                        if ((objGS2).Type.Equals("MBOX File"))
                                        {
                                            if (!funToValidateLicenseFree(objGS2.RootID, objGS2.RootID))
                                                continue;
                                        }
                                    }
                                    // ExportMBOXFolder receives the node, its Id and the MBOX
                                    // file's Path once the license test has passed.
                                    ExportMBOXFolder(trN, objGS2.Id, objGS2.Path);
                                }
                                else if ((objGS2).Type.Equals("EML File"))
                                {
                                    // EML, EMLX and MSG file nodes are passed to the matching
                                    // ExportSearch helper with only the node. This happens both
                                    // here and in the single-folder group.
                                    ExportSearchEMLFolder(trN);
                                }
                                else if ((objGS2).Type.Equals("EMLX File"))
                                {
                                    ExportSearchEMLXFolder(trN);
                                }
                                else if ((objGS2).Type.Equals("MSG File"))
                                {
                                    ExportSearchMSGFolder(trN);
                                }
                            }
                            else if (trN.Parent != null || (objGS2).Type.Equals("OLM"))
                            {
                                // Handles a single PST or OST folder. The messages passed on are
                                // the ones GetContents returns for the folder with objGS2.Id.
                                if ((objGS2).Type.Equals("OST/PST"))
                                {
                                    try
                                    {
                                        // The output folder follows the same tree-path rule as in
                                        // the inline handlers: the node's FullPath, without ':',
                                        // placed under m_MainPath.
                                        string mainPath = Kernel_Email_Converter.m_MainPath + "\\" + trN.FullPath.Replace(":", "");
                                        mainPath = funToMakeDirAcceptable(mainPath);
                                        // m_PS holds one store at a time. The store left by an
                                        // earlier node is closed before this node's file is
                                        // opened, even when both nodes come from the same file.
                                        if (m_PS != null)
                                        {
                                            m_PS.Dispose();
                                        }
                                        // The store is opened from the Path in this node's Tag, so
                                        // every OST/PST node reopens its file.
                                        m_PS = PersonalStorage.FromFile(objGS2.Path);
                                        FolderInfo selectedFolder;
                                        // If the lookup finds no folder with this Id,
                                        // selectedFolder is null and GetContents below throws. The
                                        // inner catch logs that, and because its message text
                                        // differs, nothing more is tried for the node.
                                        m_PS.TryToGetFolderById(objGS2.Id, out selectedFolder);
                                        //for each message in the folder
                                        try
                                        {
                                            // All message entries of the folder are read into one
                                            // collection before any attachment is extracted.
                                            MessageInfoCollection messages = selectedFolder.GetContents();
                                            // FunToExtractAttachmentPstMIC gets the output path,
                                            // this node's FolderIdGetSet as both its second and
                                            // third arguments, the message collection, and false.
                                            FunToExtractAttachmentPstMIC(mainPath, objGS2, objGS2, messages, false);
                                        }
                                        catch (Exception exceptionReadMessage)
                                        {
                                            // This catch itself writes only the detailed log, with
                                            // a short separator, and not the WriteLogOuter report
                                            // entry.
                                            WriteLog(DateTime.Now.ToString() + "___" + exceptionReadMessage.Message + "\n" + exceptionReadMessage.StackTrace + "\n__\n\n\n");
                                            // Only this exact message text starts the second
                                            // approach. With any other text the node ends after
                                            // the log entry above.
                                            if (exceptionReadMessage.Message.Equals("Could not read messages in folder"))
                                            {
                                                // The store is closed before it is opened again for
                                                // the second approach.
                                                if (m_PS != null)
                                                {
                                                    m_PS.Dispose();
                                                }
                                                else
                                                {
                                                    m_PS = null;
                                                }
                                                // The file is opened again with a second argument of
                                                // false, and the folder is looked up again by the
                                                // same Id.
                                                m_PS = PersonalStorage.FromFile(objGS2.Path,false);
                                                FolderInfo reopenedFolder;
                                                m_PS.TryToGetFolderById(objGS2.Id, out reopenedFolder);
                                                // The message list now comes from FindMessages for
                                                // the folder's EntryIdString, as strings, and goes
                                                // to FunToExtractAttachmentPstMID in place of a
                                                // MessageInfoCollection. If this lookup fails too,
                                                // the outer catch below logs it.
                                                IList<String> messagesList = m_PS.FindMessages(reopenedFolder.EntryIdString);
                                                FunToExtractAttachmentPstMID(mainPath, objGS2, objGS2, messagesList, false);
                                            }
                                        }
                                       
                                    }
                                    catch (Exception exceptionReadPSTMsg)
                                    {
                                        // Errors outside the inner catch, including one thrown
                                        // during the second approach, are logged here with the
                                        // optional report entry, and the store is closed. The node
                                        // loop then goes on with the next node.
                                        WriteLog(DateTime.Now.ToString() + "___" + exceptionReadPSTMsg.Message + "\n" + exceptionReadPSTMsg.StackTrace + "\n______________________________________\n\n\n");
                                        if (m_BoolLogReport)
                                        {
                                            WriteLogOuter(DateTime.Now.ToString() + "___" + exceptionReadPSTMsg.Message + "\n______________________________________\n");
                                        }
                                        if (m_PS != null)
                                        {
                                            m_PS.Dispose();
                                        }
                                    }
                                }
                                // A new if chain starts here instead of continuing the OST/PST
                                // test. None of its types is "OST/PST", so an OST/PST node does
                                // nothing more in this group.
                                if ((objGS2).Type.Equals("EMLX Folder"))
                                {
                                    // An EMLX Folder node in this group is read one folder deep.
                                    // Its output folder follows the same tree-path rule as the
                                    // other inline handlers.
                                    string mainPath = Kernel_Email_Converter.m_MainPath + "\\" + trN.FullPath.Replace(":", "");
                                    mainPath = funToMakeDirAcceptable(mainPath);

                                    // From here the label and tooltip show the folder's Path on
                                    // disk instead of its tree path.
                                    labelMigratingFolder.Invoke(new Action(() => labelMigratingFolder.Text = (objGS2).Path));
                                    labelMigratingFolder.Invoke(new Action(() => toolTip1.SetToolTip(labelMigratingFolder, (objGS2).Path)));

                                    string saveFolder = "";

                                    // Only the .emlx files directly in the folder are listed;
                                    // subfolders are left to their own nodes.
                                    string searchPattern = "*.emlx";
                                    string folderPath = funToVerifyLongPath(objGS2.Path);
                                    string[] files = null;
                                    try
                                    {
                                        files = Directory.GetFiles(folderPath, searchPattern);
                                    }
                                    catch (Exception)
                                    {
                                        // If the first listing throws, the same prefix rules apply
                                        // as in the other handlers: "\\nas\mail" becomes
                                        // "\\?\UNC\nas\mail" and "D:\mail" becomes "\\?\D:\mail".
                                        if (folderPath.StartsWith("\\\\") && !folderPath.StartsWith("\\\\?\\"))
                                        {
                                            folderPath = folderPath.TrimStart('\\');
                                            folderPath = "\\\\?\\UNC\\" + folderPath;
                                        }
                                        if (folderPath.Contains(":") && !folderPath.StartsWith("\\\\?\\"))
                                        {
                                            folderPath = "\\\\?\\" + folderPath;
                                        }
                                        // A second failure is not caught in this handler and ends
                                        // the run at the method-level catch.
                                        files = Directory.GetFiles(folderPath, searchPattern);
                                    }
                                    int iTotal = files.Length;

                                    // The output folder is requested with the file count even when
                                    // no .emlx file was found.
                                    saveFolder = strToCreateDirectory(mainPath, iTotal);

                                    int i = 1;

                                    // Starts at 0 for the node. Bytes from earlier nodes reach the
                                    // ceiling test only through m_UsedSizeFree, which each node
                                    // updates after its own loop.
                                    long sizeSelectedLDC = 0;

                                    long maxSIzeLDC = 268435456000;

                                    progressBar1.Invoke(new Action(() => progressBar1.Maximum = iTotal));

                                    foreach (string file in files)
                                    {
                                        try
                                        {
                                            string tempLPF = funToVerifyLongPath(file);
                                            if (m_bAbort)
                                                break;

                                            if (CForLaunchUp.m_bFreeVersion || CForLaunchUp.m_bExpiredVersion)
                                            {
                                                // When m_UsedSizeFree is already at or above
                                                // maxSIzeLDC, the very first file breaks the loop,
                                                // and only the output folder requested above is
                                                // left.
                                                if ((sizeSelectedLDC + CForLaunchUp.m_UsedSizeFree) >= maxSIzeLDC)
                                                    break;
                                            }

                                            // Size is taken before loading, so an .emlx file that
                                            // fails to load still counts toward the ceiling and
                                            // the usage total.
                                            FileInfo selectedFileInfo = new FileInfo(tempLPF);
                                            sizeSelectedLDC += selectedFileInfo.Length;

                                            try
                                            {
                                                // The bar and the label use the 1-based item number,
                                                // and a failed update is swallowed.
                                                progressBar1.Invoke(new Action(() => progressBar1.Value = i));
                                                label1.Invoke(new Action(() => label1.Text = "Extracting item No.- " + i.ToString() + " of " + iTotal.ToString()));
                                            }
                                            catch (Exception)
                                            {
                                            }

                                            // EMLX files load with PreserveEmbeddedMessageFormat
                                            // set, while the EML handlers set
                                            // PreserveTnefAttachments instead.
                                            EmlxLoadOptions load = new EmlxLoadOptions();
                                            load.PreserveEmbeddedMessageFormat = true;

                                            // funToReturnLongPathValid turns tempLPF into the path
                                            // given to MapiMessage.Load. A load failure is logged
                                            // by the per-file catch, and the next file follows.
                                            MapiAttachmentCollection attachmentCollection = MapiMessage.Load(funToReturnLongPathValid(tempLPF), load).Attachments;

                                            if (attachmentCollection.Count != 0)
                                            {
                                                foreach (MapiAttachment attach in attachmentCollection)
                                                {
                                                    if (!string.IsNullOrEmpty(attach.LongFileName))
                                                    {
                                                        if (ExtractAttachments.m_BoolFilter)
                                                        {
                                                            if (ExtractAttachments.m_BoolInclude)
                                                            {
                                                                bool attachIs = false;
                                                                foreach (string str in ExtractAttachments.m_ExtFilter)
                                                                {
                                                                    // This is the same culture-aware, case-ignoring
                                                                    // comparison of GetExtension's value against each
                                                                    // filter entry as in the other handlers.
                                                                    if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                    {
                                                                        attachIs = true;
                                                                    }
                                                                }
                                                                if (attachIs)
                                                                {
                                                                    try
                                                                    {
                                                                        string nameAttach = attach.LongFileName;
                                                                        foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                        {
                                                                            if (nameAttach.Contains(cInvalid))
                                                                            {
                                                                                nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                            }
                                                                        }
                                                                        // Attachments saved from .emlx files also carry the
                                                                        // "MSG" tag and skip a null Content without a log
                                                                        // entry.
                                                                        if (attach.Content != null)
                                                                            FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                        if (m_BoolLogReport)
                                                                        {
                                                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                bool attachIs = true;
                                                                foreach (string str in ExtractAttachments.m_ExtFilter)
                                                                {
                                                                    if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                    {
                                                                        attachIs = false;
                                                                    }
                                                                }
                                                                if (attachIs)
                                                                {
                                                                    try
                                                                    {
                                                                        string nameAttach = attach.LongFileName;
                                                                        foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                        {
                                                                            if (nameAttach.Contains(cInvalid))
                                                                            {
                                                                                nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                            }
                                                                        }
                                                                        if (attach.Content != null)
                                                                            FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                        if (m_BoolLogReport)
                                                                        {
                                                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {
                                                                string nameAttach = attach.LongFileName;
                                                                foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                {
                                                                    if (nameAttach.Contains(cInvalid))
                                                                    {
                                                                        nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                    }
                                                                }
                                                                if (attach.Content != null)
                                                                    FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                if (m_BoolLogReport)
                                                                {
                                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Logs a whole-file failure. The i++ below still runs,
                                            // so the next item keeps its position number.
                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                            if (m_BoolLogReport)
                                            {
                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                            }
                                        }
                                        i++;
                                    }


                                    // The EMLX handler stores usage whenever at least one byte was
                                    // counted, with no m_ViewType test, unlike the MBOX handlers.
                                    if (CForLaunchUp.m_bFreeVersion == false && CForLaunchUp.m_bExpiredVersion == false)
                                    {
                                        if (sizeSelectedLDC > 0)
                                        {
                                            try
                                            {
                                                // The in-memory total is raised first, so it stays
                                                // raised even if the encrypted write fails.
                                                CForLaunchUp.m_UsedSize = CForLaunchUp.m_UsedSize + sizeSelectedLDC;
                                                string strNumber9 = CForLaunchUp.m_UsedSize.ToString();
                                                strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                                // In licensed mode the total is written to "v12"
                                                // under both keys, m_LMkey first.
                                                m_LMkey.SetValue("v12", strNumber9);
                                                m_CUkey.SetValue("v12", strNumber9);
                                            }
                                            catch (Exception ex)
                                            {
                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                if (m_BoolLogReport)
                                                {
                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (sizeSelectedLDC > 0)
                                        {
                                            try
                                            {
                                                // Free or expired mode adds to m_UsedSizeFree, which
                                                // shrinks the room the ceiling test leaves for the
                                                // next nodes.
                                                CForLaunchUp.m_UsedSizeFree = CForLaunchUp.m_UsedSizeFree + sizeSelectedLDC;
                                                string strNumber9 = CForLaunchUp.m_UsedSizeFree.ToString();
                                                strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                                // Only m_LMkey receives the free total, under "v7".
                                                m_LMkey.SetValue("v7", strNumber9);
                                            }
                                            catch (Exception ex)
                                            {
                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                if (m_BoolLogReport)
                                                {
                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                }
                                            }
                                        }
                                    }
                                }
                                else if ((objGS2).Type.Equals("EML Folder"))
                                {
                                    // An EML Folder node in this group is read one folder deep,
                                    // inline. In state image 1 the same type goes to
                                    // ExportRecursiveEMLFolder instead.
                                    string mainPath = Kernel_Email_Converter.m_MainPath + "\\" + trN.FullPath.Replace(":", "");
                                    mainPath = funToMakeDirAcceptable(mainPath);

                                    labelMigratingFolder.Invoke(new Action(() => labelMigratingFolder.Text = (objGS2).Path));
                                    labelMigratingFolder.Invoke(new Action(() => toolTip1.SetToolTip(labelMigratingFolder, (objGS2).Path)));

                                    string saveFolder = "";

                                    // Only the .eml files directly in the folder are listed.
                                    string searchPattern = "*.eml";
                                    string folderPath = funToVerifyLongPath(objGS2.Path);
                                    string[] files = null;
                                    try
                                    {
                                        files = Directory.GetFiles(folderPath, searchPattern);
                                    }
                                    catch (Exception)
                                    {
                                        // If the first listing failed, a UNC path such as
                                        // "\\host\mail" is retried as "\\?\UNC\host\mail"; an
                                        // already prefixed path is kept.
                                        if (folderPath.StartsWith("\\\\") && !folderPath.StartsWith("\\\\?\\"))
                                        {
                                            folderPath = folderPath.TrimStart('\\');
                                            folderPath = "\\\\?\\UNC\\" + folderPath;
                                        }
                                        // A path with a drive colon, such as "F:\mail", is retried
                                        // as "\\?\F:\mail".
                                        if (folderPath.Contains(":") && !folderPath.StartsWith("\\\\?\\"))
                                        {
                                            folderPath = "\\\\?\\" + folderPath;
                                        }
                                        // This retry has no try of its own either, so a second
                                        // failure ends the run.
                                        files = Directory.GetFiles(folderPath, searchPattern);
                                    }
                                    int iTotal = files.Length;

                                    // The output folder is requested before any file is read,
                                    // including when the count is 0.
                                    saveFolder = strToCreateDirectory(mainPath, iTotal);

                                    int i = 1;

                                    // Bytes of the .eml files taken for this node, starting at 0
                                    // for each node.
                                    long sizeSelectedLDC1 = 0;

                                    long maxSIzeLDC1 = 268435456000;

                                    progressBar1.Invoke(new Action(() => progressBar1.Maximum = iTotal));

                                    foreach (string file in files)
                                    {
                                        try
                                        {
                                            string tempLPF = funToVerifyLongPath(file);
                                            if (m_bAbort)
                                                break;

                                            if (CForLaunchUp.m_bFreeVersion || CForLaunchUp.m_bExpiredVersion)
                                            {
                                                // Free or expired mode ceiling test. It runs before
                                                // the current file is counted, so the file that
                                                // crosses the limit is still read.
                                                if ((sizeSelectedLDC1 + CForLaunchUp.m_UsedSizeFree) >= maxSIzeLDC1)
                                                    break;
                                            }

                                            FileInfo selectedFileInfo1 = new FileInfo(tempLPF);
                                            // The size is counted before loading, so a file that
                                            // later fails to load still adds its bytes.
                                            sizeSelectedLDC1 += selectedFileInfo1.Length;

                                            try
                                            {
                                                progressBar1.Invoke(new Action(() => progressBar1.Value = i));
                                                label1.Invoke(new Action(() => label1.Text = "Extracting item No.- " + i.ToString() + " of " + iTotal.ToString()));
                                            }
                                            catch (Exception)
                                            {
                                            }

                                            // EML files load with PreserveTnefAttachments set, on
                                            // a fresh options object for each file.
                                            EmlLoadOptions load = new EmlLoadOptions();
                                            load.PreserveTnefAttachments = true;

                                            // Load failures go to the per-file catch, and the next
                                            // file is tried.
                                            MapiAttachmentCollection attachmentCollection = MapiMessage.Load(funToReturnLongPathValid(tempLPF), load).Attachments;

                                            if (attachmentCollection.Count != 0)
                                            {
                                                foreach (MapiAttachment attach in attachmentCollection)
                                                {
                                                    if (!string.IsNullOrEmpty(attach.LongFileName))
                                                    {
                                                        if (ExtractAttachments.m_BoolFilter)
                                                        {
                                                            if (ExtractAttachments.m_BoolInclude)
                                                            {
                                                                bool attachIs = false;
                                                                foreach (string str in ExtractAttachments.m_ExtFilter)
                                                                {
                                                                    if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                    {
                                                                        attachIs = true;
                                                                    }
                                                                }
                                                                if (attachIs)
                                                                {
                                                                    try
                                                                    {
                                                                        string nameAttach = attach.LongFileName;
                                                                        foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                        {
                                                                            if (nameAttach.Contains(cInvalid))
                                                                            {
                                                                                nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                            }
                                                                        }
                                                                        // Only attachments with content reach
                                                                        // FunToSaveAttachmentUnique, with the "MSG" tag.
                                                                        if (attach.Content != null)
                                                                            FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                        if (m_BoolLogReport)
                                                                        {
                                                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                bool attachIs = true;
                                                                foreach (string str in ExtractAttachments.m_ExtFilter)
                                                                {
                                                                    if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                    {
                                                                        attachIs = false;
                                                                    }
                                                                }
                                                                if (attachIs)
                                                                {
                                                                    try
                                                                    {
                                                                        string nameAttach = attach.LongFileName;
                                                                        foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                        {
                                                                            if (nameAttach.Contains(cInvalid))
                                                                            {
                                                                                nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                            }
                                                                        }
                                                                        if (attach.Content != null)
                                                                            FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                        if (m_BoolLogReport)
                                                                        {
                                                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {
                                                                string nameAttach = attach.LongFileName;
                                                                foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                {
                                                                    if (nameAttach.Contains(cInvalid))
                                                                    {
                                                                        nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                    }
                                                                }
                                                                if (attach.Content != null)
                                                                    FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                if (m_BoolLogReport)
                                                                {
                                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Logs a failure of the whole file and continues with
                                            // i++.
                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                            if (m_BoolLogReport)
                                            {
                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                            }
                                        }
                                        i++;
                                    }

                                    // EML folder bytes are stored whenever more than zero were
                                    // counted, with no m_ViewType test.
                                    if (CForLaunchUp.m_bFreeVersion == false && CForLaunchUp.m_bExpiredVersion == false)
                                    {
                                        if (sizeSelectedLDC1 > 0)
                                        {
                                            try
                                            {
                                                // m_UsedSize grows before the encrypted string is
                                                // written.
                                                CForLaunchUp.m_UsedSize = CForLaunchUp.m_UsedSize + sizeSelectedLDC1;
                                                string strNumber9 = CForLaunchUp.m_UsedSize.ToString();
                                                strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                                // The licensed total goes to "v12" under m_LMkey,
                                                // then under m_CUkey.
                                                m_LMkey.SetValue("v12", strNumber9);
                                                m_CUkey.SetValue("v12", strNumber9);
                                            }
                                            catch (Exception ex)
                                            {
                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                if (m_BoolLogReport)
                                                {
                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (sizeSelectedLDC1 > 0)
                                        {
                                            try
                                            {
                                                // In free or expired mode the free total grows first
                                                // and is then encrypted.
                                                CForLaunchUp.m_UsedSizeFree = CForLaunchUp.m_UsedSizeFree + sizeSelectedLDC1;
                                                string strNumber9 = CForLaunchUp.m_UsedSizeFree.ToString();
                                                strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                                // Written only under m_LMkey, as "v7".
                                                m_LMkey.SetValue("v7", strNumber9);
                                            }
                                            catch (Exception ex)
                                            {
                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                if (m_BoolLogReport)
                                                {
                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                }
                                            }
                                        }
                                    }
                                }
                                else if ((objGS2).Type == "MBOX Root Folder" || (objGS2).Type == "MBOX Folder")
                                {
                                    // MBOX Root Folder and MBOX Folder nodes in this group take
                                    // the same steps as the MBOX handler of the whole-folder
                                    // group. The .eml files of the node's own folder are read with
                                    // the EML load options.
                                    string mainPath = Kernel_Email_Converter.m_MainPath + "\\" + trN.FullPath.Replace(":", "");
                                    mainPath = funToMakeDirAcceptable(mainPath);

                                    labelMigratingFolder.Invoke(new Action(() => labelMigratingFolder.Text = (objGS2).Path));
                                    labelMigratingFolder.Invoke(new Action(() => toolTip1.SetToolTip(labelMigratingFolder, (objGS2).Path)));

                                    string saveFolder = "";

                                    // The MBOX folder types are read through the .eml files
                                    // directly in their folder.
                                    string searchPattern = "*.eml";
                                    string folderPath = funToVerifyLongPath(objGS2.Path);
                                    string[] files = null;
                                    try
                                    {
                                        files = Directory.GetFiles(folderPath, searchPattern);
                                    }
                                    catch (Exception)
                                    {
                                        // The UNC prefix for the retry follows the same rule as in
                                        // the other handlers.
                                        if (folderPath.StartsWith("\\\\") && !folderPath.StartsWith("\\\\?\\"))
                                        {
                                            folderPath = folderPath.TrimStart('\\');
                                            folderPath = "\\\\?\\UNC\\" + folderPath;
                                        }
                                        // The drive-path prefix for the retry; a path already
                                        // starting with "\\?\" is kept.
                                        if (folderPath.Contains(":") && !folderPath.StartsWith("\\\\?\\"))
                                        {
                                            folderPath = "\\\\?\\" + folderPath;
                                        }
                                        // The retry has no try of its own; a second failure ends
                                        // the run.
                                        files = Directory.GetFiles(folderPath, searchPattern);
                                    }
                                    int iTotal = files.Length;

                                    saveFolder = strToCreateDirectory(mainPath, iTotal);

                                    int i = 1;

                                    long sizeSelectedLDC1 = 0;

                                    long maxSIzeLDC1 = 268435456000;

                                    progressBar1.Invoke(new Action(() => progressBar1.Maximum = iTotal));

                                    foreach (string file in files)
                                    {
                                        try
                                        {
                                            string tempLPF = funToVerifyLongPath(file);
                                            if (m_bAbort)
                                                break;

                                            if (CForLaunchUp.m_bFreeVersion || CForLaunchUp.m_bExpiredVersion)
                                            {
                                                // Ceiling test for free or expired mode, made before
                                                // this file is counted.
                                                if ((sizeSelectedLDC1 + CForLaunchUp.m_UsedSizeFree) >= maxSIzeLDC1)
                                                    break;
                                            }

                                            FileInfo selectedFileInfo1 = new FileInfo(tempLPF);
                                            // Counted before the load, so a failing file still
                                            // adds its size to the node total.
                                            sizeSelectedLDC1 += selectedFileInfo1.Length;

                                            try
                                            {
                                                progressBar1.Invoke(new Action(() => progressBar1.Value = i));
                                                label1.Invoke(new Action(() => label1.Text = "Extracting item No.- " + i.ToString() + " of " + iTotal.ToString()));
                                            }
                                            catch (Exception)
                                            {
                                            }

                                            // TNEF attachments are preserved for these .eml files
                                            // as well.
                                            EmlLoadOptions load = new EmlLoadOptions();
                                            load.PreserveTnefAttachments = true;

                                            // A file that cannot be loaded is logged by the
                                            // per-file catch.
                                            MapiAttachmentCollection attachmentCollection = MapiMessage.Load(funToReturnLongPathValid(tempLPF), load).Attachments;

                                            if (attachmentCollection.Count != 0)
                                            {
                                                foreach (MapiAttachment attach in attachmentCollection)
                                                {
                                                    if (!string.IsNullOrEmpty(attach.LongFileName))
                                                    {
                                                        if (ExtractAttachments.m_BoolFilter)
                                                        {
                                                            if (ExtractAttachments.m_BoolInclude)
                                                            {
                                                                bool attachIs = false;
                                                                foreach (string str in ExtractAttachments.m_ExtFilter)
                                                                {
                                                                    if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                    {
                                                                        attachIs = true;
                                                                    }
                                                                }
                                                                if (attachIs)
                                                                {
                                                                    try
                                                                    {
                                                                        string nameAttach = attach.LongFileName;
                                                                        foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                        {
                                                                            if (nameAttach.Contains(cInvalid))
                                                                            {
                                                                                nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                            }
                                                                        }
                                                                        if (attach.Content != null)
                                                                            FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                        if (m_BoolLogReport)
                                                                        {
                                                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                bool attachIs = true;
                                                                foreach (string str in ExtractAttachments.m_ExtFilter)
                                                                {
                                                                    if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                    {
                                                                        attachIs = false;
                                                                    }
                                                                }
                                                                if (attachIs)
                                                                {
                                                                    try
                                                                    {
                                                                        string nameAttach = attach.LongFileName;
                                                                        foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                        {
                                                                            if (nameAttach.Contains(cInvalid))
                                                                            {
                                                                                nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                            }
                                                                        }
                                                                        if (attach.Content != null)
                                                                            FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                        if (m_BoolLogReport)
                                                                        {
                                                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {
                                                                string nameAttach = attach.LongFileName;
                                                                foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                {
                                                                    if (nameAttach.Contains(cInvalid))
                                                                    {
                                                                        nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                    }
                                                                }
                                                                if (attach.Content != null)
                                                                    FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                if (m_BoolLogReport)
                                                                {
                                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                            if (m_BoolLogReport)
                                            {
                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                            }
                                        }
                                        i++;
                                    }

                                    if (CForLaunchUp.m_bFreeVersion == false && CForLaunchUp.m_bExpiredVersion == false)
                                    {
                                        // As in the other MBOX handler, bytes are stored only when
                                        // m_ViewType is one of the two MBOX folder views and more
                                        // than zero bytes were counted.
                                        if ((Kernel_Email_Converter.m_ViewType == "MBOX Folder" || Kernel_Email_Converter.m_ViewType == "MBOX Root Folder") && sizeSelectedLDC1 > 0)
                                        {
                                            try
                                            {
                                                // The total is raised in memory before the write.
                                                CForLaunchUp.m_UsedSize = CForLaunchUp.m_UsedSize + sizeSelectedLDC1;
                                                string strNumber9 = CForLaunchUp.m_UsedSize.ToString();
                                                strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                                // Stored as "v12" under both keys in licensed mode.
                                                m_LMkey.SetValue("v12", strNumber9);
                                                m_CUkey.SetValue("v12", strNumber9);
                                            }
                                            catch (Exception ex)
                                            {
                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                if (m_BoolLogReport)
                                                {
                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Free or expired mode uses the same view test.
                                        if ((Kernel_Email_Converter.m_ViewType == "MBOX Folder" || Kernel_Email_Converter.m_ViewType == "MBOX Root Folder") && sizeSelectedLDC1 > 0)
                                        {
                                            try
                                            {
                                                // Raises the free total that the ceiling test reads.
                                                CForLaunchUp.m_UsedSizeFree = CForLaunchUp.m_UsedSizeFree + sizeSelectedLDC1;
                                                string strNumber9 = CForLaunchUp.m_UsedSizeFree.ToString();
                                                strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                                // Stored as "v7" under m_LMkey only.
                                                m_LMkey.SetValue("v7", strNumber9);
                                            }
                                            catch (Exception ex)
                                            {
                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                if (m_BoolLogReport)
                                                {
                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                }
                                            }
                                        }
                                    }
                                }
                                else if ((objGS2).Type.Equals("MSG Folder"))
                                {
                                    // An MSG Folder node in this group is read one folder deep,
                                    // and its output folder follows the tree-path rule.
                                    string mainPath = Kernel_Email_Converter.m_MainPath + "\\" + trN.FullPath.Replace(":", "");
                                    mainPath = funToMakeDirAcceptable(mainPath);

                                    labelMigratingFolder.Invoke(new Action(() => labelMigratingFolder.Text = (objGS2).Path));
                                    labelMigratingFolder.Invoke(new Action(() => toolTip1.SetToolTip(labelMigratingFolder, (objGS2).Path)));

                                    string saveFolder = "";

                                    // Only the .msg files directly in the folder are listed.
                                    string searchPattern = "*.msg";
                                    string folderPath = funToVerifyLongPath(objGS2.Path);
                                    string[] files = null;
                                    try
                                    {
                                        files = Directory.GetFiles(folderPath, searchPattern);
                                    }
                                    catch (Exception)
                                    {
                                        // On a failed first listing, a UNC path gets the
                                        // "\\?\UNC\" prefix in place of its leading backslashes.
                                        if (folderPath.StartsWith("\\\\") && !folderPath.StartsWith("\\\\?\\"))
                                        {
                                            folderPath = folderPath.TrimStart('\\');
                                            folderPath = "\\\\?\\UNC\\" + folderPath;
                                        }
                                        // A drive path gets the "\\?\" prefix for the retry.
                                        if (folderPath.Contains(":") && !folderPath.StartsWith("\\\\?\\"))
                                        {
                                            folderPath = "\\\\?\\" + folderPath;
                                        }
                                        // The retry has no try of its own; a second failure ends
                                        // the run.
                                        files = Directory.GetFiles(folderPath, searchPattern);
                                    }
                                    int iTotal = files.Length;

                                    saveFolder = strToCreateDirectory(mainPath, iTotal);

                                    int i = 1;

                                    long sizeSelectedLDC1 = 0;

                                    long maxSIzeLDC1 = 268435456000;

                                    progressBar1.Invoke(new Action(() => progressBar1.Maximum = iTotal));

                                    foreach (string file in files)
                                    {
                                        try
                                        {
                                            string tempLPF = funToVerifyLongPath(file);
                                            if (m_bAbort)
                                                break;

                                            if (CForLaunchUp.m_bFreeVersion || CForLaunchUp.m_bExpiredVersion)
                                            {
                                                // Free or expired ceiling test, made before counting
                                                // this file.
                                                if ((sizeSelectedLDC1 + CForLaunchUp.m_UsedSizeFree) >= maxSIzeLDC1)
                                                    break;
                                            }

                                            FileInfo selectedFileInfo1 = new FileInfo(tempLPF);
                                            // The size is counted before the load.
                                            sizeSelectedLDC1 += selectedFileInfo1.Length;

                                            try
                                            {
                                                progressBar1.Invoke(new Action(() => progressBar1.Value = i));
                                                label1.Invoke(new Action(() => label1.Text = "Extracting item No.- " + i.ToString() + " of " + iTotal.ToString()));
                                            }
                                            catch (Exception)
                                            {
                                            }

                                            // MsgLoadOptions is used with its default settings. No
                                            // option is set before the load, unlike the EML and
                                            // EMLX handlers.
                                            MsgLoadOptions load = new MsgLoadOptions();

                                            // Failures go to the per-file catch.
                                            MapiAttachmentCollection attachmentCollection = MapiMessage.Load(funToReturnLongPathValid(tempLPF), load).Attachments;

                                            if (attachmentCollection.Count != 0)
                                            {
                                                foreach (MapiAttachment attach in attachmentCollection)
                                                {
                                                    if (!string.IsNullOrEmpty(attach.LongFileName))
                                                    {
                                                        if (ExtractAttachments.m_BoolFilter)
                                                        {
                                                            if (ExtractAttachments.m_BoolInclude)
                                                            {
                                                                bool attachIs = false;
                                                                foreach (string str in ExtractAttachments.m_ExtFilter)
                                                                {
                                                                    if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                    {
                                                                        attachIs = true;
                                                                    }
                                                                }
                                                                if (attachIs)
                                                                {
                                                                    try
                                                                    {
                                                                        string nameAttach = attach.LongFileName;
                                                                        foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                        {
                                                                            if (nameAttach.Contains(cInvalid))
                                                                            {
                                                                                nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                            }
                                                                        }
                                                                        // Saved with the "MSG" tag when Content is present.
                                                                        if (attach.Content != null)
                                                                            FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                        if (m_BoolLogReport)
                                                                        {
                                                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                bool attachIs = true;
                                                                foreach (string str in ExtractAttachments.m_ExtFilter)
                                                                {
                                                                    if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                    {
                                                                        attachIs = false;
                                                                    }
                                                                }
                                                                if (attachIs)
                                                                {
                                                                    try
                                                                    {
                                                                        string nameAttach = attach.LongFileName;
                                                                        foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                        {
                                                                            if (nameAttach.Contains(cInvalid))
                                                                            {
                                                                                nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                            }
                                                                        }
                                                                        if (attach.Content != null)
                                                                            FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                        if (m_BoolLogReport)
                                                                        {
                                                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {
                                                                string nameAttach = attach.LongFileName;
                                                                foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                {
                                                                    if (nameAttach.Contains(cInvalid))
                                                                    {
                                                                        nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                    }
                                                                }
                                                                if (attach.Content != null)
                                                                    FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                if (m_BoolLogReport)
                                                                {
                                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A whole-file failure is logged and counting
                                            // continues.
                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                            if (m_BoolLogReport)
                                            {
                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                            }
                                        }
                                        i++;
                                    }

                                    // MSG folder bytes are stored whenever more than zero were
                                    // counted, with no m_ViewType test.
                                    if (CForLaunchUp.m_bFreeVersion == false && CForLaunchUp.m_bExpiredVersion == false)
                                    {
                                        if (sizeSelectedLDC1 > 0)
                                        {
                                            try
                                            {
                                                // The licensed total is raised before the write.
                                                CForLaunchUp.m_UsedSize = CForLaunchUp.m_UsedSize + sizeSelectedLDC1;
                                                string strNumber9 = CForLaunchUp.m_UsedSize.ToString();
                                                strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                                // Written to "v12" under both keys.
                                                m_LMkey.SetValue("v12", strNumber9);
                                                m_CUkey.SetValue("v12", strNumber9);
                                            }
                                            catch (Exception ex)
                                            {
                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                if (m_BoolLogReport)
                                                {
                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (sizeSelectedLDC1 > 0)
                                        {
                                            try
                                            {
                                                // The free total is raised first.
                                                CForLaunchUp.m_UsedSizeFree = CForLaunchUp.m_UsedSizeFree + sizeSelectedLDC1;
                                                string strNumber9 = CForLaunchUp.m_UsedSizeFree.ToString();
                                                strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                                // Written to "v7" under m_LMkey only.
                                                m_LMkey.SetValue("v7", strNumber9);
                                            }
                                            catch (Exception ex)
                                            {
                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                if (m_BoolLogReport)
                                                {
                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                }
                                            }
                                        }
                                    }
                                }
                                else if ((objGS2).Type.Equals("OLM"))
                                {
                                    // OLM nodes in any state come here. The output folder follows
                                    // the tree-path rule, and the archive is read through m_OLM
                                    // rather than through files on disk.
                                    string strPath = Kernel_Email_Converter.m_MainPath + "\\" + trN.FullPath.Replace(":", "");
                                    strPath = funToMakeDirAcceptable(strPath);

                                    // The label shows the output path relative to m_MainPath. With
                                    // m_MainPath "E:\Out" and strPath "E:\Out\C\Archive\Inbox", it
                                    // shows "C\Archive\Inbox".
                                    labelMigratingFolder.Invoke(new Action(() => labelMigratingFolder.Text = strPath.Replace(Kernel_Email_Converter.m_MainPath + "\\", "")));
                                    labelMigratingFolder.Invoke(new Action(() => toolTip1.SetToolTip(labelMigratingFolder, strPath.Replace(Kernel_Email_Converter.m_MainPath + "\\", ""))));

                                    // funToMakeDirAcceptable runs again on the already adjusted
                                    // path before the path names the output folder.
                                    strPath = funToMakeDirAcceptable(strPath);

                                    try
                                    {
                                        // The bar is reset a second time for the OLM node, after
                                        // the label update; a failure is swallowed.
                                        progressBar1.Invoke(new Action(() => progressBar1.Value = 0));
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    // Reset again for the OLM node; this method does not read it.
                                    iProcessing = 0;

                                    // The maximum stays 0 until the message count is known below.
                                    progressBar1.Invoke(new Action(() => progressBar1.Maximum = 0));

                                    // Each OLM node opens the file again from objGS2.Path into
                                    // m_OLM, closing the one the previous node opened.
                                    if (m_OLM != null)
                                    {
                                        m_OLM.Dispose();
                                    }
                                    // OlmStorage.FromFile opens the archive at objGS2.Path. m_OLM
                                    // stays open after this node until the next OLM node or the
                                    // cleanup at the end of the run closes it.
                                    m_OLM = OlmStorage.FromFile(objGS2.Path);
                                    OlmFolder olmFolder = null;

                                    // RootID, minus its final character, is split on backslashes
                                    // to walk the folder chain. With RootID "Inbox\Projects\", the
                                    // walk takes "Inbox" and then "Projects". An empty RootID
                                    // makes Substring throw and ends the run.
                                    foreach (string strr in objGS2.RootID.Substring(0, objGS2.RootID.Length - 1).Split('\\'))
                                    {
                                        // The first segment is looked up with m_OLM.GetFolder and
                                        // each later one with GetSubFolder under the folder found
                                        // so far, both with a second argument of true. If a lookup
                                        // returns null, the next lookup or the MessageCount test
                                        // throws, and the method-level catch ends the run.
                                        if (olmFolder == null)
                                            olmFolder = m_OLM.GetFolder(strr, true);
                                        else
                                            olmFolder = olmFolder.GetSubFolder(strr, true);
                                    }

                                    List<OlmMessageInfo> lstolmMessageCollection = null;
                                    // A folder with no messages leaves the list null and the count
                                    // at 0. No message is read, but the output folder is still
                                    // requested below.
                                    if (olmFolder.MessageCount > 0)
                                    {
                                        // Free or expired mode takes at most ten messages from a
                                        // folder. A folder of 25 messages yields 10 in that mode
                                        // and 25 in licensed mode, while a folder of 7 yields all
                                        // 7 in either mode.
                                        if (olmFolder.MessageCount > 10)
                                        {
                                            if (CForLaunchUp.m_bFreeVersion || CForLaunchUp.m_bExpiredVersion)
                                            {
                                                // EnumerateMessages(0, 10) takes the first ten
                                                // messages, counting from index 0.
                                                lstolmMessageCollection = olmFolder.EnumerateMessages(0, 10).ToList<OlmMessageInfo>();
                                            }
                                            else
                                            {
                                                // Licensed mode lists every message of the folder.
                                                lstolmMessageCollection = olmFolder.EnumerateMessages().ToList<OlmMessageInfo>();
                                            }
                                        }
                                        else
                                        {
                                            lstolmMessageCollection = olmFolder.EnumerateMessages().ToList<OlmMessageInfo>();
                                        }
                                    }

                                    int iTotal = 0;
                                    // The item count falls back to 0 when no list was built or the
                                    // list is empty.
                                    if (lstolmMessageCollection == null || lstolmMessageCollection.Count == 0)
                                    {
                                        iTotal = 0;
                                    }
                                    else
                                    {
                                        iTotal = lstolmMessageCollection.Count;
                                    }

                                    string saveFolder = "";

                                    // The output folder is requested with the message count,
                                    // including when the count is 0.
                                    saveFolder = strToCreateDirectory(strPath, iTotal);

                                    
                                    // Set before the loop so that the 0-based values below stay
                                    // within range.
                                    progressBar1.Invoke(new Action(() => progressBar1.Maximum = iTotal));

                                    // This handler limits free or expired mode by message count
                                    // and adds nothing to the stored usage totals.
                                    if (iTotal > 0)
                                    {
                                        // Loops over the listed messages by index; iTotal equals
                                        // the list's count, so every index is valid.
                                        for (int ifor = 0; ifor < iTotal; ifor++)
                                        {
                                            // Abort is tested before each message. After the break
                                            // the archive stays open until the cleanup at the end
                                            // of the run.
                                            if (m_bAbort)
                                                break;
                                            try
                                            {
                                                // The bar value is the 0-based index, while the
                                                // label shows the index plus 1. With 10 messages the
                                                // bar runs from 0 to 9 and the label from "1 of 10"
                                                // to "10 of 10".
                                                progressBar1.Invoke(new Action(() => progressBar1.Value = ifor));
                                                label1.Invoke(new Action(() => label1.Text = "Extracting item No.- " + (ifor + 1).ToString() + " of " + iTotal.ToString()));
                                            }
                                            catch (Exception)
                                            {
                                            }

                                            // This read, the extraction and the conversion below
                                            // sit outside any try. A message that fails here ends
                                            // the whole run through the method-level catch instead
                                            // of being skipped.
                                            OlmMessageInfo messageMAPI = lstolmMessageCollection[ifor];
                                            // ExtractMapiMessage turns the listed OlmMessageInfo
                                            // into a MapiMessage from the archive opened above.
                                            MapiMessage msg = m_OLM.ExtractMapiMessage(messageMAPI);

                                            // The three conversion flags are set before
                                            // ToMailMessage, on a new options object for each
                                            // message.
                                            MailConversionOptions options = new MailConversionOptions();
                                            options.KeepOriginalEmailAddresses = true;
                                            options.PreserveEmbeddedMessageFormat = true;
                                            options.PreserveRtfContent = true;

                                            // The attachments come from the converted MailMessage,
                                            // so they are Attachment objects with Name and
                                            // ContentStream rather than MapiAttachment.
                                            AttachmentCollection attachmentCollection = msg.ToMailMessage(options).Attachments;

                                            if (attachmentCollection.Count != 0)
                                            {
                                                foreach (Attachment attach in attachmentCollection)
                                                {
                                                    // An attachment with a null or empty Name is skipped
                                                    // before the filter, because the name becomes the
                                                    // saved file's name.
                                                    if (!string.IsNullOrEmpty(attach.Name))
                                                    {
                                                        if (ExtractAttachments.m_BoolFilter)
                                                        {
                                                            if (ExtractAttachments.m_BoolInclude)
                                                            {
                                                                bool attachIs = false;
                                                                foreach (string str in ExtractAttachments.m_ExtFilter)
                                                                {
                                                                    // GetExtension runs on Name here, with the same
                                                                    // case-ignoring comparison as in the other handlers.
                                                                    if (GetExtension(attach.Name).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                    {
                                                                        attachIs = true;
                                                                    }
                                                                }
                                                                if (attachIs)
                                                                {
                                                                    try
                                                                    {
                                                                        string nameAttach = attach.Name;
                                                                        foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                        {
                                                                            if (nameAttach.Contains(cInvalid))
                                                                            {
                                                                                nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                            }
                                                                        }
                                                                        // Only attachments with a ContentStream are saved.
                                                                        // They are tagged "MAILMESSAGE" and passed as
                                                                        // Attachment objects.
                                                                        if (attach.ContentStream != null)
                                                                            FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MAILMESSAGE", attach);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        // A failed save is logged and the next attachment is
                                                                        // tried.
                                                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                        if (m_BoolLogReport)
                                                                        {
                                                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                bool attachIs = true;
                                                                foreach (string str in ExtractAttachments.m_ExtFilter)
                                                                {
                                                                    if (GetExtension(attach.Name).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                    {
                                                                        attachIs = false;
                                                                    }
                                                                }
                                                                if (attachIs)
                                                                {
                                                                    try
                                                                    {
                                                                        string nameAttach = attach.Name;
                                                                        foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                        {
                                                                            if (nameAttach.Contains(cInvalid))
                                                                            {
                                                                                nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                            }
                                                                        }
                                                                        if (attach.ContentStream != null)
                                                                            FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "OST/PST", attach);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                        if (m_BoolLogReport)
                                                                        {
                                                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {
                                                                string nameAttach = attach.Name;
                                                                foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                {
                                                                    if (nameAttach.Contains(cInvalid))
                                                                    {
                                                                        nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                    }
                                                                }
                                                                // With no filter, every named attachment that has a
                                                                // ContentStream is saved with the "MAILMESSAGE" tag.
                                                                if (attach.ContentStream != null)
                                                                    FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MAILMESSAGE", attach);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                if (m_BoolLogReport)
                                                                {
                                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else if ((objGS2).Type.Equals("MBOX File"))
                                {
                                    // An MBOX File node outside state image 1 is also
                                    // license-checked here, with RootID as both arguments. A false
                                    // result moves on to the next node.
                                    if (CForLaunchUp.m_bFreeVersion == false && CForLaunchUp.m_bExpiredVersion == false)
                                    {
                                        if ((objGS2).Type.Equals("MBOX File"))
                                        {
                                            // continue skips only this node; the rest of lstNode
                                            // is still handled.
                                            if (!funToValidateLicense(objGS2.RootID, objGS2.RootID))
                                                continue;
                                        }
                                    }
                                    else
                                    {
                                        if ((objGS2).Type.Equals("MBOX File"))
                                        {
                                            if (!funToValidateLicenseFree(objGS2.RootID, objGS2.RootID))
                                                continue;
                                        }
                                    }

                                    // The output folder comes from the tree path, and a subfolder
                                    // named from the file name is added below.
                                    string mainPath = Kernel_Email_Converter.m_MainPath + "\\" + trN.FullPath.Replace(":", "");
                                    mainPath = funToMakeDirAcceptable(mainPath);

                                    // The label and tooltip show the MBOX file's Path.
                                    labelMigratingFolder.Invoke(new Action(() => labelMigratingFolder.Text = (objGS2).Path));
                                    labelMigratingFolder.Invoke(new Action(() => toolTip1.SetToolTip(labelMigratingFolder, (objGS2).Path)));

                                    // funToReadMBOX returns the file's messages as one MailMessage
                                    // list before any attachment is read. An exception from it is
                                    // not caught in this handler and ends the run.
                                    List<MailMessage> lstMM = funToReadMBOX(objGS2.Path);
                                    int iCount = lstMM.Count;

                                    // The subfolder name is the text after the last '.' of the
                                    // file name. "C:\Mail\inbox.mbox" gives "inbox.mbox" and then
                                    // "mbox". A file name without a dot, such as "Inbox", is used
                                    // whole.
                                    string[] arrForPath = (objGS2.Path).Split('\\');
                                    string pathFolder = arrForPath[arrForPath.Length - 1];
                                    string[] arrForName = (pathFolder).Split('.');
                                    pathFolder = arrForName[arrForName.Length - 1];

                                    // With a node output path of "E:\Out\Mail" and the file above,
                                    // attachments go to "E:\Out\Mail\mbox".
                                    mainPath = mainPath + "\\" + pathFolder;

                                    string saveFolder = "";
                                    // The folder is requested with the message count even when the
                                    // file holds no message.
                                    saveFolder = strToCreateDirectory(mainPath, iCount);

                                    // With no messages the loop is skipped, and the bar keeps the
                                    // maximum of 0 set at the start of the node.
                                    if (iCount > 0)
                                    {

                                        // i counts from 0 here and is the bar value for the
                                        // message being handled; the bar maximum is the message
                                        // count.
                                        int i = 0;
                                        progressBar1.Invoke(new Action(() => progressBar1.Maximum = iCount));

                                        foreach (MailMessage mm in lstMM)
                                        {
                                            try
                                            {
                                                // Abort is tested inside the per-message try, and
                                                // the break still leaves the loop.
                                                if (m_bAbort)
                                                    break;

                                                try
                                                {
                                                    progressBar1.Invoke(new Action(() => progressBar1.Value = i));
                                                    label1.Invoke(new Action(() => label1.Text = "Extracting item No.- " + i.ToString() + " of " + iCount.ToString()));
                                                }
                                                catch (Exception)
                                                {
                                                }

                                                // Each MailMessage is converted with
                                                // MapiMessage.FromMailMessage, so its attachments go
                                                // through the same MapiAttachment steps as in the
                                                // file-based handlers.
                                                MapiAttachmentCollection attachmentCollection = MapiMessage.FromMailMessage(mm).Attachments;

                                                if (attachmentCollection.Count != 0)
                                                {
                                                    foreach (MapiAttachment attach in attachmentCollection)
                                                    {
                                                        // A null or empty LongFileName skips the attachment.
                                                        if (!string.IsNullOrEmpty(attach.LongFileName))
                                                        {
                                                            if (ExtractAttachments.m_BoolFilter)
                                                            {
                                                                if (ExtractAttachments.m_BoolInclude)
                                                                {
                                                                    bool attachIs = false;
                                                                    foreach (string str in ExtractAttachments.m_ExtFilter)
                                                                    {
                                                                        if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                        {
                                                                            attachIs = true;
                                                                        }
                                                                    }
                                                                    if (attachIs)
                                                                    {
                                                                        try
                                                                        {
                                                                            string nameAttach = attach.LongFileName;
                                                                            foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                            {
                                                                                if (nameAttach.Contains(cInvalid))
                                                                                {
                                                                                    nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                                }
                                                                            }
                                                                            // Saved with the "MSG" tag when Content is present.
                                                                            if (attach.Content != null)
                                                                                FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                        }
                                                                        catch (Exception ex)
                                                                        {
                                                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                            if (m_BoolLogReport)
                                                                            {
                                                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    bool attachIs = true;
                                                                    foreach (string str in ExtractAttachments.m_ExtFilter)
                                                                    {
                                                                        if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                        {
                                                                            attachIs = false;
                                                                        }
                                                                    }
                                                                    if (attachIs)
                                                                    {
                                                                        try
                                                                        {
                                                                            string nameAttach = attach.LongFileName;
                                                                            foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                            {
                                                                                if (nameAttach.Contains(cInvalid))
                                                                                {
                                                                                    nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                                }
                                                                            }
                                                                            if (attach.Content != null)
                                                                                FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                        }
                                                                        catch (Exception ex)
                                                                        {
                                                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                            if (m_BoolLogReport)
                                                                            {
                                                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                try
                                                                {
                                                                    string nameAttach = attach.LongFileName;
                                                                    foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                    {
                                                                        if (nameAttach.Contains(cInvalid))
                                                                        {
                                                                            nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                        }
                                                                    }
                                                                    if (attach.Content != null)
                                                                        FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                    if (m_BoolLogReport)
                                                                    {
                                                                        WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // A failing message is logged and the next one is
                                                // tried; i++ follows either way.
                                                WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                if (m_BoolLogReport)
                                                {
                                                    WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                }
                                            }
                                            // Advances after every tried message. This handler
                                            // counts no bytes and writes no usage total.
                                            i++;
                                        }
                                    }
                                }
                                else if ((objGS2).Type.Equals("EML File"))
                                {
                                    // File-type nodes outside state image 1 go to the same
                                    // ExportSearch helpers as in the whole-folder group.
                                    ExportSearchEMLFolder(trN);
                                }
                                else if ((objGS2).Type.Equals("EMLX File"))
                                {
                                    ExportSearchEMLXFolder(trN);
                                }
                                else if ((objGS2).Type.Equals("MSG File"))
                                {
                                    ExportSearchMSGFolder(trN);
                                }
                            }
                            else if ((objGS2).Type.Equals("EMLX Folder"))
                            {
                                // In the last group, a root listed in state image 2 has its own
                                // EMLX folder read here, one folder deep, before the children
                                // collected after it. With root FullPath "C:\Mail" and m_MainPath
                                // "E:\Out", the output path is "E:\Out\C\Mail".
                                string mainPath = Kernel_Email_Converter.m_MainPath + "\\" + trN.FullPath.Replace(":", "");
                                mainPath = funToMakeDirAcceptable(mainPath);

                                labelMigratingFolder.Invoke(new Action(() => labelMigratingFolder.Text = (objGS2).Path));
                                labelMigratingFolder.Invoke(new Action(() => toolTip1.SetToolTip(labelMigratingFolder, (objGS2).Path)));

                                string saveFolder = "";

                                // Only the .emlx files directly in the root folder are listed.
                                string searchPattern = "*.emlx";
                                string folderPath = funToVerifyLongPath(objGS2.Path);
                                string[] files = null;
                                try
                                {
                                    files = Directory.GetFiles(folderPath, searchPattern);
                                }
                                catch (Exception)
                                {
                                    // If the first listing failed, a UNC root path is retried with
                                    // the "\\?\UNC\" prefix.
                                    if (folderPath.StartsWith("\\\\") && !folderPath.StartsWith("\\\\?\\"))
                                    {
                                        folderPath = folderPath.TrimStart('\\');
                                        folderPath = "\\\\?\\UNC\\" + folderPath;
                                    }
                                    // A drive root path is retried with the "\\?\" prefix.
                                    if (folderPath.Contains(":") && !folderPath.StartsWith("\\\\?\\"))
                                    {
                                        folderPath = "\\\\?\\" + folderPath;
                                    }
                                    // The retry has no try of its own, so a second failure ends
                                    // the run.
                                    files = Directory.GetFiles(folderPath, searchPattern);
                                }
                                int iTotal = files.Length;

                                // The output folder is requested even for a count of 0.
                                saveFolder = strToCreateDirectory(mainPath, iTotal);

                                int i = 1;

                                // Bytes of this root folder's files, starting at 0.
                                long sizeSelectedLDC = 0;

                                long maxSIzeLDC = 268435456000;

                                progressBar1.Invoke(new Action(() => progressBar1.Maximum = iTotal));

                                foreach (string file in files)
                                {
                                    try
                                    {
                                        string tempLPF = funToVerifyLongPath(file);
                                        if (m_bAbort)
                                            break;

                                        // In free or expired mode, once m_UsedSizeFree plus the
                                        // bytes taken so far reach maxSIzeLDC, no further file of
                                        // this root folder is read.
                                        if (CForLaunchUp.m_bFreeVersion || CForLaunchUp.m_bExpiredVersion)
                                        {
                                            if ((sizeSelectedLDC + CForLaunchUp.m_UsedSizeFree) >= maxSIzeLDC)
                                                break;
                                        }

                                        FileInfo selectedFileInfo = new FileInfo(tempLPF);
                                        // Counted before the load, so a failing file still adds
                                        // its size.
                                        sizeSelectedLDC += selectedFileInfo.Length;

                                        try
                                        {
                                            progressBar1.Invoke(new Action(() => progressBar1.Value = i));
                                            label1.Invoke(new Action(() => label1.Text = "Extracting item No.- " + i.ToString() + " of " + iTotal.ToString()));
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        // The same EMLX load option as in the single-folder group.
                                        EmlxLoadOptions load = new EmlxLoadOptions();
                                        load.PreserveEmbeddedMessageFormat = true;

                                        // A load failure is logged by the per-file catch.
                                        MapiAttachmentCollection attachmentCollection = MapiMessage.Load(funToReturnLongPathValid(tempLPF), load).Attachments;

                                        if (attachmentCollection.Count != 0)
                                        {
                                            foreach (MapiAttachment attach in attachmentCollection)
                                            {
                                                if (!string.IsNullOrEmpty(attach.LongFileName))
                                                {
                                                    if (ExtractAttachments.m_BoolFilter)
                                                    {
                                                        if (ExtractAttachments.m_BoolInclude)
                                                        {
                                                            bool attachIs = false;
                                                            foreach (string str in ExtractAttachments.m_ExtFilter)
                                                            {
                                                                if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                {
                                                                    attachIs = true;
                                                                }
                                                            }
                                                            if (attachIs)
                                                            {
                                                                try
                                                                {
                                                                    string nameAttach = attach.LongFileName;
                                                                    foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                    {
                                                                        if (nameAttach.Contains(cInvalid))
                                                                        {
                                                                            nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                        }
                                                                    }
                                                                    if (attach.Content != null)
                                                                        FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                    if (m_BoolLogReport)
                                                                    {
                                                                        WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            bool attachIs = true;
                                                            foreach (string str in ExtractAttachments.m_ExtFilter)
                                                            {
                                                                if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                {
                                                                    attachIs = false;
                                                                }
                                                            }
                                                            if (attachIs)
                                                            {
                                                                try
                                                                {
                                                                    string nameAttach = attach.LongFileName;
                                                                    foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                    {
                                                                        if (nameAttach.Contains(cInvalid))
                                                                        {
                                                                            nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                        }
                                                                    }
                                                                    if (attach.Content != null)
                                                                        FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                    if (m_BoolLogReport)
                                                                    {
                                                                        WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            string nameAttach = attach.LongFileName;
                                                            foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                            {
                                                                if (nameAttach.Contains(cInvalid))
                                                                {
                                                                    nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                }
                                                            }
                                                            // With no filter, attachments that have Content are
                                                            // saved with the "MSG" tag.
                                                            if (attach.Content != null)
                                                                FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                            if (m_BoolLogReport)
                                                            {
                                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A whole-file failure is logged, and i++ follows.
                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                        if (m_BoolLogReport)
                                        {
                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                        }
                                    }
                                    i++;
                                }


                                // Usage for this EMLX root is stored whenever any bytes were
                                // counted, with no m_ViewType test.
                                if (CForLaunchUp.m_bFreeVersion == false && CForLaunchUp.m_bExpiredVersion == false)
                                {
                                    if (sizeSelectedLDC > 0)
                                    {
                                        try
                                        {
                                            // m_UsedSize is raised before the write.
                                            CForLaunchUp.m_UsedSize = CForLaunchUp.m_UsedSize + sizeSelectedLDC;
                                            string strNumber9 = CForLaunchUp.m_UsedSize.ToString();
                                            strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                            // Written to "v12" under both keys, m_LMkey first.
                                            m_LMkey.SetValue("v12", strNumber9);
                                            m_CUkey.SetValue("v12", strNumber9);
                                        }
                                        catch (Exception ex)
                                        {
                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                            if (m_BoolLogReport)
                                            {
                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (sizeSelectedLDC > 0)
                                    {
                                        try
                                        {
                                            // The free total is raised before the write.
                                            CForLaunchUp.m_UsedSizeFree = CForLaunchUp.m_UsedSizeFree + sizeSelectedLDC;
                                            string strNumber9 = CForLaunchUp.m_UsedSizeFree.ToString();
                                            strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                            // Written to "v7" under m_LMkey only.
                                            m_LMkey.SetValue("v7", strNumber9);
                                        }
                                        catch (Exception ex)
                                        {
                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                            if (m_BoolLogReport)
                                            {
                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                            }
                                        }
                                    }
                                }
                            }
                            else if ((objGS2).Type.Equals("EML Folder"))
                            {
                                // A state-2 root of type EML Folder has its own .eml files read
                                // here, one folder deep, with the root's FullPath shaping the
                                // output folder.
                                string mainPath = Kernel_Email_Converter.m_MainPath + "\\" + trN.FullPath.Replace(":", "");
                                mainPath = funToMakeDirAcceptable(mainPath);

                                labelMigratingFolder.Invoke(new Action(() => labelMigratingFolder.Text = (objGS2).Path));
                                labelMigratingFolder.Invoke(new Action(() => toolTip1.SetToolTip(labelMigratingFolder, (objGS2).Path)));

                                string saveFolder = "";

                                // Only the .eml files directly in the root folder are listed.
                                string searchPattern = "*.eml";
                                string folderPath = funToVerifyLongPath(objGS2.Path);
                                string[] files = null;
                                try
                                {
                                    files = Directory.GetFiles(folderPath, searchPattern);
                                }
                                catch (Exception)
                                {
                                    // On a failed first listing, the UNC form is retried as
                                    // "\\?\UNC\" plus the path without its leading backslashes.
                                    if (folderPath.StartsWith("\\\\") && !folderPath.StartsWith("\\\\?\\"))
                                    {
                                        folderPath = folderPath.TrimStart('\\');
                                        folderPath = "\\\\?\\UNC\\" + folderPath;
                                    }
                                    // A drive path is retried with the "\\?\" prefix.
                                    if (folderPath.Contains(":") && !folderPath.StartsWith("\\\\?\\"))
                                    {
                                        folderPath = "\\\\?\\" + folderPath;
                                    }
                                    // The retry has no try of its own; a second failure ends the
                                    // run.
                                    files = Directory.GetFiles(folderPath, searchPattern);
                                }
                                int iTotal = files.Length;

                                saveFolder = strToCreateDirectory(mainPath, iTotal);

                                int i = 1;

                                long sizeSelectedLDC1 = 0;

                                long maxSIzeLDC1 = 268435456000;

                                progressBar1.Invoke(new Action(() => progressBar1.Maximum = iTotal));

                                foreach (string file in files)
                                {
                                    try
                                    {
                                        string tempLPF = funToVerifyLongPath(file);
                                        if (m_bAbort)
                                            break;

                                        if (CForLaunchUp.m_bFreeVersion || CForLaunchUp.m_bExpiredVersion)
                                        {
                                            // Free or expired ceiling test, made before this
                                            // file's size is added.
                                            if ((sizeSelectedLDC1 + CForLaunchUp.m_UsedSizeFree) >= maxSIzeLDC1)
                                                break;
                                        }

                                        FileInfo selectedFileInfo1 = new FileInfo(tempLPF);
                                        // Counted before the load.
                                        sizeSelectedLDC1 += selectedFileInfo1.Length;

                                        try
                                        {
                                            progressBar1.Invoke(new Action(() => progressBar1.Value = i));
                                            label1.Invoke(new Action(() => label1.Text = "Extracting item No.- " + i.ToString() + " of " + iTotal.ToString()));
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        // TNEF attachments are preserved while loading.
                                        EmlLoadOptions load = new EmlLoadOptions();
                                        load.PreserveTnefAttachments = true;

                                        // Load failures are logged per file.
                                        MapiAttachmentCollection attachmentCollection = MapiMessage.Load(funToReturnLongPathValid(tempLPF), load).Attachments;

                                        if (attachmentCollection.Count != 0)
                                        {
                                            foreach (MapiAttachment attach in attachmentCollection)
                                            {
                                                if (!string.IsNullOrEmpty(attach.LongFileName))
                                                {
                                                    if (ExtractAttachments.m_BoolFilter)
                                                    {
                                                        if (ExtractAttachments.m_BoolInclude)
                                                        {
                                                            bool attachIs = false;
                                                            foreach (string str in ExtractAttachments.m_ExtFilter)
                                                            {
                                                                if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                {
                                                                    attachIs = true;
                                                                }
                                                            }
                                                            if (attachIs)
                                                            {
                                                                try
                                                                {
                                                                    string nameAttach = attach.LongFileName;
                                                                    foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                    {
                                                                        if (nameAttach.Contains(cInvalid))
                                                                        {
                                                                            nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                        }
                                                                    }
                                                                    if (attach.Content != null)
                                                                        FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                    if (m_BoolLogReport)
                                                                    {
                                                                        WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            bool attachIs = true;
                                                            foreach (string str in ExtractAttachments.m_ExtFilter)
                                                            {
                                                                if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                {
                                                                    attachIs = false;
                                                                }
                                                            }
                                                            if (attachIs)
                                                            {
                                                                try
                                                                {
                                                                    string nameAttach = attach.LongFileName;
                                                                    foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                    {
                                                                        if (nameAttach.Contains(cInvalid))
                                                                        {
                                                                            nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                        }
                                                                    }
                                                                    if (attach.Content != null)
                                                                        FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                    if (m_BoolLogReport)
                                                                    {
                                                                        WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            string nameAttach = attach.LongFileName;
                                                            foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                            {
                                                                if (nameAttach.Contains(cInvalid))
                                                                {
                                                                    nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                }
                                                            }
                                                            // With no filter, attachments that have Content are
                                                            // saved with the "MSG" tag.
                                                            if (attach.Content != null)
                                                                FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                            if (m_BoolLogReport)
                                                            {
                                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Whole-file failures are logged and the loop goes on.
                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                        if (m_BoolLogReport)
                                        {
                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                        }
                                    }
                                    i++;
                                }

                                // EML root bytes are stored whenever any were counted.
                                if (CForLaunchUp.m_bFreeVersion == false && CForLaunchUp.m_bExpiredVersion == false)
                                {
                                    if (sizeSelectedLDC1 > 0)
                                    {
                                        try
                                        {
                                            // m_UsedSize is raised before the write.
                                            CForLaunchUp.m_UsedSize = CForLaunchUp.m_UsedSize + sizeSelectedLDC1;
                                            string strNumber9 = CForLaunchUp.m_UsedSize.ToString();
                                            strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                            // Written to "v12" under both keys.
                                            m_LMkey.SetValue("v12", strNumber9);
                                            m_CUkey.SetValue("v12", strNumber9);
                                        }
                                        catch (Exception ex)
                                        {
                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                            if (m_BoolLogReport)
                                            {
                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (sizeSelectedLDC1 > 0)
                                    {
                                        try
                                        {
                                            // The free total is raised before the write.
                                            CForLaunchUp.m_UsedSizeFree = CForLaunchUp.m_UsedSizeFree + sizeSelectedLDC1;
                                            string strNumber9 = CForLaunchUp.m_UsedSizeFree.ToString();
                                            strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                            // Written to "v7" under m_LMkey only.
                                            m_LMkey.SetValue("v7", strNumber9);
                                        }
                                        catch (Exception ex)
                                        {
                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                            if (m_BoolLogReport)
                                            {
                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                            }
                                        }
                                    }
                                }
                            }
                            else if ((objGS2).Type == "MBOX Root Folder" || (objGS2).Type == "MBOX Folder")
                            {
                                // A state-2 root of an MBOX folder type has its own .eml files
                                // read here, with the same steps as the other MBOX handlers.
                                string mainPath = Kernel_Email_Converter.m_MainPath + "\\" + trN.FullPath.Replace(":", "");
                                mainPath = funToMakeDirAcceptable(mainPath);

                                labelMigratingFolder.Invoke(new Action(() => labelMigratingFolder.Text = (objGS2).Path));
                                labelMigratingFolder.Invoke(new Action(() => toolTip1.SetToolTip(labelMigratingFolder, (objGS2).Path)));

                                string saveFolder = "";

                                // The MBOX folder types are read through the .eml files directly
                                // in their folder.
                                string searchPattern = "*.eml";
                                string folderPath = funToVerifyLongPath(objGS2.Path);
                                string[] files = null;
                                try
                                {
                                    files = Directory.GetFiles(folderPath, searchPattern);
                                }
                                catch (Exception)
                                {
                                    // UNC retry prefix, as in the other handlers.
                                    if (folderPath.StartsWith("\\\\") && !folderPath.StartsWith("\\\\?\\"))
                                    {
                                        folderPath = folderPath.TrimStart('\\');
                                        folderPath = "\\\\?\\UNC\\" + folderPath;
                                    }
                                    // Drive-path retry prefix.
                                    if (folderPath.Contains(":") && !folderPath.StartsWith("\\\\?\\"))
                                    {
                                        folderPath = "\\\\?\\" + folderPath;
                                    }
                                    // The retry has no try of its own.
                                    files = Directory.GetFiles(folderPath, searchPattern);
                                }
                                int iTotal = files.Length;

                                saveFolder = strToCreateDirectory(mainPath, iTotal);

                                int i = 1;

                                long sizeSelectedLDC1 = 0;

                                long maxSIzeLDC1 = 268435456000;

                                progressBar1.Invoke(new Action(() => progressBar1.Maximum = iTotal));

                                foreach (string file in files)
                                {
                                    try
                                    {
                                        string tempLPF = funToVerifyLongPath(file);
                                        if (m_bAbort)
                                            break;

                                        if (CForLaunchUp.m_bFreeVersion || CForLaunchUp.m_bExpiredVersion)
                                        {
                                            // Free or expired ceiling test, made before counting
                                            // this file.
                                            if ((sizeSelectedLDC1 + CForLaunchUp.m_UsedSizeFree) >= maxSIzeLDC1)
                                                break;
                                        }

                                        FileInfo selectedFileInfo1 = new FileInfo(tempLPF);
                                        // Counted before the load.
                                        sizeSelectedLDC1 += selectedFileInfo1.Length;

                                        try
                                        {
                                            progressBar1.Invoke(new Action(() => progressBar1.Value = i));
                                            label1.Invoke(new Action(() => label1.Text = "Extracting item No.- " + i.ToString() + " of " + iTotal.ToString()));
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        // TNEF attachments are preserved.
                                        EmlLoadOptions load = new EmlLoadOptions();
                                        load.PreserveTnefAttachments = true;

                                        // Load failures are logged per file.
                                        MapiAttachmentCollection attachmentCollection = MapiMessage.Load(funToReturnLongPathValid(tempLPF), load).Attachments;

                                        if (attachmentCollection.Count != 0)
                                        {
                                            foreach (MapiAttachment attach in attachmentCollection)
                                            {
                                                if (!string.IsNullOrEmpty(attach.LongFileName))
                                                {
                                                    if (ExtractAttachments.m_BoolFilter)
                                                    {
                                                        if (ExtractAttachments.m_BoolInclude)
                                                        {
                                                            bool attachIs = false;
                                                            foreach (string str in ExtractAttachments.m_ExtFilter)
                                                            {
                                                                if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                {
                                                                    attachIs = true;
                                                                }
                                                            }
                                                            if (attachIs)
                                                            {
                                                                try
                                                                {
                                                                    string nameAttach = attach.LongFileName;
                                                                    foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                    {
                                                                        if (nameAttach.Contains(cInvalid))
                                                                        {
                                                                            nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                        }
                                                                    }
                                                                    if (attach.Content != null)
                                                                        FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                    if (m_BoolLogReport)
                                                                    {
                                                                        WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            bool attachIs = true;
                                                            foreach (string str in ExtractAttachments.m_ExtFilter)
                                                            {
                                                                if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                {
                                                                    attachIs = false;
                                                                }
                                                            }
                                                            if (attachIs)
                                                            {
                                                                try
                                                                {
                                                                    string nameAttach = attach.LongFileName;
                                                                    foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                    {
                                                                        if (nameAttach.Contains(cInvalid))
                                                                        {
                                                                            nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                        }
                                                                    }
                                                                    if (attach.Content != null)
                                                                        FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                    if (m_BoolLogReport)
                                                                    {
                                                                        WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            string nameAttach = attach.LongFileName;
                                                            foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                            {
                                                                if (nameAttach.Contains(cInvalid))
                                                                {
                                                                    nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                }
                                                            }
                                                            // With no filter, attachments that have Content are
                                                            // saved with the "MSG" tag.
                                                            if (attach.Content != null)
                                                                FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                            if (m_BoolLogReport)
                                                            {
                                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A whole-file failure is logged.
                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                        if (m_BoolLogReport)
                                        {
                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                        }
                                    }
                                    i++;
                                }

                                if (CForLaunchUp.m_bFreeVersion == false && CForLaunchUp.m_bExpiredVersion == false)
                                {
                                    // As in the other MBOX handlers, bytes are stored only in an
                                    // MBOX folder view and only when more than zero were counted.
                                    if ((Kernel_Email_Converter.m_ViewType == "MBOX Folder" || Kernel_Email_Converter.m_ViewType == "MBOX Root Folder") && sizeSelectedLDC1 > 0)
                                    {
                                        try
                                        {
                                            // Raised in memory before the write.
                                            CForLaunchUp.m_UsedSize = CForLaunchUp.m_UsedSize + sizeSelectedLDC1;
                                            string strNumber9 = CForLaunchUp.m_UsedSize.ToString();
                                            strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                            // Written to "v12" under both keys.
                                            m_LMkey.SetValue("v12", strNumber9);
                                            m_CUkey.SetValue("v12", strNumber9);
                                        }
                                        catch (Exception ex)
                                        {
                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                            if (m_BoolLogReport)
                                            {
                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Free or expired mode uses the same view test.
                                    if ((Kernel_Email_Converter.m_ViewType == "MBOX Folder" || Kernel_Email_Converter.m_ViewType == "MBOX Root Folder") && sizeSelectedLDC1 > 0)
                                    {
                                        try
                                        {
                                            // Raises the free total that the ceiling test reads.
                                            CForLaunchUp.m_UsedSizeFree = CForLaunchUp.m_UsedSizeFree + sizeSelectedLDC1;
                                            string strNumber9 = CForLaunchUp.m_UsedSizeFree.ToString();
                                            strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                            // Written to "v7" under m_LMkey only.
                                            m_LMkey.SetValue("v7", strNumber9);
                                        }
                                        catch (Exception ex)
                                        {
                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                            if (m_BoolLogReport)
                                            {
                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                            }
                                        }
                                    }
                                }
                            }
                            else if ((objGS2).Type.Equals("MSG Folder"))
                            {
                                // A state-2 root of type MSG Folder has its own .msg files read
                                // here, one folder deep.
                                string mainPath = Kernel_Email_Converter.m_MainPath + "\\" + trN.FullPath.Replace(":", "");
                                mainPath = funToMakeDirAcceptable(mainPath);

                                labelMigratingFolder.Invoke(new Action(() => labelMigratingFolder.Text = (objGS2).Path));
                                labelMigratingFolder.Invoke(new Action(() => toolTip1.SetToolTip(labelMigratingFolder, (objGS2).Path)));

                                string saveFolder = "";

                                // Only the .msg files directly in the root folder are listed.
                                string searchPattern = "*.msg";
                                string folderPath = funToVerifyLongPath(objGS2.Path);
                                string[] files = null;
                                try
                                {
                                    files = Directory.GetFiles(folderPath, searchPattern);
                                }
                                catch (Exception)
                                {
                                    // UNC retry prefix.
                                    if (folderPath.StartsWith("\\\\") && !folderPath.StartsWith("\\\\?\\"))
                                    {
                                        folderPath = folderPath.TrimStart('\\');
                                        folderPath = "\\\\?\\UNC\\" + folderPath;
                                    }
                                    // Drive-path retry prefix.
                                    if (folderPath.Contains(":") && !folderPath.StartsWith("\\\\?\\"))
                                    {
                                        folderPath = "\\\\?\\" + folderPath;
                                    }
                                    // The retry has no try of its own.
                                    files = Directory.GetFiles(folderPath, searchPattern);
                                }
                                int iTotal = files.Length;

                                saveFolder = strToCreateDirectory(mainPath, iTotal);

                                int i = 1;

                                long sizeSelectedLDC1 = 0;

                                long maxSIzeLDC1 = 268435456000;

                                progressBar1.Invoke(new Action(() => progressBar1.Maximum = iTotal));

                                foreach (string file in files)
                                {
                                    try
                                    {
                                        string tempLPF = funToVerifyLongPath(file);
                                        if (m_bAbort)
                                            break;

                                        if (CForLaunchUp.m_bFreeVersion || CForLaunchUp.m_bExpiredVersion)
                                        {
                                            // Free or expired ceiling test, made before counting
                                            // this file.
                                            if ((sizeSelectedLDC1 + CForLaunchUp.m_UsedSizeFree) >= maxSIzeLDC1)
                                                break;
                                        }

                                        FileInfo selectedFileInfo1 = new FileInfo(tempLPF);
                                        // Counted before the load.
                                        sizeSelectedLDC1 += selectedFileInfo1.Length;

                                        try
                                        {
                                            progressBar1.Invoke(new Action(() => progressBar1.Value = i));
                                            label1.Invoke(new Action(() => label1.Text = "Extracting item No.- " + i.ToString() + " of " + iTotal.ToString()));
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        // Default MsgLoadOptions, as in the other MSG handler.
                                        MsgLoadOptions load = new MsgLoadOptions();

                                        // Load failures are logged per file.
                                        MapiAttachmentCollection attachmentCollection = MapiMessage.Load(funToReturnLongPathValid(tempLPF), load).Attachments;

                                        if (attachmentCollection.Count != 0)
                                        {
                                            foreach (MapiAttachment attach in attachmentCollection)
                                            {
                                                if (!string.IsNullOrEmpty(attach.LongFileName))
                                                {
                                                    if (ExtractAttachments.m_BoolFilter)
                                                    {
                                                        if (ExtractAttachments.m_BoolInclude)
                                                        {
                                                            bool attachIs = false;
                                                            foreach (string str in ExtractAttachments.m_ExtFilter)
                                                            {
                                                                if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                {
                                                                    attachIs = true;
                                                                }
                                                            }
                                                            if (attachIs)
                                                            {
                                                                try
                                                                {
                                                                    string nameAttach = attach.LongFileName;
                                                                    foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                    {
                                                                        if (nameAttach.Contains(cInvalid))
                                                                        {
                                                                            nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                        }
                                                                    }
                                                                    if (attach.Content != null)
                                                                        FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                    if (m_BoolLogReport)
                                                                    {
                                                                        WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            bool attachIs = true;
                                                            foreach (string str in ExtractAttachments.m_ExtFilter)
                                                            {
                                                                if (GetExtension(attach.LongFileName).Equals(str, StringComparison.CurrentCultureIgnoreCase))
                                                                {
                                                                    attachIs = false;
                                                                }
                                                            }
                                                            if (attachIs)
                                                            {
                                                                try
                                                                {
                                                                    string nameAttach = attach.LongFileName;
                                                                    foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                                    {
                                                                        if (nameAttach.Contains(cInvalid))
                                                                        {
                                                                            nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                        }
                                                                    }
                                                                    if (attach.Content != null)
                                                                        FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                                    if (m_BoolLogReport)
                                                                    {
                                                                        WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            string nameAttach = attach.LongFileName;
                                                            foreach (char cInvalid in Path.GetInvalidFileNameChars())
                                                            {
                                                                if (nameAttach.Contains(cInvalid))
                                                                {
                                                                    nameAttach = nameAttach.Replace(cInvalid, '_');
                                                                }
                                                            }
                                                            // With no filter, attachments that have Content are
                                                            // saved with the "MSG" tag.
                                                            if (attach.Content != null)
                                                                FunToSaveAttachmentUnique(saveFolder + "\\" + nameAttach, "MSG", attach);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                                            if (m_BoolLogReport)
                                                            {
                                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A whole-file failure is logged.
                                        WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                        if (m_BoolLogReport)
                                        {
                                            WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                        }
                                    }
                                    i++;
                                }

                                // MSG root bytes are stored whenever any were counted.
                                if (CForLaunchUp.m_bFreeVersion == false && CForLaunchUp.m_bExpiredVersion == false)
                                {
                                    if (sizeSelectedLDC1 > 0)
                                    {
                                        try
                                        {
                                            // Raised before the write.
                                            CForLaunchUp.m_UsedSize = CForLaunchUp.m_UsedSize + sizeSelectedLDC1;
                                            string strNumber9 = CForLaunchUp.m_UsedSize.ToString();
                                            strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                            // Written to "v12" under both keys.
                                            m_LMkey.SetValue("v12", strNumber9);
                                            m_CUkey.SetValue("v12", strNumber9);
                                        }
                                        catch (Exception ex)
                                        {
                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                            if (m_BoolLogReport)
                                            {
                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (sizeSelectedLDC1 > 0)
                                    {
                                        try
                                        {
                                            // The free total is raised first.
                                            CForLaunchUp.m_UsedSizeFree = CForLaunchUp.m_UsedSizeFree + sizeSelectedLDC1;
                                            string strNumber9 = CForLaunchUp.m_UsedSizeFree.ToString();
                                            strNumber9 = AesOperation.Encrypt(strNumber9, funToIV(), funToAESKEY());
                                            // Written to "v7" under m_LMkey only.
                                            m_LMkey.SetValue("v7", strNumber9);
                                        }
                                        catch (Exception ex)
                                        {
                                            WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                                            if (m_BoolLogReport)
                                            {
                                                WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                                            }
                                        }
                                    }
                                }
                            }
                            else if ((objGS2).Type.Equals("OST/PST"))
                            {
                                // A state-2 OST/PST root is read as a single folder here, with the
                                // same steps as the single-folder OST/PST handler above. Its
                                // root-level license test has already passed.
                                try
                                {
                                    // The output path comes from the root's FullPath without ':',
                                    // placed under m_MainPath.
                                    string strPath = Kernel_Email_Converter.m_MainPath + "\\" + trN.FullPath.Replace(":", "");
                                    strPath = funToMakeDirAcceptable(strPath);
                                    // A store left open by an earlier node is closed before this
                                    // root's file is opened.
                                    if (m_PS != null)
                                    {
                                        m_PS.Dispose();
                                    }
                                    // Opened from the root's own Path.
                                    m_PS = PersonalStorage.FromFile(objGS2.Path);
                                    FolderInfo selectedFolder;
                                    // If no folder has this Id, selectedFolder is null and the
                                    // inner catch only logs the failure.
                                    m_PS.TryToGetFolderById(objGS2.Id, out selectedFolder);
                                    //for each message in the folder
                                    try
                                    {
                                        // The folder's message entries are read into one
                                        // collection before extraction.
                                        MessageInfoCollection messages = selectedFolder.GetContents();
                                        FunToExtractAttachmentPstMIC(strPath, objGS2, objGS2, messages, false);
                                    }
                                    catch (Exception exceptionReadMessage)
                                    {
                                        WriteLog(DateTime.Now.ToString() + "___" + exceptionReadMessage.Message + "\n" + exceptionReadMessage.StackTrace + "\n__\n\n\n");
                                        // Only this exact message text starts the second approach
                                        // through FindMessages.
                                        if (exceptionReadMessage.Message.Equals("Could not read messages in folder"))
                                        {
                                            if (m_PS != null)
                                            {
                                                m_PS.Dispose();
                                            }
                                            else
                                            {
                                                m_PS = null;
                                            }
                                            // The store is reopened with a second argument of
                                            // false for the second approach.
                                            m_PS = PersonalStorage.FromFile(objGS2.Path, false);
                                            FolderInfo reopenedFolder;
                                            m_PS.TryToGetFolderById(objGS2.Id, out reopenedFolder);
                                            // The message IDs come back as strings for the
                                            // folder's EntryIdString and go to the ID-based
                                            // helper.
                                            IList<String> messagesList = m_PS.FindMessages(reopenedFolder.EntryIdString);
                                            FunToExtractAttachmentPstMID(strPath, objGS2, objGS2, messagesList, false);
                                        }
                                    }
                                }
                                catch (Exception exceptionReadPSTMsg)
                                {
                                    // Any other failure is logged with the optional report entry,
                                    // and the store is closed.
                                    WriteLog(DateTime.Now.ToString() + "___" + exceptionReadPSTMsg.Message + "\n" + exceptionReadPSTMsg.StackTrace + "\n______________________________________\n\n\n");
                                    if (m_BoolLogReport)
                                    {
                                        WriteLogOuter(DateTime.Now.ToString() + "___" + exceptionReadPSTMsg.Message + "\n______________________________________\n");
                                    }
                                    if (m_PS != null)
                                    {
                                        m_PS.Dispose();
                                    }
                                }
                            }
                        }
                    }
                }

                // The store is closed and its reference dropped once all roots are done.
                if (m_PS != null)
                {
                    m_PS.Dispose();
                }
                m_PS = null;
                // Abort and normal completion differ only in the label text; both set button1 to
                // "Done" and fill the bar.
                if (m_bAbort)
                {
                    label1.Invoke(new Action(() => label1.Text = "Data extraction aborted by the user."));
                    button1.Invoke(new Action(() => button1.Text = "Done"));
                    // If the last node left the maximum at 0, it is raised to 1 first, so setting
                    // the value to the maximum below gives a full bar instead of an empty one.
                    if (progressBar1.Maximum == 0)
                    {
                        progressBar1.Invoke(new Action(() => progressBar1.Maximum = 1));
                        try
                        {
                            // The lambda reads Maximum on the UI thread, so the value matches the
                            // maximum just set; a failure is swallowed.
                            progressBar1.Invoke(new Action(() => progressBar1.Value = progressBar1.Maximum));
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        try
                        {
                            // With a nonzero maximum, for example 37, the value is set to 37 and
                            // the bar shows full.
                            progressBar1.Invoke(new Action(() => progressBar1.Value = progressBar1.Maximum));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    // Normal completion, reached when no abort was requested. Items that failed
                    // inside handlers were logged but do not change this text.
                    label1.Invoke(new Action(() => label1.Text = "Extraction Completed."));
                    button1.Invoke(new Action(() => button1.Text = "Done"));
                    // The same bar rule as after an abort: a maximum of 0 becomes 1 before the bar
                    // is filled.
                    if (progressBar1.Maximum == 0)
                    {
                        progressBar1.Invoke(new Action(() => progressBar1.Maximum = 1));
                        try
                        {
                            progressBar1.Invoke(new Action(() => progressBar1.Value = progressBar1.Maximum));
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        try
                        {
                            progressBar1.Invoke(new Action(() => progressBar1.Value = progressBar1.Maximum));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when an exception escaped every narrower catch. The listed messages and
                // any other message lead to the same two log writes. Neither branch sets the
                // completion text or the Done button text.
                if (ex.Message.Contains("is not supported by now") || ex.Message == "Unable to read beyond the end of the stream." || ex.Message.Contains("Invalid"))
                {
                    WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                    if (m_BoolLogReport)
                    {
                        WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                    }
                }
                else
                {
                    WriteLog(DateTime.Now.ToString() + "___" + ex.Message + "\n" + ex.StackTrace + "\n______________________________________\n\n\n");
                    if (m_BoolLogReport)
                    {
                        WriteLogOuter(DateTime.Now.ToString() + "___" + ex.Message + "\n______________________________________\n");
                    }
                }
            }
            // Runs after success, abort or failure alike. button2 is enabled again only when
            // m_Choosed is "Attachment". The open PST and OLM stores are closed here, and so are
            // m_LMkey and m_CUkey, so a later usage write needs the keys opened again. Errors
            // while closing are ignored.
            try
            {
                // On the normal and abort paths m_PS was already closed and set to null above, so
                // this closes a store only when an exception skipped that step.
                if (m_PS != null)
                {
                    m_PS.Dispose();
                }
                // m_OLM is closed here and otherwise only when the next OLM node opens an archive,
                // so the last archive of a run stays open until this point.
                if (m_OLM != null)
                {
                    m_OLM.Dispose();
                }
                if (Kernel_Email_Converter.m_Choosed == "Attachment")
                {
                    button2.Invoke(new Action(() => button2.Enabled = true));
                }

                if (m_LMkey != null)
                {
                    m_LMkey.Close();
                }
                if (m_CUkey != null)
                {
                    m_CUkey.Close();
                }
            }
            catch (Exception)
            {
            }
        }
    }
    }
