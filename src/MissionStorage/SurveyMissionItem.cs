using System;
using System.Collections.Generic;
using Utilities;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Area survey item: a lawn-mower grid over the Bounds polygon. It expands into waypoints with
    /// camera trigger commands the way its base corridor item does; only the grid differs.
    /// </summary>
    public class SurveyMissionItem : CorridorMissionItem
    {
        public double Altitude2 = 100;
        public double Angle;
        public int LaneSeparation;
        public bool DoCrosspattern;
        public bool CalculateFootPrints;
        public bool doTerrainFollowing;

        /// <summary>
        /// The camera's ground rectangles along the measured part of every lane, one per trigger
        /// distance, filled by Update while CalculateFootPrints is set.
        /// </summary>
        public List<List<PointLatLngAlt>> FootPrints = new List<List<PointLatLngAlt>>();

        public SurveyMissionItem()
        {
        }

        /// <summary>
        /// A square of offset metres around p each way, with the first camera preset.
        /// </summary>
        public SurveyMissionItem(PointLatLngAlt p, int offset = 100)
        {
            Position = p;
            Bounds.Add(p.gps_offset(-offset, -offset));
            Bounds.Add(p.gps_offset(-offset, +offset));
            Bounds.Add(p.gps_offset(+offset, +offset));
            Bounds.Add(p.gps_offset(+offset, -offset));
            string[] presets = CameraPreset.GetInstance().GetCameraPresets();
            if (presets.Length > 0)
            {
                Camera.CameraPresetName = presets[0];
                UpdateCameraSettings();
            }
        }

        /// <summary>
        /// Takes the figures of the camera preset named by the camera before working out the
        /// ground resolution, trigger distance and lane spacing.
        /// </summary>
        public new void UpdateCameraSettings()
        {
            CameraPreset.GetInstance().ApplyPreset(Camera);
            base.UpdateCameraSettings();
        }

        /// <summary>
        /// Rebuilds the grid; the cross pattern adds a second pass at 90 degrees flown at
        /// Altitude2. Terrain following adds the ground height under each point.
        /// </summary>
        public override void Update()
        {
            Grid = torsaFen.MissionStorage.Grid.CreateGrid(Bounds, Altitude, Spacing, Angle, Overshoot, GridStartPoint, LaneSeparation);
            if (DoCrosspattern)
                Grid.AddRange(torsaFen.MissionStorage.Grid.CreateGrid(Bounds, Altitude2, Spacing, Angle + 90, Overshoot, GridStartPoint, LaneSeparation));
            if (doTerrainFollowing)
                Grid.ForEach(p => p.Alt += srtm.getAltitude(p.Lat, p.Lng).alt);

            FootPrints.Clear();
            if (!CalculateFootPrints)
                return;
            for (int i = 1; i < Grid.Count; i++)
            {
                if (Grid[i].Tag != "ME")
                    continue;
                PointLatLngAlt start = Grid[i - 1];
                double bearing = start.GetBearing(Grid[i]);
                double halfWidth = GroundRes.GroundResWidth / 2, halfHeight = GroundRes.GroundResHeight / 2;
                for (double along = 0; along <= start.GetDistance(Grid[i]); along += Math.Max(TrigDist, 1))
                {
                    PointLatLngAlt centre = start.newpos(bearing, along);
                    FootPrints.Add(new List<PointLatLngAlt>
                    {
                        centre.newpos(bearing, halfHeight).newpos(bearing - 90, halfWidth),
                        centre.newpos(bearing, halfHeight).newpos(bearing + 90, halfWidth),
                        centre.newpos(bearing, -halfHeight).newpos(bearing + 90, halfWidth),
                        centre.newpos(bearing, -halfHeight).newpos(bearing - 90, halfWidth),
                    });
                }
            }
        }
    }
}
