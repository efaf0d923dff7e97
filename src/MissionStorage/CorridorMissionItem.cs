/*
 * Turns a corridor or area survey definition (boundary points plus altitude, width, spacing,
 * overshoot and camera data) into MAVLink waypoint and camera-trigger commands.
 * UpdateCameraSettings can refresh Spacing and TrigDist from the camera. Update rebuilds Grid from
 * Bounds through the Grid builders. GenerateWaypoints calls Update itself, then walks Grid,
 * emitting waypoints and DO_SET_CAM_TRIGG_DIST commands whose placement depends on Overshoot.
 */
using System;
using System.Collections.Generic;
using Utilities;

namespace torsaFen.MissionStorage
{
    public class CorridorMissionItem : GenericMissionItem
    {
        public double Altitude = 100;
        public double Spacing = 50;
        public double TrigDist = 30;
        public double Width = 100;

        public PhotoCamera Camera;

        public byte frame = (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT;

        public GroundResolution GroundRes;
        public double Overshoot;
        public double AcceptableWPRadius;

        public int GridStartPoint;
        /// <summary>
        /// Picks the builder in Update: false uses CreatePath and true uses CreateCorridor, which
        /// is the only builder given Spacing.
        /// </summary>
        public bool isGrid;

        public CorridorMissionItem()
        {
            Bounds = new List<PointLatLngAlt>();
            Grid = new List<PointLatLngAlt>();
            Camera = new PhotoCamera();
        }

        /// <summary>
        /// Seeds Bounds with three points: p in the middle, with points at -offset and +offset
        /// along the same gps_offset axis on either side.
        /// </summary>
        public CorridorMissionItem(PointLatLngAlt p, int offset = 100)
        {
            Position = p;
            Bounds = new List<PointLatLngAlt>();
            Grid = new List<PointLatLngAlt>();
            Camera = new PhotoCamera();

            Bounds.Add(p.gps_offset(0, -offset));
            Bounds.Add(p);
            Bounds.Add(p.gps_offset(0, offset));
        }

        public void SwitchGridStartPoint()
        {
            GridStartPoint++;

            if (GridStartPoint >= 4)
                GridStartPoint = 0;
        }

        public override void Update()
        {
            Grid.Clear();
            Grid.TrimExcess();
            GC.Collect();

            if (!isGrid)
                Grid = torsaFen.MissionStorage.Grid.CreatePath(Bounds, Altitude, (float)Width, Overshoot, GridStartPoint, frame);
            else
                Grid = torsaFen.MissionStorage.Grid.CreateCorridor(Bounds, Altitude, Spacing, (float)Width, Overshoot, GridStartPoint, frame);
        }

        public void UpdateCameraSettings()
        {
            // Overwrites any manually set TrigDist and Spacing, rounded to three decimals. The
            // grid reflects them only once Update or GenerateWaypoints runs again.
            GroundRes = Camera.GetGroundResolution(Altitude);
            TrigDist = Math.Round(GroundRes.TriggerDistance, 3);
            Spacing = Math.Round(GroundRes.Spacing, 3);
        }

        public override List<Locationwp> GenerateWaypoints()
        {
            Update();
            Waypoints = new List<Locationwp>();

            // This is false only when Overshoot is zero. In that case one trigger carrying
            // TrigDist follows the first point, and a closing trigger is appended after the loop.
            // Any non-zero Overshoot adds neither.
            bool hasTriggerBeenUsed = Overshoot != 0;

            PointLatLngAlt lastGridPoint = PointLatLngAlt.Zero;

            foreach (var item in Grid)
            {
                // Compares with the preceding point only, so consecutive duplicates are skipped
                // while lastGridPoint still advances. Tags not listed in the switch emit nothing.
                if(item.Lat != lastGridPoint.Lat || item.Lng != lastGridPoint.Lng || item.Alt != lastGridPoint.Alt) //check for duplicates
                {
                    switch (item.Tag)
                    {
                        case "M":
                            Waypoints.Add(new Locationwp().Set(item.Lat, item.Lng, item.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                            break;

                        case "S":
                            Waypoints.Add(new Locationwp().Set(item.Lat,
                                        item.Lng, item.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                            break;
                            
                        case "E":
                            Waypoints.Add(new Locationwp().Set(item.Lat,
                                 item.Lng, item.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                            
                            // Only for positive Overshoot, this adds a trigger at the point before
                            // this end point, with p1 left unset.
                            if (Overshoot > 0)
                            {
                                Waypoints.Add(new Locationwp().Set(lastGridPoint.Lat,
                                                                        lastGridPoint.Lng, lastGridPoint.Alt, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame));
                            }
                            break;

                        case "SM":
                            Waypoints.Add(new Locationwp().Set(item.Lat,
                                        item.Lng, item.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                            
                            // For positive Overshoot, each SM point is followed by a trigger at
                            // Grid[0] that carries TrigDist.
                            if (Overshoot > 0)
                            {
                                Locationwp trigger = new Locationwp().Set(Grid[0].Lat, Grid[0].Lng, Grid[0].Alt, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame);
                                trigger.p1 = (float)TrigDist;

                                Waypoints.Add(trigger);
                            }
                            break;

                        case "ME":
                            Waypoints.Add(new Locationwp().Set(item.Lat,
                                        item.Lng, item.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                            break;                        
                    }
                }

                // Runs after the first item is handled. For example, tags S, M, E with Overshoot 0
                // give WP(S), trigger(TrigDist), WP(M), WP(E), then a closing trigger at E.
                if (!hasTriggerBeenUsed)
                {
                    Locationwp trigger = new Locationwp().Set(Grid[0].Lat, Grid[0].Lng, Grid[0].Alt, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame);
                    trigger.p1 = (float)TrigDist;

                    Waypoints.Add(trigger);

                    hasTriggerBeenUsed = true;
                }

                lastGridPoint = item;
            }

            

            // The closing trigger is placed at the last grid point without setting p1; with an
            // empty Grid, that point is PointLatLngAlt.Zero.
            if (Overshoot == 0)
            {
                Waypoints.Add(new Locationwp().Set(lastGridPoint.Lat, lastGridPoint.Lng, lastGridPoint.Alt, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame));
            }            

            return Waypoints;
        }
    }
}
