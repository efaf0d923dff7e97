/*
 * Runs the whole main window against a VehicleLink on a serial device path. It checks connecting
 * and telemetry display, which menu entries are enabled, that an armed vehicle's plan cannot be
 * changed, battery setup and plugin loading. StartedMainView builds the window once for the class,
 * from a temporary folder whose Plugins subfolder it fills first. Tests connect through the
 * Vehicle menu when they need a link. Dispose disconnects and frees the link, so the next test
 * starts unlinked. The helpers find menu items by text, walk the control tree, and pump window
 * messages while polling a condition.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using FenvaRa;
using torsaFen.Forms.CustomControls;
using Utilities;
using Xunit;

namespace torsaFen.Tests
{
    /// <summary>
    /// The main window as the program starts it, in a folder whose Plugins/ holds a plugin that
    /// fits, one too new and a native library.
    /// </summary>
    public class StartedMainView : IDisposable
    {
        /// <summary>
        /// A field initializer, so the window is built once when xUnit creates the fixture and is
        /// shared by every test in MainViewTests.
        /// </summary>
        public readonly MainView View = Start();

        private static MainView Start()
        {
            // A random folder under the temp path keeps runs apart. previous is kept so the
            // working directory can be restored.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), previous = Directory.GetCurrentDirectory();
            SamplePlugin.Build(Path.Combine(folder, "Plugins"), "Fits", "1.0.0.0", "1.0.0");
            SamplePlugin.Build(Path.Combine(folder, "Plugins"), "TooNew", "1.0.0.0", "1.0.1");
            // An extra non-plugin file in Plugins, with which the window must still start.
            File.WriteAllBytes(Path.Combine(folder, "Plugins", "native.dll"), new byte[] { 0x7f, (byte)'E', (byte)'L', (byte)'F' });
            // The current directory is switched only around construction and Show, so whatever the
            // window reads relative to it at start comes from folder.
            Directory.SetCurrentDirectory(folder);
            MainView view = new MainView();
            view.Show();
            Directory.SetCurrentDirectory(previous);
            return view;
        }

        public void Dispose()
        {
            View.Dispose();
        }
    }

    public class MainViewTests : IClassFixture<StartedMainView>, IDisposable
    {
        private readonly MainView _view;
        /// <summary>
        /// Set by Connect or directly by a test, and still null when a test never connects, hence
        /// the ?. in Dispose.
        /// </summary>
        private VehicleLink _vehicle;

        public MainViewTests(StartedMainView started)
        {
            _view = started.View;
        }

        public void Dispose()
        {
            // Disconnects only when a test left the link open, so the shared window begins the
            // next test unconnected.
            if (MainView.MavInterface.BaseStream.IsOpen)
                MainView.Disconnect();
            _vehicle?.Dispose();
        }

        /// <summary>Starts the stand-in on /dev/ttyUSB89 and chooses Vehicle > Connect.</summary>
        private void Connect(bool armed)
        {
            // The link is created before the click, so its port exists when Connect scans.
            _vehicle = new VehicleLink("/dev/ttyUSB89", armed);
            Item("Connect").PerformClick();
        }

        /// <summary>Links a pseudo-terminal that sends nothing as port, for the scan to probe.</summary>
        private static Process SilentPort(string port)
        {
            // socat links port to one end of a pseudo-terminal pair. Nothing writes to the other
            // end, so a probe of port gets no reply. UseShellExecute false starts socat directly.
            Process socat = Process.Start(new ProcessStartInfo("socat", $"PTY,link={port},raw,echo=0 PTY,raw,echo=0") { UseShellExecute = false });
            // socat creates the link only after it starts, so this waits until the path exists.
            VehicleLink.WaitFor(() => File.Exists(port));
            return socat;
        }

        private ToolStripMenuItem Item(string text)
        {
            // Flattens the top-level menus and their direct drop-down items, with Prepend putting
            // each top item first. Single requires texts to be unique across both levels.
            return _view.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>().Prepend(m)).Single(i => i.Text == text);
        }

        private static IEnumerable<Control> All(Control parent)
        {
            // Depth-first: each child is followed by its own descendants.
            return parent.Controls.Cast<Control>().SelectMany(c => All(c).Prepend(c));
        }

        /// <summary>Lets the window handle its messages until condition holds, for seconds at most.</summary>
        private static bool Until(Func<bool> condition, double seconds = 10)
        {
            // DoEvents runs the window's message loop on this thread, so updates invoked onto it
            // get applied, and the 5 ms sleep limits busy polling. The condition is checked once
            // more at the end, so the result reflects the last state.
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !condition() && DateTime.Now < end; Thread.Sleep(5))
                Application.DoEvents();
            return condition();
        }

        [Fact]
        public void ConnectShowsTelemetryInTheHorizonAndDisconnectResetsIt()
        {
            bool connected = false;
            // A static event, so this handler stays attached after the test.
            MainView.Connected += (sender, e) => connected = true;
            AHRS_Garmin horizon = All(_view).OfType<AHRS_Garmin>().Single();
            // The status colours are set on the window's thread, as the status texts are.
            Control gps = All(_view).OfType<Label>().Single(l => l.Text == "GPS STATUS");
            // Black serves as a marker: a later change shows the status colour was updated.
            gps.BackColor = System.Drawing.Color.Black;
            bool offThread = false;
            // InvokeRequired is true only on a thread other than the control's, so offThread
            // records any change made from elsewhere.
            gps.BackColorChanged += (sender, e) => offThread |= gps.InvokeRequired;

            // Silent ports made before and after the vehicle's: the scan probes one of them first,
            // whatever order it lists the ports in.
            Process before = SilentPort("/dev/ttyUSB88");
            _vehicle = new VehicleLink("/dev/ttyUSB89", false);
            Process after = SilentPort("/dev/ttyUSB90");
            string message = VehicleLinkTests.MessageShownBy(() => Item("Connect").PerformClick());
            // The silent ports are removed right after connecting: socat is killed and the link
            // paths are deleted.
            foreach (Process silent in new[] { before, after })
                silent.Kill();
            File.Delete("/dev/ttyUSB88");
            File.Delete("/dev/ttyUSB90");

            Assert.Null(message);
            Assert.True(connected);
            // Connect settled on the port where the vehicle answers, not on either silent port.
            Assert.Equal("/dev/ttyUSB89", MainView.MavInterface.BaseStream.PortName);
            // The battery is shown last in a telemetry pass: Disconnect comes between passes.
            Assert.True(Until(() => horizon.Heading != 0 && horizon.Altitude == 50 && All(_view).OfType<Label>().Any(l => l.Text == "76 %") && gps.BackColor != System.Drawing.Color.Black));
            Assert.False(offThread);
            MainView.Disconnect();
            // A telemetry pass may still run after the link closes.
            Assert.False(Until(() => horizon.Altitude != 0, 0.5));
            // new float[5] is five zeros: every horizon value was reset.
            Assert.Equal(new float[5], new[] { horizon.Roll, horizon.Pitch, horizon.Heading, horizon.Airspeed, horizon.Altitude });
        }

        [Fact]
        public void MissionTransfersAreOfferedOnlyWhileConnected()
        {
            // Lists the enabled Vehicle entries in menu order, joined by commas.
            Func<string> offered = () => string.Join(", ", Item("Vehicle").DropDownItems.Cast<ToolStripItem>().Where(i => i.Enabled).Select(i => i.Text));
            Assert.Equal("Connect", offered());

            Connect(false);
            // Once connected, Connect is disabled and the other three entries are enabled.
            Assert.Equal("Disconnect, Read mission from vehicle, Write mission to vehicle", offered());

            Item("Disconnect").PerformClick();
            Assert.Equal("Connect", offered());
        }

        [Fact]
        public void PlanMenuCommandsLeaveTheArmedVehiclesPlanUnchanged()
        {
            // Uses the window's shared mission, so the plan is set up before connecting.
            MissionStorage.Mission mission = MainView.Mission;
            mission.ClearMission();
            mission.AddWP(new Locationwp { id = (ushort)MAVLink.MAV_CMD.WAYPOINT, lat = 48.1, lng = 11.5, alt = 50 });
            mission.AddWP(new Locationwp { id = (ushort)MAVLink.MAV_CMD.WAYPOINT, lat = 48.2, lng = 11.6, alt = 50 });
            // Two moves of waypoint 1 and then one Undo leave one undo entry and one redo entry,
            // so Undo and Redo would each change the plan if allowed.
            mission.ModifyPosition(1, new PointLatLngAlt(48.3, 11.7, 50));
            mission.ModifyPosition(1, new PointLatLngAlt(48.4, 11.8, 50));
            // One move is left to undo and one to redo.
            mission.Undo();
            Func<string> plan = () => string.Join(" ", mission.GetWaypoints().Select(w => w.Waypoint.lat + "," + w.Waypoint.lng));
            string before = plan();
            Connect(true);
            // Polled, since the lock comes only after the vehicle's armed state reaches the
            // window.
            Assert.True(Until(() => MainView.MissionLocked));
            // The stand-in was armed at its start, a few seconds ago.
            Control dock = All(_view).Single(c => c.Name == "DockAHRS");
            // FlightTimeValue is a private field of the dock, reached by reflection.
            Label flightTime = (Label)dock.GetType().GetField("FlightTimeValue", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dock);
            // Must be under a minute but not zero, meaning the flight time is running. The label's
            // text is reported if this fails.
            Assert.True(Until(() => Regex.IsMatch(flightTime.Text, "^00:00:[0-5][0-9]$") && flightTime.Text != "00:00:00"), flightTime.Text);
            // A file dialog that Open plan shows is counted and closed.
            int dialogs = 0;
            // The timer first fires after 2 s and then every second, on a pool thread. It closes
            // every form other than the main window through Invoke. Disposing it when the using
            // block ends stops the checks.
            using (new System.Threading.Timer(state => Application.OpenForms.Cast<Form>().Where(f => !(f is MainView)).ToList().ForEach(f =>
            {
                dialogs++;
                f.Invoke((Action)f.Close);
            }), null, 2000, 1000))
            {
                // Each command runs on this thread, so a modal dialog from Open plan would block
                // here until the timer closed it.
                foreach (string command in new[] { "Reverse mission", "Undo", "Redo", "Open plan..." })
                    Item(command).PerformClick();
            }

            // The plan text is unchanged and no dialog appeared: all four commands were refused
            // while the vehicle was armed.
            Assert.Equal(before, plan());
            Assert.Equal(0, dialogs);
        }

        [Fact]
        public void BatteryChosenInTheHorizonSetsTheVehiclesCapacityAndRebootsIt()
        {
            Connect(false);
            bool rebooted = false;
            // The reboot is detected from the vehicle's COMMAND_ACK for PREFLIGHT_REBOOT_SHUTDOWN.
            MainView.MavInterface.MAV.OnPacketReceived += (sender, packet) => rebooted |= packet.msgid == (uint)MAVLink.MAVLINK_MSG_ID.COMMAND_ACK
                && packet.ToStructure<MAVLink.mavlink_command_ack_t>().command == (ushort)MAVLink.MAV_CMD.PREFLIGHT_REBOOT_SHUTDOWN;
            Control battery = All(_view).OfType<Label>().Single(l => l.Text == "BATTERY");
            // Answers Yes on the confirmation dialog that choosing a battery brings up.
            new Thread(() =>
            {
                Form question;
                while ((question = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "ConfirmationDialog")) == null)
                    Thread.Sleep(50);
                question.Invoke((Action)(() => question.Controls.OfType<Button>().Single(b => b.Text == "Yes").PerformClick()));
            }) { IsBackground = true }.Start();

            // OnClick is protected, so reflection raises a right-click directly on the BATTERY
            // label.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(battery, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0) });
            // The battery menu is a private field of the label's grandparent.
            ToolStrip menu = (ToolStrip)battery.Parent.Parent.GetType().GetField("BatteryTypeMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(battery.Parent.Parent);
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "GD 20 Ah").PerformClick();

            // Reading BAT_CAPACITY back from the vehicle checks that it was written there. The 20
            // Ah choice is expected to give 20000.
            MainView.MavInterface.RequestParam("BAT_CAPACITY");
            Assert.Equal(20000f, MainView.MavInterface.MAV.param["BAT_CAPACITY"].GetValue());
            Assert.True(rebooted);
        }

        [Fact]
        public void PluginsLoadAtStartOnlyWhenTheirVersionFits()
        {
            // Each sample plugin records in AppDomain data that it started, and only Fits is
            // expected to. InstalledPluginsInfo still counts both plugins.
            Assert.Equal(true, AppDomain.CurrentDomain.GetData("Fits started"));
            Assert.Null(AppDomain.CurrentDomain.GetData("TooNew started"));
            Assert.Equal(2, PluginLoader.InstalledPluginsInfo.Count);
        }

        [Fact]
        public void PluginsMenuEntryRunsIt()
        {
            // Only the plugin that loaded gets an entry under Plugins.
            ToolStripItem entry = Item("Plugins").DropDownItems.Cast<ToolStripItem>().Single();

            entry.PerformClick();

            Assert.Equal(new object[] { "Fits", true }, new[] { entry.Text, AppDomain.CurrentDomain.GetData("Fits ran") });
        }
    }
}
