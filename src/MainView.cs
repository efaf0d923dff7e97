using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Forms;
using DarkUI.Forms;
using FenvaRa;
using torsaFen.ModuleManager;
using torsaFen.Forms.Docking;
using torsaFen.MissionStorage;
using Utilities;

namespace torsaFen
{
    /// <summary>
    /// The main window. Its static members are the state the docks, the map and the mission code
    /// share: the plan, the vehicle link, the log and the display settings.
    /// </summary>
    public partial class MainView : Form
    {
        public static DLogger.Logger log = new DLogger.Logger(Settings.GetRunningDirectory() + "logs" + System.IO.Path.DirectorySeparatorChar + "torsaFen.log");
        public static Mission Mission = new Mission();
        public static MAVLinkInterface MavInterface = new MAVLinkInterface();
        public static UnitsConverter UnitsConverter = new UnitsConverter();
        public static bool isDayMode = false;
        public static bool isGuidedModeSet = false;
        public static DateTime guidedModeSetTime = DateTime.MinValue;
        public static DockMap _dockMap;
        internal static DockWaypoints _dockWaypoints;

        public static event EventHandler Connected;
        public static event EventHandler Disconnected;
        public static event EventHandler ColorModeSwitched;

        private const string PlanFilter = "Plan (*.plan)|*.plan";

        private static MainView _instance;

        /// <summary>
        /// True while a connected vehicle is armed; the plan is not edited then.
        /// </summary>
        public static bool MissionLocked
        {
            get { return MavInterface.BaseStream.IsOpen && MavInterface.MAV.cs.IsVehicleArmed; }
        }

        public static MainView GetInstance()
        {
            return _instance;
        }

        private ICollection<IPlugin> _plugins = new List<IPlugin>();

        public MainView()
        {
            _instance = this;
            InitializeComponent();
            Text = "torsaFen " + ProductVersion;

            // The map comes first: the other docks hook it when they are built.
            _dockMap = new DockMap();
            _dockWaypoints = new DockWaypoints();
            DockPanel.AddContent(_dockMap);
            DockPanel.AddContent(_dockWaypoints);
            DockPanel.AddContent(new DockWaypointManager());
            DockAHRS dockAHRS = new DockAHRS();
            DockPanel.AddContent(dockAHRS);
            DockPanel.AddContent(new DockElevationPlot());

            HookEvents();

            // The horizon follows the link only while it is open, and is reset when it closes.
            Disconnected += (sender, e) =>
            {
                MavInterface.MAV.cs.Detach(dockAHRS);
                dockAHRS.ResetState();
            };
        }

