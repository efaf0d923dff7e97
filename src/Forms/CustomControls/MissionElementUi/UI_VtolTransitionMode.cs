/*
 * Shows a single combo box for a VTOL transition's target state, read from param1. The choice is
 * written back to param1 as soon as it changes, with no Apply step.
 */
using torsaFen.SeldaTra;
using System.Collections.Generic;
using System.Windows.Forms;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_VtolTransitionMode        
    {

        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            List<Control> returnControls = new List<Control>();




            // A param1 of MC shows "Copter mode" and FW shows "Airplane mode". Any other value
            // shows "Unknown mode", which is not one of the two items offered.
            string shortModeName = "";
            if (wp.p1 == (float)MAVLink.MAV_VTOL_STATE.MC)
            {
                shortModeName = "Copter mode";
            }
            else
            if (wp.p1 == (float)MAVLink.MAV_VTOL_STATE.FW)
            {
                shortModeName = "Airplane mode";
            }
            else
                shortModeName = "Unknown mode";

            SingleRowComboBox transitionModeRow = new SingleRowComboBox("Mode:", shortModeName, new string[] { "Copter mode", "Airplane mode" });

            transitionModeRow.OnValueChanged += (sender, e) =>
            {
                // Index 0 maps to MC and index 1 to FW, which assumes FW follows MC.
                MainView.Mission.ModifyParam1(WaypointID, transitionModeRow.SelectedIndex + (int)MAVLink.MAV_VTOL_STATE.MC, false);
            };

            returnControls.Add(transitionModeRow);
            return returnControls.ToArray();

        }
    }
}
