using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Flight-path generators for the survey and corridor items. They work in the UTM zone of the
    /// first bound, in metres, and tag every lane's points in flight order: "S" where the lane
    /// starts (overshoot included), "SM" where the measured part starts, "M" for corners between,
    /// "ME" where the measured part ends and "E" where the lane ends.
    /// </summary>
    public static class Grid
    {
        /// <summary>
        /// Converts between lat/lng and the UTM zone of an origin point, as GridHelpers does.
        /// </summary>
        private class UtmProjection
        {
            private readonly int _zone;
            private readonly ICoordinateTransformation _toUtm;

            public UtmProjection(PointLatLngAlt origin)
            {
                int zone = (int)((origin.Lng - -186.0) / 6.0);
                bool north = origin.Lat >= 0;
                _zone = north ? zone : -zone;
                _toUtm = new CoordinateTransformationFactory().CreateFromCoordinateSystems(GeographicCoordinateSystem.WGS84, ProjectedCoordinateSystem.WGS84_UTM(zone, north));
            }

            public double[] ToUtm(PointLatLngAlt p)
            {
                return _toUtm.MathTransform.Transform(new[] { p.Lng, p.Lat });
            }

            public PointLatLngAlt ToLatLng(double[] xy, double altitude, string tag)
            {
                PointLatLngAlt p = new utmpos(xy[0], xy[1], _zone).ToLLA();
                p.Alt = altitude;
                p.Tag = tag;
                return p;
            }
        }

        private static double[] Add(double[] a, double[] b, double scale)
        {
            return new[] { a[0] + b[0] * scale, a[1] + b[1] * scale };
        }

        private static double Dot(double[] a, double[] b)
        {
            return a[0] * b[0] + a[1] * b[1];
        }

        private static double[] Direction(double[] from, double[] to)
        {
            double length = Math.Sqrt((to[0] - from[0]) * (to[0] - from[0]) + (to[1] - from[1]) * (to[1] - from[1]));
            return new[] { (to[0] - from[0]) / length, (to[1] - from[1]) / length };
        }

        /// <summary>
        /// Lawn-mower grid over the bounds polygon: lanes spacing metres apart, flown along the
        /// true bearing angle (taken at the first bound, so grid convergence does not turn them),
        /// centred across the polygon, each extended by overshoot at both ends.
        /// startPoint picks the corner of the first lane, going round the polygon's box: 0 and 1
        /// start on the left-most lane (seen along the bearing) at its near and far end, 2 and 3 on
        /// the right-most lane at its far and near end. Consecutive lanes are laneSeparation lanes
        /// apart, coming back for the skipped ones, and alternate in direction.
        /// </summary>
        public static List<PointLatLngAlt> CreateGrid(List<PointLatLngAlt> bounds, double altitude, double spacing, double angle, double overshoot, int startPoint, int laneSeparation)
        {
            UtmProjection projection = new UtmProjection(bounds[0]);
            List<double[]> polygon = bounds.Select(projection.ToUtm).ToList();
            double[] along = Direction(polygon[0], projection.ToUtm(bounds[0].newpos(angle, 1000)));
            double[] across = { along[1], -along[0] };

            double acrossMin = polygon.Min(p => Dot(p, across));
            double acrossMax = polygon.Max(p => Dot(p, across));
            int laneCount = Math.Max(1, (int)Math.Ceiling((acrossMax - acrossMin) / spacing));
            double firstLane = acrossMin + (acrossMax - acrossMin - (laneCount - 1) * spacing) / 2;

            List<int> order = new List<int>();
            for (int first = 0; first <= laneSeparation; first++)
                for (int lane = first; lane < laneCount; lane += laneSeparation + 1)
                    order.Add(lane);
            if (startPoint == 2 || startPoint == 3)
                order = order.Select(lane => laneCount - 1 - lane).ToList();
            bool forward = startPoint == 0 || startPoint == 3;

            List<PointLatLngAlt> grid = new List<PointLatLngAlt>();
            foreach (int lane in order)
            {
                double offset = firstLane + lane * spacing;
                List<double> crossings = new List<double>();
                for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
                {
                    double ci = Dot(polygon[i], across), cj = Dot(polygon[j], across);
                    if ((ci <= offset && offset < cj) || (cj <= offset && offset < ci))
                    {
                        double t = (offset - ci) / (cj - ci);
                        crossings.Add(Dot(polygon[i], along) + t * (Dot(polygon[j], along) - Dot(polygon[i], along)));
                    }
                }
                if (crossings.Count == 0)
                    continue;

                double[] origin = Add(new[] { 0d, 0d }, across, offset);
                double start = forward ? crossings.Min() : crossings.Max();
                double end = forward ? crossings.Max() : crossings.Min();
                double step = forward ? overshoot : -overshoot;
                grid.Add(projection.ToLatLng(Add(origin, along, start - step), altitude, "S"));
                grid.Add(projection.ToLatLng(Add(origin, along, start), altitude, "SM"));
                grid.Add(projection.ToLatLng(Add(origin, along, end), altitude, "ME"));
                grid.Add(projection.ToLatLng(Add(origin, along, end + step), altitude, "E"));
                forward = !forward;
            }
            return grid;
        }

        /// <summary>
        /// One lane along the bounds polyline, extended by overshoot at both ends. Start points 0
        /// and 2 fly it from the first bound, 1 and 3 from the last.
        /// </summary>
        public static List<PointLatLngAlt> CreatePath(List<PointLatLngAlt> bounds, double altitude, float width, double overshoot, int startPoint, byte frame)
        {
            return CreateLanes(bounds, altitude, new[] { 0d }, overshoot, startPoint % 2 == 1);
        }

        /// <summary>
        /// Lanes parallel to the bounds polyline, spacing metres apart and all within width/2 of
        /// it, flown in alternating directions. Start points 0 and 1 begin on the left-most lane
        /// (seen from the first bound), 2 and 3 on the right-most; 1 and 2 begin at the last bound.
        /// </summary>
        public static List<PointLatLngAlt> CreateCorridor(List<PointLatLngAlt> bounds, double altitude, double spacing, float width, double overshoot, int startPoint, byte frame)
        {
            int laneCount = (int)Math.Floor(width / spacing) + 1;
            double[] offsets = new double[laneCount];
            for (int lane = 0; lane < laneCount; lane++)
                offsets[lane] = -(laneCount - 1) * spacing / 2 + lane * spacing;
            if (startPoint >= 2)
                Array.Reverse(offsets);
            return CreateLanes(bounds, altitude, offsets, overshoot, startPoint == 1 || startPoint == 2);
        }

        /// <summary>
        /// Offsets the polyline sideways by each offset (positive to the right, corners mitred)
        /// and flies the offset lines in turn, reversing direction from one to the next.
        /// </summary>
        private static List<PointLatLngAlt> CreateLanes(List<PointLatLngAlt> bounds, double altitude, double[] offsets, double overshoot, bool reverse)
        {
            UtmProjection projection = new UtmProjection(bounds[0]);
            List<double[]> line = bounds.Select(projection.ToUtm).ToList();
            List<double[]> normals = new List<double[]>();
            for (int i = 0; i < line.Count; i++)
            {
                double[] before = Direction(line[Math.Max(i - 1, 0)], line[Math.Max(i, 1)]);
                double[] after = Direction(line[Math.Min(i, line.Count - 2)], line[Math.Min(i + 1, line.Count - 1)]);
                double[] mitre = Direction(new[] { 0d, 0d }, new[] { before[1] + after[1], -before[0] - after[0] });
                normals.Add(Add(new[] { 0d, 0d }, mitre, 1 / Dot(mitre, new[] { before[1], -before[0] })));
            }

            List<PointLatLngAlt> grid = new List<PointLatLngAlt>();
            foreach (double offset in offsets)
            {
                List<double[]> lane = line.Select((p, i) => Add(p, normals[i], offset)).ToList();
                if (reverse)
                    lane.Reverse();
                grid.Add(projection.ToLatLng(Add(lane[0], Direction(lane[1], lane[0]), overshoot), altitude, "S"));
                for (int i = 0; i < lane.Count; i++)
                    grid.Add(projection.ToLatLng(lane[i], altitude, i == 0 ? "SM" : i == lane.Count - 1 ? "ME" : "M"));
                grid.Add(projection.ToLatLng(Add(lane[lane.Count - 1], Direction(lane[lane.Count - 2], lane[lane.Count - 1]), overshoot), altitude, "E"));
                reverse = !reverse;
            }
            return grid;
        }
    }
}
