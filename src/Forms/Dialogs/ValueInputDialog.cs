/*
 * Asks for one number in a modal window built in code, and the constructor blocks until it closes.
 * The OK button has no DialogResult of its own, so OkButton_Click decides the outcome. It sets OK
 * only for text that parses in the invariant culture within min..max; otherwise it warns and
 * leaves the window open. Value is the entered text on OK and the passed value otherwise.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DarkUI.Controls;
using DarkUI.Forms;

namespace torsaFen.Forms.Dialogs
{
    /// <summary>
    /// Modal number entry, shown when constructed. OK is taken only for a number within min..max
    /// (and not negative when onlyPositive); then Result is OK and Value the text, else Cancel.
    /// </summary>
    public class ValueInputDialog
    {
        public DialogResult Result;
        public string Value;

        private readonly float _min;
        private readonly float _max;
        private readonly bool _onlyPositive;
        private Form _form;
        private Label _messageLabel;
        private DarkTextBox _valueTextBox;
        private DarkButton _okButton;
        private DarkButton _cancelButton;

        public ValueInputDialog(string message, string value, float min, float max, bool onlyPositive)
        {
            _min = min;
            _max = max;
            _onlyPositive = onlyPositive;
            InitializeComponent();
            _messageLabel.Text = message;
            _valueTextBox.Text = value;
            using (_form)
            {
                Result = _form.ShowDialog() == DialogResult.OK ? DialogResult.OK : DialogResult.Cancel;
            }
            Value = Result == DialogResult.OK ? _valueTextBox.Text : value;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            float number;
            // NumberStyles.Any allows thousands separators, so with min 0 and max 5000 the text
            // "1,000" is accepted as 1000.
            if (float.TryParse(_valueTextBox.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out number)
                && number >= _min && number <= _max && !(_onlyPositive && number < 0f))
            {
                _form.DialogResult = DialogResult.OK;
                return;
            }
            // With onlyPositive and min -10 the warning reads "from 0", because negatives are
            // refused anyway.
            DarkMessageBox.ShowWarning("Enter a number from " + (_onlyPositive ? Math.Max(_min, 0f) : _min).ToString(CultureInfo.InvariantCulture)
                + " to " + _max.ToString(CultureInfo.InvariantCulture) + ".", _form.Text);
        }

        private void InitializeComponent()
        {
            this._form = new Form();
            this._messageLabel = new Label();
            this._valueTextBox = new DarkTextBox();
            this._okButton = new DarkButton();
            this._cancelButton = new DarkButton();
            this._form.SuspendLayout();
            // 
            // _messageLabel
            // 
            this._messageLabel.Location = new Point(12, 12);
            this._messageLabel.Name = "_messageLabel";
            this._messageLabel.Size = new Size(336, 32);
            this._messageLabel.TabIndex = 0;
            // 
            // _valueTextBox
            // 
            this._valueTextBox.Location = new Point(12, 47);
            this._valueTextBox.Name = "_valueTextBox";
            this._valueTextBox.Size = new Size(336, 20);
            this._valueTextBox.TabIndex = 1;
            // 
            // _okButton
            // 
            this._okButton.Location = new Point(182, 78);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new Size(80, 26);
            this._okButton.TabIndex = 2;
            this._okButton.Text = "Ok";
            this._okButton.Click += new EventHandler(this.OkButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Location = new Point(268, 78);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new Size(80, 26);
            this._cancelButton.TabIndex = 3;
            this._cancelButton.Text = "Cancel";
            // 
            // _form
            // 
            this._form.AcceptButton = this._okButton;
            this._form.BackColor = DarkUI.Config.Colors.GreyBackground;
            this._form.CancelButton = this._cancelButton;
            this._form.ClientSize = new Size(360, 116);
            this._form.Controls.Add(this._messageLabel);
            this._form.Controls.Add(this._valueTextBox);
            this._form.Controls.Add(this._okButton);
            this._form.Controls.Add(this._cancelButton);
            this._form.ForeColor = Color.FromArgb(220, 220, 220);
            this._form.FormBorderStyle = FormBorderStyle.FixedDialog;
            this._form.MaximizeBox = false;
            this._form.MinimizeBox = false;
            this._form.Name = "ValueInputDialog";
            this._form.ShowInTaskbar = false;
            this._form.StartPosition = FormStartPosition.CenterParent;
            this._form.Text = "Enter value";
            this._form.ResumeLayout(false);
        }
    }
}
