/*
 * Builds the one-row editor for a loiter-unlimited item's radius, held in p3. The radius is shown
 * in display units and bounded from 0 to the display equivalent of 100000, and each change is
 * written back to the plan.
 */
using System.Windows.Forms;
using torsaFen.SeldaTra;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Editor for loiter-unlimited: the loiter radius (held in p3), applied when it changes.
    /// </summary>
    public static class UI_LoiterUnlim
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            SingleRowTextBox radiusRow = new SingleRowTextBox("Radius (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p3), 0f, (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000), 10f, true);

            radiusRow.OnValueChanged += (sender, e) =>
            {
                // The row holds display units, so the value is converted back to keep p3 in
                // autopilot units.
                MainView.Mission.ModifyLoiterRadius(WaypointID, (float)MainView.UnitsConverter.DistanceToApUnits(radiusRow.Value));
            };

            return new Control[] { radiusRow };
        }
    }
}
