// Stand-in for the DarkUI control library: simple controls (DarkButton, DarkLabel, DarkTextBox,
// DarkContextMenu) as standard WinForms controls with the dark colours applied.
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Config;

namespace DarkUI.Controls
{
    /// <summary>
    /// Dark button drawn by hand: BackColor (as the caller sets it, e.g. a tab highlight), a thin
    /// border and the text centred over the whole face, whatever the Padding.
    /// </summary>
    public class DarkButton : Button
    {
        public DarkButton()
        {
            BackColor = Colors.LightBackground;
            ForeColor = Colors.LightText;
            UseVisualStyleBackColor = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            bool hot = Enabled && ClientRectangle.Contains(PointToClient(MousePosition));
            Color face = !hot ? BackColor : MouseButtons == MouseButtons.Left ? ControlPaint.Dark(BackColor, 0.1f) : ControlPaint.Light(BackColor, 0.3f);
            using (var brush = new SolidBrush(face))
            using (var border = new Pen(Colors.LightBorder))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
                e.Graphics.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : Color.Gray,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }

    /// <summary>
    /// Label with light text for dark backgrounds.
    /// </summary>
    public class DarkLabel : Label
    {
        public DarkLabel()
        {
            ForeColor = Colors.LightText;
        }
    }

    /// <summary>
    /// Text box with a dark field and a single-line border.
    /// </summary>
    public class DarkTextBox : TextBox
    {
        public DarkTextBox()
        {
            BackColor = Colors.LightBackground;
            ForeColor = Colors.LightText;
            BorderStyle = BorderStyle.FixedSingle;
        }
    }

    /// <summary>
    /// Context menu drawn dark: grey background, light text, blue highlight on the hovered item.
    /// </summary>
    public class DarkContextMenu : ContextMenuStrip
    {
        public DarkContextMenu()
        {
            BackColor = Colors.GreyBackground;
            ForeColor = Colors.LightText;
            Renderer = new DarkMenuRenderer();
        }

        /// <summary>
        /// Renderer that paints the strip, its border and selected items in the dark palette.
        /// </summary>
        private sealed class DarkMenuRenderer : ToolStripProfessionalRenderer
        {
            protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
            {
                using (var brush = new SolidBrush(e.ToolStrip.BackColor))
                {
                    e.Graphics.FillRectangle(brush, e.AffectedBounds);
                }
            }

            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
                using (var pen = new Pen(Colors.LightBorder))
                {
                    e.Graphics.DrawRectangle(pen, 0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1);
                }
            }

            protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
            {
            }

            protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
            {
                if (!e.Item.Selected || !e.Item.Enabled)
                {
                    return;
                }
                using (var brush = new SolidBrush(Colors.BlueSelection))
                {
                    e.Graphics.FillRectangle(brush, 2, 0, e.Item.Width - 4, e.Item.Height);
                }
            }

            protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
            {
                e.TextColor = e.Item.Enabled ? Colors.LightText : Color.Gray;
                base.OnRenderItemText(e);
            }
        }
    }
}
