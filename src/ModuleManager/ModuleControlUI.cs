using System;
using System.Windows.Forms;

namespace torsaFen.ModuleManager
{
    /// <summary>
    /// One row of the module manager.
    /// </summary>
    public class ModuleControlUI : UserControl
    {
        public Button BTN_Install;
        public Button BTN_Update;
        public Button BTN_Uninstall;
        public string Title;
        public string Description;
        public string Version;
        public string GuidString;
        public string ModulePathRemote;
        public string Company;
        public new string ProductName;
        public bool IsInstalled;
        public string InstalledVersion;

        public ModuleControlUI()
        {
            throw new NotImplementedException();
        }
    }
}
