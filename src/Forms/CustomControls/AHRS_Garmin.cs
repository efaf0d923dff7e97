/*
 * Draws a flight display in one paint pass from seven float fields that share one setter, Set,
 * which redraws only when VSync is on. OnPaint works in layers: the horizon and ladder under a
 * transform built from the centre, roll and pitch; then the fixed roll arc and its pointer; the
 * aircraft symbol; and finally the heading strip, tapes and readout boxes on top. Each layer
 * resets the transform or clip it changed before the next one starts. The tapes, the vertical
 * speed box and the lidar box share tapeWidth and tapeHeight, so their positions depend on each
 * other.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls
{
    /// <summary>
    /// Primary flight display: the horizon and pitch ladder moved by Roll and Pitch under a fixed
    /// aircraft symbol with a roll pointer, a heading scale along the top, the airspeed tape on the
    /// left and the altitude tape on the right with their units, the vertical speed under the
    /// altitude tape and the lidar altitude at the bottom. With VSync every value change redraws at
    /// once; without it the owner calls Invalidate after setting the values.
    /// </summary>
    public class AHRS_Garmin : UserControl
    {
        private const int HeadingHeight = 26;
        private static readonly Brush SkyBrush = new SolidBrush(Color.FromArgb(40, 110, 200));
        private static readonly Brush GroundBrush = new SolidBrush(Color.FromArgb(130, 85, 40));
        private static readonly Brush PanelBrush = new SolidBrush(Color.FromArgb(160, 20, 20, 20));
        private static readonly Pen SymbolPen = new Pen(Color.Yellow, 3f);

        private readonly Font _font = new Font("Arial", 8.25f, FontStyle.Bold);
        private readonly StringFormat _centered = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        private float _roll;
        private float _pitch;
        private float _heading;
        private float _airspeed;
        private float _altitude;
        private float _verticalSpeed;
        private float _lidarAltitude;

        public float Roll { get { return _roll; } set { Set(ref _roll, value); } }
        public float Pitch { get { return _pitch; } set { Set(ref _pitch, value); } }
        public float Heading { get { return _heading; } set { Set(ref _heading, value); } }
        public float Airspeed { get { return _airspeed; } set { Set(ref _airspeed, value); } }
        public float Altitude { get { return _altitude; } set { Set(ref _altitude, value); } }
        public float VerticalSpeed { get { return _verticalSpeed; } set { Set(ref _verticalSpeed, value); } }
        public float LidarAltitude { get { return _lidarAltitude; } set { Set(ref _lidarAltitude, value); } }
        public string AirspeedUnits { get; set; } = "m/s";
        public string AltitudeUnits { get; set; } = "m";
        public bool VSync { get; set; }

        public AHRS_Garmin()
        {
            // Every layout number comes from Width and Height, so ResizeRedraw repaints on any
            // size change; double buffering keeps the frequent redraws from flickering.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// The field is written even without VSync, so a later Invalidate from the owner still
        /// shows the newest values.
        /// </summary>
        private void Set(ref float field, float value)
        {
            field = value;
            if (VSync)
                Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            float w = Width, h = Height, cx = w / 2f, cy = h / 2f;
            // Fifty degrees of pitch span the height: at 200 px high that is 4 px per degree, so
            // 10 degrees of pitch moves the horizon 40 px.
            float pixelsPerDegree = h / 50f;
            // w + h is longer than the diagonal, so the rotated sky and ground still cover the
            // corners while the pitch shift stays small.
            float size = w + h;

            // Horizon and pitch ladder, turned by the roll and shifted by the pitch.
            g.TranslateTransform(cx, cy);
            // The rotation comes before the pitch shift, so the shift runs along the rolled
            // vertical. Swapping the two would slide the horizon straight down the screen.
            g.RotateTransform(-_roll);
            g.TranslateTransform(0f, _pitch * pixelsPerDegree);
            // Sky spans y from -size to 0 and ground from 0 to size, meeting on the horizon line.
            g.FillRectangle(SkyBrush, -size, -size, 2f * size, size);
            g.FillRectangle(GroundBrush, -size, 0f, 2f * size, size);
            g.DrawLine(Pens.White, -size, 0f, size, 0f);
            // Zero is skipped because the horizon line is there. Rungs on multiples of 20 are
            // twice as wide and labelled with the absolute value, so +20 and -20 both read "20".
            for (int p = -90; p <= 90; p += 10)
            {
                if (p == 0)
                    continue;
                float half = p % 20 == 0 ? w * 0.12f : w * 0.06f;
                // Screen y grows downward, so at 4 px per degree the +20 rung sits at y = -80,
                // above the horizon.
                float y = -p * pixelsPerDegree;
                g.DrawLine(Pens.White, -half, y, half, y);
                if (p % 20 == 0)
                {
                    g.DrawString(Math.Abs(p).ToString(), _font, Brushes.White, -half - 20f, y - 7f);
                    g.DrawString(Math.Abs(p).ToString(), _font, Brushes.White, half + 3f, y - 7f);
                }
            }
            // Without this reset, the roll arc would be drawn in the rolled and shifted frame.
            g.ResetTransform();

            // Roll scale on a fixed arc, with the pointer turned by the roll.
            float radius = Math.Min(w, h) * 0.35f;
            foreach (int mark in new[] { -60, -45, -30, -20, -10, 0, 10, 20, 30, 45, 60 })
            {
                // Subtracting 90 puts mark 0 straight up: a = -π/2 gives (cx, cy - radius).
                // Negative marks fan left and positive marks fan right.
                double a = (mark - 90) * Math.PI / 180.0;
                // Multiples of 30, including 0 and ±60, get 10 px ticks; ±45 is not a multiple and
                // gets 5 px.
                float length = mark % 30 == 0 ? 10f : 5f;
                g.DrawLine(Pens.White, cx + (float)Math.Cos(a) * radius, cy + (float)Math.Sin(a) * radius,
                    cx + (float)Math.Cos(a) * (radius + length), cy + (float)Math.Sin(a) * (radius + length));
            }
            g.TranslateTransform(cx, cy);
            g.RotateTransform(-_roll);
            // The tip touches the arc and the base lies 10 px inside it. Turned with the horizon,
            // the pointer leans off the fixed zero mark by the roll angle.
            g.FillPolygon(Brushes.Yellow, new[] { new PointF(0f, -radius), new PointF(-6f, -radius + 10f), new PointF(6f, -radius + 10f) });
            g.ResetTransform();

            // Aircraft symbol.
            g.DrawLines(SymbolPen, new[] { new PointF(cx - w * 0.2f, cy), new PointF(cx - w * 0.06f, cy), new PointF(cx, cy + 8f),
                new PointF(cx + w * 0.06f, cy), new PointF(cx + w * 0.2f, cy) });

            DrawHeadingScale(g, w);
            // Example for h = 200: tapeHeight = 200 - 26 - 50 = 124. The VS box then ends at 26 +
            // 124 + 22 = 172, which stays clear of the lidar box starting at 176.
            float tapeWidth = Math.Max(w * 0.16f, 50f);
            float tapeHeight = h - HeadingHeight - 50f;
            // A step of 5 shows 50 units of airspeed; the altitude step of 10 shows 100 units.
            DrawTape(g, new RectangleF(0f, HeadingHeight, tapeWidth, tapeHeight), _airspeed, 5f, AirspeedUnits);
            DrawTape(g, new RectangleF(w - tapeWidth, HeadingHeight, tapeWidth, tapeHeight), _altitude, 10f, AltitudeUnits);

            RectangleF vsBox = new RectangleF(w - tapeWidth, HeadingHeight + tapeHeight, tapeWidth, 22f);
            g.FillRectangle(PanelBrush, vsBox);
            g.DrawString("VS " + _verticalSpeed.ToString("0.0"), _font, Brushes.White, vsBox, _centered);

            RectangleF lidarBox = new RectangleF(cx - 70f, h - 24f, 140f, 22f);
            g.FillRectangle(PanelBrush, lidarBox);
            g.DrawString("LIDAR " + _lidarAltitude.ToString("0.0") + " " + AltitudeUnits, _font, Brushes.White, lidarBox, _centered);
        }

        /// <summary>
        /// Scale of 80 degrees around the heading: ticks every 5, labels every 30 (cardinal points
        /// as letters), the heading in a box in the middle.
        /// </summary>
        private void DrawHeadingScale(Graphics g, float w)
        {
            float pixelsPerDegree = w / 80f;
            g.FillRectangle(PanelBrush, 0f, 0f, w, HeadingHeight);
            // The start is rounded down to a multiple of 5: heading 123 gives floor(83 / 5) * 5 =
            // 80, and the loop runs to 163. d stays unwrapped so tick spacing is continuous across
            // north.
            for (int d = (int)Math.Floor((_heading - 40f) / 5f) * 5; d <= _heading + 40f; d += 5)
            {
                float x = w / 2f + (d - _heading) * pixelsPerDegree;
                // The C# % operator keeps the sign, so d = -10 becomes ((-10 + 360) % 360) = 350.
                int deg = ((d % 360) + 360) % 360;
                g.DrawLine(Pens.White, x, HeadingHeight, x, HeadingHeight - (deg % 10 == 0 ? 8f : 4f));
                if (deg % 30 == 0)
                {
                    string label = deg == 0 ? "N" : deg == 90 ? "E" : deg == 180 ? "S" : deg == 270 ? "W" : deg.ToString();
                    g.DrawString(label, _font, Brushes.White, new RectangleF(x - 15f, 0f, 30f, 16f), _centered);
                }
            }
            RectangleF box = new RectangleF(w / 2f - 22f, 0f, 44f, 16f);
            g.FillRectangle(Brushes.Black, box);
            g.DrawRectangle(Pens.White, box.X, box.Y, box.Width, box.Height);
            // A heading of 359.6 rounds to 360 and shows "000"; -5 shows "355".
            g.DrawString((((int)Math.Round(_heading) % 360 + 360) % 360).ToString("000"), _font, Brushes.White, box, _centered);
        }

        /// <summary>
        /// Vertical tape of ten steps around the value: ticks every step, labelled every other
        /// one, the value in a box in the middle and the units on top.
        /// </summary>
        private void DrawTape(Graphics g, RectangleF rect, float value, float step, string units)
        {
            float middle = rect.Top + rect.Height / 2f;
            // Ten steps fill the height, so an altitude tape 200 px high gives 2 px per unit.
            float pixelsPerUnit = rect.Height / (step * 10f);
            g.FillRectangle(PanelBrush, rect);
            // Clipping keeps ticks and labels past the tape's ends off the horizon behind it.
            g.SetClip(rect);
            // Ticks align to multiples of step: value 123 with step 10 starts at floor(73 / 10) *
            // 10 = 70.
            for (float v = (float)Math.Floor((value - 5f * step) / step) * step; v <= value + 5f * step; v += step)
            {
                float y = middle - (v - value) * pixelsPerUnit;
                g.DrawLine(Pens.White, rect.Left, y, rect.Left + 8f, y);
                // Only even multiples of step are labelled: with step 10 that is 80, 100, 120. -20
                // gives -2 % 2 = 0 and is labelled; -30 gives -1 and is not.
                if (Math.Round(v / step) % 2 == 0)
                    g.DrawString(v.ToString("0"), _font, Brushes.White, rect.Left + 10f, y - 7f);
            }
            g.ResetClip();
            RectangleF box = new RectangleF(rect.Left, middle - 10f, rect.Width, 20f);
            g.FillRectangle(Brushes.Black, box);
            g.DrawRectangle(Pens.White, box.X, box.Y, box.Width - 1f, box.Height);
            g.DrawString(value.ToString("0.0"), _font, Brushes.White, box, _centered);
            g.DrawString(units, _font, Brushes.White, new RectangleF(rect.Left, rect.Top, rect.Width, 16f), _centered);
        }
    }
}
