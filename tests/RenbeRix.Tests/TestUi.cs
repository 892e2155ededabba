using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenbeRix.Tests
{
    /// <summary>
    /// Drives the program's windows from a test: calls private members, and answers the modal
    /// windows (message boxes, dialogs, the progress window) that a job opens. Also what the
    /// tests share: a clean usage record, temp folders, tree nodes as Add File makes them.
    /// </summary>
    public static class TestUi
    {
        public const string UsageKey = "SOFTWARE\\Microsoft\\RECC6BA-753A-7W6S-543H-MBOXPROECA90FDEVK0102F";

        // The text of every message box closed by Run.
        public static readonly List<string> Messages = new List<string>();

        public static object Call(object target, string name, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                .First(x => x.Name == name && x.GetParameters().Length == args.Length);
            try
            {
                return m.Invoke(target is Type ? null : target, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        public static T Field<T>(object target, string name)
        {
            Type type = target as Type ?? target.GetType();
            FieldInfo f = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            return (T)f.GetValue(target is Type ? null : target);
        }

        /// <summary>
        /// Runs action on this thread. While it runs, a timer closes each message box (its text
        /// goes to Messages) and hands every other open window except skip to onForm, which
        /// returns true once it is done with that window.
        /// </summary>
        public static void Run(Action action, Func<Form, bool> onForm = null, Form skip = null)
        {
            Messages.Clear();
            HashSet<Form> done = new HashSet<Form>();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form == skip || done.Contains(form) || !form.Visible)
                        continue;
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        Messages.Add(Field<string>(form, "msgbox_text"));
                        done.Add(form);
                        form.Close();
                    }
                    else if (onForm != null && onForm(form))
                    {
                        done.Add(form);
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
        }

        /// <summary>
        /// True once no handle of this process holds path (Mono refuses an exclusive open while
        /// one does), pumping the messages that a finishing run's worker waits on; at most 5 s.
        /// </summary>
        public static bool Released(string path) => System.Threading.SpinWait.SpinUntil(() =>
        {
            Application.DoEvents();
            try
            {
                File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }, 5000);

        /// <summary>
        /// Shows a new main window, as the program's start does.
        /// </summary>
        public static Kernel_Email_Converter MainWindow()
        {
            Kernel_Email_Converter f = new Kernel_Email_Converter();
            f.Show();
            Application.DoEvents();
            return f;
        }

        // Columns 2-4 of a grid row: sender or recipient, subject, date (or the fields of a
        // contact, appointment or task), as toAddEMLItem and toAddMSGItem fill them.
        public static string[] Row(Kernel_Email_Converter main, int row) =>
            Enumerable.Range(2, 3).Select(c => main.dataGridView1.Rows[row].Cells[c].Value?.ToString()).ToArray();

        // What the usage key held under each hive (value name: data and kind; null where there
        // was no key) when the record was first reset; put back when the test run ends.
        private static Dictionary<RegistryKey, Dictionary<string, Tuple<object, RegistryValueKind>>> m_UsageBefore;

        /// <summary>
        /// Deletes the usage record (HKLM and HKCU) and clears CForLaunchUp's used lists and
        /// sizes; the next main window creates the record empty, as at a first start. The first
        /// call keeps the record as the machine had it, and the run's end puts it back.
        /// </summary>
        public static void ResetUsage()
        {
            if (m_UsageBefore == null)
            {
                m_UsageBefore = new[] { Registry.LocalMachine, Registry.CurrentUser }.ToDictionary(hive => hive, hive =>
                {
                    using (RegistryKey key = hive.OpenSubKey(UsageKey))
                        return key?.GetValueNames().ToDictionary(name => name, name => Tuple.Create(
                            key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames), key.GetValueKind(name)));
                });
                // The tests' AppDomain unloads at the run's end; without one, the process exits.
                AppDomain.CurrentDomain.DomainUnload += (s, e) => RestoreUsage();
                AppDomain.CurrentDomain.ProcessExit += (s, e) => RestoreUsage();
            }
            Registry.LocalMachine.DeleteSubKeyTree(UsageKey, false);
            Registry.CurrentUser.DeleteSubKeyTree(UsageKey, false);
            CForLaunchUp.m_UsedFiles.Clear();
            CForLaunchUp.m_UsedFilesFree.Clear();
            CForLaunchUp.m_UsedFilesNameFree.Clear();
            CForLaunchUp.m_UsedSize = 0;
            CForLaunchUp.m_UsedSizeFree = 0;
        }

        private static void RestoreUsage()
        {
            foreach (var hive in m_UsageBefore)
            {
                hive.Key.DeleteSubKeyTree(UsageKey, false);
                if (hive.Value == null)
                    continue;
                using (RegistryKey key = hive.Key.CreateSubKey(UsageKey))
                    foreach (var value in hive.Value)
                        key.SetValue(value.Key, value.Value.Item1, value.Value.Item2);
            }
        }

        /// <summary>
        /// A new folder in the temp folder, holding the given subfolders ("Mail/Sub").
        /// </summary>
        public static string NewDir(params string[] subfolders)
        {
            string dir = Path.Combine(Path.GetTempPath(), "rbx-" + Guid.NewGuid().ToString("N"));
            foreach (string sub in subfolders.DefaultIfEmpty(""))
                Directory.CreateDirectory(Path.Combine(dir, sub));
            return dir;
        }

        /// <summary>
        /// Adds a tree node as Add File makes it (text: the path's file name unless given) in the
        /// given check state; rootId is the root's path (the mbox file, the EML folder).
        /// </summary>
        public static TreeNode Node(TreeNodeCollection nodes, string type, string path, string rootId, int state = 1, string text = null)
        {
            TreeNode node = nodes.Add(text ?? Path.GetFileName(path));
            node.Tag = new FolderIdGetSet { Type = type, Path = path, RootID = rootId, Id = "" };
            node.StateImageIndex = state;
            return node;
        }

        /// <summary>
        /// Presses button on main, types destination into the dialog it opens (setOptions sets
        /// the rest) and clicks OK, waits for MigrationLevel's "Done" and closes it; returns its
        /// end label (null when no run started).
        /// </summary>
        public static string Press(Kernel_Email_Converter main, string button, string destination, Action<DestinationDialog> setOptions = null)
        {
            string end = null;
            Run(() => Call(main, button, null, EventArgs.Empty), form =>
            {
                if (form is DestinationDialog dialog)
                {
                    dialog.textBoxDestination.Text = destination;
                    setOptions?.Invoke(dialog);
                    dialog.BeginInvoke(new Action(dialog.buttonOK.PerformClick));
                    return true;
                }
                if (!(form is MigrationLevel run) || run.button1.Text != "Done")
                    return false;
                end = run.label1.Text;
                run.button1.PerformClick();
                return true;
            }, main);
            return end;
        }

        /// <summary>
        /// The attachment run with the given filter and log options: buttonAttachment through
        /// Press; returns the saved files relative to destination.
        /// </summary>
        public static string[] Extract(Kernel_Email_Converter main, string destination, string extensions = null, bool include = true, bool log = false)
        {
            Assert.Equal("Extraction Completed.", Press(main, "buttonAttachment_Click", destination, dialog =>
            {
                ExtractAttachments options = (ExtractAttachments)dialog;
                options.checkBoxFilter.Checked = extensions != null;
                options.textBoxExtensions.Text = extensions ?? "";
                (include ? options.radioButtonInclude : options.radioButtonExclude).Checked = true;
                options.checkBoxLogReport.Checked = log;
            }));
            return Directory.GetFiles(destination, "*", SearchOption.AllDirectories).Select(f => f.Substring(destination.Length + 1)).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }
    }
}
