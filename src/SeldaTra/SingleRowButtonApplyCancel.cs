/*
 * Each button's Click becomes its own event with the row as sender. Texts and visibility are fixed
 * in the constructor, and no member changes them later.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace torsaFen.SeldaTra
{
    /// <summary>
    /// Editor row with an apply and a cancel button on the right; either can be left out.
    /// </summary>
    public class SingleRowButtonApplyCancel : UserControl
    {
        private DarkUI.Controls.DarkButton _applyButton;
        private DarkUI.Controls.DarkButton _cancelButton;

        public event EventHandler OnApplyPressed;
        public event EventHandler OnCancelPressed;

        public SingleRowButtonApplyCancel(string applyText, string cancelText, bool showApply, bool showCancel)
        {
            InitializeComponent();
            _applyButton.Text = applyText;
            _applyButton.Visible = showApply;
            _cancelButton.Text = cancelText;
            _cancelButton.Visible = showCancel;
        }

        private void ApplyButton_Click(object sender, EventArgs e)
        {
            OnApplyPressed?.Invoke(this, EventArgs.Empty);
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            OnCancelPressed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Both buttons dock right, and the control added last is docked first. Cancel therefore
        /// sits at the far right with apply to its left. A hidden button takes no dock space, so
        /// the other moves to the edge.
        /// </summary>
        private void InitializeComponent()
        {
            this._applyButton = new DarkUI.Controls.DarkButton();
            this._cancelButton = new DarkUI.Controls.DarkButton();
            this.SuspendLayout();
            // 
            // _applyButton
            // 
            this._applyButton.Dock = DockStyle.Right;
            this._applyButton.Location = new Point(111, 3);
            this._applyButton.Name = "_applyButton";
            this._applyButton.Size = new Size(55, 21);
            this._applyButton.TabIndex = 0;
            this._applyButton.Click += new EventHandler(this.ApplyButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.Dock = DockStyle.Right;
            this._cancelButton.Location = new Point(166, 3);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new Size(55, 21);
            this._cancelButton.TabIndex = 1;
            this._cancelButton.Click += new EventHandler(this.CancelButton_Click);
            // 
            // SingleRowButtonApplyCancel
            // 
            this.Controls.Add(this._applyButton);
            this.Controls.Add(this._cancelButton);
            this.Dock = DockStyle.Top;
            this.Name = "SingleRowButtonApplyCancel";
            this.Padding = new Padding(3);
            this.Size = new Size(224, 27);
            this.ResumeLayout(false);
        }
    }
}
