using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using QUADETOR.UI.App;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("App.Tests.ByName", "App.Tests")]
[assembly: TestCaseOrderer("App.Tests.ByName", "App.Tests")]

namespace App.Tests
{
    /// <summary>
    /// The app's tests share one process state (Globals, the session, the database): each class is a collection, run
    /// in the order of their names, the start-up chain first and the exit last; a class's tests in the order of theirs.
    /// </summary>
    public class ByName : ITestCollectionOrderer, ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
        {
            return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
        }

        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
        }
    }

    /// <summary>
    /// A first start (no database) with the web-service stand-in on a port of its own, the service addresses at it;
    /// the stand-in ends with the test process.
    /// </summary>
    public static class Services
    {
        private static Process _services;

        public static void Start()
        {
            if (_services != null)
            {
                return;
            }
            string home = AppDomain.CurrentDomain.BaseDirectory;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            File.Delete(Path.Combine(home, "DataFiles/QUADETOR.sdf"));
            string settings = Path.Combine(home, "ConfigFiles/AppSettings.config");
            File.WriteAllText(settings, Regex.Replace(File.ReadAllText(settings), @"127\.0\.0\.1:\d+/", "127.0.0.1:" + port + "/"));
            string state = Path.Combine(Path.GetTempPath(), "app-tests-services-" + port);
            // A shell keeps the stand-in for as long as this test process lives, then ends it and drops its state.
            string watch = "mono \"{0}\" {1} \"{2}\" & s=$!; while kill -0 {3} 2>/dev/null; do sleep 1; done; kill $s; rm -rf \"{2}\"";
            _services = Process.Start(new ProcessStartInfo("sh", "-c '" + string.Format(watch, Path.Combine(home, "QUADETORServiceStub.exe"), port, state, Process.GetCurrentProcess().Id) + "'") { UseShellExecute = false });
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Activated, started up, John Smith logged in with his trip information (the start-up chain), and the duty-log
        /// screen loaded: after a new login it downloads the driver's records and the location codes (RodsEntry.cs:134).
        /// </summary>
        public static void StartedUp()
        {
            Start();
            if (Globals.CompanyConfigSettings == null)
            {
                new StartupChainTests().ActivatesStartsUpLogsInAndHasTheCurrentLog();
            }
            LogEntryController log = new LogEntryController();
            if (log.ShouldDownloadRecords())
            {
                log.DownloadRecordsForCompliance();
            }
        }
    }

    /// <summary>
    /// A form hosting the app's screens as its dialogs do (menu cleared per screen), with the user's taps.
    /// </summary>
    public class Host : BaseForm
    {
        public Host()
        {
            Menu = new MainMenu();
            Show();
        }

        public override void ShowControl(BaseUserControl userControl, string name)
        {
            Menu.MenuItems.Clear();
            base.ShowControl(userControl, name);
        }

        /// <summary>Shows the screen under its key after a stand-in for the screen it returns to.</summary>
        public T Open<T>(T screen, string name, string back) where T : BaseUserControl
        {
            ShowControl(new BaseUserControl(), back);
            ShowControl(screen, name);
            return screen;
        }

        /// <summary>Taps the action of that text.</summary>
        public void Tap(string text)
        {
            Find(Menu.MenuItems, text).PerformClick();
            Application.DoEvents();
        }

        private static MenuItem Find(Menu.MenuItemCollection items, string text)
        {
            foreach (MenuItem item in items)
            {
                MenuItem found = item.Text == text ? item : Find(item.MenuItems, text);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public string Current
        {
            get { return FindCurrrentControl().Name; }
        }

        /// <summary>The texts of the message boxes shown, which are then closed.</summary>
        public static string Messages()
        {
            string texts = "";
            foreach (Form box in Application.OpenForms.OfType<UserMessageBox>().ToList())
            {
                texts += string.Join(" ", Labels(box)) + "\n";
                box.Close();
            }
            return texts;
        }

        private static IEnumerable<string> Labels(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => (c is Label ? new[] { c.Text } : new string[0]).Concat(Labels(c)));
        }

        /// <summary>The screen's own field of that name (what the user types into or reads).</summary>
        public static T Field<T>(object screen, string name)
        {
            return (T)screen.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(screen);
        }

        /// <summary>
        /// The screens are left undisposed, as the app disposes them only at its exit: a disposed LogEntryController
        /// shuts the recorder reader down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Messages();
            Controls.Clear();
            base.Dispose(disposing);
        }
    }
}
