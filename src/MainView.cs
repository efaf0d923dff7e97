using System;
using System.Windows.Forms;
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

        public void ExecuteAsAdmin()
        {
            throw new NotImplementedException();
        }
    }
}
