using System;
using System.Collections.Generic;
using Utilities;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Area survey item: a lawn-mower grid over the Bounds polygon, expanded into waypoints with
    /// camera trigger commands.
    /// </summary>
    public class SurveyMissionItem : GenericMissionItem
    {
        public double Altitude = 100;
        public double Altitude2 = 100;
        public double Angle;
        public double Spacing = 50;
        public double TrigDist = 30;
        public double Overshoot;
        public int LaneSeparation;
        public int GridStartPoint;
        public bool DoCrosspattern;
        public bool CalculateFootPrints;
        public bool doTerrainFollowing;
        public byte frame = (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT;
        public PhotoCamera Camera;
        public GroundResolution GroundRes;

        public SurveyMissionItem()
        {
            Bounds = new List<PointLatLngAlt>();
            Grid = new List<PointLatLngAlt>();
            Camera = new PhotoCamera();
        }

        public SurveyMissionItem(PointLatLngAlt p, int offset = 100) : this()
        {
            Position = p;
        }

        public void SwitchGridStartPoint()
        {
            throw new NotImplementedException();
        }

        public void UpdateCameraSettings()
        {
            throw new NotImplementedException();
        }

        public override void Update()
        {
            throw new NotImplementedException();
        }

        public override List<Locationwp> GenerateWaypoints()
        {
            throw new NotImplementedException();
        }
    }
}
