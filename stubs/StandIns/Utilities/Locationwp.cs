// Stand-in for the Utilities library: Locationwp, one mission item as sent over MAVLink.
namespace Utilities
{
    /// <summary>
    /// A mission item: MAV_CMD id, the four command parameters, position (degrees, metres) and
    /// MAV_FRAME. A value type; every copy is independent.
    /// </summary>
    public struct Locationwp
    {
        public ushort id;
        public float p1;
        public float p2;
        public float p3;
        public float p4;
        public double lat;
        public double lng;
        public float alt;
        public byte frame;

        /// <summary>Sets position, command and frame on this copy and returns it.</summary>
        public Locationwp Set(double lat, double lng, double alt, ushort id, byte frame)
        {
            this.lat = lat;
            this.lng = lng;
            this.alt = (float)alt;
            this.id = id;
            this.frame = frame;
            return this;
        }

        public PointLatLngAlt toLatLonAlt()
        {
            return new PointLatLngAlt(lat, lng, alt);
        }
    }
}
