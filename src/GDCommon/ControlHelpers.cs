using System;
using System.Windows.Forms;

namespace torsaFen.GDCommon
{
    public static class ControlHelpers
    {
        /// <summary>
        /// Queues the action on the control's UI thread when called from another thread, otherwise
        /// runs it at once.
        /// </summary>
        public static void BeginInvokeIfRequired(Control control, Action action)
        {
            if (control.InvokeRequired)
                control.BeginInvoke(action);
            else
                action();
        }
    }
}
