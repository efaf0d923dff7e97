using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using DarkUI.Forms;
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
        public static DateTime isGuidedModeSetTime = DateTime.MinValue;
        public static DockMap _dockMap;
        internal static DockWaypoints _dockWaypoints;

        public static event EventHandler Connected;
        public static event EventHandler Disconnected;
        public static event EventHandler ColorModeSwitched;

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

        public MainView()
        {
            _instance = this;
            Text = "torsaFen";
            Width = 1280;
            Height = 800;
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

        public void ExecuteAsAdmin()
        {
            throw new NotImplementedException();
        }
    }
}
