using System;
using System.Collections.Generic;
using System.Windows.Forms;
using torsaFen.SeldaTra;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Editor for camera control: the action in p1 (0 trigger, 2 recording, 3 day/IR, 26 camera
    /// mode) and, for all but the trigger, its setting in p2; each applied when it changes.
    /// </summary>
    public static class UI_DoDigicamControl
    {
        private static readonly string[] Actions = { "Trigger camera", "Recording control", "IR status Day/Night", "Change camera mode" };
        private static readonly float[] ActionParam1 = { 0f, 2f, 3f, 26f };
        // Settings of each action with their p2 values; the first is the one stored as 0.
        private static readonly string[][] Settings = { null, new[] { "Record off", "Record on" }, new[] { "Day mode", "IR mode" }, new[] { "Stow", "Pilot" } };
        private static readonly float[][] SettingParam2 = { null, new[] { 0f, 1f }, new[] { 0f, 1f }, new[] { 0f, -35f } };

        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            List<Control> returnControls = new List<Control>();

            int action = Math.Max(Array.IndexOf(ActionParam1, wp.p1), 0);
            SingleRowComboBox actionRow = new SingleRowComboBox("Action:", Actions[action], Actions);
            actionRow.OnValueChanged += (sender, e) =>
            {
                if (actionRow.SelectedIndex == 0)
                {
                    // A plain trigger: all params cleared, the shot flag (lat field) set.
                    MainView.Mission.ModifyParams(WaypointID, 0, 0, 0, 0, true);
                    MainView.Mission.ModifyPosition(WaypointID, new PointLatLngAlt(1, 0, 0), true, false);
                }
                else
                {
                    MainView.Mission.ModifyParam1(WaypointID, ActionParam1[actionRow.SelectedIndex]);
                }
            };

            if (action > 0)
            {
                SingleRowComboBox settingRow = new SingleRowComboBox("Setting:", Settings[action][wp.p2 != 0 ? 1 : 0], Settings[action]);
                settingRow.OnValueChanged += (sender, e) =>
                {
                    MainView.Mission.ModifyParam2(WaypointID, SettingParam2[action][settingRow.SelectedIndex]);
                };
                returnControls.Add(settingRow);
            }

            // Added in reverse of display order.
            returnControls.Add(actionRow);
            return returnControls.ToArray();
        }
    }
}
