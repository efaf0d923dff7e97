using System;
using System.Windows.Forms;
using torsaFen.MissionStorage;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_CorridorGrid
    {
        public static Control[] GenerateControls(int WaypointID, CorridorMissionItem cGrid)
        {
            throw new NotImplementedException();
        }
    }
}
