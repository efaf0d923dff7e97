/*
 * Computes the area enclosed by a latitude/longitude polygon by projecting its points to UTM and
 * applying the shoelace formula. Also holds EventArgsUserAction, an event argument that carries a
 * UserAction and a user flag.
 */
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using Utilities;
using System;
using System.Collections.Generic;

namespace torsaFen.MissionStorage
{
    public static class GridHelpers
    {
        public static double CalculatePolygonArea(List<PointLatLngAlt> polygon)
        {
            if (polygon.Count == 0)
                return 0;

            // close the polygon temporarily if it is not closed yet
            bool closedHere = polygon[0] != polygon[polygon.Count - 1];
            // The caller's list changes during the call: when the ends differ, a closing copy of
            // the first point is appended, and it is removed before returning.
            if (closedHere)
                polygon.Add(polygon[0]);

            var ctfac = new CoordinateTransformationFactory();
            var wgs84 = GeographicCoordinateSystem.WGS84;
            // The zone comes from the first point only. For example, longitude 13.4 gives (13.4 +
            // 186) / 6 = 33.2, which truncates to zone 33. Latitude zero or above selects the
            // northern hemisphere.
            var utm = ProjectedCoordinateSystem.WGS84_UTM((int)((polygon[0].Lng - -186.0) / 6.0), polygon[0].Lat < 0 ? false : true);

            ICoordinateTransformation trans = ctfac.CreateFromCoordinateSystems(wgs84, utm);

            double sum1 = 0;
            double sum2 = 0;

            for (int a = 0; a < (polygon.Count - 1); a++)
            {
                var pll1 = new[] { polygon[a].Lng, polygon[a].Lat };
                var pll2 = new[] { polygon[a + 1].Lng, polygon[a + 1].Lat };
                var p1 = trans.MathTransform.Transform(pll1);
                var p2 = trans.MathTransform.Transform(pll2);

                sum1 += p1[0] * p2[1];
                sum2 += p1[1] * p2[0];
            }

            // The sign depends on winding order and Math.Abs removes it, giving square metres in
            // the UTM projection.
            double areasum = (sum1 - sum2) / 2;

            // remove the temp close, and only that
            if (closedHere)
                polygon.RemoveAt(polygon.Count - 1);

            return Math.Abs(areasum);
        }
    }

    public class EventArgsUserAction : EventArgs
    {
        public static readonly new EventArgsUserAction Empty;
        public UserAction Action;
        public bool isUserAction;

        public EventArgsUserAction() { }
    }
}
