/*
 * The number lives in _value, clamped to _min.._max, and is mirrored as invariant-culture text in
 * the CustomTextBox. Edits in the box come back through the Value setter, which clamps again and
 * raises OnValueChanged only when the stored number really changes.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using torsaFen.Forms.CustomControls;

namespace torsaFen.SeldaTra
{
    /// <summary>
    /// Editor row: a label and a number box. Value is kept within min..max whether typed or set,
    /// and OnValueChanged is raised whenever Value changes.
    /// </summary>
    public class SingleRowTextBox : UserControl
    {
        private Label _label;
        private CustomTextBox _input;
        private float _min;
        private float _max;
        private float _value;

        public event EventHandler OnValueChanged;

        public SingleRowTextBox(string label, float value, float min, float max, float step, bool onlyPositive)
        {
            InitializeComponent();
            _min = min;
            _max = max;
            _label.Text = label;
            _input.MinValue = min;
            _input.MaxValue = max;
            _input.Increment = step;
            _input.OnlyPositive = onlyPositive;
            // The starting value is clamped without raising the event, since no listener can be
            // attached yet. For example, 150 with a max of 100 starts as 100.
            _value = Math.Min(Math.Max(value, min), max);
            _input.Value = _value.ToString(CultureInfo.InvariantCulture);
            // Using the invariant culture both when writing and when parsing keeps the decimal
            // separator as "." whatever the user's locale.
            _input.OnValueChanged += (sender, e) => Value = float.Parse(_input.Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Menu opened by clicking the label.
        /// </summary>
        public ContextMenu LabelContextMenu { get; set; }

        public float Value
        {
            get { return _value; }
            set
            {
                float clamped = Math.Min(Math.Max(value, _min), _max);
                // The box is rewritten before the equality check, even when nothing changes. If
                // 200 is stored and 250 is typed with a max of 200, the box is put back to 200 and
                // no event fires.
                _input.Value = clamped.ToString(CultureInfo.InvariantCulture);
                if (clamped == _value)
                    return;
                _value = clamped;
                OnValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Label_Click(object sender, EventArgs e)
        {
            LabelContextMenu?.Show(_label, new Point(0, _label.Height));
        }

        private void InitializeComponent()
        {
            this._label = new Label();
            this._input = new CustomTextBox();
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
            this._label.Click += new EventHandler(this.Label_Click);
            // 
            // _input
            // 
            this._input.Dock = DockStyle.Right;
            this._input.Location = new Point(111, 3);
            this._input.Name = "_input";
            this._input.Size = new Size(110, 21);
            this._input.TabIndex = 0;
            // 
            // SingleRowTextBox
            // 
            this.Controls.Add(this._label);
            this.Controls.Add(this._input);
            this.Dock = DockStyle.Top;
            this.Name = "SingleRowTextBox";
            this.Padding = new Padding(3);
            this.Size = new Size(224, 27);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
