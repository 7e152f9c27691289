using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QUADETOR.EOBR;
using QUADETOR.Testing.EobrTestAppEmb;
using QUADETOR.Testing.EobrTestAppEmb.Share;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EobrTestApp.Tests
{
    /// <summary>
    /// The technician tool's main form, run on one UI thread (Mono's WinForms keeps to one) and
    /// driven through its menu. Message boxes an action opens are closed and kept in Messages.
    /// </summary>
    public sealed class TestApp : IDisposable
    {
        static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        static Thread uiThread;
        public readonly List<string> Messages = new List<string>();
        readonly string stubDir = Path.Combine(Path.GetTempPath(), "eobr-" + Guid.NewGuid().ToString("N"));
        MainApp form;

        static TestApp()
        {
            uiThread = new Thread(() => { foreach (var a in Queue.GetConsumingEnumerable()) a(); });
            uiThread.IsBackground = true;
            uiThread.Start();
        }

        public TestApp(bool connect = true)
        {
            // Show History saves its dump in the working folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            // A new recorder per test, which drove one trip the hour before: the stand-in keeps its
            // state in EOBR_STUB_DIR.
            Directory.CreateDirectory(stubDir);
            File.WriteAllLines(Path.Combine(stubDir, "eobr_trip.csv"), new[] {
                "start,-3600", "bus,2", "odometer,1000",
                "point,0,1,0,41.8,-87.6", "point,300,1,45,41.8,-87.6", "point,1500,1,0,41.9,-87.9", "point,1800,0,0,41.9,-87.9",
                "diag,1001,2,110,3,2,4,1200,1500", "device,2,CMNS,ISX15,79512345,0", "device,2,BNDX,EC-60,B123456,11" });
            Environment.SetEnvironmentVariable("EOBR_STUB_DIR", stubDir);
            Watch(() => { form = new MainApp(); form.Show(); });
            if (connect)
            {
                Click("Search");
                Click("Initialize");
                Assert.Equal("", string.Join("|", Messages));
            }
        }

        public static IEobrDevice Device { get { return Globals.EobrDevice; } }

        public static T Ui<T>(Func<T> f)
        {
            if (Thread.CurrentThread == uiThread) return f();
            T result = default(T);
            Exception error = null;
            var done = new ManualResetEventSlim();
            Queue.Add(() => { try { result = f(); } catch (Exception ex) { error = ex; } done.Set(); });
            if (!done.Wait(120000)) throw new TimeoutException("UI thread did not answer");
            if (error != null) throw new InvalidOperationException(error.Message, error);
            return result;
        }

        /// <summary>Clicks the menu item with this text, at any level of the form's menu.</summary>
        public void Click(string text)
        {
            Watch(() =>
            {
                MenuItem item = Find(form.Menu.MenuItems, text);
                if (item == null) throw new ArgumentException("no menu item " + text);
                item.PerformClick();
            });
        }

        /// <summary>Reads or changes a control of the screen cached under key.</summary>
        public R On<T, R>(string key, string name, Func<T, R> f) where T : Control
        {
            return Ui(() => f((T)form.FindControl(key).Controls.Find(name, true)[0]));
        }

        public string Text(string key, string name) { return On<Control, string>(key, name, c => c.Text); }

        public void Set(string key, string name, string text) { On<Control, int>(key, name, c => { c.Text = text; return 0; }); }

        /// <summary>Lets the screens' timers run until done holds or the time is up.</summary>
        public bool PumpUntil(Func<bool> done, int ms)
        {
            bool ok = false;
            Watch(() =>
            {
                DateTime end = DateTime.Now.AddMilliseconds(ms);
                while (!(ok = done()) && DateTime.Now < end)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
            });
            return ok;
        }

        public void Dispose()
        {
            Watch(() => { if (!form.IsDisposed) { form.Close(); form.Dispose(); } });
            Directory.Delete(stubDir, true);
        }

        void Watch(Action a)
        {
            Ui(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) => CloseMessageBoxes();
                timer.Start();
                try { a(); Application.DoEvents(); }
                finally { timer.Stop(); timer.Dispose(); }
                return 0;
            });
        }

        void CloseMessageBoxes()
        {
            var boxes = new List<Form>();
            foreach (Form f in Application.OpenForms)
                if (f != form && f.Modal) boxes.Add(f);
            foreach (Form f in boxes)
            {
                // Mono's message box keeps its text in a private field.
                var field = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                Messages.Add(field != null ? (string)field.GetValue(f) : f.Text);
                f.Close();
            }
        }

        static MenuItem Find(Menu.MenuItemCollection items, string text)
        {
            foreach (MenuItem item in items)
            {
                if (item.Text == text) return item;
                MenuItem found = Find(item.MenuItems, text);
                if (found != null) return found;
            }
            return null;
        }
    }
}
