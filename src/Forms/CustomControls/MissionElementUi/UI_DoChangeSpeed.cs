using System.Windows.Forms;
using torsaFen.SeldaTra;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Editor for change-speed: the airspeed in m/s, kept in p2 and applied when it changes.
    /// </summary>
    public static class UI_DoChangeSpeed
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            SingleRowTextBox speedRow = new SingleRowTextBox("Speed (m/s):", wp.p2, 0f, 100f, 1f, true);

            speedRow.OnValueChanged += (sender, e) =>
            {
                MainView.Mission.ModifyParam2(WaypointID, speedRow.Value);
            };

            return new Control[] { speedRow };
        }
    }
}
