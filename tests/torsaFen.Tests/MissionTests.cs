/*
 * Exercises Mission without a window: plan-file round trips, command defaults, inserting,
 * reversing, deleting, downloading with no link, and CSV export. Items are built by Wp from the
 * raw command numbers below, and each test uses its own Mission. The assembly attribute turns off
 * parallel runs for every test class in this assembly. Other tests share static state, such as
 * MainView.Mission, its units converter and the open forms.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using torsaFen.MissionStorage;
using Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace torsaFen.Tests
{
    public class MissionTests
    {
        /// <summary>
        /// Command ids by number; the names give their meaning in these tests.
        /// </summary>
        private const ushort Waypoint = 16, LoiterTime = 19, Land = 21, Takeoff = 22, VtolTakeoff = 84, VtolLand = 85;
        private const ushort ChangeSpeed = 178, DigicamControl = 203, VtolTransition = 3000;

        /// <summary>
        /// Frame is 3 unless another is given.
        /// </summary>
        private static Locationwp Wp(ushort id, double lat, double lng, float alt, byte frame = 3)
        {
            Locationwp wp = new Locationwp();
            wp.id = id;
            wp.lat = lat;
            wp.lng = lng;
            wp.alt = alt;
            wp.frame = frame;
            return wp;
        }

        /// <summary>
        /// Unlike the editor tests' helper, this does not make the mission the shared
        /// MainView.Mission.
        /// </summary>
        private static Mission MissionOf(params Locationwp[] wps)
        {
            Mission mission = new Mission();
            foreach (Locationwp wp in wps)
                mission.AddWP(wp);
            return mission;
        }

        [Fact]
        public void PlanFileRoundTripKeepsItemsFencesRallyPointsAndFrames()
        {
            // Frame 0 here and frame 10 on the last waypoint check that frames other than 3
            // survive the file.
            Locationwp loiter = Wp(LoiterTime, 52.51, 13.41, 80f, 0);
            loiter.p1 = 45f;
            loiter.p3 = 120f;
            Mission mission = MissionOf(Wp(VtolTakeoff, 52.5, 13.4, 40f), loiter, Wp(Waypoint, 52.52, 13.42, 90f, 10));
            mission.AddFence(Wp((ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION, 52.5, 13.4, 0f));
            Locationwp circle = Wp((ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION, 52.53, 13.43, 0f);
            circle.p1 = 250f;
            mission.AddFence(circle);
            mission.AddRally(Wp((ushort)MAVLink.MAV_CMD.RALLY_POINT, 52.54, 13.44, 60f));
            string file = Path.GetTempFileName();

            mission.SaveToFile(file);
            Mission loaded = new Mission();
            loaded.LoadFromFile(file);

            Assert.Equal(3, loaded.WaypointCount);
            for (int i = 0; i < 3; i++)
            {
                Locationwp a = mission.GetWaypoint(i).Waypoint, b = loaded.GetWaypoint(i).Waypoint;
                // All nine fields are compared as one array, so a mismatch shows the whole item.
                Assert.Equal(new object[] { a.id, a.frame, a.lat, a.lng, a.alt, a.p1, a.p2, a.p3, a.p4 },
                             new object[] { b.id, b.frame, b.lat, b.lng, b.alt, b.p1, b.p2, b.p3, b.p4 });
            }
            Assert.Equal(2, loaded.GeofenceCount);
            Assert.Equal((ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION, loaded.GetFence(0).Waypoint.id);
            // A single polygon vertex comes back as a fence with four bounds, compared to five
            // decimals.
            Assert.Equal(4, loaded.GetFence(0).Bounds.Count);
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(mission.GetFence(0).Bounds[i].Lat, loaded.GetFence(0).Bounds[i].Lat, 5);
                Assert.Equal(mission.GetFence(0).Bounds[i].Lng, loaded.GetFence(0).Bounds[i].Lng, 5);
            }
            Assert.Equal((ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION, loaded.GetFence(1).Waypoint.id);
            Assert.Equal(250f, loaded.GetFence(1).Waypoint.p1);
            Assert.Equal(52.53, loaded.GetFence(1).Waypoint.lat, 5);
            Assert.Equal(1, loaded.RallypointCount);
            Assert.Equal(52.54, loaded.GetRally(0).Waypoint.lat, 5);
            Assert.Equal(13.44, loaded.GetRally(0).Waypoint.lng, 5);
            Assert.Equal(60f, loaded.GetRally(0).Waypoint.alt);
        }

        [Fact]
        public void ModifyCommandAppliesTheCommandDefaults()
        {
            Mission mission = MissionOf(Wp(Waypoint, 52.5, 13.4, 0f), Wp(Waypoint, 52.51, 13.41, 120f));

            // ModifyCommand writes the new command's defaults, so the 0 altitude becomes 35 on
            // Takeoff.
            mission.ModifyCommand(0, Takeoff);
            Assert.Equal(35f, mission.GetWaypoint(0).Waypoint.alt);
            Assert.Equal(3f, mission.GetWaypoint(0).Waypoint.p2);

            mission.ModifyCommand(1, Land);
            Assert.Equal(0f, mission.GetWaypoint(1).Waypoint.alt);
            Assert.True(float.IsNaN(mission.GetWaypoint(1).Waypoint.p4));

            // Altitude 100 here follows Land's 0: the loiter defaults replace values rather than
            // keeping them.
            mission.ModifyCommand(1, LoiterTime);
            Assert.Equal(new[] { 60f, 100f, 100f }, new[] { mission.GetWaypoint(1).Waypoint.p1, mission.GetWaypoint(1).Waypoint.p3, mission.GetWaypoint(1).Waypoint.alt });

            mission.ModifyCommand(1, VtolTransition);
            Assert.Equal(3f, mission.GetWaypoint(1).Waypoint.p1);

            // For DigicamControl the position fields get 1 and 0.
            mission.ModifyCommand(1, DigicamControl);
            Assert.Equal(1d, mission.GetWaypoint(1).Waypoint.lat);
            Assert.Equal(0d, mission.GetWaypoint(1).Waypoint.lng);
        }

        [Fact]
        public void InsertWaypointBeforeAndAfterPlaceTheMidpointAroundSkippedCommands()
        {
            Mission mission = MissionOf(Wp(Waypoint, 52.50, 13.40, 100f), Wp(ChangeSpeed, 0, 0, 0f), Wp(Waypoint, 52.52, 13.40, 200f));
            // The expected midpoint moves from the first waypoint half the distance to the third
            // at bearing 0. Both share longitude 13.4, so this is due north.
            PointLatLngAlt expected = new PointLatLngAlt(52.50, 13.40, 0).newpos(0, new PointLatLngAlt(52.50, 13.40, 0).GetDistance(new PointLatLngAlt(52.52, 13.40, 0)) / 2);

            // Inserting before index 2 places the new waypoint between ChangeSpeed and the third
            // waypoint. Its altitude 150 is the mean of 100 and 200, skipping ChangeSpeed's 0.
            mission.SelectedWaypoint = 2;
            Assert.Equal(2, mission.InsertWaypointBefore());
            Locationwp before = mission.GetWaypoint(2).Waypoint;
            Assert.Equal(new object[] { Waypoint, 150f }, new object[] { before.id, before.alt });
            Assert.Equal(expected.Lat, before.lat, 6);
            Assert.Equal(ChangeSpeed, mission.GetWaypoint(1).Waypoint.id);

            // Removes the inserted item, restoring the three-item plan.
            mission.DeleteWaypoint(2);
            mission.SelectedWaypoint = 0;
            // Inserting after waypoint 0 also lands at index 2, past ChangeSpeed, and shifts the
            // altitude-200 waypoint to index 3.
            Assert.Equal(2, mission.InsertWaypointAfter());
            Locationwp after = mission.GetWaypoint(2).Waypoint;
            Assert.Equal(150f, after.alt);
            Assert.Equal(expected.Lat, after.lat, 6);
            Assert.Equal(ChangeSpeed, mission.GetWaypoint(1).Waypoint.id);
            Assert.Equal(200f, mission.GetWaypoint(3).Waypoint.alt);
        }

        [Fact]
        public void ReverseMissionSwapsVtolTakeoffAndLand()
        {
            Mission mission = MissionOf(Wp(VtolTakeoff, 52.50, 13.40, 40f), Wp(Waypoint, 52.51, 13.41, 100f), Wp(VtolLand, 52.52, 13.42, 0f));

            // Positions reverse but the ends keep their commands: VtolTakeoff now sits at the old
            // landing point 52.52 with altitude 40, and VtolLand keeps 0.
            mission.ReverseMission();

            Assert.Equal(new[] { VtolTakeoff, Waypoint, VtolLand }, mission.GetWaypoints().Select(w => w.Waypoint.id));
            Assert.Equal(52.52, mission.GetWaypoint(0).Waypoint.lat);
            Assert.Equal(40f, mission.GetWaypoint(0).Waypoint.alt);
            Assert.Equal(0f, mission.GetWaypoint(2).Waypoint.alt);
        }

        [Fact]
        public void DeletingTheSelectedLastWaypointSelectsTheNewLast()
        {
            Mission mission = MissionOf(Wp(Waypoint, 52.50, 13.40, 100f), Wp(Waypoint, 52.51, 13.40, 100f), Wp(Waypoint, 52.52, 13.40, 100f));
            mission.SelectedWaypoint = 2;

            // Removing the selected last item moves the selection to the new last item.
            // Assert.Same checks that it is the same object.
            mission.DeleteCurrentWaypoint();
            Assert.Same(mission.GetWaypoint(1), mission.GetCurrentWaypoint());
            // Deleting by index when the selected item is last behaves the same way.
            mission.DeleteWaypoint(1);
            Assert.Same(mission.GetWaypoint(0), mission.GetCurrentWaypoint());
        }

        [Fact]
        public void DownloadWithTheLinkClosedKeepsTheUnsavedPlan()
        {
            Mission mission = MissionOf(Wp(Waypoint, 52.50, 13.40, 100f));

            // DownloadWPS shows the message and leaves the plan and its dirty flag as they were.
            Assert.Equal("Please connect first!", VehicleLinkTests.MessageShownBy(() => mission.DownloadWPS(new ProgressBar())));
            Assert.Equal(1, mission.WaypointCount);
            Assert.True(mission.IsDirty);
        }

        [Fact]
        public void CsvExportWritesOneNumberedRowPerFlattenedItem()
        {
            Mission mission = MissionOf(Wp(Takeoff, 52.5, 13.4, 40f), Wp(ChangeSpeed, 0, 0, 0f), Wp(Waypoint, 52.51, 13.41, 100f));
            string file = Path.GetTempFileName();

            mission.SaveToFile_CSV(file);

            string[] lines = File.ReadAllLines(file);
            // A header line plus one row for each of the three items.
            Assert.Equal(4, lines.Length);
            Assert.StartsWith("Waypoint #;", lines[0]);
            // Rows follow GeneratePlainMission, not GetWaypoints.
            List<Locationwp> plain = mission.GeneratePlainMission();
            for (int i = 0; i < plain.Count; i++)
            {
                string[] cells = lines[i + 1].Split(';');
                // Row numbers start at 1.
                Assert.Equal((i + 1).ToString(), cells[0]);
                // Cells are parsed with the invariant culture, so the decimal separator is a dot.
                Assert.Equal(plain[i].lat, double.Parse(cells[1], System.Globalization.CultureInfo.InvariantCulture));
                // Column 3 holds the item's altitude plus the home altitude, so it is absolute
                // rather than relative to home.
                Assert.Equal(mission.HomePosition.alt + plain[i].alt, float.Parse(cells[3], System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
