/*
 * Draws an editable polygon on a GMap.NET map from a list of lat/lng corners and lets mouse code
 * pick, move, add and delete its corners. Each OnRender call rebuilds the pixel corners and edge
 * midpoints from the bounds list, so the shape follows panning and zooming. It then fills and
 * outlines the polygon and draws the handles. BoundsPicker and MidpointsPicker hit-test against
 * the pixels left by the last render. BoundsPicker sets m_selectedIndex, which MoveSelectedBound
 * then uses; changes to the bounds show at the next render.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.WindowsForms;
using Utilities;

namespace torsaFen.ElbeLor.GMapMarkers
{
    public class GMapMarkerCrossPattern : GMapMarker
    {
        /// <summary>
        /// Handle diameter in pixels; the drawing code halves it to centre each circle on its
        /// point, so 12 gives an offset of 6.
        /// </summary>
        private readonly int m_wprad = 12;
        /// <summary>
        /// Index into m_bounds of the corner picked by BoundsPicker, or -1 when there is none;
        /// MoveSelectedBound does nothing while it is negative.
        /// </summary>
        public int m_selectedIndex = -1;
        private readonly string m_textInfo = "";
        /// <summary>
        /// Pixel position of each corner, in m_bounds order, as of the last ReGenerateBoundPoints.
        /// </summary>
        protected List<GPoint> m_points = new List<GPoint>();
        /// <summary>
        /// Pixel midpoint of each edge: entry i lies between corners i and i+1, and the last one
        /// between the last corner and the first.
        /// </summary>
        protected List<GPoint> m_midPoints = new List<GPoint>();
        private List<PointLatLngAlt> m_bounds = new List<PointLatLngAlt>();
        protected PointF[] m_polygon;

        public GMapMarkerCrossPattern(List<PointLatLngAlt> bounds, PointLatLng p, string tag, string textInfo) : base(p)
        {
            m_bounds.Clear();
            // The marker keeps the caller's list itself, so inserts, removals and moves made here
            // change that list too.
            m_bounds = bounds;
            m_textInfo = textInfo;
        }

        /// <summary>
        /// Hit-tests a square of half-width picker_offset around each corner, and the first hit
        /// wins. With doDeletePt and more than three corners, the hit corner is removed and nothing
        /// stays selected. With three or fewer it is selected instead, so deleting never leaves
        /// fewer than three corners.
        /// </summary>
        public bool BoundsPicker(int x, int y, int picker_offset = 15, bool doDeletePt = false)
        {
            m_selectedIndex = -1;
            int i = 0;
            foreach (var p in m_points)
            {
                if (Math.Abs(x - p.X) < picker_offset && Math.Abs(y - p.Y) < picker_offset)
                {
                    if (doDeletePt)
                    {
                        if(m_bounds.Count > 3)
                        {
                            // i counts m_points, which were built in m_bounds order, so it indexes
                            // the matching bound.
                            m_bounds.RemoveAt(i);
                            m_selectedIndex = -1;
                            return true;
                        }
                    }
                    m_selectedIndex = i;

                    return true;
                }
                i++;
            }
            return false;
        }

        /// <summary>
        /// On the first midpoint hit, inserts a corner at the cursor's lat/lng with zero altitude
        /// right after corner i, which splits that edge. For the closing edge, i+1 equals the
        /// count, so the corner is appended between the last and the first.
        /// </summary>
        public bool MidpointsPicker(int x, int y, int cursorX, int cursorY, int picker_offset = 15)
        {
            int i = 0;
            foreach (var p in m_midPoints)
            {
                if (Math.Abs(x - p.X) < picker_offset && Math.Abs(y - p.Y) < picker_offset)
                {
                    PointLatLng pm = Overlay.Control.FromLocalToLatLng(cursorX, cursorY);
                    PointLatLngAlt latlng = new PointLatLngAlt(pm.Lat, pm.Lng, 0);
                    m_bounds.Insert(i + 1, latlng);
                    return true;
                }
                i++;
            }
            return false;
        }

        protected void ReGenerateBoundPoints()
        {
            m_points.Clear();
            m_midPoints.Clear();

            m_polygon = new PointF[m_bounds.Count];
            int i = 0;
            foreach (var latlng in m_bounds)
            {
                PointLatLng p = latlng;
                // Offsets the marker's local position by the pixel distance between Position and
                // the corner. Example: Position at (500,300), the corner at (520,280) and
                // LocalPosition (100,50) give (120,30).
                GPoint pt = new GPoint(LocalPosition.X - (Overlay.Control.FromLatLngToLocal(Position).X - Overlay.Control.FromLatLngToLocal(p).X),
                    LocalPosition.Y - (Overlay.Control.FromLatLngToLocal(Position).Y - Overlay.Control.FromLatLngToLocal(p).Y));
                m_polygon[i++] = new PointF(pt.X, pt.Y);
                m_points.Add(pt);

                if (i > 1)
                {
                    // Midpoint of the edge this corner just closed, halved and cut to int: corners
                    // (0,0) and (7,4) give (3,2).
                    m_midPoints.Add(m_points[i - 2] + new GPoint((int)((m_points[i - 1].X - m_points[i - 2].X) * 0.5), (int)((m_points[i - 1].Y - m_points[i - 2].Y) * 0.5)));
                }
            }

            if (m_points.Count > 0)
            {
                // Closing edge from the first corner to the last; with one corner this is that
                // corner itself.
                m_midPoints.Add(m_points[0] + new GPoint((int)((m_points[m_points.Count - 1].X - m_points[0].X) * 0.5), (int)((m_points[m_points.Count - 1].Y - m_points[0].Y) * 0.5)));
            }
        }

        public void MoveSelectedBound(PointLatLng pnew)
        {
            if (m_selectedIndex < 0)
            {
                return;
            }

            m_bounds[m_selectedIndex].Lat = pnew.Lat;
            m_bounds[m_selectedIndex].Lng = pnew.Lng;
        }

        /// <summary>
        /// Draws the corner and midpoint handles left by ReGenerateBoundPoints as OnRender does,
        /// for the markers that draw their own shape under them.
        /// </summary>
        protected void DrawHandles(Graphics g)
        {
            int wprad = (int)(m_wprad * 0.5);
            foreach (var p in m_points)
            {
                g.FillEllipse(Brushes.White, (int)(p.X - wprad), (int)(p.Y - wprad), m_wprad, m_wprad);
            }
            foreach (var p in m_midPoints)
            {
                g.DrawEllipse(Pens.LightGray, (int)(p.X - wprad), (int)(p.Y - wprad), m_wprad, m_wprad);
            }
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            int wprad = (int)(m_wprad * 0.5);

            // Rebuilt on every render so the pixels match the current view; the pickers use these
            // same lists.
            ReGenerateBoundPoints();

            using (var fill = new SolidBrush(Color.FromArgb(50, Color.LightBlue)))
                g.FillPolygon(fill, m_polygon);
            using (var edge = new Pen(Color.LightGray, 2))
                g.DrawPolygon(edge, m_polygon);

            if (m_points.Count > 0)
            {
                long xmin, xmax, ymin, ymax;
                xmin = xmax = m_points[0].X;
                ymin = ymax = m_points[0].Y;

                foreach (var p in m_points)
                {
                    if (p.X > xmax)
                    {
                        xmax = p.X;
                    }
                    if (p.X < xmin)
                    {
                        xmin = p.X;
                    }
                    if (p.Y > ymax)
                    {
                        ymax = p.Y;
                    }
                    if (p.Y < ymin)
                    {
                        ymin = p.Y;
                    }
                    g.FillEllipse(Brushes.White, (int)(p.X - wprad), (int)(p.Y - wprad), m_wprad, m_wprad);
                }

                // The label shows only above zoom 14 and is centred on the corners' bounding box.
                // Example: a box with x from 100 to 300 and text 60 wide give x = 100 + 100 - 30 =
                // 170.
                if(!String.IsNullOrEmpty(m_textInfo) && MainView._dockMap.MainMap.Zoom > 14)
                {
                    Font f = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Regular);
                    Size sz = TextRenderer.MeasureText(m_textInfo, f);
                    var xc = xmin + (int)Math.Round((xmax - xmin) / 2.0) - (int)Math.Round(sz.Width / 2.0);
                    var yc = ymin + (int)Math.Round((ymax - ymin) / 2.0) - (int)Math.Round(sz.Height / 2.0);
                    // A black copy one pixel up and left, drawn under the white one, serves as a
                    // shadow.
                    g.DrawString(m_textInfo, f, Brushes.Black, new PointF((int)xc-1, (int)yc-1));
                    g.DrawString(m_textInfo, f, Brushes.White, new PointF((int)xc, (int)yc));
                    f.Dispose();
                }
            }

            // Midpoint handles are outlines, which sets them apart from the filled corner handles.
            foreach (var p in m_midPoints)
            {
                using (var edge = new Pen(Color.LightGray, 2))
                    g.DrawEllipse(edge, (int)(p.X - wprad), (int)(p.Y - wprad), m_wprad, m_wprad);
            }
        }
    }
}
