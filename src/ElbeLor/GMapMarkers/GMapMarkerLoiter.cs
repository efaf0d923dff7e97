using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GMap.NET;
using GMap.NET.WindowsForms;
using Utilities;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Map marker for a loiter point: the loiter circle at its radius in metres, a labelled circle
    /// at the centre and a tick pointing along yaw (degrees from north). A mission loiter
    /// (dynamic) leaves clicks and the tooltip to its GMapMarkerRect; a fixed one, such as the
    /// guided target, is drawn dashed and is its own 24 px hit area.
    /// </summary>
    public class GMapMarkerLoiter : GMapMarker
    {
        private const int Side = 24;
        private static readonly Font _font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
        private static readonly StringFormat _centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        private static readonly Brush _fill = new SolidBrush(Color.FromArgb(220, 30, 30, 30));
        private static readonly Brush _circleFill = new SolidBrush(Color.FromArgb(30, Color.White));
        private static readonly Pen _ring = new Pen(Color.White, 2);

        private readonly double _radius;
        private readonly string _label;
        private readonly float _yaw;
        private readonly Pen _circlePen;

        public GMapMarkerLoiter(PointLatLng p, double radius, int waypointId, string label, float yaw, bool dynamic = true) : base(p)
        {
            // A negative radius only gives the turn direction.
            _radius = Math.Abs(radius);
            Tag = waypointId.ToString();
            _label = label;
            _yaw = yaw;
            _circlePen = new Pen(dynamic ? Color.White : Color.Orange, 2) { DashStyle = dynamic ? DashStyle.Solid : DashStyle.Dash };
            Size = new Size(Side, Side);
            Offset = new Point(-Side / 2, -Side / 2);
            IsHitTestVisible = !dynamic;
        }

        public override void OnRender(Graphics g)
        {
            Point c = new Point(LocalPosition.X + Side / 2, LocalPosition.Y + Side / 2);
            // Metres to pixels through the map's projection at this latitude.
            PointLatLng edge = new PointLatLngAlt(Position).gps_offset(_radius, 0);
            float r = Math.Abs(Overlay.Control.FromLatLngToLocal(edge).X - Overlay.Control.FromLatLngToLocal(Position).X);
            g.FillEllipse(_circleFill, c.X - r, c.Y - r, 2 * r, 2 * r);
            g.DrawEllipse(_circlePen, c.X - r, c.Y - r, 2 * r, 2 * r);

            double yaw = _yaw * Math.PI / 180.0;
            float tick = Math.Max(r, Side / 2 + 8);
            g.DrawLine(_ring, c.X + (float)Math.Sin(yaw) * (Side / 2 - 2), c.Y - (float)Math.Cos(yaw) * (Side / 2 - 2),
                c.X + (float)Math.Sin(yaw) * tick, c.Y - (float)Math.Cos(yaw) * tick);

            Rectangle dot = new Rectangle(c.X - Side / 2 + 2, c.Y - Side / 2 + 2, Side - 4, Side - 4);
            g.FillEllipse(_fill, dot);
            g.DrawEllipse(_ring, dot);
            g.DrawString(_label, _font, Brushes.White, dot, _centred);
        }
    }
}
