/*
 * Checks static helpers without a window or a vehicle: flight-mode name lookup, the frame chosen
 * for a mission command, fence violation checks, time to home with wind, and polygon area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torsaFen.MissionStorage;
using Utilities;
using Xunit;

namespace torsaFen.Tests
{
    public class PublicCallTests
    {
        [Fact]
        public void EachModeNameAndItsMainAndSubModeFindEachOther()
        {
            // Keys are (main_mode, sub_mode) pairs and values are the mode names.
            var modes = Common.getAvailableModesList();
            foreach (var mode in modes)
            {
                // The lowercase name is passed, so the lookup must ignore case for this test to
                // pass.
                Common.GetModeByName(mode.Value.ToLower(), out uint main, out uint sub);
                Assert.Equal(new[] { mode.Key.main_mode, mode.Key.sub_mode }, new[] { main, sub });
                // Round trip name to pair to name, which must return the name the loop started
                // from.
                Assert.Equal(mode.Value, modes.Single(m => m.Key.main_mode == main && m.Key.sub_mode == sub).Value);
            }
        }

        [Fact]
        public void NavigationCommandKeepsItsFrameAndADoCommandTakesTheMissionFrame()
        {
            // Both items use frame 3, which the assertion expects back as GLOBAL_RELATIVE_ALT for
            // the navigation command, while DO_CHANGE_SPEED must be moved to the MISSION frame.
            Locationwp waypoint = new Locationwp().Set(52.5, 13.4, 100, (ushort)MAVLink.MAV_CMD.WAYPOINT, 3), speed = new Locationwp().Set(0, 0, 0, (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED, 3);

            Assert.Equal(new object[] { true, MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT, false, MAVLink.MAV_FRAME.MISSION },
                new object[] { Common.isNavigationCommand(waypoint), Common.getWaypointFrame(waypoint.id, (MAVLink.MAV_FRAME)waypoint.frame),
                    Common.isNavigationCommand(speed), Common.getWaypointFrame(speed.id, (MAVLink.MAV_FRAME)speed.frame) });
        }

        [Fact]
        public void PolygonFenceBreaksOutsideAndCircleExclusionInside()
        {
            Mission mission = new Mission();
            mission.AddFence(new Locationwp().Set(52.5, 13.4, 0, (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION, 0));
            Locationwp circle = new Locationwp().Set(52.5, 13.4, 0, (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION, 0);
            // p1 serves as the exclusion radius: near, at 71 m, lies inside 80 m and violates it,
            // and far, at 150 m, does not.
            circle.p1 = 80;
            mission.AddFence(circle);
            PointLatLngAlt centre = new PointLatLngAlt(52.5, 13.4), near = centre.gps_offset(50, 50), far = centre.gps_offset(150, 0);

            // The polygon is the 200 m square about the centre; near is 71 m and far 150 m from it.
            Assert.Equal(new[] { false, true, true, false }, new[] { mission.GetFence(0).CheckGeofenceViolation(near),
                mission.GetFence(0).CheckGeofenceViolation(far), mission.GetFence(1).CheckGeofenceViolation(near), mission.GetFence(1).CheckGeofenceViolation(far) });
        }

        /// <summary>
        /// The arguments are altitude 0, airspeed 20, wind direction, wind speed, bearing 90 and
        /// distance 1200. Ground speeds of 20, 15 and 25 m/s give 1200/20, 1200/15 and 1200/25, and
        /// Math.Round absorbs floating-point error.
        /// </summary>
        [Fact]
        public void TimeToHomeInStillAirAndWithTheWindAlongTheBearing()
        {
            // 20 m/s at sea level, 1200 m home to the east: still air 60 s; wind of 5 m/s blowing
            // west (from home) 80 s, blowing east 48 s.
            Assert.Equal(new[] { 60d, 80d, 48d }, new[] { 0, 270, 90 }.Select(wind => Math.Round(CurrentState.ComputeFlightTimeToHome(0, 20, wind, wind == 0 ? 0 : 5, 90, 1200))));
        }

        [Fact]
        public void PolygonAreaOfARectangleLeavesTheListAsItWas()
        {
            PointLatLngAlt corner = new PointLatLngAlt(52.5, 13.4);
            List<PointLatLngAlt> open = new List<PointLatLngAlt> { corner, corner.gps_offset(200, 0), corner.gps_offset(200, 100), corner.gps_offset(0, 100) };
            List<PointLatLngAlt> closed = open.Concat(new[] { corner }).ToList();

            // 200 m by 100 m; the UTM scale and the spherical offsets change it by under 0.5 %.
            Assert.Equal(20000, GridHelpers.CalculatePolygonArea(open), 100.0);
            // A ring that repeats the first corner must give the same area as the open one.
            Assert.Equal(GridHelpers.CalculatePolygonArea(open), GridHelpers.CalculatePolygonArea(closed));
            // The counts prove the area calculation neither closed nor trimmed either list.
            Assert.Equal(new[] { 4, 5 }, new[] { open.Count, closed.Count });
        }
    }
}
