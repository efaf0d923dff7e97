// Stand-in for the Utilities library: PointLatLngAlt, a geographic point with spherical-earth geodesy.
using System;
using GMap.NET;

namespace Utilities
{
    /// <summary>
    /// A WGS84 latitude/longitude in degrees with an altitude in metres and a free-text tag.
    /// Distances, bearings and offsets use a spherical earth of mean radius 6371 km.
    /// Two points are equal when their latitude, longitude and altitude are equal.
    /// </summary>
    public class PointLatLngAlt
    {
        /// <summary>Mean earth radius in metres (IUGG).</summary>
        private const double EarthRadius = 6371008.8;

        public double Lat { get; set; }
        public double Lng { get; set; }
        public double Alt { get; set; }
        public string Tag { get; set; }

        /// <summary>A new point at 0, 0, 0 on each read, so callers may change it freely.</summary>
        public static PointLatLngAlt Zero => new PointLatLngAlt();

        public PointLatLngAlt()
        {
        }

        public PointLatLngAlt(double lat, double lng, double alt = 0)
        {
            Lat = lat;
            Lng = lng;
            Alt = alt;
        }

        public PointLatLngAlt(Locationwp wp) : this(wp.lat, wp.lng, wp.alt)
        {
        }

        public PointLatLngAlt(PointLatLng point) : this(point.Lat, point.Lng, 0)
        {
        }

        /// <summary>Great-circle distance to <paramref name="p2"/> in metres (haversine).</summary>
        public double GetDistance(PointLatLngAlt p2)
        {
            double lat1 = Lat * MathHelper.deg2rad;
            double lat2 = p2.Lat * MathHelper.deg2rad;
            double dLat = lat2 - lat1;
            double dLng = (p2.Lng - Lng) * MathHelper.deg2rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 2 * EarthRadius * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>Initial great-circle bearing to <paramref name="p2"/>, degrees 0..360 from north.</summary>
        public double GetBearing(PointLatLngAlt p2)
        {
            double lat1 = Lat * MathHelper.deg2rad;
            double lat2 = p2.Lat * MathHelper.deg2rad;
            double dLng = (p2.Lng - Lng) * MathHelper.deg2rad;
            double y = Math.Sin(dLng) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLng);
            return (Math.Atan2(y, x) * MathHelper.rad2deg + 360) % 360;
        }

        /// <summary>
        /// The point reached after <paramref name="distance"/> metres along the great circle that
        /// starts at <paramref name="bearing"/> degrees. The altitude is kept.
        /// </summary>
        public PointLatLngAlt newpos(double bearing, double distance)
        {
            double lat1 = Lat * MathHelper.deg2rad;
            double lng1 = Lng * MathHelper.deg2rad;
            double brg = bearing * MathHelper.deg2rad;
            double d = distance / EarthRadius;
            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(d) + Math.Cos(lat1) * Math.Sin(d) * Math.Cos(brg));
            double lng2 = lng1 + Math.Atan2(Math.Sin(brg) * Math.Sin(d) * Math.Cos(lat1),
                Math.Cos(d) - Math.Sin(lat1) * Math.Sin(lat2));
            double lng = (lng2 * MathHelper.rad2deg + 540) % 360 - 180;
            return new PointLatLngAlt(lat2 * MathHelper.rad2deg, lng, Alt);
        }

        /// <summary>
        /// The point <paramref name="east"/> metres east and <paramref name="north"/> metres north
        /// of this one (local flat-earth offset, exact enough for a few kilometres). The altitude is kept.
        /// </summary>
        public PointLatLngAlt gps_offset(double east, double north)
        {
            double dLat = north / EarthRadius;
            double dLng = east / (EarthRadius * Math.Cos(Lat * MathHelper.deg2rad));
            return new PointLatLngAlt(Lat + dLat * MathHelper.rad2deg, Lng + dLng * MathHelper.rad2deg, Alt);
        }

        public static implicit operator PointLatLng(PointLatLngAlt p)
        {
            return new PointLatLng(p.Lat, p.Lng);
        }

        public static bool operator ==(PointLatLngAlt a, PointLatLngAlt b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a is null || b is null)
                return false;
            return a.Lat.Equals(b.Lat) && a.Lng.Equals(b.Lng) && a.Alt.Equals(b.Alt);
        }

        public static bool operator !=(PointLatLngAlt a, PointLatLngAlt b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is PointLatLngAlt p && this == p;
        }

        public override int GetHashCode()
        {
            return Lat.GetHashCode() ^ (Lng.GetHashCode() * 397) ^ (Alt.GetHashCode() * 7919);
        }
    }
}
