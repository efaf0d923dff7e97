namespace torsaFen.Forms.Docking
{
    partial class DockWaypoints
    {
        private System.ComponentModel.IContainer components = null;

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
            this.missionItemsFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.BTN_RallyTab = new DarkUI.Controls.DarkButton();
            this.BTN_FenceTab = new DarkUI.Controls.DarkButton();
            this.BTN_WaypointTab = new DarkUI.Controls.DarkButton();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // missionItemsFlowLayout
            // 
            this.missionItemsFlowLayout.AutoScroll = true;
            this.missionItemsFlowLayout.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.missionItemsFlowLayout.Dock = System.Windows.Forms.DockStyle.Left;
            this.missionItemsFlowLayout.Location = new System.Drawing.Point(3, 3);
            this.missionItemsFlowLayout.Name = "missionItemsFlowLayout";
            this.missionItemsFlowLayout.Size = new System.Drawing.Size(190, 423);
            this.missionItemsFlowLayout.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.missionItemsFlowLayout);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 55);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(3);
            this.panel1.Size = new System.Drawing.Size(231, 429);
            this.panel1.TabIndex = 4;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34F));
            this.tableLayoutPanel1.Controls.Add(this.BTN_RallyTab, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.BTN_FenceTab, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.BTN_WaypointTab, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 25);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(231, 30);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // BTN_RallyTab
            // 
            this.BTN_RallyTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BTN_RallyTab.Location = new System.Drawing.Point(155, 3);
            this.BTN_RallyTab.Name = "BTN_RallyTab";
            this.BTN_RallyTab.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_RallyTab.Size = new System.Drawing.Size(73, 24);
            this.BTN_RallyTab.TabIndex = 2;
            this.BTN_RallyTab.Text = "Rally";
            // 
            // BTN_FenceTab
            // 
            this.BTN_FenceTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BTN_FenceTab.Location = new System.Drawing.Point(79, 3);
            this.BTN_FenceTab.Name = "BTN_FenceTab";
            this.BTN_FenceTab.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_FenceTab.Size = new System.Drawing.Size(70, 24);
            this.BTN_FenceTab.TabIndex = 1;
            this.BTN_FenceTab.Text = "Fence";
            // 
            // BTN_WaypointTab
            // 
            this.BTN_WaypointTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BTN_WaypointTab.Location = new System.Drawing.Point(3, 3);
            this.BTN_WaypointTab.Name = "BTN_WaypointTab";
            this.BTN_WaypointTab.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_WaypointTab.Size = new System.Drawing.Size(70, 24);
            this.BTN_WaypointTab.TabIndex = 0;
            this.BTN_WaypointTab.Text = "Waypoint";
            // 
            // DockWaypoints
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Right;
            this.DockText = "Waypoints";
            this.Name = "DockWaypoints";
            this.SerializationKey = "DockWaypoints";
            this.Size = new System.Drawing.Size(231, 484);
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.FlowLayoutPanel missionItemsFlowLayout;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DarkUI.Controls.DarkButton BTN_WaypointTab;
        private DarkUI.Controls.DarkButton BTN_RallyTab;
        private DarkUI.Controls.DarkButton BTN_FenceTab;
    }
}
