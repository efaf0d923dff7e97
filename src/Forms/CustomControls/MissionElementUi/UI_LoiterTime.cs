using System.Windows.Forms;
using torsaFen.SeldaTra;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Editor for loiter-time: the time in p1 and the loiter radius, each applied when it changes.
    /// </summary>
    public static class UI_LoiterTime
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            SingleRowTextBox timeRow = new SingleRowTextBox("Time (s):", wp.p1, 0f, 86400f, 10f, true);
            SingleRowTextBox radiusRow = new SingleRowTextBox("Radius (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p3), 0f, (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000), 10f, true);

            timeRow.OnValueChanged += (sender, e) =>
            {
                MainView.Mission.ModifyParam1(WaypointID, timeRow.Value);
            };
            radiusRow.OnValueChanged += (sender, e) =>
            {
                MainView.Mission.ModifyLoiterRadius(WaypointID, (float)MainView.UnitsConverter.DistanceToApUnits(radiusRow.Value));
            };

            // Added in reverse of display order.
            return new Control[] { radiusRow, timeRow };
        }
    }
}
