// Stand-in for the GMap.NET core types: geographic and pixel points, the geocoder status and the
// web-mercator projection the map control draws with.
using System;

namespace GMap.NET
{
    /// <summary>
    /// A geographic point in degrees (WGS84 latitude and longitude).
    /// </summary>
    public struct PointLatLng
    {
        private double _lat;
        private double _lng;

        public PointLatLng(double lat, double lng)
        {
            _lat = lat;
            _lng = lng;
        }

        public double Lat { get => _lat; set => _lat = value; }

        public double Lng { get => _lng; set => _lng = value; }

        public static bool operator ==(PointLatLng a, PointLatLng b) => a._lat == b._lat && a._lng == b._lng;

        public static bool operator !=(PointLatLng a, PointLatLng b) => !(a == b);

        public override bool Equals(object obj) => obj is PointLatLng p && p == this;

        public override int GetHashCode() => _lat.GetHashCode() ^ (_lng.GetHashCode() * 397);

        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{{Lat={0}, Lng={1}}}", _lat, _lng);
    }

    /// <summary>
    /// A point in map pixels (control-local or world), with 64-bit coordinates because the world
    /// at high zoom levels is wider than an int.
    /// </summary>
    public struct GPoint
    {
        public GPoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        public long X { get; set; }

        public long Y { get; set; }

        public static GPoint operator +(GPoint a, GPoint b) => new GPoint(a.X + b.X, a.Y + b.Y);

        public override string ToString() => "{X=" + X + ", Y=" + Y + "}";
    }

    /// <summary>
    /// Result of a geocoder lookup. No geocoder is reachable here, so lookups end in
    /// <see cref="UNKNOWN_ERROR"/>.
    /// </summary>
    public enum GeoCoderStatusCode
    {
        UNKNOWN_ERROR = -1,
    }

    /// <summary>
    /// Spherical web-mercator projection with 256-pixel tiles: at zoom z the world is
    /// 256 * 2^z pixels wide and high, (0, 0) at 180°W and about 85.05°N.
    /// </summary>
    internal static class MercatorProjection
    {
        public const double MaxLatitude = 85.05112877980659;
        public const double EarthRadius = 6371000.0;

        public static double WorldSize(double zoom) => 256.0 * Math.Pow(2.0, zoom);

        /// <summary>Latitude and longitude to world pixels (fractional) at the given zoom.</summary>
        public static void ToPixel(PointLatLng p, double zoom, out double x, out double y)
        {
            double size = WorldSize(zoom);
            double lat = Math.Max(-MaxLatitude, Math.Min(MaxLatitude, p.Lat));
            double sin = Math.Sin(lat * Math.PI / 180.0);
            x = (p.Lng + 180.0) / 360.0 * size;
            y = (0.5 - Math.Log((1.0 + sin) / (1.0 - sin)) / (4.0 * Math.PI)) * size;
        }

        /// <summary>World pixels at the given zoom to latitude and longitude.</summary>
        public static PointLatLng FromPixel(double x, double y, double zoom)
        {
            double size = WorldSize(zoom);
            double lng = x / size * 360.0 - 180.0;
            double n = Math.PI * (1.0 - 2.0 * y / size);
            double lat = Math.Atan(Math.Sinh(n)) * 180.0 / Math.PI;
            return new PointLatLng(lat, lng);
        }

        /// <summary>Great-circle distance in metres (haversine).</summary>
        public static double DistanceMetres(PointLatLng a, PointLatLng b)
        {
            double rad = Math.PI / 180.0;
            double dLat = (b.Lat - a.Lat) * rad;
            double dLng = (b.Lng - a.Lng) * rad;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(a.Lat * rad) * Math.Cos(b.Lat * rad) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 2.0 * EarthRadius * Math.Asin(Math.Min(1.0, Math.Sqrt(h)));
        }
    }
}
