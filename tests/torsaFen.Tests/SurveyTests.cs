/*
 * Checks that a survey mission item expands into serpentine lanes with camera-trigger commands,
 * that changing its angle, overshoot and cross-pattern regenerates the grid, and that a camera's
 * ground resolution and spacing follow from its sensor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torsaFen.MissionStorage;
using Utilities;
using Xunit;

namespace torsaFen.Tests
{
    public class SurveyTests
    {
        /// <summary>
        /// Command ids used to check the sequence GeneratePlainMission produces.
        /// </summary>
        private const ushort Waypoint = 16, CamTriggDist = 206, Survey = 50000;

        private static Locationwp Wp(ushort id, double lat, double lng, float alt)
        {
            return new Locationwp().Set(lat, lng, alt, id, 3);
        }

        [Fact]
        public void SurveyExpandsIntoLanesAtSpacingAndAngleFromTheStartCorner()
        {
            PointLatLngAlt centre = new PointLatLngAlt(52.5, 13.4, 0);
            Mission mission = new Mission();
            // Adding a waypoint with the Survey id makes the mission hold a SurveyMissionItem,
            // which the cast below relies on.
            mission.AddWP(Wp(Survey, centre.Lat, centre.Lng, 100f));
            SurveyMissionItem survey = (SurveyMissionItem)mission.GetWaypoint(0);
            survey.Spacing = 45;
            survey.TrigDist = 20;
            survey.GridStartPoint = 2;

            List<Locationwp> plain = mission.GeneratePlainMission();

            // 200 m square, lanes flown north: five lanes at 10, 55, 100, 145 and 190 m east of its
            // west edge, from the east-most one at its north end, with the camera on after the
            // first point and off at the end.
            Assert.Equal(12, plain.Count);
            // Twelve items in all: ten lane ends, two per lane, plus the trigger-on item and the
            // closing trigger item.
            Assert.Equal(new[] { Waypoint, CamTriggDist }.Concat(Enumerable.Repeat(Waypoint, 9)).Concat(new[] { CamTriggDist }), plain.Select(w => w.id));
            // The first trigger item carries TrigDist, 20 m, in p1.
            Assert.Equal(20f, plain[1].p1);
            List<PointLatLngAlt> lanes = plain.Where(w => w.id == Waypoint).Select(w => w.toLatLonAlt()).ToList();
            PointLatLngAlt westEdge = centre.gps_offset(-100, 0);
            for (int lane = 0; lane < 5; lane++)
            {
                PointLatLngAlt start = lanes[2 * lane], end = lanes[2 * lane + 1];
                // Lane 0 lies 190 m east of the west edge and each following lane 45 m further
                // west, so lane 2 lies at 100 m. Measuring at the edge's latitude counts only the
                // east offset, and precision 0 compares whole metres.
                Assert.Equal(190 - 45 * lane, westEdge.GetDistance(new PointLatLngAlt(westEdge.Lat, start.Lng, 0)), 0);
                Assert.Equal(200, start.GetDistance(end), 0);
                // Bearings alternate 180 and 0, so consecutive lanes are flown in opposite
                // directions.
                Assert.Equal(lane % 2 == 0 ? 180 : 0, start.GetBearing(end), 0);
                Assert.Equal(100, start.Alt);
            }

            survey.Angle = 90;
            survey.Overshoot = 30;
            survey.DoCrosspattern = true;
            survey.Altitude2 = 150;
            survey.Update();
            // After Update with a 90 degree angle, the first four grid points carry the tags S,
            // SM, ME and E. S to SM spans the 30 m overshoot, and SM to ME runs west along the
            // lane.
            Assert.Equal(new[] { "S", "SM", "ME", "E" }, survey.Grid.Take(4).Select(p => p.Tag));
            Assert.Equal(30, survey.Grid[0].GetDistance(survey.Grid[1]), 0);
            Assert.Equal(270, survey.Grid[1].GetBearing(survey.Grid[2]), 0);
            // Points of the cross-pattern are counted by the Altitude2 of 150 m they are flown at.
            Assert.Equal(20, survey.Grid.Count(p => p.Alt == 150));
        }

        [Fact]
        public void GroundResolutionOfAKnownCamera()
        {
            PhotoCamera camera = new PhotoCamera { focalLength = 8.8, sensorWidth = 13.2, sensorHeight = 8.8, imageWidth = 5472, imageHeight = 3648, Overlap = 70, Sidelap = 60 };

            GroundResolution res = camera.GetGroundResolution(100);

            // 13.2 × 100 / (8.8 × 5472) m is about 0.0274 m, or 2.74 cm per pixel.
            Assert.Equal(2.74, res.GSD_CM, 2);
            // The footprint is 13.2 / 8.8 × 100 = 150 m wide and 8.8 / 8.8 × 100 = 100 m high. The
            // trigger distance is 100 × (1 − 0.70) = 30 m and the lane spacing 150 × (1 − 0.60) =
            // 60 m.
            Assert.Equal(150, res.GroundResWidth, 6);
            Assert.Equal(100, res.GroundResHeight, 6);
            Assert.Equal(30, res.TriggerDistance, 6);
            Assert.Equal(60, res.Spacing, 6);
        }
    }
}
