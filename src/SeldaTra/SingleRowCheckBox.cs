/*
 * Wraps a check box and re-raises its CheckedChanged as OnValueChanged, with the row as sender.
 * IsChecked reads and writes the box directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace torsaFen.SeldaTra
{
    /// <summary>
    /// Editor row: a label and a check box with its own text. OnValueChanged is raised when the
    /// box is ticked or cleared.
    /// </summary>
    public class SingleRowCheckBox : UserControl
    {
        private Label _label;
        private CheckBox _checkBox;

        public event EventHandler OnValueChanged;

        public SingleRowCheckBox(string label, string text, bool isChecked)
        {
            InitializeComponent();
            _label.Text = label;
            _checkBox.Text = text;
            _checkBox.Checked = isChecked;
            // The handler is attached after the initial Checked is set, so construction raises
            // nothing. Setting IsChecked to a different value later does raise the event.
            _checkBox.CheckedChanged += (sender, e) => OnValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool IsChecked
        {
            get { return _checkBox.Checked; }
            set { _checkBox.Checked = value; }
        }

        private void InitializeComponent()
        {
            this._label = new Label();
            this._checkBox = new CheckBox();
            this.SuspendLayout();
            // 
            // _label
            // 
            this._label.AutoSize = true;
            this._label.Location = new Point(6, 7);
            this._label.Name = "_label";
            this._label.Size = new Size(62, 13);
            this._label.TabIndex = 1;
            // 
            // _checkBox
            // 
            this._checkBox.Dock = DockStyle.Right;
            this._checkBox.Location = new Point(111, 3);
            this._checkBox.Name = "_checkBox";
            this._checkBox.Size = new Size(110, 21);
            this._checkBox.TabIndex = 0;
            // 
            // SingleRowCheckBox
            // 
            this.Controls.Add(this._label);
            this.Controls.Add(this._checkBox);
            this.Dock = DockStyle.Top;
            this.Name = "SingleRowCheckBox";
            this.Padding = new Padding(3);
            this.Size = new Size(224, 27);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
