/*
 * Builds the one row that edits the camera trigger distance, converting between the units stored
 * in p1 and the user's display units.
 */
using System.Windows.Forms;
using torsaFen.SeldaTra;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Editor for the camera trigger distance, kept in p1 (0 stops triggering) and applied when it
    /// changes.
    /// </summary>
    public static class UI_DoSetCameraTrigger
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            // The current value and the 100000 upper bound are both converted to display units, so
            // the limit follows whichever unit is shown.
            SingleRowTextBox distanceRow = new SingleRowTextBox("Trigger distance (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p1), 0f, (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000), 1f, true);

            distanceRow.OnValueChanged += (sender, e) =>
            {
                // The edited value is in display units and is converted back before it is stored
                // in p1.
                MainView.Mission.ModifyParam1(WaypointID, (float)MainView.UnitsConverter.DistanceToApUnits(distanceRow.Value));
            };

            return new Control[] { distanceRow };
        }
    }
}
