namespace torsaFen
{
    partial class MainView
    {
        private void InitializeComponent()
        {
            this.DockPanel = new DarkUI.Docking.DarkDockPanel();
            this.MainMenu = new System.Windows.Forms.MenuStrip();
            this.vehicleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disconnectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.readMissionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.writeMissionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.planToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openPlanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.savePlanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportCsvToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reverseMissionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.redoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moduleManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SyncProgress = new System.Windows.Forms.ProgressBar();
            this.MainMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // DockPanel
            // 
            this.DockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DockPanel.Location = new System.Drawing.Point(0, 24);
            this.DockPanel.Name = "DockPanel";
            this.DockPanel.Size = new System.Drawing.Size(1280, 762);
            this.DockPanel.TabIndex = 0;
            // 
            // MainMenu
            // 
            this.MainMenu.BackColor = DarkUI.Config.Colors.GreyBackground;
            this.MainMenu.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.MainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.vehicleToolStripMenuItem,
                this.planToolStripMenuItem,
                this.moduleManagerToolStripMenuItem});
            this.MainMenu.Location = new System.Drawing.Point(0, 0);
            this.MainMenu.Name = "MainMenu";
            this.MainMenu.Size = new System.Drawing.Size(1280, 24);
            this.MainMenu.TabIndex = 1;
            // 
            // vehicleToolStripMenuItem
            // 
            this.vehicleToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.connectToolStripMenuItem,
                this.disconnectToolStripMenuItem,
                this.readMissionToolStripMenuItem,
                this.writeMissionToolStripMenuItem});
            this.vehicleToolStripMenuItem.Name = "vehicleToolStripMenuItem";
            this.vehicleToolStripMenuItem.Text = "Vehicle";
            // 
            // connectToolStripMenuItem
            // 
            this.connectToolStripMenuItem.Name = "connectToolStripMenuItem";
            this.connectToolStripMenuItem.Text = "Connect";
            // 
            // disconnectToolStripMenuItem
            // 
            this.disconnectToolStripMenuItem.Enabled = false;
            this.disconnectToolStripMenuItem.Name = "disconnectToolStripMenuItem";
            this.disconnectToolStripMenuItem.Text = "Disconnect";
            // 
            // readMissionToolStripMenuItem
            // 
            this.readMissionToolStripMenuItem.Enabled = false;
            this.readMissionToolStripMenuItem.Name = "readMissionToolStripMenuItem";
            this.readMissionToolStripMenuItem.Text = "Read mission from vehicle";
            // 
            // writeMissionToolStripMenuItem
            // 
            this.writeMissionToolStripMenuItem.Enabled = false;
            this.writeMissionToolStripMenuItem.Name = "writeMissionToolStripMenuItem";
            this.writeMissionToolStripMenuItem.Text = "Write mission to vehicle";
            // 
            // planToolStripMenuItem
            // 
            this.planToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.openPlanToolStripMenuItem,
                this.savePlanToolStripMenuItem,
                this.exportCsvToolStripMenuItem,
                this.reverseMissionToolStripMenuItem,
                this.undoToolStripMenuItem,
                this.redoToolStripMenuItem});
            this.planToolStripMenuItem.Name = "planToolStripMenuItem";
            this.planToolStripMenuItem.Text = "Plan";
            // 
            // openPlanToolStripMenuItem
            // 
            this.openPlanToolStripMenuItem.Name = "openPlanToolStripMenuItem";
            this.openPlanToolStripMenuItem.Text = "Open plan...";
            // 
            // savePlanToolStripMenuItem
            // 
            this.savePlanToolStripMenuItem.Name = "savePlanToolStripMenuItem";
            this.savePlanToolStripMenuItem.Text = "Save plan...";
            // 
            // exportCsvToolStripMenuItem
            // 
            this.exportCsvToolStripMenuItem.Name = "exportCsvToolStripMenuItem";
            this.exportCsvToolStripMenuItem.Text = "Export CSV...";
            // 
            // reverseMissionToolStripMenuItem
            // 
            this.reverseMissionToolStripMenuItem.Name = "reverseMissionToolStripMenuItem";
            this.reverseMissionToolStripMenuItem.Text = "Reverse mission";
            // 
            // undoToolStripMenuItem
            // 
            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            this.undoToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z;
            this.undoToolStripMenuItem.Text = "Undo";
            // 
            // redoToolStripMenuItem
            // 
            this.redoToolStripMenuItem.Name = "redoToolStripMenuItem";
            this.redoToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y;
            this.redoToolStripMenuItem.Text = "Redo";
            // 
            // moduleManagerToolStripMenuItem
            // 
            this.moduleManagerToolStripMenuItem.Name = "moduleManagerToolStripMenuItem";
            this.moduleManagerToolStripMenuItem.Text = "Module manager";
            // 
            // SyncProgress
            // 
            this.SyncProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SyncProgress.Location = new System.Drawing.Point(0, 786);
            this.SyncProgress.Name = "SyncProgress";
            this.SyncProgress.Size = new System.Drawing.Size(1280, 14);
            this.SyncProgress.TabIndex = 2;
            // 
            // MainView
            // 
            this.BackColor = DarkUI.Config.Colors.GreyBackground;
            this.ClientSize = new System.Drawing.Size(1280, 800);
            this.Controls.Add(this.DockPanel);
            this.Controls.Add(this.SyncProgress);
            this.Controls.Add(this.MainMenu);
            this.MainMenuStrip = this.MainMenu;
            this.Name = "MainView";
            this.Text = "torsaFen";
            this.MainMenu.ResumeLayout(false);
            this.MainMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DarkUI.Docking.DarkDockPanel DockPanel;
        private System.Windows.Forms.MenuStrip MainMenu;
        private System.Windows.Forms.ToolStripMenuItem vehicleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem connectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem disconnectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem readMissionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem writeMissionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem planToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openPlanToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem savePlanToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportCsvToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reverseMissionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem redoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moduleManagerToolStripMenuItem;
        private System.Windows.Forms.ProgressBar SyncProgress;
    }
}
