using System;
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;
using Utilities;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Map marker for a circle geofence of a radius in metres: green for an inclusion and red for
    /// an exclusion fence (gf_type, the fence command id). Clicks and drags land on the
    /// GMapMarkerRect at its centre, so clicks inside the circle reach the map.
    /// </summary>
    public class GMapMarkerFenceCircle : GMapMarker
    {
        private readonly double _radius;
        private readonly Color _color;

        public GMapMarkerFenceCircle(PointLatLng p, double radius, int gf_type) : base(p)
        {
            _radius = radius;
            _color = gf_type == (int)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION ? Color.Red : Color.LimeGreen;
            IsHitTestVisible = false;
        }

        public override void OnRender(Graphics g)
        {
            // Metres to pixels through the map's projection at this latitude.
            PointLatLng edge = new PointLatLngAlt(Position).gps_offset(_radius, 0);
            float r = Math.Abs(Overlay.Control.FromLatLngToLocal(edge).X - Overlay.Control.FromLatLngToLocal(Position).X);
            using (var fill = new SolidBrush(Color.FromArgb(40, _color)))
            using (var pen = new Pen(_color, 2))
            {
                g.FillEllipse(fill, LocalPosition.X - r, LocalPosition.Y - r, 2 * r, 2 * r);
                g.DrawEllipse(pen, LocalPosition.X - r, LocalPosition.Y - r, 2 * r, 2 * r);
            }
        }
    }
}
