// Stand-in for the GMap.NET WinForms cross marker: a small cross drawn at a point, ignored by hit
// tests.
using System.Drawing;

namespace GMap.NET.WindowsForms.Markers
{
    /// <summary>
    /// A red cross centred on its position.
    /// </summary>
    public class GMarkerCross : GMapMarker
    {
        private const int HalfLength = 5;
        private static readonly Pen _pen = new Pen(Color.Red, 1);

        public GMarkerCross(PointLatLng p) : base(p)
        {
            IsHitTestVisible = false;
        }

        public override void OnRender(Graphics g)
        {
            Point c = LocalPosition;
            g.DrawLine(_pen, c.X - HalfLength, c.Y, c.X + HalfLength, c.Y);
            g.DrawLine(_pen, c.X, c.Y - HalfLength, c.X, c.Y + HalfLength);
        }
    }
}
