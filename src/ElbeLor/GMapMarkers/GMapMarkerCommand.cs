using System;
using System.Drawing;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Map marker for a command without a position of its own, shown at a point of the route: a
    /// small box with its caption beside the point. shift counts the commands already shown at
    /// that point, so each box goes one row lower. The box is the marker's hit area and tooltip
    /// holder.
    /// </summary>
    public class GMapMarkerCommand : GMapMarker
    {
        private const int Height = 16;
        private static readonly Font _font = new Font(FontFamily.GenericSansSerif, 7.5f, FontStyle.Bold);
        private static readonly StringFormat _centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        private static readonly Brush _fill = new SolidBrush(Color.FromArgb(220, 60, 60, 60));

        private readonly string _caption;

        public GMapMarkerCommand(PointLatLng p, string tag, string caption, int shift) : base(p)
        {
            Tag = tag;
            _caption = caption;
            Size = new Size(Math.Max(Height, TextRenderer.MeasureText(caption, _font).Width + 4), Height);
            // Right of a waypoint's 24 px frame, rows stacked downwards from the point's height.
            Offset = new Point(14, -Height / 2 + shift * (Height + 2));
        }

        public override void OnRender(Graphics g)
        {
            Rectangle r = Area;
            g.FillRectangle(_fill, r);
            g.DrawRectangle(IsMouseOver ? Pens.Yellow : Pens.LightGray, r);
            g.DrawString(_caption, _font, Brushes.White, r, _centred);
        }
    }
}
