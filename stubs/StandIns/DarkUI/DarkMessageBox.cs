// Stand-in for the DarkUI control library: DarkMessageBox, a modal dark message dialog, and the
// DarkDialogButton sets it offers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Config;
using DarkUI.Controls;

namespace DarkUI.Forms
{
    /// <summary>
    /// Buttons a DarkMessageBox shows.
    /// </summary>
    public enum DarkDialogButton
    {
        Ok,
        OkCancel,
        Close
    }

    /// <summary>
    /// Modal dark message dialog: icon, wrapped message, buttons in a footer. Called from a worker
    /// thread, it is shown on the thread of the first open form, which the caller waits for.
    /// </summary>
    public class DarkMessageBox : Form
    {
        private const int TextLeft = 64;
        private readonly Icon _icon;
        private readonly string _message;
        private readonly Rectangle _textBounds;

        private DarkMessageBox(string message, string caption, Icon icon, DarkDialogButton buttons)
        {
            _icon = icon;
            _message = message;
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            BackColor = Colors.GreyBackground;
            ForeColor = Colors.LightText;

            var textSize = TextRenderer.MeasureText(message, Font, new Size(400, 0), TextFormatFlags.WordBreak);
            _textBounds = new Rectangle(new Point(TextLeft, 20), textSize + new Size(4, 4));
            var footer = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 45,
                FlowDirection = FlowDirection.RightToLeft,
                Padding = new Padding(10, 9, 5, 0),
                BackColor = Colors.HeaderBackground
            };
            // Right to left: the last button of the set is added first.
            var set = buttons == DarkDialogButton.OkCancel
                ? new[] { Tuple.Create("Cancel", DialogResult.Cancel), Tuple.Create("Ok", DialogResult.OK) }
                : new[] { buttons == DarkDialogButton.Close ? Tuple.Create("Close", DialogResult.Cancel) : Tuple.Create("Ok", DialogResult.OK) };
            foreach (var entry in set)
            {
                var button = new DarkButton { Text = entry.Item1, DialogResult = entry.Item2, Size = new Size(80, 26) };
                footer.Controls.Add(button);
                AcceptButton = button;
                CancelButton = CancelButton ?? button;
            }
            Controls.Add(footer);
            ClientSize = new Size(Math.Max(TextLeft + textSize.Width + 20, 90 * set.Length + 40),
                Math.Max(textSize.Height, 32) + 40 + footer.Height);
        }

        public static DialogResult ShowError(string message, string caption, DarkDialogButton buttons = DarkDialogButton.Ok)
        {
            return Show(message, caption, SystemIcons.Error, buttons);
        }

        public static DialogResult ShowWarning(string message, string caption, DarkDialogButton buttons = DarkDialogButton.Ok)
        {
            return Show(message, caption, SystemIcons.Warning, buttons);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawIcon(_icon, 20, 20);
            TextRenderer.DrawText(e.Graphics, _message, Font, _textBounds, ForeColor, TextFormatFlags.WordBreak);
        }

        private static DialogResult Show(string message, string caption, Icon icon, DarkDialogButton buttons)
        {
            Form owner = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (owner != null && owner.InvokeRequired)
            {
                return (DialogResult)owner.Invoke(new Func<DialogResult>(() => Show(message, caption, icon, buttons)));
            }
            using (var box = new DarkMessageBox(message, caption, icon, buttons))
            {
                return owner != null && owner.Visible ? box.ShowDialog(owner) : box.ShowDialog();
            }
        }
    }
}
