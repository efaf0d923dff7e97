using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Map marker for a mission waypoint: a filled circle with its label (number, "T" or "L").
    /// Clicks and the tooltip belong to the GMapMarkerRect drawn around it, so this marker is left
    /// out of hit tests.
    /// </summary>
    public class GMapMarkerWP : GMapMarker
    {
        private const int Diameter = 20;
        private static readonly Font _font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
        private static readonly StringFormat _centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        private static readonly Pen _ring = new Pen(Color.White, 2);

        private readonly string _label;
        private readonly Color _color;

        /// <summary>
        /// Draws a white ring around the circle, the handle of a waypoint the user can grab.
        /// </summary>
        public bool drawButtons;

        public GMapMarkerWP(PointLatLng p, int waypointId, string label, Color? color = null) : base(p)
        {
            Tag = waypointId.ToString();
            _label = label;
            _color = color ?? Color.FromArgb(220, 30, 30, 30);
            Size = new Size(Diameter, Diameter);
            Offset = new Point(-Diameter / 2, -Diameter / 2);
            IsHitTestVisible = false;
        }

        public override void OnRender(Graphics g)
        {
            Rectangle r = Area;
            using (var fill = new SolidBrush(_color))
            {
                g.FillEllipse(fill, r);
            }
            g.DrawEllipse(_ring, r);
            if (drawButtons)
            {
                r.Inflate(4, 4);
                g.DrawEllipse(_ring, r);
            }
            g.DrawString(_label, _font, Brushes.White, Area, _centred);
        }
    }
}
