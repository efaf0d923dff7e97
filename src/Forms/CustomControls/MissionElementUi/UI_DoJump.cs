using System.Windows.Forms;
using torsaFen.SeldaTra;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Editor for jump: the target waypoint number in p1 and the repeat count in p2, each applied
    /// as a whole number when it changes.
    /// </summary>
    public static class UI_DoJump
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            SingleRowTextBox targetRow = new SingleRowTextBox("Jump to waypoint:", wp.p1, 0f, 65535f, 1f, true);
            SingleRowTextBox repeatRow = new SingleRowTextBox("Repeat:", wp.p2, 0f, 65535f, 1f, true);

            targetRow.OnValueChanged += (sender, e) =>
            {
                MainView.Mission.ModifyParam1(WaypointID, (int)targetRow.Value);
            };
            repeatRow.OnValueChanged += (sender, e) =>
            {
                MainView.Mission.ModifyParam2(WaypointID, (int)repeatRow.Value);
            };

            // Added in reverse of display order.
            return new Control[] { repeatRow, targetRow };
        }
    }
}
