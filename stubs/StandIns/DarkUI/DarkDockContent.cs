// Stand-in for the DarkUI control library: dockable contents (DarkDockContent, DarkToolWindow,
// DarkDocument) and the dock areas they ask for.
using System;
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Config;
using DarkUI.Controls;

namespace DarkUI.Docking
{
    /// <summary>
    /// Where a content goes when it is added to a DarkDockPanel.
    /// </summary>
    public enum DarkDockArea
    {
        Document,
        Left,
        Right,
        Bottom
    }

    /// <summary>
    /// Base of everything a DarkDockPanel holds: a titled user control with a preferred area.
    /// </summary>
    public class DarkDockContent : UserControl
    {
        private string _dockText;

        public DarkDockContent()
        {
            BackColor = Colors.GreyBackground;
            ForeColor = Colors.LightText;
        }

        /// <summary>
        /// Raised when the content is taken out of its dock panel (closed).
        /// </summary>
        public event EventHandler WindowClosed;

        public string DockText
        {
            get { return _dockText; }
            set
            {
                _dockText = value;
                if (TabButton != null)
                {
                    TabButton.Text = value;
                }
                Invalidate();
            }
        }

        public DarkDockArea DefaultDockArea { get; set; } = DarkDockArea.Document;

        public string SerializationKey { get; set; }

        /// <summary>
        /// The panel the content is in, or null.
        /// </summary>
        public DarkDockPanel DockPanel { get; internal set; }

        internal DarkButton TabButton { get; set; }

        /// <summary>
        /// Takes the content out of its dock panel.
        /// </summary>
        public void Close()
        {
            DockPanel?.RemoveContent(this);
        }

        internal void RaiseWindowClosed()
        {
            WindowClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Tool window: a 25 px header with DockText and a close cross above the content.
    /// </summary>
    public class DarkToolWindow : DarkDockContent
    {
        private const int HeaderHeight = 25;

        public DarkToolWindow()
        {
            Padding = new Padding(0, HeaderHeight, 0, 0);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        private Rectangle CloseBounds => new Rectangle(Width - 21, 5, 15, 15);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            using (var brush = new SolidBrush(Colors.HeaderBackground))
            using (var border = new Pen(Colors.LightBorder))
            using (var cross = new Pen(Colors.LightText, 1.5f))
            {
                g.FillRectangle(brush, 0, 0, Width, HeaderHeight);
                g.DrawLine(border, 0, HeaderHeight - 1, Width, HeaderHeight - 1);
                var r = CloseBounds;
                r.Inflate(-4, -4);
                g.DrawLine(cross, r.Left, r.Top, r.Right, r.Bottom);
                g.DrawLine(cross, r.Left, r.Bottom, r.Right, r.Top);
            }
            TextRenderer.DrawText(g, DockText, Font, new Rectangle(6, 0, Width - 32, HeaderHeight), Colors.LightText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (CloseBounds.Contains(e.Location))
            {
                Close();
            }
        }
    }

    /// <summary>
    /// Document: a content shown as a tab in the centre of the dock panel.
    /// </summary>
    public class DarkDocument : DarkDockContent
    {
    }
}
