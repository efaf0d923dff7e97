using System;
using System.Collections.Generic;
using Utilities;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Flight-path generators for the survey and corridor items.
    /// </summary>
    public static class Grid
    {
        public static List<PointLatLngAlt> CreatePath(List<PointLatLngAlt> bounds, double altitude, float width, double overshoot, int startPoint, byte frame)
        {
            throw new NotImplementedException();
        }

        public static List<PointLatLngAlt> CreateCorridor(List<PointLatLngAlt> bounds, double altitude, double spacing, float width, double overshoot, int startPoint, byte frame)
        {
            throw new NotImplementedException();
        }
    }
}
