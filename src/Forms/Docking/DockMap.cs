/*
 * Hosts the map document, redrawing all markers and the route from the plan and turning mouse
 * gestures into plan edits. A mouse press records where it landed and, when the plan is unlocked,
 * picks the marker or shape under a left press. A move drags what was picked. A release writes the
 * drag into the plan, selects a pressed shape, or adds an item for the tools mode. Edits go only
 * to the plan, and the map changes through RedrawMission, which runs on the plan's
 * CollectionChanged event after being marshalled to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DarkUI.Docking;
using GMap.NET;
using GMap.NET.WindowsForms;
using torsaFen.ElbeLor.GMapMarkers;
using torsaFen.GDCommon;
using torsaFen.GDMission;
using torsaFen.Maps;
using torsaFen.MissionStorage;
using Utilities;

namespace torsaFen.Forms.Docking
{
    /// <summary>
    /// The map document. It draws the plan on the map and edits it with the mouse: a left click
    /// adds an item of the tools mode (0 waypoint, 1 polygon fence, 2 rally point), a click on a
    /// marker selects its item, a left drag moves a marker's item or a point of a survey, polygon
    /// fence or corridor, a click on an edge's midpoint inserts a point and a double click on a
    /// point deletes it, a right click opens the menu of the area items and a right drag pans.
    /// The inside of a survey's polygon is its marker.
    /// </summary>
    public class DockMap : DarkDocument
    {
        /// <summary>
        /// Altitude given to every item added by a click or from the menu, including rally points.
        /// </summary>
        private const float DefaultAltitude = 100f;
        /// <summary>
        /// Initial p1 of a circle fence added from the menu; the redraw passes p1 as the circle's
        /// radius.
        /// </summary>
        private const float DefaultFenceRadius = 100f;

        public GMapControl MainMap;
        public GMapClass ElbeLor = new GMapClass();

        /// <summary>
        /// Raised after every redraw of the plan, once the route is on the map.
        /// </summary>
        public event EventHandler OnFlightRouteGenerated;

        /// <summary>
        /// Raised after a click on a marker has selected its item, for the docks to follow.
        /// </summary>
        public event MarkerClick OnMarkerClick;

        /// <summary>
        /// 0 adds waypoints, 1 polygon-fence points and 2 rally points; any other value makes a
        /// plain left click add nothing.
        /// </summary>
        private int _toolsMode;
        /// <summary>
        /// What the last left press hit: a marker with a hit area, a shape, or null. MouseUp adds
        /// an item only when this is null.
        /// </summary>
        private GMapMarker _pressedMarker;
        /// <summary>
        /// Screen point of the press, compared on a right release to tell a menu click from a pan.
        /// </summary>
        private Point _mouseDownPoint;
        /// <summary>
        /// Map point where the context menu was opened; each menu item adds its item there, not at
        /// the current mouse position.
        /// </summary>
        private PointLatLng _menuPoint;
        private DarkUI.Controls.DarkContextMenu MapMenu;
        private ToolStripMenuItem surveyGridToolStripMenuItem;
        private ToolStripMenuItem corridorToolStripMenuItem;
        private ToolStripMenuItem polygonFenceToolStripMenuItem;
        private ToolStripMenuItem circleFenceToolStripMenuItem;

        public DockMap()
        {
            InitializeComponent();
            // The map must be set up before events are hooked and markers are drawn on its
            // overlay.
            ElbeLor.InitializeMap(MainMap);
            HookEvents();
            // Initial draw; with null arguments the recentring done on a load is skipped.
            RedrawMission(null, null);
        }

        public void SetToolsMode(int mode)
        {
            _toolsMode = mode;
            ElbeLor.SelectedPointReset();
        }

        private void HookEvents()
        {
            MainView.Mission.CollectionChanged += (sender, e) =>
            {
                // BeginInvokeIfRequired queues the redraw onto the UI thread when the event
                // arrives from another thread.
                ControlHelpers.BeginInvokeIfRequired(this, () => RedrawMission(sender, e));
            };
            MainMap.OnMarkerClick += MainMap_OnMarkerClick;
            MainMap.MouseDown += MainMap_MouseDown;
            MainMap.MouseMove += MainMap_MouseMove;
            MainMap.MouseUp += MainMap_MouseUp;
            MainMap.MouseDoubleClick += MainMap_MouseDoubleClick;

            surveyGridToolStripMenuItem.Click += (sender, e) => MainView.Mission.AddWP(NewItem((ushort)MAVLink.MAV_CMD.SURVEY_GRID_PATTERN, _menuPoint), true);
            corridorToolStripMenuItem.Click += (sender, e) => MainView.Mission.AddWP(NewItem((ushort)MAVLink.MAV_CMD.CORRIDOR_GRID_PATTERN, _menuPoint), true);
            polygonFenceToolStripMenuItem.Click += (sender, e) => MainView.Mission.AddFence(NewItem((ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION, _menuPoint));
            circleFenceToolStripMenuItem.Click += (sender, e) =>
            {
                Locationwp fence = NewItem((ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION, _menuPoint);
                // p1 is the field the redraw reads as a circle fence's radius.
                fence.p1 = DefaultFenceRadius;
                MainView.Mission.AddFence(fence);
            };
        }

        private static Locationwp NewItem(ushort command, PointLatLng point)
        {
            return new Locationwp().Set(point.Lat, point.Lng, DefaultAltitude, command, (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT);
        }

        /// <summary>
        /// The list a marker's Tag indexes: a rally or circle-fence marker's tag is its index in
        /// those lists, every other tag is a mission item's WaypointTag.
        /// </summary>
        private static Type MarkerKind(GMapMarker marker)
        {
            // A rect marker wraps the drawn marker, so the kind is taken from the wrapped one.
            GMapMarker inner = (marker as GMapMarkerRect)?.InnerMarker ?? marker;
            if (inner is GMapMarkerRallyPoint)
                return typeof(RallyPoint);
            if (inner is GMapMarkerFenceCircle || inner is GMapMarkerFence)
                return typeof(GeoFence);
            return typeof(GenericMissionItem);
        }

        private void MainMap_OnMarkerClick(GMapMarker item, MouseEventArgs e)
        {
            int tag;
            // Markers whose tag is not a numeric string are ignored.
            if (!int.TryParse(item.Tag as string, out tag))
                return;
            Type kind = MarkerKind(item);
            // Fence clicks select nothing here but are still reported through OnMarkerClick.
            if (kind == typeof(RallyPoint))
            {
                ElbeLor.SelectedRallyPoint = tag;
                MainView.Mission.SelectedRallyWaypoint = tag;
            }
            else if (kind == typeof(GenericMissionItem))
            {
                ElbeLor.SelectedPoint = tag;
                // The plan selects by list index, so the item tag is turned into one.
                MainView.Mission.SelectedWaypoint = MainView.Mission.GetWaypointIndexByTag(tag);
            }
            OnMarkerClick?.Invoke(item, e);
        }

        /// <summary>
        /// The topmost marker whose hit area holds the point, else the survey whose polygon holds
        /// it (a point inside breaks an exclusion fence of the survey's shape).
        /// </summary>
        private GMapMarker MarkerAt(Point point)
        {
            PointLatLngAlt at = new PointLatLngAlt(MainMap.FromLocalToLatLng(point.X, point.Y));
            // LastOrDefault picks the most recently added marker that matches.
            return ElbeLor.objectsoverlay.Markers.LastOrDefault(m => m.IsVisible && m.IsHitTestVisible && m.Area.Contains(point))
                ?? ElbeLor.objectsoverlay.Markers.LastOrDefault(m => m.GetType() == typeof(GMapMarkerCrossPattern)
                    && new GeoFence(new Locationwp { id = (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION }) { Bounds = BoundsOf((GMapMarkerCrossPattern)m) }.CheckGeofenceViolation(at));
        }

        /// <summary>
        /// The points a survey, polygon fence or corridor marker edits: its item's Bounds.
        /// </summary>
        private static List<PointLatLngAlt> BoundsOf(GMapMarkerCrossPattern shape)
        {
            // A fence marker's tag is its index in the fence list; every other tag is an item tag.
            int tag = int.Parse((string)shape.Tag);
            return shape is GMapMarkerFence ? MainView.Mission.GetFence(tag).Bounds : MainView.Mission.GetWaypointByTag(tag).Bounds;
        }

        /// <summary>
        /// The survey, polygon fence or corridor marker whose point a drag moves, or null.
        /// </summary>
        private GMapMarkerCrossPattern DraggedShape => ElbeLor.CurrentSurveyMarker ?? ElbeLor.CurrentFenceMarker ?? (GMapMarkerCrossPattern)ElbeLor.CurrentCoridorMarker;

        private void MainMap_MouseDown(object sender, MouseEventArgs e)
        {
            // Cleared first so that a marker from an earlier press never survives into this one.
            _pressedMarker = null;
            _mouseDownPoint = e.Location;
            ElbeLor.MouseDownStart = MainMap.FromLocalToLatLng(e.X, e.Y);
            if (e.Button != MouseButtons.Left)
                return;
            // A locked plan still records the press and can pan, but isMouseDown is not set, so
            // move and release make no edit.
            if (MainView.MissionLocked)
                return;

            ElbeLor.isMouseDown = true;
            _pressedMarker = MarkerAt(e.Location);
            // A marker with a hit area is dragged whole, and shapes are searched for a corner or
            // midpoint only when no such marker was hit.
            ElbeLor.CurrentRectMarker = _pressedMarker as GMapMarkerRect;
            // All three are cleared so that DraggedShape reflects only this press.
            ElbeLor.CurrentSurveyMarker = null;
            ElbeLor.CurrentFenceMarker = null;
            ElbeLor.CurrentCoridorMarker = null;
            if (ElbeLor.CurrentRectMarker != null)
                return;
            // The first shape with a corner under the cursor becomes the one dragged, and the
            // search stops there.
            foreach (GMapMarkerCrossPattern shape in ElbeLor.objectsoverlay.Markers.OfType<GMapMarkerCrossPattern>().ToList())
            {
                if (shape.BoundsPicker(e.X, e.Y))
                {
                    _pressedMarker = shape;
                    if (shape is GMapMarkerFence fence)
                        ElbeLor.CurrentFenceMarker = fence;
                    else if (shape is GMapMarkerCoridor corridor)
                        ElbeLor.CurrentCoridorMarker = corridor;
                    else
                        ElbeLor.CurrentSurveyMarker = shape;
                    return;
                }
                // A midpoint hit adds a point to the shape's Bounds, so the item is updated at
                // once. No drag state is set, so a following move drags nothing, and the release
                // only selects the shape.
                if (shape.MidpointsPicker(e.X, e.Y, e.X, e.Y))
                {
                    _pressedMarker = shape;
                    UpdateShape(shape);
                    return;
                }
            }
        }

        private void MainMap_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves act only during a left drag that an unlocked press started.
            if (!ElbeLor.isMouseDown || e.Button != MouseButtons.Left)
                return;
            PointLatLng point = MainMap.FromLocalToLatLng(e.X, e.Y);
            if (ElbeLor.CurrentRectMarker != null)
            {
                // Marking the drag tells MouseUp to write the new position instead of selecting or
                // adding.
                ElbeLor.isMouseDragging = true;
                ElbeLor.CurrentRectMarker.Position = point;
                // The wrapped marker is moved as well so it stays under its hit area.
                if (ElbeLor.CurrentRectMarker.InnerMarker != null)
                    ElbeLor.CurrentRectMarker.InnerMarker.Position = point;
            }
            else if (DraggedShape != null)
            {
                ElbeLor.isMouseDragging = true;
                // Only the shape's point moves here; the survey or corridor is regridded on
                // release.
                DraggedShape.MoveSelectedBound(point);
                // No plan change, and so no redraw, happens during the drag, so the map is
                // repainted by hand.
                MainMap.Invalidate();
            }
        }

        /// <summary>
        /// Ends a drag by writing the new position into the plan, or, for a press that was no drag
        /// and hit nothing, adds the item of the tools mode where the mouse is. A press on a
        /// marker adds nothing: the map control reports a click on a marker with a hit area, and
        /// this selects a survey, fence or corridor, which have none.
        /// </summary>
        private void MainMap_MouseUp(object sender, MouseEventArgs e)
        {
            ElbeLor.MouseDownEnd = MainMap.FromLocalToLatLng(e.X, e.Y);
            if (e.Button == MouseButtons.Right)
            {
                // A right press that did not pan the map opens the menu.
                if (Math.Abs(_mouseDownPoint.X - e.X) <= 2 && Math.Abs(_mouseDownPoint.Y - e.Y) <= 2 && !MainView.MissionLocked)
                {
                    // Example: a press at (100,100) released at (102,99) is within 2 px on each
                    // axis, so the menu opens at the release point.
                    _menuPoint = ElbeLor.MouseDownEnd;
                    MapMenu.Show(MainMap, e.Location);
                }
                return;
            }
            if (e.Button != MouseButtons.Left || !ElbeLor.isMouseDown)
                return;
            // Read before clearing, because both flags are reset on every left release so that the
            // next press starts clean.
            bool dragged = ElbeLor.isMouseDragging;
            ElbeLor.isMouseDown = false;
            ElbeLor.isMouseDragging = false;

            // The altitude is NaN because only latitude and longitude come from the mouse.
            PointLatLngAlt point = new PointLatLngAlt(ElbeLor.MouseDownEnd.Lat, ElbeLor.MouseDownEnd.Lng, double.NaN);
            if (dragged && ElbeLor.CurrentRectMarker != null)
            {
                // The tag picks the list: rally and fence tags are already indices, while waypoint
                // tags go through GetWaypointIndexByTag.
                int tag = int.Parse((string)ElbeLor.CurrentRectMarker.Tag);
                Type kind = MarkerKind(ElbeLor.CurrentRectMarker);
                if (kind == typeof(RallyPoint))
                    MainView.Mission.ModifyRallyPosition(tag, point);
                else if (kind == typeof(GeoFence))
                    MainView.Mission.ModifyFencePosition(tag, point);
                else
                    MainView.Mission.ModifyPosition(MainView.Mission.GetWaypointIndexByTag(tag), point);
            }
            else if (dragged && DraggedShape != null)
            {
                UpdateShape(DraggedShape);
            }
            else if (_pressedMarker is GMapMarkerCrossPattern)
            {
                // A press on a midpoint also lands here, selecting the shape after the point was
                // inserted.
                MainMap_OnMarkerClick(_pressedMarker, e);
            }
            else if (_pressedMarker == null)
            {
                // Only a press that hit nothing adds an item; for example, a left click on empty
                // map in mode 1 appends a polygon-fence point at DefaultAltitude.
                AddAtToolsMode(ElbeLor.MouseDownEnd);
            }
            // Cleared after every left release so that no move drags anything until a new press.
            ElbeLor.CurrentRectMarker = null;
            ElbeLor.CurrentSurveyMarker = null;
            ElbeLor.CurrentFenceMarker = null;
            ElbeLor.CurrentCoridorMarker = null;
        }

        private void MainMap_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || MainView.MissionLocked)
                return;
            foreach (GMapMarkerCrossPattern shape in ElbeLor.objectsoverlay.Markers.OfType<GMapMarkerCrossPattern>().ToList())
            {
                // BoundsOf returns the list the marker edits, so counting it before the pick shows
                // whether the double click removed a point; for example, 5 corners before and 4
                // after means a deletion.
                List<PointLatLngAlt> bounds = BoundsOf(shape);
                int corners = bounds.Count;
                if (shape.BoundsPicker(e.X, e.Y, doDeletePt: true) && bounds.Count < corners)
                {
                    // Only the first shape that lost a point is updated.
                    UpdateShape(shape);
                    return;
                }
            }
        }

        /// <summary>
        /// A survey, polygon fence or corridor marker edits its item's Bounds in place; this
        /// regrids a survey or corridor, or raises the fence's change, so the map and docks show it.
        /// </summary>
        private void UpdateShape(GMapMarkerCrossPattern shape)
        {
            int tag = int.Parse((string)shape.Tag);
            if (shape is GMapMarkerFence)
            {
                // The fence's current position is passed back unchanged, so only its bounds
                // differ.
                MainView.Mission.ModifyFencePosition(tag, new PointLatLngAlt(MainView.Mission.GetFence(tag).Waypoint));
                return;
            }
            int index = MainView.Mission.GetWaypointIndexByTag(tag);
            // Update runs first so that the change the plan announces already carries the new
            // grid.
            MainView.Mission.GetWaypoint(index).Update();
            MainView.Mission.ForceMissionUpdate(index, Mission.Action.BoundChanged);
        }

        private void AddAtToolsMode(PointLatLng point)
        {
            switch (_toolsMode)
            {
                case 0:
                    MainView.Mission.AddWP(NewItem((ushort)MAVLink.MAV_CMD.WAYPOINT, point), true);
                    break;
                case 1:
                    MainView.Mission.AddFence(NewItem((ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION, point));
                    break;
                case 2:
                    // A rally point is built from the point and passed in as its Locationwp, not
                    // through NewItem.
                    MainView.Mission.AddRally(new RallyPoint(new PointLatLngAlt(point.Lat, point.Lng, DefaultAltitude)).Waypoint);
                    break;
            }
        }

        private static string AltitudeText(double altitude)
        {
            // The value is rounded to a whole number in display units.
            return "Alt: " + Math.Round(MainView.UnitsConverter.AltitudeToDisplayUnits(altitude)) + " " + MainView.UnitsConverter.GetAltitudeUnits;
        }

        /// <summary>
        /// Redraws every marker and the route from the plan. Commands without a position are drawn
        /// beside the last navigation point before them, shifted one place each.
        /// </summary>
        private void RedrawMission(object sender, Mission.CollectionChangedEventArguments e)
        {
            ElbeLor.MapCleanup();
            // Survey footprints live in Polygons, so they are cleared here because every redraw
            // adds them again.
            ElbeLor.objectsoverlay.Polygons.Clear();
            List<PointLatLngAlt> route = new List<PointLatLngAlt>();
            PointLatLngAlt lastPosition = null;
            // Commands without a position sit beside lastPosition, spaced by shift. Two such
            // commands after waypoint A get shifts 1 and 2, and the next navigation point resets
            // shift to 0.
            int shift = 0;

            foreach (GenericMissionItem item in MainView.Mission.GetWaypoints())
            {
                Locationwp wp = item.Waypoint;
                int tag = item.WaypointTag;
                switch (wp.id)
                {
                    case (ushort)MAVLink.MAV_CMD.TAKEOFF:
                    case (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF:
                        ElbeLor.addTakeoffMarker(tag, AltitudeText(wp.alt), wp.lng, wp.lat, null);
                        break;
                    case (ushort)MAVLink.MAV_CMD.LAND:
                    case (ushort)MAVLink.MAV_CMD.VTOL_LAND:
                        ElbeLor.addLandMarker(tag, AltitudeText(wp.alt), wp.lng, wp.lat);
                        break;
                    case (ushort)MAVLink.MAV_CMD.LOITER_UNLIM:
                    case (ushort)MAVLink.MAV_CMD.LOITER_TURNS:
                    case (ushort)MAVLink.MAV_CMD.LOITER_TIME:
                        // The cast truncates, so a p3 of 45.7 draws a radius of 45.
                        ElbeLor.addLoiterMarker(tag, AltitudeText(wp.alt), wp.lng, wp.lat, null, (int)wp.p3);
                        break;
                    case (ushort)MAVLink.MAV_CMD.LOITER_TO_ALT:
                        // Loiter-to-alt keeps its radius in p2, not p3.
                        ElbeLor.addLoiterMarker(tag, AltitudeText(wp.alt), wp.lng, wp.lat, null, (int)wp.p2);
                        break;
                    case (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION:
                        ElbeLor.addROIMarker(tag.ToString(), AltitudeText(wp.alt), wp.lng, wp.lat);
                        break;
                    case (ushort)MAVLink.MAV_CMD.SURVEY_GRID_PATTERN:
                        SurveyMissionItem survey = (SurveyMissionItem)item;
                        // A survey with no Position is labelled at its first corner, and the GSD
                        // shows two decimals, so 1.2345 reads "1.23".
                        ElbeLor.addSurveyGridMarker(tag.ToString(), survey.Bounds, survey.Position ?? survey.Bounds[0], "GSD " + survey.GroundRes.GSD_CM.ToString("0.00") + " cm/px");
                        foreach (List<PointLatLngAlt> footprint in survey.FootPrints)
                            ElbeLor.objectsoverlay.Polygons.Add(new GMapPolygon(footprint.Select(p => (PointLatLng)p).ToList(), "footprint"));
                        break;
                    case (ushort)MAVLink.MAV_CMD.CORRIDOR_GRID_PATTERN:
                        ElbeLor.addCoridorGridMarker(tag.ToString(), item.Bounds, item.Position ?? item.Bounds[0]);
                        break;
                    default:
                        if (Common.isNavigationCommand(wp.id))
                        {
                            ElbeLor.addWaypointMarker(tag, AltitudeText(wp.alt), wp.lng, wp.lat, null);
                        }
                        else if (Common.isWaypointDrawable(wp.id) && lastPosition != null)
                        {
                            string command = Enum.GetName(typeof(MAVLink.MAV_CMD), wp.id);
                            // The caption falls back to the command's enum name when CmdParamName
                            // has no entry for it; an id outside the enum gives a null name, which
                            // is looked up as the empty key.
                            string caption = CmdParamName.GetValue().ContainsKey(command ?? "") ? CmdParamName.GetValue()[command] : command;
                            ElbeLor.addCommandMarker(tag.ToString(), caption, "", lastPosition.Lng, lastPosition.Lat, ++shift);
                        }
                        break;
                }

                // Checked first so that a corridor's whole grid joins the route and the route
                // continues from the grid's last point; an empty grid keeps the previous position.
                if (item is CorridorMissionItem)
                {
                    route.AddRange(item.Grid);
                    lastPosition = item.Grid.LastOrDefault() ?? lastPosition;
                    shift = 0;
                }
                else if (Common.isNavigationCommand(wp.id))
                {
                    lastPosition = new PointLatLngAlt(wp);
                    route.Add(lastPosition);
                    shift = 0;
                }
            }

            // Fence and rally markers are tagged with their list index, which MarkerKind's callers
            // rely on.
            List<GeoFence> fences = MainView.Mission.GetGeoFences();
            for (int i = 0; i < fences.Count; i++)
            {
                Locationwp fence = fences[i].Waypoint;
                // Circle fences are drawn from their centre with p1 as the radius, and polygon
                // fences from their Bounds.
                if (fence.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION || fence.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION)
                    ElbeLor.addGeoFenceCircleMarker(i.ToString(), fence.lng, fence.lat, fence.p1, fence.id);
                else
                    ElbeLor.addGeoFenceMarker(i.ToString(), fences[i].Bounds, fence.id);
            }

            List<RallyPoint> rallyPoints = MainView.Mission.GetRallyPoints();
            for (int i = 0; i < rallyPoints.Count; i++)
                ElbeLor.addRallyPointMarker(i.ToString(), AltitudeText(rallyPoints[i].Waypoint.alt), rallyPoints[i].Waypoint.lng, rallyPoints[i].Waypoint.lat);

            // The route holds the navigation points and corridor grids in plan order.
            ElbeLor.RegenerateRoute(route, true);
            // Only a load recentres the map, on the first route point; ordinary edits keep the
            // view.
            if (e != null && e.Action == Mission.Action.Load && route.Count > 0)
                ElbeLor.PointTo(route[0]);
            // Raised last, once the markers and route are in place.
            OnFlightRouteGenerated?.Invoke(this, EventArgs.Empty);
        }

        private void InitializeComponent()
        {
            this.MainMap = new GMap.NET.WindowsForms.GMapControl();
            this.MapMenu = new DarkUI.Controls.DarkContextMenu();
            this.surveyGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.corridorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.polygonFenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.circleFenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MapMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainMap
            // 
            this.MainMap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainMap.Location = new System.Drawing.Point(0, 0);
            this.MainMap.Name = "MainMap";
            this.MainMap.Size = new System.Drawing.Size(800, 600);
            this.MainMap.TabIndex = 0;
            // 
            // MapMenu
            // 
            this.MapMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.surveyGridToolStripMenuItem,
                this.corridorToolStripMenuItem,
                this.polygonFenceToolStripMenuItem,
                this.circleFenceToolStripMenuItem});
            this.MapMenu.Name = "MapMenu";
            this.MapMenu.Size = new System.Drawing.Size(160, 92);
            // 
            // surveyGridToolStripMenuItem
            // 
            this.surveyGridToolStripMenuItem.Name = "surveyGridToolStripMenuItem";
            this.surveyGridToolStripMenuItem.Text = "Add survey grid";
            // 
            // corridorToolStripMenuItem
            // 
            this.corridorToolStripMenuItem.Name = "corridorToolStripMenuItem";
            this.corridorToolStripMenuItem.Text = "Add corridor";
            // 
            // polygonFenceToolStripMenuItem
            // 
            this.polygonFenceToolStripMenuItem.Name = "polygonFenceToolStripMenuItem";
            this.polygonFenceToolStripMenuItem.Text = "Add polygon fence";
            // 
            // circleFenceToolStripMenuItem
            // 
            this.circleFenceToolStripMenuItem.Name = "circleFenceToolStripMenuItem";
            this.circleFenceToolStripMenuItem.Text = "Add circle fence";
            // 
            // DockMap
            // 
            this.Controls.Add(this.MainMap);
            this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Document;
            this.DockText = "Map";
            this.Name = "DockMap";
            this.Size = new System.Drawing.Size(800, 600);
            this.MapMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
