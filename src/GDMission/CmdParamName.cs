using System.Collections.Generic;

namespace torsaFen.GDMission
{
    /// <summary>
    /// Readable names of the mission commands the editors handle, keyed by their MAV_CMD name. The
    /// order of the table is the order of the change-command menus.
    /// </summary>
    public static class CmdParamName
    {
        private static readonly Dictionary<string, string> _names = new Dictionary<string, string>
        {
            { "WAYPOINT", "Waypoint" },
            { "TAKEOFF", "Takeoff" },
            { "VTOL_TAKEOFF", "VTOL takeoff" },
            { "LAND", "Land" },
            { "VTOL_LAND", "VTOL land" },
            { "DO_VTOL_TRANSITION", "VTOL transition" },
            { "DO_LAND_START", "Landing sequence start" },
            { "LOITER_UNLIM", "Loiter unlimited" },
            { "LOITER_TIME", "Loiter time" },
            { "LOITER_TO_ALT", "Loiter to altitude" },
            { "RETURN_TO_LAUNCH", "Return to launch" },
            { "DO_CHANGE_SPEED", "Change speed" },
            { "DO_SET_CAM_TRIGG_DIST", "Camera trigger distance" },
            { "DO_DIGICAM_CONTROL", "Camera control" },
            { "DO_SET_ROI_LOCATION", "Region of interest" },
            { "DELAY", "Delay" },
            { "DO_JUMP", "Jump" },
            { "SURVEY_GRID_PATTERN", "Survey grid" },
            { "CORRIDOR_GRID_PATTERN", "Corridor grid" },
        };

        public static Dictionary<string, string> GetValue()
        {
            return _names;
        }
    }
}
