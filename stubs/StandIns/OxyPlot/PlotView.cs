// Stand-in for OxyPlot.WindowsForms (the WinForms renderer of OxyPlot): PlotView holds a
// PlotModel from OxyPlot.Core and lets the model render itself through a small GDI+ context.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace OxyPlot.WindowsForms
{
    /// <summary>
    /// Control showing a PlotModel: model.InvalidatePlot repaints it; painting updates the model
    /// (axes, ranges) and renders series, axes, legend and annotations with GDI+. No mouse
    /// interaction; the cursor properties are only kept.
    /// </summary>
    public class PlotView : Control, IPlotView
    {
        private PlotModel _model;
        private bool _updateData = true;

        public PlotView()
        {
            BackColor = Color.White;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public PlotModel Model
        {
            get { return _model; }
            set
            {
                if (_model == value)
                {
                    return;
                }
                ((IPlotModel)_model)?.AttachPlotView(null);
                _model = value;
                ((IPlotModel)_model)?.AttachPlotView(this);
                ((IPlotView)this).InvalidatePlot(true);
            }
        }

        public Cursor PanCursor { get; set; }

        public Cursor ZoomHorizontalCursor { get; set; }

        public Cursor ZoomRectangleCursor { get; set; }

        public Cursor ZoomVerticalCursor { get; set; }

        Model IView.ActualModel => _model;

        PlotModel IPlotView.ActualModel => _model;

        /// <summary>
        /// This stub returns null for the controller, so no mouse or keyboard commands reach the
        /// model. The real control falls back to a default PlotController when none is set.
        /// </summary>
        IController IView.ActualController => null;

        OxyRect IView.ClientArea => new OxyRect(0, 0, ClientSize.Width, ClientSize.Height);

        void IPlotView.InvalidatePlot(bool updateData)
        {
            _updateData |= updateData;
            if (!IsHandleCreated)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)Invalidate);
            }
            else
            {
                Invalidate();
            }
        }

        void IPlotView.HideTracker()
        {
        }

        /// <summary>
        /// The real control shows a tracker label at the hit point; this stub shows nothing.
        /// </summary>
        void IPlotView.ShowTracker(TrackerHitResult trackerHitResult)
        {
        }

        /// <summary>
        /// The text is dropped here, whereas the real control puts it on the Windows clipboard.
        /// </summary>
        void IPlotView.SetClipboardText(string text)
        {
        }

        /// <summary>
        /// Cursor requests are ignored here. The real control switches to the matching cursor
        /// property, such as PanCursor for panning.
        /// </summary>
        void IView.SetCursorType(CursorType cursorType)
        {
        }

        void IView.HideZoomRectangle()
        {
        }

        /// <summary>
        /// No zoom rectangle is drawn here, unlike the real control, which shows it while zooming.
        /// </summary>
        void IView.ShowZoomRectangle(OxyRect rectangle)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_model == null || ClientSize.Width <= 0 || ClientSize.Height <= 0)
            {
                return;
            }
            lock (_model.SyncRoot)
            {
                ((IPlotModel)_model).Update(_updateData);
                _updateData = false;
                if (_model.Background.IsVisible())
                {
                    using (var brush = new SolidBrush(GdiRenderContext.ToColor(_model.Background)))
                    {
                        e.Graphics.FillRectangle(brush, ClientRectangle);
                    }
                }
                ((IPlotModel)_model).Render(new GdiRenderContext(e.Graphics), ClientSize.Width, ClientSize.Height);
            }
        }

        /// <summary>
        /// The drawing primitives OxyPlot needs (lines, polygons, text), on a GDI+ Graphics.
        /// Ellipses, rectangles and markers come from RenderContextBase through DrawPolygon.
        /// </summary>
        private sealed class GdiRenderContext : RenderContextBase
        {
            private readonly Graphics _graphics;

            public GdiRenderContext(Graphics graphics)
            {
                _graphics = graphics;
                _graphics.SmoothingMode = SmoothingMode.AntiAlias;
            }

            public static Color ToColor(OxyColor c)
            {
                return Color.FromArgb(c.A, c.R, c.G, c.B);
            }

            /// <summary>
            /// The aliased argument is ignored, so every line is antialiased. The real GDI+ context
            /// turns smoothing off for aliased lines.
            /// </summary>
            public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
            {
                if (points.Count < 2 || !stroke.IsVisible() || thickness <= 0)
                {
                    return;
                }
                using (var pen = CreatePen(stroke, thickness, dashArray, lineJoin))
                {
                    _graphics.DrawLines(pen, ToPoints(points));
                }
            }

            public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
            {
                if (points.Count < 2)
                {
                    return;
                }
                var pts = ToPoints(points);
                if (fill.IsVisible())
                {
                    using (var brush = new SolidBrush(ToColor(fill)))
                    {
                        _graphics.FillPolygon(brush, pts);
                    }
                }
                if (stroke.IsVisible() && thickness > 0)
                {
                    using (var pen = CreatePen(stroke, thickness, dashArray, lineJoin))
                    {
                        _graphics.DrawPolygon(pen, pts);
                    }
                }
            }

            /// <summary>
            /// maxSize is ignored here, so text is never clipped to it, unlike the real render
            /// context.
            /// </summary>
            public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
            {
                if (string.IsNullOrEmpty(text) || !fill.IsVisible())
                {
                    return;
                }
                using (var font = CreateFont(fontFamily, fontSize, fontWeight))
                using (var brush = new SolidBrush(ToColor(fill)))
                {
                    var size = _graphics.MeasureString(text, font);
                    float dx = halign == HorizontalAlignment.Center ? -size.Width / 2 : halign == HorizontalAlignment.Right ? -size.Width : 0;
                    float dy = valign == VerticalAlignment.Middle ? -size.Height / 2 : valign == VerticalAlignment.Bottom ? -size.Height : 0;
                    var state = _graphics.Save();
                    _graphics.TranslateTransform((float)p.X, (float)p.Y);
                    _graphics.RotateTransform((float)rotate);
                    _graphics.DrawString(text, font, brush, dx, dy);
                    _graphics.Restore(state);
                }
            }

            public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return OxySize.Empty;
                }
                using (var font = CreateFont(fontFamily, fontSize, fontWeight))
                {
                    var size = _graphics.MeasureString(text, font);
                    return new OxySize(size.Width, size.Height);
                }
            }

            public override bool SetClip(OxyRect clippingRect)
            {
                _graphics.SetClip(new RectangleF((float)clippingRect.Left, (float)clippingRect.Top, (float)clippingRect.Width, (float)clippingRect.Height));
                return true;
            }

            public override void ResetClip()
            {
                _graphics.ResetClip();
            }

            private static PointF[] ToPoints(IList<ScreenPoint> points)
            {
                return points.Select(p => new PointF((float)p.X, (float)p.Y)).ToArray();
            }

            private static Pen CreatePen(OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin)
            {
                var pen = new Pen(ToColor(stroke), (float)thickness);
                pen.LineJoin = lineJoin == LineJoin.Round ? System.Drawing.Drawing2D.LineJoin.Round
                    : lineJoin == LineJoin.Bevel ? System.Drawing.Drawing2D.LineJoin.Bevel : System.Drawing.Drawing2D.LineJoin.Miter;
                if (dashArray != null && dashArray.Length > 0 && dashArray.All(d => d > 0))
                {
                    pen.DashPattern = dashArray.Select(d => (float)d).ToArray();
                }
                return pen;
            }

            private static Font CreateFont(string fontFamily, double fontSize, double fontWeight)
            {
                var style = fontWeight >= FontWeights.Bold ? FontStyle.Bold : FontStyle.Regular;
                return new Font(fontFamily ?? "Segoe UI", (float)fontSize, style, GraphicsUnit.Pixel);
            }
        }
    }
}
