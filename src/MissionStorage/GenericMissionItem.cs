/*
 * Base for mission items: subclasses supply Update and GenerateWaypoints, while the shared
 * boundary, grid, position and waypoint storage live here.
 */
using System.Collections.Generic;
using Utilities;

namespace torsaFen.MissionStorage
{
    public abstract class GenericMissionItem
    {
        public abstract void Update();

        public abstract List<Locationwp> GenerateWaypoints();           

        public List<PointLatLngAlt> Bounds { get; set; }
        public List<PointLatLngAlt> Grid { get; set; }

        public PointLatLngAlt Position { get; set; }

        public Locationwp Waypoint { get; set; }
        public List<Locationwp> Waypoints { get; set; }

        public int WaypointTag { get; set; }

        public List<PointLatLngAlt> ConvertWaypointsToPoints()
        {
            // A null Waypoints list is treated as a single-waypoint item, so the lone Waypoint is
            // returned as a one-element list. Otherwise points follow the order of Waypoints.
            if (Waypoints == null)
                return new List<PointLatLngAlt>() { new PointLatLngAlt(Waypoint) };

            List<PointLatLngAlt> list = new List<PointLatLngAlt>();

            foreach (var item in Waypoints)
            {
                list.Add(new PointLatLngAlt(item));
            }

            return list;
        }
    }
}
