/*
 * A display-only row. Its text comes from the constructor or Value, and nothing is parsed or
 * raised, so any string can be shown.
 */
using System.Drawing;
using System.Windows.Forms;

namespace torsaFen.SeldaTra
{
    /// <summary>
    /// Read-only editor row: a label and a value shown as text.
    /// </summary>
    public class SingleRowTable : UserControl
    {
        private Label _label;
        private Label _value;

        public SingleRowTable(string label, string value)
        {
            InitializeComponent();
            _label.Text = label;
            _value.Text = value;
        }

        public string Value
        {
            get { return _value.Text; }
            set { _value.Text = value; }
        }

        private void InitializeComponent()
        {
            this._label = new Label();
            this._value = new Label();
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
            // _value
            // 
            this._value.Dock = DockStyle.Right;
            this._value.Location = new Point(111, 3);
            this._value.Name = "_value";
            this._value.Size = new Size(110, 21);
            this._value.TabIndex = 0;
            this._value.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // SingleRowTable
            // 
            this.Controls.Add(this._label);
            this.Controls.Add(this._value);
            this.Dock = DockStyle.Top;
            this.Name = "SingleRowTable";
            this.Padding = new Padding(3);
            this.Size = new Size(224, 27);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
