using torsaFen.SeldaTra;
using System.Collections.Generic;
using System.Windows.Forms;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_VtolTransitionMode        
    {

        /// <summary>
        /// Offers only copter and airplane; any other stored state shows as "Unknown mode" until
        /// changed.
        /// </summary>
        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            List<Control> returnControls = new List<Control>();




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
                // Index 0 maps to 3 and index 1 to 4, which assumes MC and FW equal those values.
                MainView.Mission.ModifyParam1(WaypointID, transitionModeRow.SelectedIndex + 3, false);
            };

            returnControls.Add(transitionModeRow);
            return returnControls.ToArray();

        }
    }
}
