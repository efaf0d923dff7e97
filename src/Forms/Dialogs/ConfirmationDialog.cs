/*
 * Asks a yes/no question in a modal window built in code, and the constructor blocks until it
 * closes. Enter answers Yes, while Escape, through the No cancel button, and any other close leave
 * Result as No.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Controls;

namespace torsaFen.Forms.Dialogs
{
    /// <summary>
    /// Modal yes/no question, shown when constructed; Result is Yes or No (No when closed).
    /// </summary>
    public class ConfirmationDialog
    {
        public DialogResult Result;

        private Form _form;
        private Label _messageLabel;
        private DarkButton _yesButton;
        private DarkButton _noButton;

        public ConfirmationDialog(string title, string message)
        {
            InitializeComponent();
            _form.Text = title;
            _messageLabel.Text = message;
            // The form is disposed once it closes, so each instance is shown only once.
            using (_form)
            {
                Result = _form.ShowDialog() == DialogResult.Yes ? DialogResult.Yes : DialogResult.No;
            }
        }

        private void InitializeComponent()
        {
            this._form = new Form();
            this._messageLabel = new Label();
            this._yesButton = new DarkButton();
            this._noButton = new DarkButton();
            this._form.SuspendLayout();
            // 
            // _messageLabel
            // 
            this._messageLabel.Location = new Point(12, 12);
            this._messageLabel.Name = "_messageLabel";
            this._messageLabel.Size = new Size(336, 48);
            this._messageLabel.TabIndex = 0;
            // 
            // _yesButton
            // 
            this._yesButton.DialogResult = DialogResult.Yes;
            this._yesButton.Location = new Point(182, 68);
            this._yesButton.Name = "_yesButton";
            this._yesButton.Size = new Size(80, 26);
            this._yesButton.TabIndex = 1;
            this._yesButton.Text = "Yes";
            // 
            // _noButton
            // 
            this._noButton.DialogResult = DialogResult.No;
            this._noButton.Location = new Point(268, 68);
            this._noButton.Name = "_noButton";
            this._noButton.Size = new Size(80, 26);
            this._noButton.TabIndex = 2;
            this._noButton.Text = "No";
            // 
            // _form
            // 
            this._form.AcceptButton = this._yesButton;
            this._form.BackColor = DarkUI.Config.Colors.GreyBackground;
            this._form.CancelButton = this._noButton;
            this._form.ClientSize = new Size(360, 106);
            this._form.Controls.Add(this._messageLabel);
            this._form.Controls.Add(this._yesButton);
            this._form.Controls.Add(this._noButton);
            this._form.ForeColor = Color.FromArgb(220, 220, 220);
            this._form.FormBorderStyle = FormBorderStyle.FixedDialog;
            this._form.MaximizeBox = false;
            this._form.MinimizeBox = false;
            this._form.Name = "ConfirmationDialog";
            this._form.ShowInTaskbar = false;
            this._form.StartPosition = FormStartPosition.CenterParent;
            this._form.ResumeLayout(false);
        }
    }
}
