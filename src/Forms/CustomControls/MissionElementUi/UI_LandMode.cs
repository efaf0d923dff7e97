using System.Windows.Forms;
using torsaFen.SeldaTra;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Editor for the land commands: switches the landing between VTOL and airplane landing by
    /// changing the command, which keeps the position and resets the landing defaults.
    /// </summary>
    public static class UI_LandMode
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            SingleRowComboBox landModeRow = new SingleRowComboBox("Mode:",
                wp.id == (ushort)MAVLink.MAV_CMD.VTOL_LAND ? "VTOL landing" : "Airplane landing", new string[] { "VTOL landing", "Airplane landing" });

            landModeRow.OnValueChanged += (sender, e) =>
            {
                MainView.Mission.ModifyCommand(WaypointID, (ushort)(landModeRow.SelectedIndex == 0 ? MAVLink.MAV_CMD.VTOL_LAND : MAVLink.MAV_CMD.LAND));
            };

            return new Control[] { landModeRow };
        }
    }
}
