/*
 * Represents one fence zone. Bounds holds polygon vertices, and Waypoint holds a MAVLink fence
 * command whose id selects polygon or circle, inclusion or exclusion. CheckGeofenceViolation
 * dispatches on that id to a polygon or distance test, so Waypoint must be set before calling it;
 * the point-based constructor only builds a square.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace torsaFen.MissionStorage
{
    public class GeoFence : IDisposable
    {
        public List<PointLatLngAlt> Bounds { set; get; }
        public Locationwp Waypoint { set; get; }

        public GeoFence()
        {
            Bounds = new List<PointLatLngAlt>();
        }

        public GeoFence(Locationwp wp)
        {
            Bounds = new List<PointLatLngAlt>();
            Waypoint = wp;
        }

        /// <summary>
        /// Corners are added in order around the square, so consecutive vertices form its edges for
        /// IsPointInPolygon.
        /// </summary>
        public GeoFence(PointLatLngAlt p, int offset = 100)
        {
            Bounds = new List<PointLatLngAlt>();

            Bounds.Add(p.gps_offset(-offset, -offset));
            Bounds.Add(p.gps_offset(-offset, +offset));
            Bounds.Add(p.gps_offset(+offset, +offset));
            Bounds.Add(p.gps_offset(+offset, -offset));
        }

        public bool CheckGeofenceViolation(PointLatLngAlt point)
        {
            switch (Waypoint.id)
            {
                case (int)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION:
                    if (IsPointInPolygon(point))
                        return false;
                    else
                        return true;

                case (int)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION:
                    if (IsPointInPolygon(point))
                        return true;
                    else
                        return false;

                case (int)MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION:
                    if (IsPointInCircle(point, Waypoint.p1))
                        return false;
                    else
                        return true;

                case (int)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION:
                    if (IsPointInCircle(point, Waypoint.p1))
                        return true;
                    else
                        return false;

                // Any other command id reports a violation.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Even-odd crossing test along the latitude axis. With empty Bounds, j is -1, the loop
        /// never runs and the result is false.
        /// </summary>
        private bool IsPointInPolygon(PointLatLngAlt testPoint)
        {
            bool result = false;

            int j = Bounds.Count() - 1;

            for (int i = 0; i < Bounds.Count(); i++)
            {
                // The half-open comparison counts a vertex at the test longitude once and ensures
                // the two longitudes differ, so the division below is never by zero.
                if ((Bounds[i].Lng < testPoint.Lng && Bounds[j].Lng >= testPoint.Lng || Bounds[j].Lng < testPoint.Lng && Bounds[i].Lng >= testPoint.Lng))
                {
                    // Computes the edge's latitude at the test longitude; each crossing below the
                    // point flips the result. For example, a square spanning Lat 0..2 and Lng 0..2
                    // with point (1,1): only the Lat 0 edge counts, giving one flip, so the point
                    // is inside.
                    if (Bounds[i].Lat + (testPoint.Lng - Bounds[i].Lng) / (Bounds[j].Lng - Bounds[i].Lng) * (Bounds[j].Lat - Bounds[i].Lat) < testPoint.Lat)
                    {
                        result = !result;
                    }
                }

                j = i;
            }

            return result;
        }

        private bool IsPointInCircle(PointLatLngAlt testPoint, float radius)
        {
            // The radius comes from Waypoint.p1; a point exactly at that distance counts as
            // inside.
            if (Waypoint.toLatLonAlt().GetDistance(testPoint) <= radius)
                return true;

            return false;
        }

        public void Dispose()
        {
            Bounds.Clear();
            Bounds.TrimExcess();
            GC.Collect();
        }
    }
}
