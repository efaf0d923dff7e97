/*
 * Builds a docked module manager window that lists the modules offered by the repository. It marks
 * which ones are already installed as DLLs in the Plugins folder and shows each as a
 * ModuleControlUI row. The constructor lays out the controls, wires the close and resize handlers,
 * then starts the asynchronous list build. That build returns at its first await, so the panel is
 * sized before the rows arrive. Installing, updating or removing any module flags that a reload is
 * needed, and closing then calls MainView's ExecuteAsAdmin before the window closes with Cancel.
 */
using DarkUI.Docking;
using DarkUI.Forms;
using FenvaRa;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace torsaFen.ModuleManager
{
    public class ModuleManagerUI : DarkDocument
    {
        /// <summary>
        /// Stays Abort unless the close button is used, which sets Cancel; nothing here sets OK.
        /// </summary>
        public DialogResult Result = DialogResult.Abort;

        private Panel PanelBottom;
        private DarkUI.Controls.DarkButton BTN_Close;
        private FlowLayoutPanel PanelMain;
        private Panel MainContainer;
        private bool IsReloadRequired;

        public ModuleManagerUI()
        {
            InitializeComponent();
            // Hook Events
            HookEvents();
            BuildModulesListAsync();
            // Resize Main Panel : To fit in view, also add scrollbar
            ResizePanel();
        }

        void HookEvents()
        {
            BTN_Close.Click += (sender, e) =>
            {
                if (IsReloadRequired)
                {
                    MainView.GetInstance().ExecuteAsAdmin();
                }
                Result = DialogResult.Cancel;
                Close();
            };
            this.Resize += (sender, e) =>
            {
                ResizePanel();
            };
        }

        void ResizePanel()
        {
            // Fills the container height left after the bottom panel, the container padding and a
            // 10 pixel gap. With the designer sizes that is 417 - 31 - 10 - 10 - 10 = 356.
            PanelMain.Height = MainContainer.Height - PanelBottom.Height - MainContainer.Padding.Top - MainContainer.Padding.Bottom - 10;
            // Rows are kept 35 pixels narrower than the panel, the same margin used when they are
            // created.
            foreach (var item in PanelMain.Controls)
            {
                if (item is ModuleControlUI)
                {
                    (item as ModuleControlUI).Width = PanelMain.Width - 35;
                }
            }
        }

        async void BuildModulesListAsync()
        {
            List<ModuleData> data = new List<ModuleData>();
            List<string> modulesInstalled = new List<string>();   // loaded modules
            // Load installed modules
            if (Directory.Exists("Plugins"))
            {
                // The Plugins path is relative, so it resolves against the process's current
                // directory. Only .dll file paths are kept.
                modulesInstalled = new List<string>(Directory.GetFiles("Plugins", "*.dll"));
            }

            // Get all available modules
            try
            {
                data = await RepositoryClient.GetInstance().GetAllModules();
            }
            catch
            {
                // Any failure to fetch or parse the list ends the build after this message,
                // leaving the panel empty.
                DarkMessageBox.ShowError("Update service not available. Please retry later.",
               "Module Manager", DarkDialogButton.OkCancel);
                return;
            }
            // A null list comes from a non-OK HTTP status and ends the build without a message.
            if (data == null)
            {
                return;
            }

            foreach (var module in data)
            {
                // A module is installed when a plugin file bears its product name, in any case.
                var isAlreadyInstalled = modulesInstalled.Exists(x => Path.GetFileNameWithoutExtension(x).Equals(module.ProductName, StringComparison.OrdinalIgnoreCase));

                // Get installed version
                string moduleInstalledVersion = string.Empty;
                if (isAlreadyInstalled && PluginLoader.InstalledPluginsInfo != null)
                {
                    // PluginInfo is a struct: when no entry matches, Find gives an empty one and
                    // the version is null.
                    moduleInstalledVersion = PluginLoader.InstalledPluginsInfo.Find(item =>
                    item.PluginFileName.Equals(module.ProductName + ".dll", StringComparison.OrdinalIgnoreCase)).PluginVersion;
                }
                // Width is set here as well, because rows added after the constructor's
                // ResizePanel would otherwise miss that sizing.
                ModuleControlUI moduleControl = new ModuleControlUI()
                {
                    Dock = DockStyle.Top,
                    Width = PanelMain.Width - 35,
                    Height = 130,
                    Title = module.Title,
                    Description = module.Description,
                    Version = module.AssemblyVersion,
                    GuidString = module.Guid.ToString(),
                    ModulePathRemote = module.FilePathUri,
                    Company = module.Company,
                    ProductName = module.ProductName,
                    IsInstalled = isAlreadyInstalled,
                    InstalledVersion = moduleInstalledVersion
                };
                // mark that thw plugin download was complete and required reload to enable plugin again
                moduleControl.BTN_Install.Click += (bs, be) =>
                {
                    SetReloadRequired();
                };
                moduleControl.BTN_Update.Click += (bs, be) =>
                {
                    SetReloadRequired();
                };
                moduleControl.BTN_Uninstall.Click += (bs, be) =>
                {
                    SetReloadRequired();
                };
                PanelMain.Controls.Add(moduleControl);
            }
        }

        void SetReloadRequired()
        {
            // The flag only goes from false to true for the life of the window. The new button
            // text signals that closing will reload.
            IsReloadRequired = true;
            if (IsReloadRequired)
            {
                BTN_Close.Text = "Reload...";
            }
        }

        void InitializeComponent()
        {
            this.PanelBottom = new System.Windows.Forms.Panel();
            this.BTN_Close = new DarkUI.Controls.DarkButton();
            this.PanelMain = new System.Windows.Forms.FlowLayoutPanel();
            this.MainContainer = new System.Windows.Forms.Panel();
            this.PanelBottom.SuspendLayout();
            this.MainContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanelBottom
            // 
            this.PanelBottom.Controls.Add(this.BTN_Close);
            this.PanelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PanelBottom.Location = new System.Drawing.Point(10, 376);
            this.PanelBottom.Name = "PanelBottom";
            this.PanelBottom.Size = new System.Drawing.Size(679, 31);
            this.PanelBottom.TabIndex = 0;
            // 
            // BTN_Close
            // 
            this.BTN_Close.Location = new System.Drawing.Point(3, 3);
            this.BTN_Close.Name = "BTN_Close";
            this.BTN_Close.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_Close.Size = new System.Drawing.Size(75, 23);
            this.BTN_Close.TabIndex = 0;
            this.BTN_Close.Text = "Close";
            // 
            // PanelMain
            // 
            this.PanelMain.AutoScroll = true;
            this.PanelMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PanelMain.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelMain.Location = new System.Drawing.Point(10, 10);
            this.PanelMain.Name = "PanelMain";
            this.PanelMain.Padding = new System.Windows.Forms.Padding(5);
            this.PanelMain.Size = new System.Drawing.Size(679, 360);
            this.PanelMain.TabIndex = 1;
            // 
            // MainContainer
            // 
            this.MainContainer.Controls.Add(this.PanelBottom);
            this.MainContainer.Controls.Add(this.PanelMain);
            this.MainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainContainer.Location = new System.Drawing.Point(5, 5);
            this.MainContainer.Name = "MainContainer";
            this.MainContainer.Padding = new System.Windows.Forms.Padding(10);
            this.MainContainer.Size = new System.Drawing.Size(699, 417);
            this.MainContainer.TabIndex = 2;
            // 
            // ModuleManagerUI
            // 
            this.Controls.Add(this.MainContainer);
            this.Name = "ModuleManagerUI";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(709, 427);
            this.PanelBottom.ResumeLayout(false);
            this.MainContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

    }

}
