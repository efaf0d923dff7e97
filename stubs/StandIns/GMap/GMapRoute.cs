// Stand-in for the GMap.NET WinForms route and polygon: point lists drawn as projected lines
// (optionally a spline with leg distances) and as filled outlines.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GMap.NET.WindowsForms
{
    /// <summary>
    /// A polyline through <see cref="Points"/>. Leg i joins Points[i] and Points[i + 1];
    /// <see cref="RouteNoDrawIndex"/> names one leg that is left out, and with
    /// <see cref="RenderDistances"/> each drawn leg is labelled with its length.
    /// </summary>
    public class GMapRoute
    {
        private static readonly Font _labelFont = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Bold);

        public GMapRoute(string name)
        {
        }

        public List<PointLatLng> Points { get; } = new List<PointLatLng>();

        public Pen Stroke { get; set; } = new Pen(Color.FromArgb(144, Color.MidnightBlue), 5);

        /// <summary>Draws the route as a cardinal spline through the points instead of straight legs.</summary>
        public bool RenderAsSpline { get; set; }

        /// <summary>Labels each drawn leg with its length at the leg's middle.</summary>
        public bool RenderDistances { get; set; }

        /// <summary>Unit suffix of the labels: 0 metric ("m"), 1 imperial ("ft").</summary>
        public int DistanceDisplayUnits { get; set; }

        /// <summary>Metres are multiplied by this before they are shown (e.g. 3.28084 for feet).</summary>
        public double DistanceDisplayMultiplier { get; set; } = 1.0;

        /// <summary>Index of the leg that is not drawn; -1 draws all.</summary>
        public int RouteNoDrawIndex { get; set; } = -1;

        internal void Render(Graphics g, GMapControl control)
        {
            if (Stroke == null || Points.Count < 2)
            {
                return;
            }

            PointF[] local = control.ProjectToLocal(Points);

            // Runs of consecutive legs, broken at the leg that is not drawn.
            var run = new List<PointF> { local[0] };
            for (int i = 1; i < local.Length; i++)
            {
                if (i - 1 == RouteNoDrawIndex)
                {
                    DrawRun(g, run);
                    run.Clear();
                }
                run.Add(local[i]);
            }
            DrawRun(g, run);

            if (RenderDistances)
            {
                for (int i = 0; i + 1 < local.Length; i++)
                {
                    if (i != RouteNoDrawIndex)
                    {
                        DrawLegLabel(g, i, local[i], local[i + 1]);
                    }
                }
            }
        }

        private void DrawRun(Graphics g, List<PointF> run)
        {
            if (run.Count < 2)
            {
                return;
            }
            if (RenderAsSpline && run.Count > 2)
            {
                g.DrawCurve(Stroke, run.ToArray());
            }
            else
            {
                g.DrawLines(Stroke, run.ToArray());
            }
        }

        private void DrawLegLabel(Graphics g, int leg, PointF a, PointF b)
        {
            double pixels = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
            if (pixels < 30)
            {
                return;
            }

            double value = MercatorProjection.DistanceMetres(Points[leg], Points[leg + 1]) * DistanceDisplayMultiplier;
            string text = value.ToString(value < 10 ? "0.0" : "0") + (DistanceDisplayUnits == 1 ? " ft" : " m");
            SizeF size = g.MeasureString(text, _labelFont);
            var box = new RectangleF((a.X + b.X - size.Width) / 2f, (a.Y + b.Y - size.Height) / 2f, size.Width, size.Height);
            using (var back = new SolidBrush(Color.FromArgb(170, Color.Black)))
            {
                g.FillRectangle(back, box);
            }
            g.DrawString(text, _labelFont, Brushes.White, box.Location);
        }
    }

    /// <summary>
    /// A closed outline through <see cref="Points"/>, filled with <see cref="Fill"/>.
    /// </summary>
    public class GMapPolygon
    {
        public GMapPolygon(List<PointLatLng> points, string name)
        {
            Points = points ?? new List<PointLatLng>();
        }

        public List<PointLatLng> Points { get; }

        public Pen Stroke { get; set; } = new Pen(Color.FromArgb(155, Color.MidnightBlue), 3);

        public Brush Fill { get; set; } = new SolidBrush(Color.FromArgb(62, Color.AliceBlue));

        internal void Render(Graphics g, GMapControl control)
        {
            if (Points.Count < 2)
            {
                return;
            }
            PointF[] local = control.ProjectToLocal(Points);
            if (local.Length > 2 && Fill != null)
            {
                g.FillPolygon(Fill, local);
            }
            if (Stroke != null)
            {
                g.DrawPolygon(Stroke, local);
            }
        }
    }
}
