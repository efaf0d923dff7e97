using System.Windows.Forms;
using torsaFen.SeldaTra;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Editor for delay: the wait in seconds, kept in p1 and applied when it changes.
    /// </summary>
    public static class UI_DelayTime
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            SingleRowTextBox delayRow = new SingleRowTextBox("Delay (s):", wp.p1, 0f, 86400f, 1f, true);

            delayRow.OnValueChanged += (sender, e) =>
            {
                MainView.Mission.ModifyParam1(WaypointID, delayRow.Value);
            };

            return new Control[] { delayRow };
        }
    }
}
