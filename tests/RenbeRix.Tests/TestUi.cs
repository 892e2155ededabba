using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenbeRix.Tests
{
    /// <summary>
    /// Drives the program's windows from a test: calls private members, and answers the modal
    /// windows (message boxes, dialogs, the progress window) that a job opens.
    /// </summary>
    public static class TestUi
    {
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
        /// Shows a new main window, as the program's start does.
        /// </summary>
        public static Kernel_Email_Converter MainWindow()
        {
            Kernel_Email_Converter f = new Kernel_Email_Converter();
            f.Show();
            Application.DoEvents();
            return f;
        }
    }
}
