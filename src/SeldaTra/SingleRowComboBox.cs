using System;
using System.Drawing;
using System.Windows.Forms;

namespace torsaFen.SeldaTra
{
    /// <summary>
    /// Editor row: a label and a drop-down of fixed items. A value that is not one of the items is
    /// shown as text with nothing selected. OnValueChanged is raised when an item gets selected.
    /// </summary>
    public class SingleRowComboBox : UserControl
    {
        private Label _label;
        private ComboBox _comboBox;

        public event EventHandler OnValueChanged;

        public SingleRowComboBox(string label, string value, string[] items)
        {
            InitializeComponent();
            _label.Text = label;
            _comboBox.Items.AddRange(items);
            _comboBox.SelectedIndex = Array.IndexOf(items, value);
            if (_comboBox.SelectedIndex < 0)
                _comboBox.Text = value;
            _comboBox.SelectedIndexChanged += (sender, e) =>
            {
                if (_comboBox.SelectedIndex >= 0)
                    OnValueChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        public int SelectedIndex
        {
            get { return _comboBox.SelectedIndex; }
            set { _comboBox.SelectedIndex = value; }
        }

        /// <summary>
        /// The selected item, or null while nothing is selected.
        /// </summary>
        public string SelectedValue
        {
            get { return _comboBox.SelectedItem as string; }
            set { _comboBox.SelectedItem = value; }
        }

        private void ComboBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only the listed items can be chosen; the text is not typed into.
            e.Handled = true;
        }

        private void InitializeComponent()
        {
            this._label = new Label();
            this._comboBox = new ComboBox();
            this.SuspendLayout();
            // 
            // _label
            // 
            // The label fills what the value leaves and ends in an ellipsis when too long.
            this._label.AutoEllipsis = true;
            this._label.Dock = DockStyle.Fill;
            this._label.Name = "_label";
            this._label.TextAlign = ContentAlignment.MiddleLeft;
            this._label.TabIndex = 1;
            // 
            // _comboBox
            // 
            this._comboBox.BackColor = DarkUI.Config.Colors.LightBackground;
            this._comboBox.Dock = DockStyle.Right;
            this._comboBox.FlatStyle = FlatStyle.Flat;
            this._comboBox.ForeColor = Color.FromArgb(220, 220, 220);
            this._comboBox.Location = new Point(81, 3);
            this._comboBox.Name = "_comboBox";
            this._comboBox.Size = new Size(140, 21);
            this._comboBox.TabIndex = 0;
            this._comboBox.KeyPress += new KeyPressEventHandler(this.ComboBox_KeyPress);
            // 
            // SingleRowComboBox
            // 
            this.Controls.Add(this._label);
            this.Controls.Add(this._comboBox);
            this.Dock = DockStyle.Top;
            this.Name = "SingleRowComboBox";
            this.Padding = new Padding(3);
            this.Size = new Size(224, 27);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
