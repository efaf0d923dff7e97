namespace torsaFen.Forms.Docking
{
    partial class DockElevationPlot
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ElevationPlotOxy = new OxyPlot.WindowsForms.PlotView();
            this.ProgressLoop = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.ProgressLoop)).BeginInit();
            this.SuspendLayout();
            // 
            // ElevationPlotOxy
            // 
            this.ElevationPlotOxy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ElevationPlotOxy.Location = new System.Drawing.Point(0, 25);
            this.ElevationPlotOxy.Name = "ElevationPlotOxy";
            this.ElevationPlotOxy.PanCursor = System.Windows.Forms.Cursors.Hand;
            this.ElevationPlotOxy.Size = new System.Drawing.Size(654, 157);
            this.ElevationPlotOxy.TabIndex = 1;
            this.ElevationPlotOxy.Text = "plotView1";
            this.ElevationPlotOxy.ZoomHorizontalCursor = System.Windows.Forms.Cursors.SizeWE;
            this.ElevationPlotOxy.ZoomRectangleCursor = System.Windows.Forms.Cursors.SizeNWSE;
            this.ElevationPlotOxy.ZoomVerticalCursor = System.Windows.Forms.Cursors.SizeNS;
            // 
            // ProgressLoop
            // 
            this.ProgressLoop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ProgressLoop.Image = global::torsaFen.Properties.Resources.idle_circle;
            this.ProgressLoop.Location = new System.Drawing.Point(295, 69);
            this.ProgressLoop.Name = "ProgressLoop";
            this.ProgressLoop.Size = new System.Drawing.Size(45, 45);
            this.ProgressLoop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ProgressLoop.TabIndex = 4;
            this.ProgressLoop.TabStop = false;
            this.ProgressLoop.Visible = false;
            // 
            // DockElevationPlot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ProgressLoop);
            this.Controls.Add(this.ElevationPlotOxy);
            this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Bottom;
            this.DockText = "Elevation Profile";
            this.Name = "DockElevationPlot";
            this.SerializationKey = "DockElevationPlot";
            this.Size = new System.Drawing.Size(654, 182);
            ((System.ComponentModel.ISupportInitialize)(this.ProgressLoop)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private OxyPlot.WindowsForms.PlotView ElevationPlotOxy;
        private System.Windows.Forms.PictureBox ProgressLoop;
    }
}
