using System;
using System.Windows.Forms;
using torsaFen.MissionStorage;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_DoChangeSpeed
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            throw new NotImplementedException();
        }
    }
}
