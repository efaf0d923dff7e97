/*
 * A top-docked row whose one button re-raises its clicks as OnPressed, with the row as sender.
 * Listeners never need to reach the inner button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace torsaFen.SeldaTra
{
    /// <summary>
    /// Editor row holding one button, across the whole row when fill is set, else on the right.
    /// </summary>
    public class SingleRowButton : UserControl
    {
        private DarkUI.Controls.DarkButton _button;

        public event EventHandler OnPressed;

        public SingleRowButton(string text, bool fill)
        {
            InitializeComponent();
            _button.Text = text;
            // Fill stretches the button across the padded row. Right keeps the button's designer
            // width of 110 against the right edge.
            _button.Dock = fill ? DockStyle.Fill : DockStyle.Right;
        }

        private void Button_Click(object sender, EventArgs e)
        {
            OnPressed?.Invoke(this, EventArgs.Empty);
        }

        private void InitializeComponent()
        {
            this._button = new DarkUI.Controls.DarkButton();
            this.SuspendLayout();
            // 
            // _button
            // 
            this._button.Location = new Point(111, 3);
            this._button.Name = "_button";
            this._button.Size = new Size(110, 21);
            this._button.TabIndex = 0;
            this._button.Click += new EventHandler(this.Button_Click);
            // 
            // SingleRowButton
            // 
            this.Controls.Add(this._button);
            this.Dock = DockStyle.Top;
            this.Name = "SingleRowButton";
            this.Padding = new Padding(3);
            this.Size = new Size(224, 27);
            this.ResumeLayout(false);
        }
    }
}
