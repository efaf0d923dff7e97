/*
 * Wraps a GMap.NET map control for mission planning. It positions and sets up the control, then
 * draws waypoint, takeoff, land, loiter, region-of-interest, rally, command, geofence and survey
 * markers, plus the path joining the waypoints. Most add methods put a marker into the shared
 * objectsoverlay, with the item number or tag in Tag. For draggable items they also add a
 * GMapMarkerRect that wraps the marker, while the go-here marker goes into guidedoverlay instead.
 * InitializeMap must run first because it attaches the overlays to the control, and MapCleanup
 * empties objectsoverlay so a fresh set of markers and a route can be drawn. Every add method
 * swallows its own exceptions.
 */
using FenvaRa;
using torsaFen.ElbeLor.GMapMarkers;
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using Utilities;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace torsaFen.Maps
{
    public class GMapClass
    {
        /// <summary>
        /// -1 means no selection. At most one of this and _selectedRallyPoint is ever non-negative,
        /// as the property setters below enforce.
        /// </summary>
        private int _selectedPoint = -1;
        private int _selectedRallyPoint = -1;

        public bool isMouseDown = false;
        public bool isMouseDragging = false;

        public bool isMouseClickOffMenu;

        public GMapMarkerRect CurrentRectMarker;
        public GMapMarkerFence CurrentFenceMarker;
        public GMapMarkerFenceCircle CurrentFenceMarkerCircle;
        public GMapMarkerLoiter CurrentLoiterMarker;
        public GMapMarkerCrossPattern CurrentSurveyMarker;
        public GMapMarkerCoridor CurrentCoridorMarker;
        public GMapMarker CurrentMarker;
        public PointLatLng MouseDownStart;
        public PointLatLng MouseDownEnd;

        /// <summary>
        /// Setting either property resets the other to -1, so selecting waypoint 3 drops any
        /// selected rally point and the reverse. SelectedPointReset clears both without choosing
        /// one.
        /// </summary>
        public int SelectedPoint { get => _selectedPoint; set { _selectedPoint = value; _selectedRallyPoint = -1; } }
        public int SelectedRallyPoint { get => _selectedRallyPoint; set { _selectedPoint = -1; _selectedRallyPoint = value; } }

        public void SelectedPointReset()
        {
            _selectedPoint = -1;
            _selectedRallyPoint = -1;
        }

        /// <summary>
        /// Built here but not added to any overlay in this class; RegenerateRoute only clears its
        /// points.
        /// </summary>
        public GMapRoute planetrack = new GMapRoute("planetrack");
        /// <summary>
        /// The four overlays are created with the object, but they are only attached to a control
        /// in InitializeMap.
        /// </summary>
        public GMapOverlay routes = new GMapOverlay("routes");
        public GMapOverlay guidedoverlay = new GMapOverlay("guided");
        public GMapOverlay planeoverlay = new GMapOverlay("plane");
        public GMapOverlay objectsoverlay = new GMapOverlay("objects");

        GMapControl m_mapControl;
        public GMapControl MapControl
        {
            get => m_mapControl;
            set
            {
                // Reassigning the same control does nothing. Setting a new one does not move the
                // overlays, which InitializeMap adds to whatever control it is given.
                if (value != m_mapControl)
                {
                    m_mapControl = value;
                }
            }
        }

        public GMapClass()
        {
        }


        /// <summary>
        /// Must run before any add*Marker or RegenerateRoute call, because those use the overlays
        /// and settings set up here.
        /// </summary>
        public void InitializeMap(GMapControl mapControl)
        {
            this.m_mapControl = mapControl;

            // Initial position: Berlin
            m_mapControl.SetPositionByKeywords("Berlin, Germany");
            // Map fill
            m_mapControl.Dock = DockStyle.Fill;
            // Zoom property
            m_mapControl.Zoom = 10;

            // Planetrack
            planetrack.Stroke = new Pen(Color.Red, 2);
            planetrack.RenderAsSpline = true;

            // Add layers
            m_mapControl.Overlays.Add(guidedoverlay);
            // The overlays are added in this order, guided first and plane last, and the control
            // keeps them in that order in its Overlays collection.
            m_mapControl.Overlays.Add(objectsoverlay);
            m_mapControl.Overlays.Add(routes);
            m_mapControl.Overlays.Add(planeoverlay);

            // This is created after the position is set, so the cross starts at the map centre
            // found by the keyword search. It is not added to any overlay here.
            CurrentMarker = new GMarkerCross(m_mapControl.Position);

            loadMapDependencies();
        }

        public void PointTo(PointLatLng point)
        {
            m_mapControl.Position = point;
        }
        private void loadMapDependencies()
        {
            // Loads the airports CSV from the xml_definitions folder under the running directory
            // into the shared Utilities.Airports data.
            Utilities.Airports.ReadOurairports(Settings.GetRunningDirectory() + "xml_definitions//airports.csv");
            Utilities.Airports.checkdups = true;
        }

        public void addWaypointMarker(int waypointId, string toolTip, double lng, double lat, Color? color, bool dynamic = true, bool drawButtons = false)
        {
            try
            {
                // PointLatLng takes latitude first, while these add methods take lng before lat in
                // their parameter lists.
                PointLatLng point = new PointLatLng(lat, lng);
                // The label is the id plus one, so waypoint id 0 shows as 1, while Tag keeps the
                // unchanged id as a string.
                GMapMarkerWP m = new GMapMarkerWP(point, waypointId, (waypointId + 1).ToString(), color);
                m.drawButtons = drawButtons;
                m.Tag = waypointId.ToString();
                // The marker is added before the rectangle is built, so an exception while
                // building the rectangle leaves this marker on the map on its own.
                objectsoverlay.Markers.Add(m);
                // With dynamic set, a GMapMarkerRect of radius 24 wraps the waypoint and carries
                // the tooltip. Without it, only the bare marker is added and no tooltip is set.
                if (dynamic)
                {
                    GMapMarkerRect rect = new GMapMarkerRect(point)
                    {
                        InnerMarker = m,
                        Tag = waypointId.ToString(),
                        wprad = 24,
                        Color = Color.LimeGreen,
                        ToolTipMode = MarkerTooltipMode.OnMouseOver,
                        ToolTipText = toolTip
                    };

                    objectsoverlay.Markers.Add(rect);
                }
            }
            catch (Exception) { } //oh well, it will fall back
        }

        public void addROIMarker(string tag, string toolTip, double lng, double lat)
        {
            try
            {
                PointLatLng point = new PointLatLng(lat, lng);

                string caption = tag;

                // The pattern finds any character other than a digit, comma, dot or minus. With
                // none found, the tag is read as a number and shown one higher, so "4" shows as
                // "5". "2.5" passes the check, but int.Parse throws and the inner catch keeps the
                // caption "2.5". "A1" fails the check and stays "A1".
                if (System.Text.RegularExpressions.Regex.Matches(caption, @"[^0-9,.,.-]").Count == 0)
                {
                    try
                    {
                        caption = (int.Parse(caption) + 1).ToString();
                    }
                    catch { }
                }

                // The marker gets both the raw tag and the possibly shifted caption.
                GMapMarkerROI m = new GMapMarkerROI(point, tag, caption);
                m.Tag = tag;
                objectsoverlay.Markers.Add(m);

                GMapMarkerRect rect = new GMapMarkerRect(point)
                {
                    InnerMarker = m,
                    Tag = tag,
                    wprad = 24,
                    Color = Color.LightGray,
                    ToolTipMode = MarkerTooltipMode.OnMouseOver,
                    ToolTipText = toolTip
                };

                objectsoverlay.Markers.Add(rect);
            }
            catch { } //oh well, it will fall back
        }

        public void addRallyPointMarker(string tag, string toolTip, double lng, double lat)
        {
            try
            {
                PointLatLng point = new PointLatLng(lat, lng);

                string caption = tag;

                // Same caption rule as addROIMarker: a purely numeric tag is shown one higher.
                if (System.Text.RegularExpressions.Regex.Matches(caption, @"[^0-9,.,.-]").Count == 0)
                {
                    try
                    {
                        caption = (int.Parse(caption) + 1).ToString();
                    }
                    catch { }
                }

                GMapMarkerRallyPoint m = new GMapMarkerRallyPoint(point, tag, caption);
                m.Tag = tag;

                GMapMarkerRect rect = new GMapMarkerRect(point)
                {
                    InnerMarker = m,
                    Tag = tag,
                    wprad = 24,
                    Color = Color.AliceBlue,
                    ToolTipMode = MarkerTooltipMode.OnMouseOver,
                    ToolTipText = toolTip
                };

                // Both markers are added only after both are built, so a failure in either
                // constructor adds nothing. Loiter, takeoff, land and fence-circle markers follow
                // the same order.
                objectsoverlay.Markers.Add(m);

                objectsoverlay.Markers.Add(rect);
            }
            catch { } //oh well, it will fall back
        }

        public void addCommandMarker(string tag, String caption, string toolTip, double lng, double lat, int shift)
        {
            try
            {
                PointLatLng point = new PointLatLng(lat, lng);
                // Unlike the ROI and rally methods, the numeric check runs on the given caption,
                // not the tag, so a caption of "7" becomes "8".
                if (System.Text.RegularExpressions.Regex.Matches(caption, @"[^0-9,.,.-]").Count == 0)
                {
                    try
                    {
                        caption = (int.Parse(caption) + 1).ToString();
                    }
                    catch { }
                }
                // No GMapMarkerRect wraps a command marker, and shift is passed straight to it.
                GMapMarkerCommand m = new GMapMarkerCommand(point, tag, caption, shift);
                // The tooltip is only switched on when text is given, so an empty or null toolTip
                // leaves the marker's default tooltip mode.
                if (!String.IsNullOrEmpty(toolTip))
                {
                    m.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                    m.ToolTipText = toolTip;
                }
                m.Tag = tag;
                objectsoverlay.Markers.Add(m);
            }
            catch (Exception) { } //oh well, it will fall back
        }

        public void addLoiterMarker(int waypointId, string toolTip, double lng, double lat, Color? color, int loiterRadius, float loiterYaw = 0)
        {
            try
            {
                PointLatLng point = new PointLatLng(lat, lng);
                // The label follows the waypoint rule of id plus one, and loiterRadius and
                // loiterYaw go straight to the marker.
                GMapMarkerLoiter loiterMarker = new GMapMarkerLoiter(point, loiterRadius, waypointId, (waypointId + 1).ToString(), loiterYaw);
                loiterMarker.Tag = waypointId.ToString();

                // The color argument tints the rectangle, not the loiter marker, and falls back to
                // orange when null.
                GMapMarkerRect rect = new GMapMarkerRect(point)
                {
                    InnerMarker = loiterMarker,
                    Tag = waypointId.ToString(),
                    wprad = 24,
                    Color = color.HasValue ? color.Value : Color.Orange,
                    ToolTipMode = MarkerTooltipMode.OnMouseOver,
                    ToolTipText = toolTip
                };

                objectsoverlay.Markers.Add(loiterMarker);
                objectsoverlay.Markers.Add(rect);

            }
            catch (Exception)
            { } //oh well, it will fall back
        }


        public void addGotoHereMarker(int tag, double lng, double lat, double loiterRadius, double loiterYaw = 0, string toolTipText = "")
        {
            // A position of exactly 0,0 is taken as unset and nothing is drawn. Any other point,
            // including zero latitude alone, is drawn.
            if (lng == 0 && lat == 0)
                return;
            try
            {
                PointLatLng point = new PointLatLng(lat, lng);
                // Labelled "G" and built with dynamic false, with no wrapping rectangle. The yaw
                // is narrowed to float.
                GMapMarkerLoiter loiterMarker = new GMapMarkerLoiter(point, loiterRadius, tag, "G", (float)loiterYaw, dynamic: false);
                loiterMarker.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                loiterMarker.Size = new Size(24, 24);
                loiterMarker.ToolTipText = toolTipText;
                loiterMarker.Tag = tag.ToString();
                // This goes into guidedoverlay, so MapCleanup, which only empties objectsoverlay,
                // leaves it on the map.
                guidedoverlay.Markers.Add(loiterMarker);
            }
            catch (Exception)
            { } //oh well, it will fall back
        }

        public void addTakeoffMarker(int waypointId, string toolTip, double lng, double lat, Color? color)
        {
            try
            {
                PointLatLng point = new PointLatLng(lat, lng);
                // Labelled "T" instead of a number. The color argument applies to the marker,
                // while the rectangle is always lime.
                GMapMarkerWP m = new GMapMarkerWP(point, waypointId, "T", color);
                m.Tag = waypointId.ToString();

                GMapMarkerRect rect = new GMapMarkerRect(point)
                {
                    InnerMarker = m,
                    Tag = waypointId.ToString(),
                    wprad = 24,
                    Color = Color.Lime,
                    ToolTipMode = MarkerTooltipMode.OnMouseOver,
                    ToolTipText = toolTip
                };

                objectsoverlay.Markers.Add(m);
                objectsoverlay.Markers.Add(rect);

            }
            catch (Exception)
            { } //oh well, it will fall back
        }


        public void addLandMarker(int waypointId, string toolTip, double lng, double lat)
        {
            try
            {
                PointLatLng point = new PointLatLng(lat, lng);
                // Labelled "L" and built without a color argument. As with takeoff, its rectangle
                // is lime.
                GMapMarkerWP m = new GMapMarkerWP(point, waypointId, "L");
                m.Tag = waypointId.ToString();

                GMapMarkerRect rect = new GMapMarkerRect(point)
                {
                    InnerMarker = m,
                    Tag = waypointId.ToString(),
                    wprad = 24,
                    Color = Color.Lime,
                    ToolTipMode = MarkerTooltipMode.OnMouseOver,
                    ToolTipText = toolTip
                };

                objectsoverlay.Markers.Add(m);
                objectsoverlay.Markers.Add(rect);

            }
            catch (Exception)
            { } //oh well, it will fall back
        }

        public void addGeoFenceMarker(string tag, List<Utilities.PointLatLngAlt> bounds, int gf_type)
        {
            try
            {
                // The fence polygon is one marker with no rectangle and tooltips switched off, but
                // the tag is still stored as its tooltip text.
                GMapMarkerFence m = new GMapMarkerFence(bounds, tag, gf_type)
                {
                    ToolTipMode = MarkerTooltipMode.Never,
                    ToolTipText = tag,
                    Tag = tag,
                };

                objectsoverlay.Markers.Add(m);
            }
            catch { } //oh well, it will fall back
        }

        public void addGeoFenceCircleMarker(string tag, double lng, double lat, double radius, int gf_type)
        {
            try
            {
                GMapMarkerFenceCircle m = new GMapMarkerFenceCircle(new PointLatLng(lat, lng), radius, gf_type)
                {
                    ToolTipMode = MarkerTooltipMode.Never,
                    ToolTipText = tag,
                    Tag = tag,
                };

                // The centre rectangle has radius 10 against 24 for waypoints, and wraps the
                // circle at the same centre.
                GMapMarkerRect rect = new GMapMarkerRect(new PointLatLng(lat, lng))
                {
                    InnerMarker = m,
                    Tag = tag,
                    wprad = 10,
                    Color = Color.LightBlue,
                    ToolTipMode = MarkerTooltipMode.OnMouseOver,
                };

                objectsoverlay.Markers.Add(m);
                objectsoverlay.Markers.Add(rect);
            }
            catch { } //oh well, it will fall back
        }

        public void addSurveyGridMarker(string tag, List<Utilities.PointLatLngAlt> bounds, Utilities.PointLatLngAlt point, string textInfo)
        {
            try
            {
                // Survey and corridor grids are each one marker built from the boundary list and a
                // reference point. Only the survey marker also takes textInfo.
                GMapMarkerCrossPattern m = new GMapMarkerCrossPattern(bounds, point, tag, textInfo)
                {
                    ToolTipMode = MarkerTooltipMode.Never,
                    ToolTipText = tag,
                    Tag = tag,
                };

                objectsoverlay.Markers.Add(m);
            }
            catch { } //oh well, it will fall back
        }

        public void addCoridorGridMarker(string tag, List<Utilities.PointLatLngAlt> bounds, Utilities.PointLatLngAlt point)
        {
            try
            {
                GMapMarkerCoridor m = new GMapMarkerCoridor(bounds, point, tag)
                {
                    ToolTipMode = MarkerTooltipMode.Never,
                    ToolTipText = tag,
                    Tag = tag,
                };

                objectsoverlay.Markers.Add(m);
            }
            catch { } //oh well, it will fall back
        }


        /// <summary>
        /// Sums the distances between consecutive points, truncating each leg to int before adding,
        /// so legs of 10.7 and 20.9 give 30, not 31. A list of zero or one point returns 0.
        /// </summary>
        public int getMissionDistance(List<Utilities.PointLatLngAlt> wps)
        {
            int count = 0;
            int dist = 0;
            foreach (Utilities.PointLatLngAlt tmp in wps)
            {
                if (count > 0)
                    dist += (int)wps[count - 1].GetDistance(tmp);
                count++;
            }
            return dist;
        }

        public void RegenerateRoute(List<Utilities.PointLatLngAlt> wps, bool renderDistances, int routeNoDrawIndex = -1, bool doVisualize = true)
        {
            //Plan Route should not be visible for plan, it should only be visible when synced
            if (MainView.MissionLocked)
                planetrack.Points.Clear();

            // Old routes are cleared first, so each call replaces the path. With fewer than two
            // points, the map is left with no path at all.
            objectsoverlay.Routes.Clear();

            if (wps.Count < 2)
                return;

            GMapRoute route = new GMapRoute("wp path"); ;
            route.RenderDistances = renderDistances;
            // Distance labels use the unit type and multiplier of MainView's converter as they are
            // at call time, so a unit change shows only after another RegenerateRoute.
            route.DistanceDisplayUnits = (int)MainView.UnitsConverter.GetUnitsType;
            route.DistanceDisplayMultiplier = MainView.UnitsConverter.GetDistanceMultiplier;
            route.RouteNoDrawIndex = routeNoDrawIndex;
            // Orange marks a locked mission and lime green an editable one.
            route.Stroke = MainView.MissionLocked ? new Pen(Color.Orange, 2) : new Pen(Color.LimeGreen, 2);
            route.Stroke.DashStyle = DashStyle.Custom;
            foreach (Utilities.PointLatLngAlt tmp in wps)
            {
                // Only latitude and longitude are copied, so altitude plays no part in the drawn
                // path.
                route.Points.Add(new PointLatLng(tmp.Lat, tmp.Lng));
            }

            // With doVisualize false the route is built but not added, so the call only clears the
            // old path.
            if (doVisualize)
                objectsoverlay.Routes.Add(route);
        }

        public void MapCleanup()
        {
            // Only objectsoverlay is emptied; the guided, plane and routes overlays keep their
            // contents.
            objectsoverlay.Routes.Clear();
            objectsoverlay.Markers.Clear();
            GC.Collect();
        }
    }

}
