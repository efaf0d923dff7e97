/*
 * Builds the rows that edit one fence item: an inclusion/exclusion selector for every fence, plus
 * a radius row for circle fences only, with each change passed straight to the mission.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using torsaFen.SeldaTra;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Editor for one fence (WaypointID is its index in the fence list): inclusion or exclusion,
    /// and for a circle its radius in p1; each applied when it changes.
    /// </summary>
    public static class UI_GeofenceMode
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            List<Control> returnControls = new List<Control>();
            string[] modes = { "Inclusion", "Exclusion" };
            // Only the two exclusion commands count as exclusion; any other id starts the selector
            // on Inclusion.
            bool exclusion = wp.id == (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION
                || wp.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION;

            SingleRowComboBox modeRow = new SingleRowComboBox("Fence:", modes[exclusion ? 1 : 0], modes);
            modeRow.OnValueChanged += (sender, e) =>
            {
                // Index 1 is Exclusion, so ModifyFence receives true for exclusion and false for
                // inclusion.
                MainView.Mission.ModifyFence(WaypointID, modeRow.SelectedIndex == 1);
            };

            // Polygon vertices get no radius row, so for them only the mode selector is returned.
            if (wp.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION || wp.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION)
            {
                // The radius is read from p1 and bounded to 1 through 100000 stored units, shown
                // in display units, stepping by 10.
                SingleRowTextBox radiusRow = new SingleRowTextBox("Radius (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p1), (float)MainView.UnitsConverter.DistanceToDisplayUnits(1),
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000), 10f, true);
                radiusRow.OnValueChanged += (sender, e) =>
                {
                    MainView.Mission.ModifyFenceRadius(WaypointID, (float)MainView.UnitsConverter.DistanceToApUnits(radiusRow.Value));
                };
                returnControls.Add(radiusRow);
            }

            // Added in reverse of display order.
            returnControls.Add(modeRow);
            return returnControls.ToArray();
        }
    }
}
