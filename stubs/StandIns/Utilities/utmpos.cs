// Stand-in for the Utilities library: utmpos, a UTM coordinate converted to latitude/longitude with ProjNET.
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace Utilities
{
    /// <summary>
    /// A WGS84 UTM position: easting x and northing y in metres, and the zone 1..60, negative for
    /// the southern hemisphere (northing from the false origin 10,000 km south).
    /// </summary>
    public class utmpos
    {
        private readonly double _x;
        private readonly double _y;
        private readonly int _zone;

        public utmpos(double x, double y, int zone)
        {
            _x = x;
            _y = y;
            _zone = zone;
        }

        /// <summary>The latitude/longitude (degrees) of this position, altitude 0.</summary>
        public PointLatLngAlt ToLLA()
        {
            var utm = ProjectedCoordinateSystem.WGS84_UTM(System.Math.Abs(_zone), _zone >= 0);
            var trans = new CoordinateTransformationFactory().CreateFromCoordinateSystems(utm, GeographicCoordinateSystem.WGS84);
            double[] lngLat = trans.MathTransform.Transform(new[] { _x, _y });
            return new PointLatLngAlt(lngLat[1], lngLat[0], 0);
        }
    }
}
