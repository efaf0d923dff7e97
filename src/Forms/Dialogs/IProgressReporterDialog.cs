using System;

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
