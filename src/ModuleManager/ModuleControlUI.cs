/*
 * Callers fill the public fields after construction, and OnLoad turns them into label text and
 * button visibility. The click handlers do not touch installed files. They only download into the
 * current working folder and append names to the two list files. Install and Update share one
 * handler, so both run the same download.
 */
using DarkUI.Controls;
using DarkUI.Forms;
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace torsaFen.ModuleManager
{
    /// <summary>
    /// One row of the module manager: title, company, description, offered and installed version,
    /// and the install, update and uninstall buttons the module's state allows. Install and update
    /// download the module's zip into the working folder and list it in to_be_updated.txt;
    /// uninstall lists the product name in to_be_deleted.txt. PluginLoader carries both out at the
    /// next start.
    /// </summary>
    public class ModuleControlUI : UserControl
    {
        public DarkButton BTN_Install;
        public DarkButton BTN_Update;
        public DarkButton BTN_Uninstall;
        public string Title;
        public string Description;
        public string Version;
        public string GuidString;
        public string ModulePathRemote;
        public string Company;
        public new string ProductName;
        public bool IsInstalled;
        public string InstalledVersion;

        private DarkLabel LBL_Title;
        private DarkLabel LBL_Company;
        private DarkLabel LBL_Description;
        private DarkLabel LBL_Version;
        private DarkLabel LBL_InstalledVersion;

        public ModuleControlUI()
        {
            InitializeComponent();
            BTN_Install.Click += BTN_Download_Click;
            BTN_Update.Click += BTN_Download_Click;
            BTN_Uninstall.Click += BTN_Uninstall_Click;
        }

        /// <summary>
        /// The fields are set after construction, so the row is filled in when it is first shown.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LBL_Title.Text = Title;
            LBL_Company.Text = Company;
            LBL_Description.Text = Description;
            LBL_Version.Text = "Version: " + Version;
            LBL_InstalledVersion.Text = IsInstalled ? "Installed: " + InstalledVersion : "Not installed";
            BTN_Install.Visible = !IsInstalled;
            // Update shows only when both strings parse as System.Version and the installed one is
            // lower. For example, "1.2.0" against "1.10.0" compares 2 < 10 numerically, so the
            // button shows. If either string fails to parse, the button stays hidden.
            BTN_Update.Visible = IsInstalled && System.Version.TryParse(InstalledVersion, out var installed)
                && System.Version.TryParse(Version, out var offered) && installed < offered;
            BTN_Uninstall.Visible = IsInstalled;
        }

        private void BTN_Download_Click(object sender, EventArgs e)
        {
            try
            {
                // The file name is the last segment of the URI path, so a URI ending in /Foo.zip
                // saves Foo.zip. The path is relative, so the file lands in the working folder,
                // and a second download overwrites it.
                string zipName = Path.GetFileName(new Uri(ModulePathRemote).LocalPath);
                using (var client = new WebClient())
                {
                    client.DownloadFile(ModulePathRemote, zipName);
                }
                // The name is appended only after DownloadFile returns, so a failed download
                // leaves the list as it was. Each further successful click appends the name again.
                File.AppendAllText("to_be_updated.txt", zipName + Environment.NewLine);
            }
            catch (Exception ex)
            {
                // Any failure lands here, whether a malformed URI, a network error or a file
                // error. It is logged with the exception and shown to the user, and nothing is
                // rethrown.
                MainView.log.Error("Module download failed: " + ModulePathRemote, ex);
                DarkMessageBox.ShowError("Download of " + Title + " failed.", "Module Manager");
            }
        }

        private void BTN_Uninstall_Click(object sender, EventArgs e)
        {
            // ProductName is appended on every click, with no check whether it is already listed.
            File.AppendAllText("to_be_deleted.txt", ProductName + Environment.NewLine);
        }

        void InitializeComponent()
        {
            this.LBL_Title = new DarkUI.Controls.DarkLabel();
            this.LBL_Company = new DarkUI.Controls.DarkLabel();
            this.LBL_Description = new DarkUI.Controls.DarkLabel();
            this.LBL_Version = new DarkUI.Controls.DarkLabel();
            this.LBL_InstalledVersion = new DarkUI.Controls.DarkLabel();
            this.BTN_Install = new DarkUI.Controls.DarkButton();
            this.BTN_Update = new DarkUI.Controls.DarkButton();
            this.BTN_Uninstall = new DarkUI.Controls.DarkButton();
            this.SuspendLayout();
            // 
            // LBL_Title
            // 
            this.LBL_Title.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.LBL_Title.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.LBL_Title.Location = new System.Drawing.Point(10, 8);
            this.LBL_Title.Name = "LBL_Title";
            this.LBL_Title.Size = new System.Drawing.Size(480, 20);
            this.LBL_Title.TabIndex = 0;
            // 
            // LBL_Company
            // 
            this.LBL_Company.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.LBL_Company.Location = new System.Drawing.Point(10, 30);
            this.LBL_Company.Name = "LBL_Company";
            this.LBL_Company.Size = new System.Drawing.Size(480, 18);
            this.LBL_Company.TabIndex = 1;
            // 
            // LBL_Description
            // 
            this.LBL_Description.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.LBL_Description.Location = new System.Drawing.Point(10, 50);
            this.LBL_Description.Name = "LBL_Description";
            this.LBL_Description.Size = new System.Drawing.Size(480, 44);
            this.LBL_Description.TabIndex = 2;
            // 
            // LBL_Version
            // 
            this.LBL_Version.Location = new System.Drawing.Point(10, 100);
            this.LBL_Version.Name = "LBL_Version";
            this.LBL_Version.Size = new System.Drawing.Size(200, 18);
            this.LBL_Version.TabIndex = 3;
            // 
            // LBL_InstalledVersion
            // 
            this.LBL_InstalledVersion.Location = new System.Drawing.Point(220, 100);
            this.LBL_InstalledVersion.Name = "LBL_InstalledVersion";
            this.LBL_InstalledVersion.Size = new System.Drawing.Size(200, 18);
            this.LBL_InstalledVersion.TabIndex = 4;
            // 
            // BTN_Install
            // 
            this.BTN_Install.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BTN_Install.Location = new System.Drawing.Point(505, 10);
            this.BTN_Install.Name = "BTN_Install";
            this.BTN_Install.Size = new System.Drawing.Size(85, 25);
            this.BTN_Install.TabIndex = 5;
            this.BTN_Install.Text = "Install";
            // 
            // BTN_Update
            // 
            this.BTN_Update.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BTN_Update.Location = new System.Drawing.Point(505, 41);
            this.BTN_Update.Name = "BTN_Update";
            this.BTN_Update.Size = new System.Drawing.Size(85, 25);
            this.BTN_Update.TabIndex = 6;
            this.BTN_Update.Text = "Update";
            // 
            // BTN_Uninstall
            // 
            this.BTN_Uninstall.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BTN_Uninstall.Location = new System.Drawing.Point(505, 72);
            this.BTN_Uninstall.Name = "BTN_Uninstall";
            this.BTN_Uninstall.Size = new System.Drawing.Size(85, 25);
            this.BTN_Uninstall.TabIndex = 7;
            this.BTN_Uninstall.Text = "Uninstall";
            // 
            // ModuleControlUI
            // 
            this.BackColor = DarkUI.Config.Colors.LightBackground;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.LBL_Title);
            this.Controls.Add(this.LBL_Company);
            this.Controls.Add(this.LBL_Description);
            this.Controls.Add(this.LBL_Version);
            this.Controls.Add(this.LBL_InstalledVersion);
            this.Controls.Add(this.BTN_Install);
            this.Controls.Add(this.BTN_Update);
            this.Controls.Add(this.BTN_Uninstall);
            this.Name = "ModuleControlUI";
            this.Size = new System.Drawing.Size(600, 130);
            this.ResumeLayout(false);

        }
    }
}
