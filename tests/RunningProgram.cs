using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace 小夜灯.Tests
{
    /// <summary>
    /// Starts the program once, as users do, in a fresh settings folder, and drives its running
    /// frmMain. Program.Main runs on an STA thread through ExecuteAssembly, which makes 小夜灯 the
    /// entry assembly.
    /// </summary>
    public static class RunningProgram
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "小夜灯.Tests." + Guid.NewGuid().ToString("N"));
        public static readonly string IniPath = Path.Combine(Folder, "小夜灯.ini");
        public static readonly string EventLogFolder = Path.Combine(Folder, "eventlog");
        public static readonly Thread MainThread;
        public static readonly frmMain Overlay;
        public static readonly double StartOpacity;

        static RunningProgram()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(IniPath, "[Genera]\nlang=英文\n[小夜灯]\nbrightness=25\n");
            Environment.CurrentDirectory = Folder;
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + EventLogFolder);
            MainThread = Start();
            if (!WaitFor(() => OpenForms().OfType<frmMain>().Any(f => f.IsHandleCreated), 20000))
                throw new InvalidOperationException("frmMain did not start");
            // The UI thread may not read this class's fields before this constructor ends.
            frmMain overlay = OpenForms().OfType<frmMain>().First();
            StartOpacity = (double)overlay.Invoke((Func<double>)(() => overlay.Opacity));
            Overlay = overlay;
        }

        /// <summary>
        /// Runs Program.Main on a new STA thread.
        /// </summary>
        public static Thread Start()
        {
            string exe = typeof(frmMain).Assembly.Location;
            Thread thread = new Thread(() => AppDomain.CurrentDomain.ExecuteAssembly(exe));
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        public static List<Form> OpenForms()
        {
            while (true)
            {
                try
                {
                    return Application.OpenForms.Cast<Form>().ToList();
                }
                catch (InvalidOperationException)
                {
                    // The UI thread changed the list while it was read.
                }
            }
        }

        public static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        public static T OnUi<T>(Func<T> func)
        {
            return (T)Overlay.Invoke(func);
        }

        public static void OnUi(Action action)
        {
            Overlay.Invoke(action);
        }

        public static T Field<T>(string name)
        {
            return (T)typeof(frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Overlay);
        }

        /// <summary>
        /// Clicks an item as its strip does: the owner strip raises ItemClicked.
        /// </summary>
        public static void Click(string itemField)
        {
            ToolStripItem item = Field<ToolStripItem>(itemField);
            OnUi(() => typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(item.Owner, new object[] { new ToolStripItemClickedEventArgs(item) }));
        }

        public static string Ini()
        {
            return File.ReadAllText(IniPath);
        }
    }

    /// <summary>
    /// Runs the tests of a class in the order they are written: they share one running program.
    /// </summary>
    public class DeclarationOrder : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => t.TestMethod.Method.ToRuntimeMethod().MetadataToken);
        }
    }
}
