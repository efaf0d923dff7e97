/*
 * Tests the module manager window against a local HTTP repository. RepositoryFixture builds two
 * zipped sample plugins and a modules.json that lists them, compiles the repository program from
 * source, and runs it under mono on a free loopback port. xunit shares that one fixture across the
 * test class. Each test runs in a fresh working directory and points the ModuleRepositoryUri
 * setting at the fixture. A background thread closes every DarkMessageBox and records its caption,
 * so a test never blocks on a dialog and can assert which messages appeared. OpenManager hosts the
 * list in a form; tests then click its buttons and check the pending-action files and
 * PluginLoader.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using DarkUI.Forms;
using FenvaRa;
using torsaFen.ModuleManager;
using Utilities;
using Xunit;

namespace torsaFen.Tests
{
    /// <summary>The repository stand-in, offering Alpha 1.1.0.0 and Beta 1.0.0.0, and the main window.</summary>
    public class RepositoryFixture : IDisposable
    {
        public readonly string Address;
        /// <summary>
        /// A new Guid per fixture keeps concurrent runs apart; Dispose deletes the whole folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "repository-" + Guid.NewGuid());
        private readonly Process _server;

        public RepositoryFixture()
        {
            // Only one main window is created per process; a later fixture reuses the existing
            // instance.
            if (MainView.GetInstance() == null)
                new MainView();
            var modules = new List<string>();
            foreach (var (name, version) in new[] { ("Alpha", "1.1.0.0"), ("Beta", "1.0.0.0") })
            {
                SamplePlugin.Build(Path.Combine(_folder, name, "Plugins"), name, version, "1.0.0");
                ZipFile.CreateFromDirectory(Path.Combine(_folder, name), Path.Combine(_folder, name + ".zip"));
                // The entries carry the same product names and versions the DLLs were built with.
                // FilePathUri is a bare file name next to modules.json in the folder the server is
                // started with.
                modules.Add("{\"Guid\":\"" + Guid.NewGuid() + "\",\"Title\":\"" + name + " module\",\"Description\":\"Sample\",\"Company\":\"Test\","
                    + "\"ProductName\":\"" + name + "\",\"AssemblyVersion\":\"" + version + "\",\"FilePathUri\":\"" + name + ".zip\"}");
            }
            File.WriteAllText(Path.Combine(_folder, "modules.json"), "[" + string.Join(",", modules) + "]");
            // The five parent steps climb from the test binary directory to the repository root,
            // so this path depends on the build output layout.
            string exe = SamplePlugin.Compile(Path.Combine(_folder, "RepositoryStandIn.exe"), File.ReadAllText(Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/RepositoryStandIn/Program.cs")), "System.dll", "System.Web.Extensions.dll");
            // Port 0 lets the operating system pick a free port; the listener is stopped again
            // only to learn that number and free it for the server.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " \"" + _folder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks until the server prints its first line, taken as its ready signal, so no test
            // queries it before it listens.
            _server.StandardOutput.ReadLine();
            // RepositoryErrorLeavesTheListEmpty depends on the ModuleStorage segment here, which
            // it replaces to reach a missing path.
            Address = "http://127.0.0.1:" + port + "/gcs-manager/ModuleStorage/";
        }

        public void Dispose()
        {
            // Waiting for the exit lets the process let go of the folder before the folder is
            // deleted.
            _server.Kill();
            _server.WaitForExit();
            Directory.Delete(_folder, true);
        }
    }

    /// <summary>
    /// xunit builds a new instance for each test, so the constructor and Dispose wrap every single
    /// test.
    /// </summary>
    public class ModuleManagerTests : IClassFixture<RepositoryFixture>, IDisposable
    {
        /// <summary>
        /// The tests change the process-wide current directory, so the old one is kept and restored
        /// in Dispose.
        /// </summary>
        private readonly string _previousDirectory = Directory.GetCurrentDirectory();
        private readonly string _work = Path.Combine(Path.GetTempPath(), "modules-" + Guid.NewGuid());
        private readonly Form _form = new Form { Width = 720, Height = 460 };
        private readonly List<string> _messages = new List<string>();
        private readonly Thread _closer;
        private readonly SynchronizationContext _previousContext = SynchronizationContext.Current;
        /// <summary>
        /// volatile so the closer thread sees the flag that Dispose sets on the test thread.
        /// </summary>
        private volatile bool _done;

        public ModuleManagerTests(RepositoryFixture repository)
        {
            Directory.CreateDirectory(_work);
            // Relative paths such as Plugins, to_be_updated.txt and to_be_deleted.txt then resolve
            // inside _work.
            Directory.SetCurrentDirectory(_work);
            // Settings.Instance is shared by the whole process, and two tests overwrite this key,
            // so each test sets it again.
            Settings.Instance["ModuleRepositoryUri"] = repository.Address;
            // With this context, work posted through SynchronizationContext.Current is dispatched
            // as window messages and runs inside the DoEvents loop in OpenManager.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Closes each message box the module manager shows and records its caption.
            _closer = new Thread(() =>
            {
                while (!_done)
                {
                    // ToList takes a snapshot, because closing a box changes OpenForms while it is
                    // being enumerated.
                    foreach (var box in Application.OpenForms.OfType<DarkMessageBox>().ToList())
                    {
                        // The lock guards additions against the test thread, which reads
                        // _messages.
                        lock (_messages)
                            _messages.Add(box.Text);
                        // Invoke runs Close on the thread that owns the box and waits for it to
                        // finish.
                        box.Invoke(new Action(box.Close));
                    }
                    Thread.Sleep(50);
                }
            });
            _closer.Start();
        }

        public void Dispose()
        {
            _done = true;
            // Joining before the form and context go away means no box is closed after teardown
            // starts.
            _closer.Join();
            _form.Dispose();
            SynchronizationContext.SetSynchronizationContext(_previousContext);
            Directory.SetCurrentDirectory(_previousDirectory);
            // Deleted only after the old directory is restored, since the folder was the current
            // directory until then.
            Directory.Delete(_work, true);
        }

        /// <summary>Opens the module manager and waits until it shows <paramref name="rows"/> rows.</summary>
        private List<ModuleControlUI> OpenManager(int rows, int seconds = 10)
        {
            // Adding the manager and showing the form creates the window handles; the rows then
            // arrive while messages are pumped below.
            _form.Controls.Add(new ModuleManagerUI { Dock = DockStyle.Fill });
            _form.Show();
            DateTime until = DateTime.Now.AddSeconds(seconds);
            // Pumps messages until the row count is reached or the deadline passes. A test
            // expecting no rows therefore always waits the whole timeout, which is why those tests
            // pass 3 seconds.
            while (Rows(_form).Count() < rows && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return Rows(_form).ToList();
        }

        private static IEnumerable<ModuleControlUI> Rows(Control parent)
        {
            // Searches nested containers depth-first but does not look inside a ModuleControlUI
            // itself.
            return parent.Controls.Cast<Control>().SelectMany(c => c is ModuleControlUI row ? new[] { row } : Rows(c));
        }

        [Fact]
        public void ListShowsTheInstalledVersionAndTheButtonsItAllows()
        {
            SamplePlugin.Build(Path.GetFullPath("Plugins"), "Alpha", "1.0.0.0", "1.0.0");
            PluginLoader.LoadPlugins();

            List<ModuleControlUI> rows = OpenManager(2);

            // The names are sorted first, so the order of the rows does not matter.
            Assert.Equal(new[] { "Alpha", "Beta" }, rows.Select(r => r.ProductName).OrderBy(n => n));
            ModuleControlUI alpha = rows.Single(r => r.ProductName == "Alpha");
            Assert.Contains("Installed: 1.0.0.0", alpha.Controls.Cast<Control>().Select(c => c.Text));
            Assert.Equal((false, true, true), (alpha.BTN_Install.Visible, alpha.BTN_Update.Visible, alpha.BTN_Uninstall.Visible));
            ModuleControlUI beta = rows.Single(r => r.ProductName == "Beta");
            Assert.Equal((true, false, false), (beta.BTN_Install.Visible, beta.BTN_Update.Visible, beta.BTN_Uninstall.Visible));
            Assert.Empty(_messages);
        }

        [Fact]
        public void InstallThenNextStartLoadsThePlugin()
        {
            ModuleControlUI beta = OpenManager(2).Single(r => r.ProductName == "Beta");

            // PerformClick runs the handler synchronously. Install only queues the zip name, and
            // ExtractPendingPlugins(true) then carries it out as the next start would.
            beta.BTN_Install.PerformClick();

            Assert.Equal(new[] { "Beta.zip" }, File.ReadAllLines("to_be_updated.txt"));
            Assert.True(PluginLoader.ExtractPendingPlugins(true));
            Assert.Equal("Beta", PluginLoader.LoadPlugins().Single().Name);
            Assert.Empty(_messages);
        }

        [Fact]
        public void UninstallThenNextStartRemovesThePlugin()
        {
            // Installs Beta at exactly the offered version, so only Uninstall may be visible.
            SamplePlugin.Build(Path.GetFullPath("Plugins"), "Beta", "1.0.0.0", "1.0.0");
            PluginLoader.LoadPlugins();
            ModuleControlUI beta = OpenManager(2).Single(r => r.ProductName == "Beta");
            Assert.Equal((false, false, true), (beta.BTN_Install.Visible, beta.BTN_Update.Visible, beta.BTN_Uninstall.Visible));

            beta.BTN_Uninstall.PerformClick();

            // Uninstall queues the product name, not the zip name, and DeletePendingPlugins(true)
            // applies it.
            Assert.Equal(new[] { "Beta" }, File.ReadAllLines("to_be_deleted.txt"));
            Assert.True(PluginLoader.DeletePendingPlugins(true));
            Assert.Empty(PluginLoader.LoadPlugins());
        }

        [Fact]
        public void RepositoryErrorLeavesTheListEmpty()
        {
            // The server still answers at this address, but no module list exists there; the test
            // expects no rows and no message.
            Settings.Instance["ModuleRepositoryUri"] = Settings.Instance["ModuleRepositoryUri"].Replace("ModuleStorage", "Missing");

            Assert.Empty(OpenManager(1, 3));
            Assert.Empty(_messages);
        }

        [Fact]
        public void UnreachableRepositoryShowsAMessage()
        {
            // A loopback port the test expects nothing to listen on, so the connection itself
            // fails and a message captioned Module Manager is expected.
            Settings.Instance["ModuleRepositoryUri"] = "http://127.0.0.1:1/";

            OpenManager(1, 3);

            Assert.Equal(new[] { "Module Manager" }, _messages);
            Assert.Empty(Rows(_form));
        }
    }
}
