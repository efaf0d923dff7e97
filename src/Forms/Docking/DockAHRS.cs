/*
 * Shows the vehicle's attitude display above a two-row status grid of flight time, satellite count
 * and battery percentage. On each connection the window attaches itself as an observer of the
 * shared CurrentState object, so every update cycle calls Update. Update pushes attitude, speed
 * and altitude values into the PFD control and marshals label text and highlight colours onto the
 * UI thread. Right-clicking the battery cells, while the link is open and the vehicle disarmed,
 * rebuilds a menu of capacity presets from built-in entries and CSV file names. Picking one writes
 * BAT_CAPACITY to the vehicle and offers a reboot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using DarkUI.Docking;
using torsaFen.Forms.Dialogs;
using torsaFen.AlveRio;
using System.Resources;
using System.Linq;
using System.Text.RegularExpressions;

namespace torsaFen.Forms.Docking
{
    internal class DockAHRS : DarkToolWindow, IUpdateObserver
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Attitude display; Update sets its values and ResetState zeroes them.
        /// </summary>
        internal torsaFen.Forms.CustomControls.AHRS_Garmin PFD;
        private TableLayoutPanel StatusGrid;

        /// <summary>
        /// True while the window sits in a parent container; Update does nothing while this is
        /// false.
        /// </summary>
        private bool IsOnDock { get { if (this.Parent != null) return true; else return false; } }

        // Flight time label
        private Label FlightTimeValue = new Label
        {
            Text = "00:00:00",
            AutoSize = true,
            Dock = DockStyle.Fill,
            TextAlign = ContentAlignment.MiddleCenter
        };

        // GPS status label
        private Label GPSValue = new Label
        {
            Text = "Satellites: 0",
            AutoSize = true,
            Dock = DockStyle.Fill,
            TextAlign = ContentAlignment.MiddleCenter
        };

        // Battery status label
        private Label BatteryValue = new Label
        {
            Text = "0 %",
            AutoSize = true,
            Dock = DockStyle.Fill,
            TextAlign = ContentAlignment.MiddleCenter
        };

        // Context menu for battery capacity choices
        private DarkUI.Controls.DarkContextMenu BatteryTypeMenu = new DarkUI.Controls.DarkContextMenu();

        /// <summary>
        /// Maps each menu label to a capacity in mAh; InitBatterySet rebuilds it every time the
        /// menu opens, and clicked items look their value up by their text.
        /// </summary>
        private Dictionary<string, float> BatterySet = new Dictionary<string, float>();

        public DockAHRS()
        {
            InitializeComponent();

            // Units are read once here, so the PFD keeps these unit labels for the life of the
            // window.
            PFD.AirspeedUnits = MainView.UnitsConverter.GetSpeedUnits;
            PFD.AltitudeUnits = MainView.UnitsConverter.GetAltitudeUnits;

            Font statusFont = new Font("Calibri", 9f, FontStyle.Bold);
            Font statusValueFont = new Font("Calibri", 9f, FontStyle.Bold);

            // Status values fonts
            this.FlightTimeValue.Font = statusValueFont;
            this.GPSValue.Font = statusValueFont;
            this.BatteryValue.Font = statusValueFont;

            // Set status and values to status grid
            this.StatusGrid.Controls.Add(new Label
            {
                Text = "FLIGHT TIME",
                AutoSize = true,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = statusFont
            }, 0, 0);
            this.StatusGrid.Controls.Add(new Label
            {
                Text = "GPS STATUS",
                AutoSize = true,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = statusFont
            }, 1, 0);
            this.StatusGrid.Controls.Add(new Label
            {
                Text = "BATTERY",
                AutoSize = true,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = statusFont
            }, 2, 0);
            this.StatusGrid.Controls.Add(this.FlightTimeValue, 0, 1);
            this.StatusGrid.Controls.Add(this.GPSValue, 1, 1);
            this.StatusGrid.Controls.Add(this.BatteryValue, 2, 1);

            // Both the battery value and its header open the capacity menu; ActivateBatteryMenu
            // only acts on a right click.
            this.BatteryValue.Click += (sender, e) =>
            {
                ActivateBatteryMenu(e as MouseEventArgs);
            };

            // Controls[2] is the BATTERY header label, the third control added above.
            this.StatusGrid.Controls[2].Click += (sender, e) =>
            {
                ActivateBatteryMenu(e as MouseEventArgs);
            };

            // Replaces the designer's mixed column widths with equal percentage columns.
            UpdateStatusGrid(3);

            MainView.ColorModeSwitched += (sender, e) =>
            {
                // Recolours the grid for the new theme using the shared state object, without
                // waiting for the next update cycle.
                updateStatusGridColors(ref MainView.MavInterface.MAV.cs);
            };

            MainView.Connected += (sender, e) =>
            {
                // Add this as observer to update this window on each MAVLinkInterface update cycle.
                MainView.MavInterface.MAV.cs.Attach(this);
            };
        }

        /// <summary>
        /// Battery warning level in percent. The parameter is read as a fraction and scaled, so
        /// 0.35 gives 35. A missing parameter or any exception during the read leaves the default
        /// of 35.
        /// </summary>
        private ushort batWarningThreshold
        {
            get
            {
                ushort tmp = 35;
                try
                {
                    if (MainView.MavInterface.MAV.param["BAT_LOW_THR"] != null)
                    {
                        tmp = (ushort)Math.Round(MainView.MavInterface.MAV.param["BAT_LOW_THR"].GetValue() * 100);
                    }
                }
                catch { }

                return tmp;
            }
        }

        /// <summary>
        /// Critical battery level in percent, scaled the same way: 0.1 gives 10. If the parameter
        /// cannot be read, the default of 10 is used.
        /// </summary>
        private ushort batCriticalThreshold
        {
            get
            {
                ushort tmp = 10;
                try
                {
                    if (MainView.MavInterface.MAV.param["BAT_CRIT_THR"] != null)
                    {
                        tmp = (ushort)Math.Round(MainView.MavInterface.MAV.param["BAT_CRIT_THR"].GetValue() * 100);
                    }
                }
                catch { }

                return tmp;
            }
        }

        /// <summary>
        /// Capacity changes are blocked while the link is closed or the vehicle is armed.
        /// </summary>
        private void ActivateBatteryMenu(MouseEventArgs e)
        {
            // If not connected or armed
            if (!MainView.MavInterface.BaseStream.IsOpen || MainView.MavInterface.MAV.cs.IsVehicleArmed)
                return;

            if (e.Button == MouseButtons.Right)
            {
                // The menu is rebuilt on every opening so its check marks follow the current
                // BAT_CAPACITY value.
                InitBatteryMenu();
                BatteryTypeMenu.Show(BatteryValue, new Point(0, BatteryValue.Height));
            }
        }

        /// <summary>
        /// Refills BatterySet with four fixed presets, then adds one entry per CSV file found in
        /// the Plugins/batt_data folder under the working directory, taken in sorted name order.
        /// </summary>
        private void InitBatterySet()
        {
            BatterySet.Clear();
            BatterySet.Add("GD 10 Ah", 10000f);
            BatterySet.Add("GD 12 Ah", 12000f);
            BatterySet.Add("GD 20 Ah", 20000f);
            BatterySet.Add("GD 24 Ah", 24000f);

            string path = string.Format("{0}{1}Plugins{2}batt_data", Environment.CurrentDirectory, Path.DirectorySeparatorChar, Path.DirectorySeparatorChar);

            if (Directory.Exists(path))
            {
                // Extensions are matched only as all lower case or all upper case.
                var batteryFiles = Directory.GetFiles(path, "*.*").Where(s => s.EndsWith(".csv") || s.EndsWith(".CSV")).Select(f => f).OrderBy(f => f).ToList();

                foreach (string f in batteryFiles)
                {
                    // Splits the bare file name on a pattern with capture groups, so the captured
                    // parts appear in the result. For "batt_4S16000.csv" the pieces are "",
                    // "batt_4S", "16000", ".csv", "". The first piece that parses as a number,
                    // 16000, becomes the capacity.
                    string[] s = Regex.Split(
                        f.Remove(0, f.LastIndexOf(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar.ToString().Length),
                        @"(batt_{1}[0-9]+S{1})([0-9]+)(.[a-zA-Z]+)",
                        RegexOptions.Singleline
                    );

                    foreach (string num in s)
                    {
                        float value;

                        if (float.TryParse(num, out value))
                        {
                            // A capacity already in the set is skipped, so a file cannot duplicate
                            // a built-in preset or an earlier file.
                            if (BatterySet.ContainsValue(value))
                                break;

                            // The label shows the value scaled by 0.001, so 16000 mAh is listed as
                            // about 16 Ah.
                            BatterySet.Add($"GD {value * 0.001f} Ah", value);
                            break;
                        }
                    }
                }
            }
        }

        private void UncheckAllBatteries()
        {
            // Every menu item is created as a ToolStripMenuItem in InitBatteryMenu, so the cast
            // holds for each item.
            foreach (var item in BatteryTypeMenu.Items)
                (item as ToolStripMenuItem).Checked = false;
        }

        private void ShowRebootConfirmationDialog()
        {
            // Arming is checked again after the user answers, because the vehicle may have been
            // armed while the dialog was open. Only a Yes answer on a disarmed vehicle sends the
            // reboot command.
            ConfirmationDialog d = new ConfirmationDialog("Battery Capacity", "Battery capacity is changed, reboot vehicle now?");
            if (d.Result == DialogResult.Yes)
            {
                if (MainView.MavInterface.MAV.cs.IsVehicleArmed)
                {
                    DarkUI.Forms.DarkMessageBox.ShowWarning("Vehicle is armed. Unable reboot vehicle.", "Battery settings", DarkUI.Forms.DarkDialogButton.Ok);
                }
                else
                {
                    // In MAVLink, a first parameter of 1 for PREFLIGHT_REBOOT_SHUTDOWN asks the
                    // autopilot to reboot.
                    MainView.MavInterface.doCommand(MAVLink.MAV_CMD.PREFLIGHT_REBOOT_SHUTDOWN, 1, 0, 0, 0, 0, 0, 0);
                }
            }
        }

        private void InitBatteryMenu()
        {
            // Builds one checkable item per BatterySet entry, followed by an "Other value" item.
            InitBatterySet();
            BatteryTypeMenu.Items.Clear();

            // get capacity param

            try
            {
                // Requests BAT_CAPACITY before the comparisons below. A failure is only logged,
                // and the comparisons then use whatever value is held locally.
                MainView.MavInterface.RequestParam("BAT_CAPACITY");
            }
            catch (Exception ex) { MainView.log.Info("DockAHRS: Initbattery menu failed BAT_CAPACITY", ex); }

            // insert collected data

            bool presetMatched = false;
            foreach (KeyValuePair<string, float> item in BatterySet)
            {
                ToolStripMenuItem batteryItem = new ToolStripMenuItem(item.Key);

                try
                {
                    // Exact float comparison: only a preset equal to the stored capacity is
                    // checked. If the read throws, the item stays unchecked and the failure is
                    // logged.
                    if (MainView.MavInterface.MAV.param["BAT_CAPACITY"].GetValue() == item.Value)
                    {
                        presetMatched = true;
                        batteryItem.Checked = true;
                    }
                    else
                    {
                        batteryItem.Checked = false;
                    }
                }
                catch (Exception ex) { MainView.log.Info("DockAHRS: Initbattery menu failed set BAT_CAPACITY", ex); }

                BatteryTypeMenu.Items.Add(batteryItem);
                // A click moves the check mark to the clicked item before the write is attempted.
                // A successful write is logged to the message list and followed by the reboot
                // prompt; a rejected write shows an error dialog.
                batteryItem.Click += (sender, e) =>
                {
                    UncheckAllBatteries();

                    ToolStripMenuItem clickedItem = sender as ToolStripMenuItem;

                    clickedItem.Checked = true;
                    if (MainView.MavInterface.BaseStream.IsOpen)
                    {
                        try
                        {
                            // set new value and reboot

                            float capacity = BatterySet[clickedItem.Text];
                            
                            if (MainView.MavInterface.setParam("BAT_CAPACITY", capacity))
                            {
                                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\tAircraft battery capacity changed to "+ capacity.ToString() +" mAh");
                                ShowRebootConfirmationDialog();
                            }
                            else
                            {
                                DarkUI.Forms.DarkMessageBox.ShowError("Unable to change battery capacity parameter. Please retry.", "Battery settings", DarkUI.Forms.DarkDialogButton.OkCancel);
                                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tUnable to change aircraft battery capacity.");
                            }
                        }
                        catch (Exception ex) { MainView.log.Warning("DockAHRS: Unable to change battery capacity", ex); }
                    }
                };

            }

            ToolStripMenuItem userItem = new ToolStripMenuItem("Other value");
            // "Other value" is checked when no preset matched, including when every parameter read
            // failed.
            if (!presetMatched)
            {
                userItem.Checked = true;
            }

            // Asks the user for a capacity with a suggested value of 10000. The text is parsed
            // with invariant culture, so a dot is the decimal separator.
            userItem.Click += (sender, e) =>
            {
                // open input box
                ValueInputDialog d = new ValueInputDialog(
                    "Enter own battery capacity (mAh):",
                    "10000",
                    float.MinValue,
                    float.MaxValue,
                    true
                );

                if (d.Result == DialogResult.OK)
                {
                    try
                    {
                        // set new value and reboot
                        float capacity = float.Parse(d.Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                        
                        // A false result is turned into an exception so that rejected writes and
                        // parse errors share the error dialog and log entry below.
                        if (!MainView.MavInterface.setParam("BAT_CAPACITY", capacity, false))
                            throw new Exception();

                        MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\tAircraft battery capacity changed to " +  capacity.ToString() + " mAh");
                        ShowRebootConfirmationDialog();
                    }
                    catch (Exception ex)
                    {
                        DarkUI.Forms.DarkMessageBox.ShowError("Unable to change battery capacity parameter. Please retry.", "Battery settings", DarkUI.Forms.DarkDialogButton.OkCancel);
                        MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tUnable to change aircraft battery capacity.");
                        MainView.log.Error("DockAHRS: Unable to change aircraft battery capacity.", ex);
                    }
                }
            };

            BatteryTypeMenu.Items.Add(userItem);
        }

        /// <summary>
        /// IUpdateObserver update function, called on each MAVLinkInterface update cycle
        /// </summary>
        /// <param name="subject">IUpdateSubject</param>
        public void Update(IUpdateSubject subject)
        {
            if (!IsOnDock)
                return;

            try
            {
                // If the subject is not a CurrentState, cs is null and the first access throws.
                // The catch below then logs the failure.
                CurrentState cs = subject as CurrentState;

                // PFD values are set on the calling thread; only the label updates are marshalled
                // through Invoke.
                this.PFD.Roll = cs.VehicleRoll;
                this.PFD.Pitch = cs.VehiclePitch;
                this.PFD.Heading = cs.VehicleYaw;
                this.PFD.Airspeed = (float)MainView.UnitsConverter.SpeedToDisplayUnits(cs.VehicleAirSpeed);
                this.PFD.Altitude = (float)MainView.UnitsConverter.AltitudeToDisplayUnits(cs.VehicleAltitude);
                PFD.VerticalSpeed = (float)MainView.UnitsConverter.SpeedToDisplayUnits(cs.climbrate);
                PFD.LidarAltitude = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cs.dist_sensor);
                PFD.Invalidate();

                this.Invoke((MethodInvoker)(() =>
                {
                    FlightTimeValue.Text = cs.timeInAirHMS;
                    GPSValue.Text = "Sat: " + cs.VehicleGPS_Count.ToString();
                    // The second receiver's count is appended only when it reports at least one
                    // satellite.
                    if (cs.VehicleGPS2_Count > 0)
                    {
                        GPSValue.Text += " GPS2: " + cs.VehicleGPS2_Count.ToString();
                    }

                    // Passing cs by ref lets the theme-switch handler reuse the same method with
                    // the shared state object. The colours are set here, with the labels.
                    updateStatusGridColors(ref cs);
                }));
            }
            catch
            {
                MainView.log.Error("PFD update failed");
            };
        }

        /// <summary>
        /// Battery cells turn orange when the level is at or below the warning threshold and above
        /// the critical one, and red at or below critical. With the defaults, 20% is orange and 10%
        /// is red. Satellite cells turn orange at 6 or 7 and red at 5 or fewer. While the link is
        /// closed, all cells use the normal background.
        /// </summary>
        private void updateStatusGridColors(ref CurrentState cs)
        {
            if (MainView.MavInterface.BaseStream.IsOpen)
            {
                setTimeHighlightColor(DarkUI.Config.Colors.LightBackground);

                // Battery status colors
                if (cs.VehicleBatteryRemaining <= batWarningThreshold && cs.VehicleBatteryRemaining > batCriticalThreshold)
                    setBatteryHighlightColor(Color.Orange);
                else if (cs.VehicleBatteryRemaining <= batCriticalThreshold)
                    setBatteryHighlightColor(Color.Red);
                else
                    setBatteryHighlightColor(DarkUI.Config.Colors.LightBackground);

                // GPS status colors
                if (cs.VehicleGPS_Count <= 7 && cs.VehicleGPS_Count > 5)
                    setSatelliteHighlightColor(Color.Orange);
                else if (cs.VehicleGPS_Count <= 5)
                    setSatelliteHighlightColor(Color.Red);
                else
                    setSatelliteHighlightColor(DarkUI.Config.Colors.LightBackground);
            }
            else
            {
                setTimeHighlightColor(DarkUI.Config.Colors.LightBackground);
                setSatelliteHighlightColor(DarkUI.Config.Colors.LightBackground);
                setBatteryHighlightColor(DarkUI.Config.Colors.LightBackground);
            }

            // Battery remaining
            this.Invoke((MethodInvoker)(() =>
            {
                BatteryValue.Text = MainView.MavInterface.MAV.cs.VehicleBatteryRemaining.ToString() + " %";
            }));
        }

        /// <summary>
        /// Each setter colours a header and its value cell: indices i and i+3 form column i.
        /// </summary>
        private void setTimeHighlightColor(Color color)
        {
            StatusGrid.Controls[0].BackColor = color;
            StatusGrid.Controls[3].BackColor = color;
        }

        private void setSatelliteHighlightColor(Color color)
        {
            StatusGrid.Controls[1].BackColor = color;
            StatusGrid.Controls[4].BackColor = color;
        }

        private void setBatteryHighlightColor(Color color)
        {
            StatusGrid.Controls[2].BackColor = color;
            StatusGrid.Controls[5].BackColor = color;
        }

        private void DockAhrs_Resize(object sender, EventArgs e)
        {
            UpdateStatusGrid(3);
        }

        /// <summary>
        /// Integer division gives 100/3 = 33, so each of the three columns gets 33 percent. Missing
        /// ColumnStyles are added so that every column up to colCount has a style.
        /// </summary>
        private void UpdateStatusGrid(int colCount)
        {
            StatusGrid.ColumnCount = colCount;
            float colWidth = 100 / StatusGrid.ColumnCount;

            for (int i = 0; i < StatusGrid.ColumnCount; i++)
            {
                if (StatusGrid.ColumnStyles.Count <= i)
                {
                    StatusGrid.ColumnStyles.Add(new ColumnStyle());
                }

                StatusGrid.ColumnStyles[i].SizeType = SizeType.Percent;
                StatusGrid.ColumnStyles[i].Width = colWidth;
            }
        }

        /// <summary>
        /// Zeroes roll, pitch, heading, airspeed and altitude, then repaints. Vertical speed and
        /// lidar altitude keep their last values.
        /// </summary>
        public void ResetState()
        {
            PFD.Roll = 0;
            PFD.Pitch = 0;
            PFD.Heading = 0;
            PFD.Airspeed = 0;
            PFD.Altitude = 0;
            PFD.Invalidate();
        }

        /// <summary>
        /// Disposes the designer component container before the base window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The StatusGrid is added after the PFD, so the Top-docked grid takes its strip first and
        /// the Fill-docked PFD fills the rest. The column styles set here are overwritten by
        /// UpdateStatusGrid in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.StatusGrid = new System.Windows.Forms.TableLayoutPanel();
            this.PFD = new torsaFen.Forms.CustomControls.AHRS_Garmin();
            this.StatusGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // StatusGrid
            // 
            this.StatusGrid.ColumnCount = 3;
            this.StatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 49.20635F));
            this.StatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.79365F));
            this.StatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 107F));
            this.StatusGrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.StatusGrid.Location = new System.Drawing.Point(0, 25);
            this.StatusGrid.Name = "ModeStatusGrid";
            this.StatusGrid.RowCount = 2;
            this.StatusGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.StatusGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.StatusGrid.Size = new System.Drawing.Size(283, 35);
            this.StatusGrid.TabIndex = 20;
            // 
            // PFD
            // 
            this.PFD.BackColor = System.Drawing.Color.Black;
            this.PFD.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PFD.Location = new System.Drawing.Point(0, 25);
            this.PFD.Name = "ahrS_HUD1";
            this.PFD.Size = new System.Drawing.Size(400, 400);
            this.PFD.TabIndex = 15;
            this.PFD.VSync = false;
            // 
            // DockAHRS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PFD);
            this.Controls.Add(this.StatusGrid);
            this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Left;
            this.DockText = "Artificial Horizon";
            this.Name = "DockAHRS";
            this.SerializationKey = "DockAHRS";
            this.Size = new System.Drawing.Size(410, 410);
            this.Resize += new System.EventHandler(this.DockAhrs_Resize);
            this.StatusGrid.ResumeLayout(false);
            this.StatusGrid.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
