using System;
using System.Collections.Generic;
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;
using Utilities;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Map marker for a corridor: the polyline through the corridor's bounds with a handle on each
    /// point. It has no hit area, so clicks beside it reach the map.
    /// </summary>
    public class GMapMarkerCoridor : GMapMarker
    {
        private const int Handle = 12;
        private static readonly Pen _line = new Pen(Color.LightGray, 2);

        private readonly List<PointLatLngAlt> _bounds;

        public GMapMarkerCoridor(List<PointLatLngAlt> bounds, PointLatLng p, string tag) : base(p)
        {
            _bounds = bounds;
            Tag = tag;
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
            if (points.Length > 1)
            {
                g.DrawLines(_line, points);
            }
            foreach (PointF p in points)
            {
                g.FillEllipse(Brushes.White, p.X - Handle / 2, p.Y - Handle / 2, Handle, Handle);
            }
        }
    }
}
