using System;
using System.Collections.Generic;
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;
using Utilities;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Map marker for a polygon geofence: the polygon through the fence's bounds, green for an
    /// inclusion and red for an exclusion fence (gf_type, the fence command id), with a handle on
    /// each corner. It has no hit area, so clicks inside reach the map.
    /// </summary>
    public class GMapMarkerFence : GMapMarker
    {
        private const int Handle = 12;

        private readonly List<PointLatLngAlt> _bounds;
        private readonly Color _color;
        public GMapMarkerFence(List<PointLatLngAlt> bounds, string tag, int gf_type) : base(bounds[0])
        {
            _bounds = bounds;
            Tag = tag;
            _color = gf_type == (int)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION ? Color.Red : Color.LimeGreen;
        }

        public override void OnRender(Graphics g)
        {
            // Projected relative to LocalPosition on every render, as pan and zoom move them.
            GPoint origin = Overlay.Control.FromLatLngToLocal(Position);
            PointF[] points = _bounds.ConvertAll(b =>
            {
                GPoint p = Overlay.Control.FromLatLngToLocal(b);
                return new PointF(LocalPosition.X + p.X - origin.X, LocalPosition.Y + p.Y - origin.Y);
            }).ToArray();
            if (points.Length > 2)
            {
                using (var fill = new SolidBrush(Color.FromArgb(40, _color)))
                {
                    g.FillPolygon(fill, points);
                }
            }
            if (points.Length > 1)
            {
                using (var pen = new Pen(_color, 2))
                {
                    g.DrawPolygon(pen, points);
                }
            }
            foreach (PointF p in points)
            {
                g.FillEllipse(Brushes.White, p.X - Handle / 2, p.Y - Handle / 2, Handle, Handle);
            }
        }
    }
}
