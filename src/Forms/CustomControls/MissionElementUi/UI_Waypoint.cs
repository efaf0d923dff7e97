/*
 * Builds an altitude editor for one or more selected waypoints from the shared altitude rows plus
 * an Apply/Cancel row. Apply writes the altitude to every ID and then forces one mission update.
 * Cancel restores the altitude from wp.
 */
using System.Windows.Forms;
using Utilities;
using torsaFen.SeldaTra;
using System.Collections.Generic;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_Waypoint
    {
        public static Control[] GenerateControls(int[] WaypointIDs, Locationwp wp)
        {
            List<Control> returnControls = new List<Control>();

            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel("Apply", "Cancel", true, true)
            {
                Name = "ApplyButton",
                Visible = false
            };


            Control[] generatedControls = SingleRowAltitudeControl.GenerateControls(WaypointIDs, wp, () => { applyActionButton.Visible = true; });


 


            // The altitude text box is expected to be the last control the altitude helper
            // returns.
            SingleRowTextBox altitudeRow = generatedControls[generatedControls.Length - 1] as SingleRowTextBox;







            applyActionButton.OnApplyPressed += (sender, e) =>
            {
                // Each ID gets the same altitude. Only one mission update is forced, for the first
                // ID. An empty array writes nothing and skips the update.
                for (int i = 0; i < WaypointIDs.Length; ++i)
                    MainView.Mission.ModifyAltitude(WaypointIDs[i], altitudeRow.Value, true);

                if (WaypointIDs.Length > 0)
                {
                    MainView.Mission.ForceMissionUpdate(WaypointIDs[0], MissionStorage.Mission.Action.Modify);
                }
                applyActionButton.Visible = false;
            };

            applyActionButton.OnCancelPressed += (sender, e) =>
            {
                // Cancel restores the altitude of the single wp passed in, even when several
                // waypoints were edited.
                altitudeRow.Value = wp.alt;
                applyActionButton.Visible = false;
            };

            returnControls.Add(applyActionButton);


            returnControls.AddRange(generatedControls);


            return returnControls.ToArray();

        }
    }
}
