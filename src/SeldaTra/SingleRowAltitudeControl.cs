using System;
using System.Windows.Forms;
using Utilities;

namespace torsaFen.SeldaTra
{
    /// <summary>
    /// Builds the altitude rows shared by the position editors: the altitude frame, applied at
    /// once to every given waypoint, and the altitude in display units, which only calls onChanged
    /// so that the editor applies it. The altitude row is the last control.
    /// </summary>
    public static class SingleRowAltitudeControl
    {
        private static readonly string[] FrameNames = { "Relative", "Absolute", "Terrain" };
        private static readonly MAVLink.MAV_FRAME[] Frames =
        {
            MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT,
            MAVLink.MAV_FRAME.GLOBAL,
            MAVLink.MAV_FRAME.GLOBAL_TERRAIN_ALT
        };

        public static Control[] GenerateControls(int[] WaypointIDs, Locationwp wp, Action onChanged)
        {
            int frame = Array.IndexOf(Frames, (MAVLink.MAV_FRAME)wp.frame);
            SingleRowComboBox frameRow = new SingleRowComboBox("Altitude frame:", frame < 0 ? "Unknown" : FrameNames[frame], FrameNames);

            SingleRowTextBox altitudeRow = new SingleRowTextBox("Altitude (" + MainView.UnitsConverter.GetAltitudeUnits + "):",
                (float)MainView.UnitsConverter.AltitudeToDisplayUnits(wp.alt), -100000f, 100000f, 5f, false);

            frameRow.OnValueChanged += (sender, e) =>
            {
                // One mission update, after the last waypoint.
                for (int i = 0; i < WaypointIDs.Length; ++i)
                    MainView.Mission.ModifyWaypointFrame(WaypointIDs[i], Frames[frameRow.SelectedIndex], i < WaypointIDs.Length - 1);
            };
            altitudeRow.OnValueChanged += (sender, e) => { onChanged(); };

            return new Control[] { frameRow, altitudeRow };
        }
    }
}
