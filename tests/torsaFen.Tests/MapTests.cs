/*
 * Drives the map dock's mouse handling and marker drawing against the shared MainView.Mission.
 * Before each test the mission is cleared and a fresh 800×600 DockMap, centred at 52.5, 13.4 at
 * zoom 15, is registered as MainView._dockMap. Mouse events are raised by calling Control's
 * protected handlers through reflection, so no window is shown. Expected coordinates come from
 * FromLocalToLatLng on the same pixels.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.WindowsForms;
using torsaFen.ElbeLor.GMapMarkers;
using torsaFen.Forms.Docking;
using torsaFen.MissionStorage;
using Utilities;
using Xunit;

namespace torsaFen.Tests
{
    public class MapTests
    {
        private readonly DockMap _map;

        /// <summary>
        /// xUnit builds a new MapTests for every test, so this setup runs before each one.
        /// </summary>
        public MapTests()
        {
            MainView.Mission.ClearMission();
            _map = new DockMap { Size = new System.Drawing.Size(800, 600) };
            _map.MainMap.Position = new PointLatLng(52.5, 13.4);
            _map.MainMap.Zoom = 15;
            // Assigned so that code reaching the map through MainView works on this dock.
            MainView._dockMap = _map;
        }

        private void Mouse(string handler, MouseButtons button, int x, int y)
        {
            // OnMouseDown, OnMouseMove and OnMouseUp are protected members of Control. Reflection
            // calls the named one with a single click at pixel x, y.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(_map.MainMap, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        /// <summary>
        /// Press and release at the same pixel, with no move in between.
        /// </summary>
        private void Click(int x, int y)
        {
            Mouse("OnMouseDown", MouseButtons.Left, x, y);
            Mouse("OnMouseUp", MouseButtons.Left, x, y);
        }

        [Fact]
        public void ClickAddsTheItemOfEachToolsMode()
        {
            // Computed before any click, so it matches the view the first click used.
            PointLatLng point = _map.MainMap.FromLocalToLatLng(400, 300);

            // The default mode adds a waypoint. By the assertions below, mode 1 adds a polygon
            // fence and mode 2 a rally point.
            Click(400, 300);
            _map.SetToolsMode(1);
            Click(100, 100);
            _map.SetToolsMode(2);
            Click(700, 100);

            Assert.Equal(1, MainView.Mission.WaypointCount);
            Assert.Equal((ushort)MAVLink.MAV_CMD.WAYPOINT, MainView.Mission.GetWaypoint(0).Waypoint.id);
            Assert.Equal(point.Lat, MainView.Mission.GetWaypoint(0).Waypoint.lat, 9);
            Assert.Equal(1, MainView.Mission.GeofenceCount);
            Assert.Equal((ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION, MainView.Mission.GetFence(0).Waypoint.id);
            // One click yields a polygon fence with four bound points.
            Assert.Equal(4, MainView.Mission.GetFence(0).Bounds.Count);
            Assert.Equal(1, MainView.Mission.RallypointCount);
            Assert.Equal(_map.MainMap.FromLocalToLatLng(700, 100).Lng, MainView.Mission.GetRally(0).Waypoint.lng, 9);
        }

        [Fact]
        public void DraggedWaypointIsUndoneAndRedoneUntilAnAddClearsTheHistory()
        {
            Click(400, 300);
            Locationwp before = MainView.Mission.GetWaypoint(0).Waypoint;

            // Pressing one pixel off the waypoint still grabs it. The move and the release drag it
            // to 450, 320.
            Mouse("OnMouseDown", MouseButtons.Left, 401, 301);
            Mouse("OnMouseMove", MouseButtons.Left, 450, 320);
            Mouse("OnMouseUp", MouseButtons.Left, 450, 320);

            PointLatLng dropped = _map.MainMap.FromLocalToLatLng(450, 320);
            Assert.Equal(1, MainView.Mission.WaypointCount);
            Assert.Equal(dropped.Lat, MainView.Mission.GetWaypoint(0).Waypoint.lat, 9);
            Assert.Equal(dropped.Lng, MainView.Mission.GetWaypoint(0).Waypoint.lng, 9);
            // A drag changes the position only.
            Assert.Equal(before.alt, MainView.Mission.GetWaypoint(0).Waypoint.alt);
            MainView.Mission.Undo();
            Assert.Equal(before.lat, MainView.Mission.GetWaypoint(0).Waypoint.lat);
            Assert.Equal(before.lng, MainView.Mission.GetWaypoint(0).Waypoint.lng);
            MainView.Mission.Redo();
            Assert.Equal(dropped.Lng, MainView.Mission.GetWaypoint(0).Waypoint.lng, 9);

            // Adding a waypoint clears the history, so the following Undo leaves the dragged
            // position in place.
            Click(100, 100);
            MainView.Mission.Undo();
            Assert.Equal(dropped.Lng, MainView.Mission.GetWaypoint(0).Waypoint.lng, 9);
        }

        [Fact]
        public void MarkersAndRouteFollowALoadedPlan()
        {
            // The plan is built apart and passed through a file, so it is LoadFromFile on the
            // shared mission that updates the map.
            Mission plan = new Mission();
            plan.AddWP(new Locationwp().Set(52.500, 13.400, 40, (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF, 3));
            plan.AddWP(new Locationwp().Set(52.505, 13.400, 100, (ushort)MAVLink.MAV_CMD.WAYPOINT, 3));
            // DO_CHANGE_SPEED has no position, so it adds no route point.
            plan.AddWP(new Locationwp().Set(0, 0, 0, (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED, 3));
            plan.AddWP(new Locationwp().Set(52.510, 13.405, 100, (ushort)MAVLink.MAV_CMD.SURVEY_GRID_PATTERN, 3));
            plan.AddWP(new Locationwp().Set(52.515, 13.400, 100, (ushort)MAVLink.MAV_CMD.LOITER_UNLIM, 3));
            plan.AddWP(new Locationwp().Set(52.520, 13.400, 0, (ushort)MAVLink.MAV_CMD.VTOL_LAND, 3));
            Locationwp circle = new Locationwp().Set(52.51, 13.41, 0, (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION, 0);
            circle.p1 = 80;
            plan.AddFence(circle);
            plan.AddRally(new RallyPoint(new PointLatLngAlt(52.5, 13.41, 50)).Waypoint);
            string file = Path.GetTempFileName();
            plan.SaveToFile(file);
            int routesGenerated = 0;
            _map.OnFlightRouteGenerated += (s, e) => routesGenerated++;

            MainView.Mission.LoadFromFile(file);

            var markers = _map.ElbeLor.objectsoverlay.Markers;
            // Every item's tag appears among the markers that are not fence, rally or rect
            // markers. Distinct lets several markers share one tag.
            Assert.Equal(MainView.Mission.GetWaypoints().Select(w => w.WaypointTag.ToString()),
                markers.Where(m => !(m is GMapMarkerRect || m is GMapMarkerFenceCircle || m is GMapMarkerRallyPoint)).Select(m => (string)m.Tag).Distinct());
            Assert.Single(markers.OfType<GMapMarkerFenceCircle>());
            Assert.Single(markers.OfType<GMapMarkerRallyPoint>());
            Assert.Single(markers.OfType<GMapMarkerCrossPattern>());
            GMapRoute route = _map.ElbeLor.objectsoverlay.Routes.Single();
            SurveyMissionItem survey = (SurveyMissionItem)MainView.Mission.GetWaypoint(3);
            // The four positioned items plus the survey's grid points, with nothing added by the
            // speed change or the survey item itself. Index 2 is the first grid point, right after
            // takeoff and the waypoint.
            Assert.Equal(4 + survey.Grid.Count, route.Points.Count);
            Assert.Equal(survey.Grid[0].Lat, route.Points[2].Lat);
            Assert.NotEqual(0, routesGenerated);
        }
    }
}
