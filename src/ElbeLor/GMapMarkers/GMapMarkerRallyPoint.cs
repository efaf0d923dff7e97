using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Map marker for a rally point: a blue square with its caption. Clicks and the tooltip belong
    /// to the GMapMarkerRect drawn around it.
    /// </summary>
    public class GMapMarkerRallyPoint : GMapMarker
    {
        private const int Side = 18;
        private static readonly Font _font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
        private static readonly StringFormat _centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        private static readonly Brush _fill = new SolidBrush(Color.FromArgb(220, Color.SteelBlue));

        private readonly string _caption;

        public GMapMarkerRallyPoint(PointLatLng p, string tag, string caption) : base(p)
        {
            Tag = tag;
            _caption = caption;
            Size = new Size(Side, Side);
            Offset = new Point(-Side / 2, -Side / 2);
            IsHitTestVisible = false;
        }

        public override void OnRender(Graphics g)
        {
            Rectangle r = Area;
            g.FillRectangle(_fill, r);
            g.DrawRectangle(Pens.White, r);
            g.DrawString(_caption, _font, Brushes.White, r, _centred);
        }
    }
}
