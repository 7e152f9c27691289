/*
 * Launches the service executable under mono with a fixed port and a fresh state folder, then
 * polls the configured web service URL until it answers. Once it answers, it activates the device
 * and logs in, so every test using the fixture starts from an activated, logged-in state. Output
 * lines from the process are gathered into Calls. Dispose stops the process and removes the state
 * folder. Parallel test runs are turned off because all tests share that port, the local database
 * file and the global settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Services.Tests
{
    /// <summary>
    /// Starts the web services stand-in (stubs/services) on the port of ConfigFiles/AppSettings.config with a new
    /// state folder, on a new local database.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        readonly Process server;
        /// <summary>The operations the stand-in received, from its output.</summary>
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// Named with a fresh GUID so each fixture gets its own folder; it is passed to the process
        /// as its last argument and deleted recursively in Dispose.
        /// </summary>
        public readonly string State = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));

        public ServiceFixture()
        {
            string home = AppDomain.CurrentDomain.BaseDirectory;
            // Removing the database file makes each run start from an empty local store;
            // File.Delete does nothing if the file is absent.
            File.Delete(Path.Combine(home, "DataFiles", "QUADETOR.sdf"));
            string root = home;
            // Climbs from the output directory until an ancestor holds stubs/services; TrimEnd
            // lets GetDirectoryName return the real parent when the path ends in a slash.
            while (!Directory.Exists(Path.Combine(root, "stubs", "services")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(root, "stubs/services/bin/Debug/QUADETORServiceStub.exe") + "\" 8736 \"" + State + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            // Output events arrive on another thread, so adds lock Calls, the same lock tests take
            // before reading.
            server.OutputDataReceived += (sender, e) => { lock (Calls) { Calls.Add(e.Data); } };
            server.BeginOutputReadLine();
            // Retries every 100 ms, about 30 seconds in all; the filter stops catching once the
            // limit passes or the process exits, so the WebException escapes and fixture
            // construction fails.
            for (int i = 0; ; i++)
            {
                try
                {
                    WebRequest.Create(Globals.AppSettings.QuadetorWebServiceUrl).GetResponse().Close();
                    break;
                }
                catch (WebException) when (i < 300 && !server.HasExited)
                {
                    Thread.Sleep(100);
                }
            }
            // The device is activated with the demo company and John Smith logged in.
            LoginController login = new LoginController();
            Assert.True(login.DownloadCompanyConfig("DEMO-1234"));
            Assert.True(login.PerformLogin("jsmith", "drive1"));
        }

        public void Dispose()
        {
            // WaitForExit ensures the process has released the folder before it is deleted.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(State, true);
        }
    }
}