        private void HookEvents()
        {
            Load += (sender, e) => LoadPlugins();
            FormClosing += (sender, e) =>
            {
                foreach (IPlugin plugin in _plugins)
                    plugin.RunOnClose();
                if (MavInterface.BaseStream.IsOpen)
                    Disconnect();
            };

            Connected += (sender, e) => OfferLinkCommands(true);
            Disconnected += (sender, e) => OfferLinkCommands(false);
            connectToolStripMenuItem.Click += (sender, e) =>
            {
                if (!MavInterface.BaseStream.IsOpen)
                    Connect();
            };
            disconnectToolStripMenuItem.Click += (sender, e) => Disconnect();
            readMissionToolStripMenuItem.Click += (sender, e) => Task.Run(() => Mission.DownloadWPS(SyncProgress));
            writeMissionToolStripMenuItem.Click += (sender, e) => Task.Run(() => Mission.UploadWPS(SyncProgress));
            openPlanToolStripMenuItem.Click += Unlocked((sender, e) =>
            {
                using (OpenFileDialog dialog = new OpenFileDialog { Filter = PlanFilter })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        Mission.LoadFromFile(dialog.FileName);
                }
            });
            savePlanToolStripMenuItem.Click += (sender, e) =>
            {
                using (SaveFileDialog dialog = new SaveFileDialog { Filter = PlanFilter, FileName = Mission.MissionFilename })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        Mission.SaveToFile(dialog.FileName);
                }
            };
            exportCsvToolStripMenuItem.Click += (sender, e) =>
            {
                using (SaveFileDialog dialog = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv" })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        Mission.SaveToFile_CSV(dialog.FileName);
                }
            };
            reverseMissionToolStripMenuItem.Click += Unlocked((sender, e) => Mission.ReverseMission());
            undoToolStripMenuItem.Click += Unlocked((sender, e) => Mission.Undo());
            redoToolStripMenuItem.Click += Unlocked((sender, e) => Mission.Redo());
            moduleManagerToolStripMenuItem.Click += (sender, e) => DockPanel.AddContent(new ModuleManagerUI { DockText = "Module manager" });
        }

        /// <summary>
        /// Offers Connect only while disconnected, and Disconnect and the mission transfers only
        /// while connected.
        /// </summary>
        private void OfferLinkCommands(bool connected)
        {
            connectToolStripMenuItem.Enabled = !connected;
            disconnectToolStripMenuItem.Enabled = readMissionToolStripMenuItem.Enabled = writeMissionToolStripMenuItem.Enabled = connected;
        }

        /// <summary>
        /// A plan command that does nothing while the plan is locked (MissionLocked), as the map
        /// refuses edits then.
        /// </summary>
        private static EventHandler Unlocked(EventHandler command)
        {
            return (sender, e) =>
            {
                if (!MissionLocked)
                    command(sender, e);
            };
        }

        /// <summary>
        /// Carries out the plugin removals and updates left by the module manager, then loads the
        /// plugins, docks their windows and gives each a menu entry, named by the plugin, that runs
        /// it, under the main-menu entry its MenuPath names. When a pending step needs admin rights
        /// the program restarts instead, and the new instance loads them.
        /// </summary>
        private void LoadPlugins()
        {
            bool isAdmin = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            if (!PluginLoader.DeletePendingPlugins(isAdmin) || !PluginLoader.ExtractPendingPlugins(isAdmin))
                return;
            _plugins = PluginLoader.LoadPlugins() ?? new List<IPlugin>();
            foreach (IPlugin plugin in _plugins)
            {
                plugin.RunOnStart();
                if (plugin.pluginUI != null)
                    DockPanel.AddContent(plugin.pluginUI);
                ToolStripMenuItem menu = MainMenu.Items.OfType<ToolStripMenuItem>().FirstOrDefault(item => item.Text == plugin.MenuPath);
                if (menu == null)
                    MainMenu.Items.Add(menu = new ToolStripMenuItem(plugin.MenuPath));
                menu.DropDownItems.Add(plugin.Name, null, (sender, e) => plugin.Run());
            }
        }

        /// <summary>
        /// Finds the vehicle's port with SerialScan, resets the telemetry state, opens the link on
        /// that port and raises Connected. When no port answers or the port does not open, the
        /// user is told and nothing is raised.
        /// </summary>
        public static void Connect()
        {
            SerialScan.Scan();
            if (!SerialScan.foundport)
            {
                DarkMessageBox.ShowWarning("No vehicle found on the serial ports.", "Connect", DarkDialogButton.Ok);
                return;
            }
            try
            {
                // Reset before the link's threads start, so no telemetry pass holds the state.
                MavInterface.MAV.cs.ResetInternals();
                MavInterface.MAV.cs.ResetState();
                MavInterface.BaseStream.PortName = SerialScan.portName;
                // SerialScan keeps only the port's name; 57600 is the rate it tries first.
                MavInterface.BaseStream.BaudRate = 57600;
                MavInterface.Open();
            }
            catch (Exception ex)
            {
                log.Error("MainView: Unable to open " + SerialScan.portName, ex);
                DarkMessageBox.ShowError("Unable to open " + SerialScan.portName + ".", "Connect", DarkDialogButton.Ok);
                return;
            }
            Connected?.Invoke(null, EventArgs.Empty);

            // DockAHRS takes the battery thresholds from the parameter list: ask the vehicle.
            Task.Run(() =>
            {
                try
                {
                    MavInterface.RequestParam("BAT_LOW_THR");
                    MavInterface.RequestParam("BAT_CRIT_THR");
                }
                catch (Exception ex)
                {
                    log.Warning("MainView: Battery thresholds not read.", ex);
                }
            });
        }

        public static void Disconnect()
        {
            MavInterface.Close();
            Disconnected?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Starts the program again, with admin rights where the system asks for them, and closes
        /// this instance.
        /// </summary>
        public void ExecuteAsAdmin()
        {
            ProcessStartInfo info = Type.GetType("Mono.Runtime") != null
                ? new ProcessStartInfo("mono", "\"" + Application.ExecutablePath + "\"") { UseShellExecute = false }
                : new ProcessStartInfo(Application.ExecutablePath) { Verb = "runas" };
            info.WorkingDirectory = Environment.CurrentDirectory;
            Process.Start(info);
            Close();
        }
    }
}
