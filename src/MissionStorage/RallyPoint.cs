using Utilities;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Emergency landing point. Its Locationwp carries the RALLY_POINT command, so it can be sent
    /// on the rally list as it is.
    /// </summary>
    public class RallyPoint
    {
        public Locationwp Waypoint { get; set; }

        public RallyPoint(Locationwp wp)
        {
            Waypoint = wp;
        }

        public RallyPoint(PointLatLngAlt p)
        {
            Locationwp wp = new Locationwp();
            wp.id = (ushort)MAVLink.MAV_CMD.RALLY_POINT;
            wp.lat = p.Lat;
            wp.lng = p.Lng;
            wp.alt = (float)p.Alt;
            wp.frame = (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT;
            Waypoint = wp;
        }
    }
}
