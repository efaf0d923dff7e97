using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Square frame of side wprad around another marker of the same point. It is the hit area and
    /// tooltip holder of that InnerMarker: clicks and drags land here, and the frame thickens and
    /// fills while the mouse is over it.
    /// </summary>
    public class GMapMarkerRect : GMapMarker
    {
        private int _wprad;

        public GMapMarker InnerMarker;
        public Color Color = Color.White;

        public GMapMarkerRect(PointLatLng p) : base(p)
        {
        }

        /// <summary>
        /// Side of the square in pixels; the square is centred on the point.
        /// </summary>
        public int wprad
        {
            get => _wprad;
            set
            {
                _wprad = value;
                Size = new Size(value, value);
                Offset = new Point(-value / 2, -value / 2);
            }
        }

        public override void OnRender(Graphics g)
        {
            Rectangle r = Area;
            if (IsMouseOver)
            {
                using (var fill = new SolidBrush(Color.FromArgb(60, Color)))
                {
                    g.FillRectangle(fill, r);
                }
            }
            using (var pen = new Pen(Color, IsMouseOver ? 2 : 1))
            {
                g.DrawRectangle(pen, r);
            }
        }
    }
}
