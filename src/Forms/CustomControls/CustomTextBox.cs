using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls
{
    /// <summary>
    /// Number entry box. It takes digits, one decimal point and, unless OnlyPositive, a leading
    /// minus; Up, Down and the mouse wheel step by Increment. Enter or leaving the box commits the
    /// text clamped to MinValue..MaxValue (not below zero when OnlyPositive); OnValueChanged is
    /// raised when the committed text differs from the last one. Text that does not parse is
    /// replaced by the last committed value.
    /// </summary>
    public class CustomTextBox : UserControl
    {
        private DarkUI.Controls.DarkTextBox _textBox;
        private string _committed = "";

        public event EventHandler OnValueChanged;
        public float Increment { get; set; }
        public float MaxValue { get; set; }
        public float MinValue { get; set; }
        public bool OnlyPositive { get; set; }

        /// <summary>
        /// The last committed text; setting it shows it without raising OnValueChanged.
        /// </summary>
        public string Value
        {
            get { return _committed; }
            set
            {
                _committed = value;
                _textBox.Text = value;
            }
        }

        public CustomTextBox()
        {
            InitializeComponent();
        }

        private void Commit(float step)
        {
            float value;
            if (!float.TryParse(_textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                _textBox.Text = _committed;
                return;
            }
            float min = OnlyPositive && MinValue < 0f ? 0f : MinValue;
            string text = Math.Min(Math.Max(value + step, min), MaxValue).ToString(CultureInfo.InvariantCulture);
            _textBox.Text = text;
            if (text == _committed)
                return;
            _committed = text;
            OnValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                Commit(0f);
                e.Handled = true;
                return;
            }
            // A point only once, a minus only at the start and only when negatives are allowed.
            bool allowed = char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar)
                || (e.KeyChar == '.' && _textBox.Text.IndexOf('.') < 0)
                || (e.KeyChar == '-' && !OnlyPositive && _textBox.SelectionStart == 0 && _textBox.Text.IndexOf('-') < 0);
            e.Handled = !allowed;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                Commit(e.KeyCode == Keys.Up ? Increment : -Increment);
                e.Handled = true;
            }
        }

        private void TextBox_MouseWheel(object sender, MouseEventArgs e)
        {
            Commit(Math.Sign(e.Delta) * Increment);
        }

        private void TextBox_Leave(object sender, EventArgs e)
        {
            Commit(0f);
        }

        private void InitializeComponent()
        {
            this._textBox = new DarkUI.Controls.DarkTextBox();
            this.SuspendLayout();
            // 
            // _textBox
            // 
            this._textBox.Dock = DockStyle.Fill;
            this._textBox.Location = new Point(0, 0);
            this._textBox.Name = "_textBox";
            this._textBox.Size = new Size(110, 20);
            this._textBox.TabIndex = 0;
            this._textBox.KeyPress += new KeyPressEventHandler(this.TextBox_KeyPress);
            this._textBox.KeyDown += new KeyEventHandler(this.TextBox_KeyDown);
            this._textBox.MouseWheel += new MouseEventHandler(this.TextBox_MouseWheel);
            this._textBox.Leave += new EventHandler(this.TextBox_Leave);
            // 
            // CustomTextBox
            // 
            this.Controls.Add(this._textBox);
            this.Name = "CustomTextBox";
            this.Size = new Size(110, 21);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
