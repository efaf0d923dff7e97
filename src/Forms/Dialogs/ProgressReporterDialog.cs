/*
 * Runs a caller's work on a background thread behind a modal dialog with a marquee bar.
 * RunBackgroundOperation shows the dialog, and its Shown handler starts both the work thread and a
 * 100 ms timer. The worker writes status into a volatile field and sets _finished when it returns.
 * On the UI thread the timer copies the status to the label and closes the dialog once _finished
 * is seen. Cancel only raises Aborted, and the dialog still waits for the work to end; with no
 * control box, ending the work is the only way it closes.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace torsaFen.Forms.Dialogs
{
    public delegate void DoWorkEventHandler(IProgressReporterDialog sender);

    /// <summary>
    /// Modal dialog that runs DoWork on a worker thread and shows the status the work reports. It
    /// closes when the work ends; Cancel (when cancelable) raises Aborted, and the work is expected
    /// to end on it. Status is taken over by a timer, so the worker never touches the controls.
    /// </summary>
    public class ProgressReporterDialog : Form, IProgressReporterDialog
    {
        private System.ComponentModel.IContainer components = null;
        private Panel _contentPanel;
        private Label _statusLabel;
        private ProgressBar _progressBar;
        private DarkUI.Controls.DarkButton _cancelButton;
        private System.Windows.Forms.Timer _statusTimer;
        /// <summary>
        /// The worker writes this and the timer reads it, and volatile lets each tick see the
        /// latest value.
        /// </summary>
        private volatile string _status = "";
        private volatile bool _finished;

        public event EventHandler Aborted;
        public event DoWorkEventHandler DoWork;

        public ProgressReporterDialog(bool cancelable)
        {
            InitializeComponent();
            _cancelButton.Visible = cancelable;
        }

        public void UpdateStatus(string status)
        {
            _status = status;
        }

        /// <summary>
        /// Shows the dialog and returns once DoWork has ended. An exception from the work is logged.
        /// </summary>
        public void RunBackgroundOperation()
        {
            // Reset so that a dialog run a second time does not close on its first tick.
            _finished = false;
            _statusLabel.Text = _status;
            ShowDialog();
        }

        private void ProgressReporterDialog_Shown(object sender, EventArgs e)
        {
            _statusTimer.Start();
            new Thread(() =>
            {
                try
                {
                    DoWork?.Invoke(this);
                }
                catch (Exception ex)
                {
                    MainView.log.Error("ProgressReporterDialog: background operation failed", ex);
                }
                // Set after the catch, so work that throws still closes the dialog on the next
                // tick.
                _finished = true;
            }) { IsBackground = true, Name = "ProgressReporterDialog" }.Start();
        }

        private void StatusTimer_Tick(object sender, EventArgs e)
        {
            _statusLabel.Text = _status;
            if (_finished)
            {
                _statusTimer.Stop();
                Close();
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Disabled so that a second click cannot raise Aborted again.
            _cancelButton.Enabled = false;
            Aborted?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._contentPanel = new Panel();
            this._statusLabel = new Label();
            this._progressBar = new ProgressBar();
            this._cancelButton = new DarkUI.Controls.DarkButton();
            this._statusTimer = new System.Windows.Forms.Timer(this.components);
            this._contentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _contentPanel
            // 
            this._contentPanel.Controls.Add(this._cancelButton);
            this._contentPanel.Controls.Add(this._progressBar);
            this._contentPanel.Controls.Add(this._statusLabel);
            this._contentPanel.Dock = DockStyle.Fill;
            this._contentPanel.Location = new Point(0, 0);
            this._contentPanel.Name = "_contentPanel";
            this._contentPanel.Size = new Size(384, 101);
            this._contentPanel.TabIndex = 0;
            // 
            // _statusLabel
            // 
            this._statusLabel.AutoEllipsis = true;
            this._statusLabel.Location = new Point(12, 12);
            this._statusLabel.Name = "_statusLabel";
            this._statusLabel.Size = new Size(360, 20);
            this._statusLabel.TabIndex = 0;
            // 
            // _progressBar
            // 
            this._progressBar.Location = new Point(12, 37);
            this._progressBar.MarqueeAnimationSpeed = 30;
            this._progressBar.Name = "_progressBar";
            this._progressBar.Size = new Size(360, 18);
            this._progressBar.Style = ProgressBarStyle.Marquee;
            this._progressBar.TabIndex = 1;
            // 
            // _cancelButton
            // 
            this._cancelButton.Location = new Point(292, 64);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new Size(80, 26);
            this._cancelButton.TabIndex = 2;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.Click += new EventHandler(this.CancelButton_Click);
            // 
            // _statusTimer
            // 
            this._statusTimer.Interval = 100;
            this._statusTimer.Tick += new EventHandler(this.StatusTimer_Tick);
            // 
            // ProgressReporterDialog
            // 
            this.ClientSize = new Size(384, 101);
            this.ControlBox = false;
            this.Controls.Add(this._contentPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "ProgressReporterDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Shown += new EventHandler(this.ProgressReporterDialog_Shown);
            this._contentPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
