/*
 * Draws a region of interest as a diamond inscribed in a 22 px square centred on its point, with
 * the caption centred over it. The font, text format and fill are static and shared by every
 * instance; each marker holds only its tag and caption.
 */
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Map marker for a region of interest: a purple diamond with its caption. Clicks and the
    /// tooltip belong to the GMapMarkerRect drawn around it.
    /// </summary>
    public class GMapMarkerROI : GMapMarker
    {
        private const int Side = 22;
        private static readonly Font _font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
        private static readonly StringFormat _centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        private static readonly Brush _fill = new SolidBrush(Color.FromArgb(220, Color.MediumPurple));

        private readonly string _caption;

        public GMapMarkerROI(PointLatLng p, string tag, string caption) : base(p)
        {
            Tag = tag;
            _caption = caption;
            Size = new Size(Side, Side);
            // Moving back half the side on both axes, -11 and -11, puts the square's centre on the
            // point.
            Offset = new Point(-Side / 2, -Side / 2);
            IsHitTestVisible = false;
        }

        public override void OnRender(Graphics g)
        {
            Rectangle r = Area;
            int cx = r.X + Side / 2;
            int cy = r.Y + Side / 2;
            // The corners are the midpoints of the square's sides: Area at (100, 50) gives cx 111
            // and cy 61, so the points are (111,50), (122,61), (111,72) and (100,61).
            var diamond = new[] { new Point(cx, r.Top), new Point(r.Right, cy), new Point(cx, r.Bottom), new Point(r.Left, cy) };
            g.FillPolygon(_fill, diamond);
            g.DrawPolygon(Pens.White, diamond);
            g.DrawString(_caption, _font, Brushes.White, r, _centred);
        }
    }
}
