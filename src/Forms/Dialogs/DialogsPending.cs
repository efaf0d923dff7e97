using System;
using System.Windows.Forms;

namespace torsaFen
{
    /// <summary>
    /// What a background operation sees of the progress dialog that runs it.
    /// </summary>
    public interface IProgressReporterDialog
    {
        event EventHandler Aborted;
        void UpdateStatus(string status);
    }
}

namespace torsaFen.Forms.Dialogs
{
    public delegate void DoWorkEventHandler(IProgressReporterDialog sender);

    public class ProgressReporterDialog : Form, IProgressReporterDialog
    {
        public event EventHandler Aborted;
        public event DoWorkEventHandler DoWork;

        public ProgressReporterDialog(bool cancelable)
        {
            throw new NotImplementedException();
        }

        public void UpdateStatus(string status)
        {
            throw new NotImplementedException();
        }

        public void RunBackgroundOperation()
        {
            throw new NotImplementedException();
        }
    }

    public class ConfirmationDialog
    {
        public DialogResult Result;

        public ConfirmationDialog(string title, string message)
        {
            throw new NotImplementedException();
        }
    }

    public class ValueInputDialog
    {
        public DialogResult Result;
        public string Value;

        public ValueInputDialog(string message, string value, float min, float max, bool onlyPositive)
        {
            throw new NotImplementedException();
        }
    }
}
