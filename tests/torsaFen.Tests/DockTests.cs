/*
 * Runs a shown main window's map and docks through xUnit facts and checks the mission plan and the
 * dock rows they leave behind. Each test gets a new Mission in MainView's static slot and a new
 * window centred on 10.5 N, 10.5 E at zoom 16, and Dispose hides it and swaps in another empty
 * Mission. The helpers turn latitude/longitude into map pixels, call the protected mouse, key and
 * click handlers of controls through reflection, and find controls by name inside a named dock
 * content. Nothing reaches the map except through these helpers, so each test's order of calls is
 * the order the window sees.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DarkUI.Controls;
using GMap.NET;
using OxyPlot;
using OxyPlot.Series;
using torsaFen.Forms.Docking;
using torsaFen.MissionStorage;
using torsaFen.SeldaTra;
using Utilities;
using Xunit;

namespace torsaFen.Tests
{
    /// <summary>
    /// Plans through the map and the docks of a main window shown as the program shows it, on a
    /// plan of its own.
    /// </summary>
    public class DockTests : IDisposable
    {
        private readonly MainView _view;
        private readonly DockMap _map;

        /// <summary>
        /// The mission is replaced before the window is built, so the window starts on this test's
        /// empty plan; the fixed position and zoom set the pixel scale that At and every click rely
        /// on.
        /// </summary>
        public DockTests()
        {
            MainView.Mission = new Mission();
            _view = new MainView();
            _view.Show();
            // Read only after Show, from MainView's static field, so it is the map of the window
            // just shown.
            _map = MainView._dockMap;
            _map.MainMap.Position = new PointLatLng(10.5, 10.5);
            _map.MainMap.Zoom = 16;
        }

        public void Dispose()
        {
            _view.Hide();
            MainView.Mission = new Mission();
        }

        /// <summary>
        /// Searches the whole window for controls named name and returns the first whose nearest
        /// DarkDockContent ancestor is named dock; the same name can occur in several docks
        /// (LatInput, BTN_FenceTab), and First throws when no match lies in that dock.
        /// </summary>
        private Control In(string dock, string name)
        {
            return _view.Controls.Find(name, true).First(c =>
            {
                while (!(c is DarkUI.Docking.DarkDockContent))
                    c = c.Parent;
                return c.Name == dock;
            });
        }

        private void Press(string dock, string name)
        {
            ((Button)In(dock, name)).PerformClick();
        }

        /// <summary>
        /// Reads a private DockMap field by name and clicks it, acting as the map's context menu
        /// does at the point of the last right-click.
        /// </summary>
        private void MenuItem(string name)
        {
            ((ToolStripItem)typeof(DockMap).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_map)).PerformClick();
        }

        /// <summary>
        /// Truncates to whole pixels, so a computed point can sit up to one pixel up and left of
        /// the exact spot.
        /// </summary>
        private Point At(PointLatLng point)
        {
            GPoint local = _map.MainMap.FromLatLngToLocal(point);
            return new Point((int)local.X, (int)local.Y);
        }

        /// <summary>
        /// Each event carries one click and no wheel movement, and goes straight to the map's
        /// handler, bypassing hit testing and focus.
        /// </summary>
        private void Mouse(string handler, MouseButtons button, Point at)
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(_map.MainMap, new object[] { new MouseEventArgs(button, 1, at.X, at.Y, 0) });
        }

        private void Click(Point at, MouseButtons button = MouseButtons.Left)
        {
            // As a control raises them: the click comes before the release.
            Mouse("OnMouseDown", button, at);
            Mouse("OnMouseClick", button, at);
            Mouse("OnMouseUp", button, at);
        }

        /// <summary>
        /// Drags from a point drawn on the map; the map is painted first, as the pickers use what
        /// was drawn.
        /// </summary>
        private void Drag(Point from, Point to)
        {
            _map.MainMap.Refresh();
            Mouse("OnMouseDown", MouseButtons.Left, from);
            // One move straight to the end point, with no positions between.
            Mouse("OnMouseMove", MouseButtons.Left, to);
            Mouse("OnMouseUp", MouseButtons.Left, to);
        }

        /// <summary>
        /// The text of the first LBL_Command in each row of the waypoints dock, in row order.
        /// </summary>
        private string[] WaypointsRows()
        {
            return In("DockWaypoints", "missionItemsFlowLayout").Controls.Cast<Control>().Select(r => r.Controls.Find("LBL_Command", true)[0].Text).ToArray();
        }

        private DarkListView ManagerList => (DarkListView)In("DockWaypointManager", "WaypointList");

        private Control[] Rows => In("DockWaypoints", "missionItemsFlowLayout").Controls.Cast<Control>().ToArray();

        /// <summary>
        /// isActive is a public field of the row type, read by reflection because the row type is
        /// not referenced here.
        /// </summary>
        private static bool Active(Control row) => (bool)row.GetType().GetField("isActive").GetValue(row);

        private static void Raise(Control control, string handler, EventArgs e)
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        private static void ClickLabel(Control row)
        {
            Raise(row.Controls.Find("LBL_Command", true)[0], "OnClick", EventArgs.Empty);
        }

        /// <summary>Types text into a box and presses Enter.</summary>
        private static void Enter(Control box, string text)
        {
            box.Text = text;
            // '\r' is the character KeyPress carries for Enter.
            Raise(box, "OnKeyPress", new KeyPressEventArgs('\r'));
        }

        private T Editor<T>(string label) where T : Control
        {
            // Single throws unless exactly one editor row of type T has a label starting with
            // label, so a prefix shared by two labels fails the test.
            return In("DockWaypointManager", "DynamicControls").Controls.OfType<T>().Single(r => r.Controls.OfType<Label>().Any(l => l.Text.StartsWith(label)));
        }

        private void Apply()
        {
            In("DockWaypointManager", "ApplyButton").Controls.OfType<Button>().Single(b => b.Text == "Apply").PerformClick();
        }

        [Fact]
        public void ClickOnACommandsBoxSelectsItAndAddsNothing()
        {
            Click(At(new PointLatLng(10.5, 10.5)));
            // The speed command goes in at 0, 0 as item 1, after the click's waypoint; the next
            // click adds item 2.
            MainView.Mission.AddWP(new Locationwp().Set(0, 0, 0, (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED, 3));
            Click(At(new PointLatLng(10.501, 10.5)));
            // Painted before the click, since the command box is found where it was drawn.
            _map.MainMap.Refresh();

            // The box is drawn right of and below the waypoint it follows.
            Click(At(new PointLatLng(10.5, 10.5)) + new Size(25, 18));

            // Three items means the click on the box added nothing; item 1 is the speed command.
            Assert.Equal(new[] { 3, 1 }, new[] { MainView.Mission.WaypointCount, MainView.Mission.SelectedWaypoint });
            Assert.Equal(new[] { 1 }, ManagerList.SelectedIndices);
        }

        [Fact]
        public void UnknownCommandsEditorMovesItsOwnItem()
        {
            Click(At(new PointLatLng(10.5, 10.5)));
            MainView.Mission.AddWP(new Locationwp().Set(10.501, 10.5, 50, (ushort)MAVLink.MAV_CMD.LOITER_TURNS, 3));
            // This click lands on the first waypoint's marker, so the plan keeps two items.
            Click(At(new PointLatLng(10.5, 10.5)));
            ManagerList.SelectItem(1);

            Editor<SingleRowTextBox>("Latitude").Value = 10.502f;
            Apply();

            // Only item 1 moves to 10.502; item 0 keeps 10.5, which shows the editor wrote to its
            // own item.
            Assert.Equal(new[] { 10.5, 10.502 }, MainView.Mission.GetWaypoints().Select(w => Math.Round(w.Waypoint.lat, 5)));
        }

        [Fact]
        public void FenceFromTheMapMenuAndRallyPointByClickLeaveTheWaypointRowsAlone()
        {
            Click(At(new PointLatLng(10.5, 10.5)));
            // The right-click sets where the circle fence from the menu is placed.
            Click(At(new PointLatLng(10.501, 10.5)), MouseButtons.Right);
            MenuItem("circleFenceToolStripMenuItem");
            // The manager dock's rally tab makes the next map click add a rally point.
            Press("DockWaypointManager", "BTN_RallyTab");
            Click(At(new PointLatLng(10.502, 10.5)));

            // One of each kind: waypoint, fence and rally point.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { MainView.Mission.WaypointCount, MainView.Mission.GeofenceCount, MainView.Mission.RallypointCount });
            // The waypoints dock still shows only the waypoint until its own fence tab is pressed.
            Assert.Equal(new[] { "Waypoint" }, WaypointsRows());
            Press("DockWaypoints", "BTN_FenceTab");
            Assert.Equal(new[] { "Fence circle" }, WaypointsRows());
        }

        [Fact]
        public void ClickInsideASurveySelectsItAndAddsNothing()
        {
            Click(At(new PointLatLng(10.5, 10.5)), MouseButtons.Right);
            MenuItem("surveyGridToolStripMenuItem");
            Click(At(new PointLatLng(10.51, 10.5)));

            // About 33 m north-east of the survey's first corner, inside the area it covers.
            Click(At(new PointLatLng(10.5003, 10.5003)));

            // Two items before and after this click; the survey is item 0 and becomes the
            // selection.
            Assert.Equal(new[] { 2, 0 }, new[] { MainView.Mission.WaypointCount, MainView.Mission.SelectedWaypoint });
            Assert.Equal(new[] { 0 }, ManagerList.SelectedIndices);
        }

        [Fact]
        public void DraggedFenceCornerAndCorridorPointMoveAndTheCorridorIsRegridded()
        {
            // With the fence tab chosen, the click adds a fence at 10.5.
            Press("DockWaypointManager", "BTN_FenceTab");
            Click(At(new PointLatLng(10.5, 10.5)));
            Click(At(new PointLatLng(10.49, 10.5)), MouseButtons.Right);
            MenuItem("corridorToolStripMenuItem");
            GeoFence fence = MainView.Mission.GetFence(0);
            GenericMissionItem corridor = MainView.Mission.GetWaypoint(0);

            // Corner 2 of the fence and point 0 of the corridor are turned into pixels at their
            // current places before dragging.
            Point corner = At(fence.Bounds[2]), point = At(corridor.Bounds[0]);
            Drag(corner, corner + new Size(30, 20));
            Drag(point, point + new Size(-40, 10));

            // The expected places come from the same pixel-to-map conversion the drop uses, so the
            // comparison can be exact.
            PointLatLng movedCorner = _map.MainMap.FromLocalToLatLng(corner.X + 30, corner.Y + 20), movedPoint = _map.MainMap.FromLocalToLatLng(point.X - 40, point.Y + 10);
            Assert.Equal(new[] { movedCorner.Lat, movedCorner.Lng }, new[] { fence.Bounds[2].Lat, fence.Bounds[2].Lng });
            Assert.Equal(new[] { movedPoint.Lat, movedPoint.Lng }, new[] { corridor.Bounds[0].Lat, corridor.Bounds[0].Lng });
            // A grid point within 1 m of the moved corridor point shows the grid was built again
            // after the drag.
            Assert.Contains(corridor.Grid, p => p.GetDistance(new PointLatLngAlt(movedPoint)) < 1);
        }

        [Fact]
        public void CorridorWithGridSetInItsEditorFliesLanesWithinWidth()
        {
            Click(At(new PointLatLng(10.5, 10.5)), MouseButtons.Right);
            MenuItem("corridorToolStripMenuItem");
            CorridorMissionItem corridor = (CorridorMissionItem)MainView.Mission.GetWaypoint(0);

            Editor<SingleRowCheckBox>("Grid").IsChecked = true;
            Editor<SingleRowTextBox>("Width").Value = 100f;
            Editor<SingleRowTextBox>("Spacing").Value = 50f;
            Apply();

            // Lanes 50 m apart along the north-south line: at -50, 0 and 50 m.
            double[] offsets = corridor.Grid.Select(p => Math.Round((p.Lng - 10.5) * Math.Cos(10.5 * Math.PI / 180) * 111195)).Distinct().ToArray();
            Assert.Equal(new[] { -50.0, 0, 50 }, offsets.OrderBy(o => o));
        }

        [Fact]
        public void CommandChosenOnAWaypointsRowTakesItsDefaultsAndShowsInTheManager()
        {
            Click(At(new PointLatLng(10.5, 10.5)));
            Click(At(new PointLatLng(10.501, 10.5)));
            Control row = In("DockWaypoints", "missionItemsFlowLayout").Controls[1];
            // The row's private command menu, whose items are named by CmdParamName.
            var menu = (ContextMenuStrip)row.GetType().GetField("ChangeCommandMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(row);

            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == GDMission.CmdParamName.GetValue()["LOITER_UNLIM"]).PerformClick();

            Locationwp loiter = MainView.Mission.GetWaypoint(1).Waypoint;
            // p3 of 100 is the default LOITER_UNLIM takes when chosen this way.
            Assert.Equal(new object[] { (ushort)MAVLink.MAV_CMD.LOITER_UNLIM, 100f }, new object[] { loiter.id, loiter.p3 });
            Assert.EndsWith(GDMission.CmdParamName.GetValue()["LOITER_UNLIM"], ManagerList.Items[1].Text);
        }

        [Fact]
        public void DeleteInTheManagerRemovesTheSelectedItemsAndClosesTheirEditor()
        {
            // Three waypoints at 10.5, 10.501 and 10.502.
            for (int i = 0; i < 3; i++)
                Click(At(new PointLatLng(10.5 + i * 0.001, 10.5)));
            ManagerList.SelectItem(1);
            ManagerList.SetSelected(2, true);
            Assert.True(In("DockWaypointManager", "ContentPanel").Visible);

            // The Delete key goes through PreviewKeyDown, with items 1 and 2 selected.
            typeof(Control).GetMethod("OnPreviewKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ManagerList, new object[] { new PreviewKeyDownEventArgs(Keys.Delete) });

            // Only the first waypoint, at 10.5, is left.
            Assert.Equal(10.5, MainView.Mission.GetWaypoints().Single().Waypoint.lat, 9);
            Assert.Single(ManagerList.Items);
            Assert.False(In("DockWaypointManager", "ContentPanel").Visible);
        }

        [Fact]
        public void PressOnARowAfterTheListIsRebuiltOpensItsEditor()
        {
            // The click after the fence tab adds a fence item, which is then selected so its
            // editor opens.
            Press("DockWaypointManager", "BTN_FenceTab");
            Click(At(new PointLatLng(10.5, 10.5)));
            ManagerList.SelectItem(0);
            Press("DockWaypointManager", "BTN_RallyTab");
            // Switching tabs and back rebuilds the list and closes the editor.
            Press("DockWaypointManager", "BTN_FenceTab");
            Assert.False(In("DockWaypointManager", "ContentPanel").Visible);

            // x 20 and half an item height lie inside row 0 of the rebuilt list.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ManagerList, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 20, ManagerList.ItemHeight / 2, 0) });

            Assert.True(In("DockWaypointManager", "ContentPanel").Visible);
        }

        [Fact]
        public void SurveyEditRenumbersTheItemsAfterIt()
        {
            Click(At(new PointLatLng(10.5, 10.5)), MouseButtons.Right);
            MenuItem("surveyGridToolStripMenuItem");
            Click(At(new PointLatLng(10.51, 10.5)));
            ManagerList.SelectItem(0);

            Editor<SingleRowTextBox>("Spacing").Value = 20f;
            Apply();

            // After the edit the survey yields this many waypoints, and the item after it takes
            // that count as its tag.
            int tag = MainView.Mission.GetWaypoint(0).GenerateWaypoints().Count;
            Assert.Equal(tag, MainView.Mission.GetWaypoint(1).WaypointTag);
            // The manager shows the tag plus one in three digits: with tag 12 the text starts
            // "[013]" and the row label reads "13".
            Assert.StartsWith("[" + (tag + 1).ToString("000") + "]", ManagerList.Items[1].Text);
            Assert.Equal((tag + 1).ToString(), In("DockWaypoints", "missionItemsFlowLayout").Controls[1].Controls.Find("LBL_WaypointID", true)[0].Text);
        }

        [Fact]
        public void RallyRowsPositionMovesItsRallyPointAndUnreadableTextNothing()
        {
            Click(At(new PointLatLng(10.5, 10.5)));
            Click(At(new PointLatLng(10.501, 10.5)));
            Press("DockWaypoints", "BTN_RallyTab");
            Click(At(new PointLatLng(10.502, 10.5)));
            Click(At(new PointLatLng(10.503, 10.5)));
            // Waypoints first, then rally points, as "lat,lng" pairs: entries 0 and 1 are the
            // waypoints, 2 and 3 the rally points.
            Func<string> plan = () => string.Join(" ", MainView.Mission.GetWaypoints().Select(w => w.Waypoint).Concat(MainView.Mission.GetRallyPoints().Select(r => r.Waypoint)).Select(w => w.lat + "," + w.lng));
            string before = plan();
            double lng = MainView.Mission.GetRally(1).Waypoint.lng;
            // Opens rally row 1 before its fields are typed into.
            ClickLabel(Rows[1]);

            // "-" and empty text cannot be read as numbers, in the row and in the manager, and the
            // plan must stay as it was.
            Enter(Rows[1].Controls.Find("LatInput", true)[0], "-");
            Enter(Rows[1].Controls.Find("LonInput", true)[0], "");
            Enter(In("DockWaypointManager", "LatInput"), "");
            Assert.Equal(before, plan());
            Enter(Rows[1].Controls.Find("LatInput", true)[0], "10.504");

            // The first three entries (both waypoints and rally point 0) are untouched; only rally
            // point 1 moved.
            Assert.Equal(before.Split(' ').Take(3), plan().Split(' ').Take(3));
            Assert.Equal(new[] { 10.504, lng }, new[] { Math.Round(MainView.Mission.GetRally(1).Waypoint.lat, 5), MainView.Mission.GetRally(1).Waypoint.lng });
            // The row rebuilt for the move and the row before it are one list again.
            ClickLabel(Rows[0]);
            ClickLabel(Rows[1]);
            Assert.Equal(new[] { false, true }, Rows.Select(Active));
        }

        [Fact]
        public void MarkerClickAfterAClickOnAnotherRowMovesTheHighlightBack()
        {
            Point first = At(new PointLatLng(10.5, 10.5));
            Click(first);
            Click(At(new PointLatLng(10.501, 10.5)));
            // Clicking the first marker selects it; the label click then makes row 1 the active
            // row.
            Click(first);
            ClickLabel(Rows[1]);

            Click(first);

            Assert.Equal(new[] { true, false }, Rows.Select(Active));
        }

        [Fact]
        public void ItemAddedOnAnotherThreadGetsItsRowsOnTheWindowsThread()
        {
            Click(At(new PointLatLng(10.5, 10.5)));
            bool offThread = false;
            Control rows = In("DockWaypoints", "missionItemsFlowLayout"), command = In("DockWaypointManager", "LBL_Command");
            // Either handler sets offThread if a row is added or the manager's label changes while
            // off the window's thread.
            rows.ControlAdded += (sender, e) => offThread |= rows.InvokeRequired;
            command.TextChanged += (sender, e) => offThread |= command.InvokeRequired;

            // AddWP runs on a pool thread; the loop below keeps pumping messages on this thread so
            // work the task sends to the window's thread can run while waiting.
            Task add = Task.Run(() => MainView.Mission.AddWP(new Locationwp().Set(10.501, 10.5, 50, (ushort)MAVLink.MAV_CMD.WAYPOINT, 3)));
            while (!add.IsCompleted)
                Application.DoEvents();

            Assert.False(offThread);
            Assert.Equal(new[] { "Waypoint", "Waypoint" }, WaypointsRows());
            Assert.Equal(2, ManagerList.Items.Count);
        }

        [Fact]
        public void PlanLoadedOnAnotherThreadLeavesTheWaypointsListFreeMeanwhile()
        {
            Click(At(new PointLatLng(10.5, 10.5)));
            Control dock = _view.Controls.Find("DockWaypoints", true)[0];
            // Reads private fields of the waypoints dock by name.
            Func<string, object> field = name => dock.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dock);

            Task load = Task.Run(() => MainView.Mission.ForceMissionUpdate(0, Mission.Action.Load));
            // The rebuild there waits for this thread; a tab press here must not wait for it.
            Assert.True(SpinWait.SpinUntil(() => (bool)field("operationPending"), 5000));
            // The lock must be free within 1 s while the load waits; it is released at once so the
            // load can go on.
            bool free = Monitor.TryEnter(field("syncObj"), 1000);
            if (free)
                Monitor.Exit(field("syncObj"));
            // Pumped until the load ends, so the rebuild that waits for this thread finishes
            // before the assertion.
            while (!load.IsCompleted)
                Application.DoEvents();

            Assert.True(free);
        }

        [Fact]
        public void ElevationProfilePlotsTerrainAndMeasuresALegFromThePreviousWaypoint()
        {
            // A 2 x 2 sample tile, 120 m everywhere, for the square 10..11 N, 10..11 E.
            Directory.CreateDirectory(srtm.datadirectory);
            File.WriteAllBytes(Path.Combine(srtm.datadirectory, "N10E010.hgt"), new byte[] { 0, 120, 0, 120, 0, 120, 0, 120 });
            // end lies 500 m from start along one axis, so the plotted leg is 500 m long.
            PointLatLngAlt start = new PointLatLngAlt(10.5, 10.5), end = start.gps_offset(0, 500);

            MainView.Mission.AddWP(new Locationwp().Set(start.Lat, start.Lng, 50, (ushort)MAVLink.MAV_CMD.WAYPOINT, 3));
            // A command at 0, 0 between the two waypoints; the plot skips it and measures the leg
            // from the previous waypoint.
            MainView.Mission.AddWP(new Locationwp().Set(0, 0, 0, (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED, 3));
            MainView.Mission.AddWP(new Locationwp().Set(end.Lat, end.Lng, 50, (ushort)MAVLink.MAV_CMD.WAYPOINT, 3));

            List<Series> series = ((OxyPlot.WindowsForms.PlotView)In("DockElevationPlot", "ElevationPlotOxy")).Model.Series.ToList();
            // Two plotted points, at 0 and 500 m along the route.
            Assert.Equal(new[] { 0.0, 500 }, ((LineSeries)series[0]).Points.Select(p => Math.Round(p.X)));
            // 170 is the 120 m terrain plus the 50 m waypoint altitude.
            Assert.Equal(new[] { 170.0, 170 }, ((LineSeries)series[0]).Points.Select(p => p.Y));
            // The second series is the terrain, 120 m at every sample.
            Assert.All(((AreaSeries)series[1]).Points, p => Assert.Equal(new DataPoint(p.X, 120), p));
        }
    }
}
