using DarkUI.Config;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using DarkUI.Forms;
using torsaFen.Forms.CustomControls.MissionElementUi;
using MAVLink;
using torsaFen.MissionStorage;
using Utilities;

namespace torsaFen.Forms.CustomControls
{
    [GeneratedCode("DMKSoftware.CodeGenerators.Tools.StronglyTypedResourceBuilderEx", "3.0.0.0")]
    [DebuggerNonUserCode]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class MissionElementEx : UserControl
    {
        public bool isActive = false;
        private const int DefaultWidth = 230;
        private const int DefaultHeight = 27;

        private Panel HeadContainer;
        public Label LBL_Command;
        private Label LBL_WaypointID;
        public Button BTN_MoveUp;
        public Button BTN_MoveDown;
        public Button BTN_Menu;
        private Panel ContentPanel;
        private DarkUI.Controls.DarkContextMenu ChangeCommandMenu;
        private Label WaypointInfoLabel;
        private Panel AltitudeBlock;
        private Label AltitudeLabel;
        public CustomTextBox AltitudeInputBox;
        private DarkUI.Controls.DarkContextMenu AltitudeModeChange;
        private ToolStripMenuItem altitudeRelativeToHomeToolStripMenuItem;
        private ToolStripMenuItem altitudeAboveMeanSeaLevelToolStripMenuItem;
        private ToolStripMenuItem altitudeAboveTerrainToolStripMenuItem;
        public Panel DynamicControls;
        private DarkUI.Controls.DarkContextMenu ActionMenu;
        private ToolStripMenuItem deleteWaypointToolStripMenuItem;
        private ToolStripMenuItem insertWaypointBeforeToolStripMenuItem;
        private ToolStripMenuItem insertWaypointAfterToolStripMenuItem;
        private Panel LatLonPanel;
        private TextBox LonInput;
        private TextBox LatInput;
        private Label label2;
        private Label label1;

        private static ResourceManager _resourceManager;
        private static object _internalSyncObject;
        private static CultureInfo _resourceCulture;

        public enum WP_TYPE
        {
            MISSION,
            FENCE,
            RALLY
        }

        public event EventHandler LayoutSwitched;
        protected virtual void onLayoutSwitched(EventArgs e)
        {
            var handler = LayoutSwitched;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public ushort WaypointID { get; set; }
        public ushort CommandID { get; set; }
        public WP_TYPE WaypointType { get; set; }
        public string ID { get; set; }
        public string Command { get; set; }

        public MissionElementEx()
        {
            InitializeComponent();

            // Setup element properties
            this.Dock = DockStyle.Top;
            this.Width = DefaultWidth;
            this.Height = DefaultHeight;

            // Setup element buttons
            BTN_Menu.Visible = true;
            BTN_MoveDown.Visible = false;
            BTN_MoveUp.Visible = false;

            //Setup WAYPOINTTYPE
            WaypointType = WP_TYPE.MISSION;

            //Setup DarkMode
            this.BackColor = DarkUI.Config.Colors.GreyBackground;
            ContentPanel.BackColor = DarkUI.Config.Colors.GreyBackground;


            foreach (KeyValuePair<string, string> cmd in torsaFen.GDMission.CmdParamName.GetValue())
            {
                if(! (cmd.Key.Equals("SURVEY_GRID_PATTERN") || cmd.Key.Equals("CORRIDOR_GRID_PATTERN") || cmd.Key.Equals("CROSS_GRID_PATTERN")))
                  ChangeCommandMenu.Items.Add(cmd.Value);
            }

            for (int i = 0; i < ChangeCommandMenu.Items.Count; i++)
            {
                ChangeCommandMenu.Items[i].Click += (sender, e) => {
                    var item = (ToolStripItem)sender;

                    // Get ushort representation of the command
                    var mavName = torsaFen.GDMission.CmdParamName.GetValue()
                        .FirstOrDefault(x => x.Value == item.Text).Key;
                    ushort commandId = (ushort)Enum.Parse(typeof(MAV_CMD), mavName);

                    // Don't set first waypoint to action commands
                    if (WaypointID == 0 && !Common.isNavigationCommand(commandId))
                    {
                        DarkMessageBox.ShowWarning("Unable to change first waypoint command to action command. \n" +
                            "First waypoint must be a navigation command.", "Warning", DarkDialogButton.OkCancel);
                        return;
                    }

                    CommandID = commandId;
                    Command = item.Text;

                    // Add a 10 meter offset when switching to certain command types
                    try
                    {
                        ushort previousCommandId = MainView.Mission.GetWaypoint(WaypointID).Waypoint.id;
                        if (previousCommandId == (ushort)MAV_CMD.DO_DIGICAM_CONTROL ||
                            previousCommandId == (ushort)MAV_CMD.DELAY ||
                            previousCommandId == (ushort)MAV_CMD.DO_VTOL_TRANSITION)
                        {
                            if (this.WaypointID > 0)
                            {
                                var lat = 0.0;
                                var lng = 0.0;
                                var alt = 35.0;
                                var prevIndex = this.WaypointID - 1;
                                while ((lat == 0.0 || lat == 1.0 ) && (lng == 0.0 || lng == 1.0))
                                {
                                    if (prevIndex >= 0) {
                                        lat = MainView.Mission.GetWaypoint(prevIndex).Waypoint.lat;
                                        lng = MainView.Mission.GetWaypoint(prevIndex).Waypoint.lng;
                                        alt = MainView.Mission.GetWaypoint(prevIndex).Waypoint.alt;
                                        prevIndex--;
                                    }
                                    else
                                        break;
                                }
                                MainView.Mission.ModifyPosition(WaypointID,
                                    new PointLatLngAlt(lat, lng, alt).gps_offset(10.0, 0.0), true, true);
                            }
                            else
                            {
                                MainView.Mission.ModifyPosition(WaypointID,
                                    MainView.Mission.HomePosition.toLatLonAlt().gps_offset(10.0, 0.0), true, true);
                            }
                            
                        }
                    }
                    catch (Exception e1)
                    {
                        MainView.log.Error("MissionElementEx: LocationFix code crashed", e1);
                    }

                    MainView.Mission.ModifyCommand(WaypointID, CommandID);
                    MainView._dockWaypoints.updateIndexesOnly();

                    // The follwing are perforrmed when the command changed 

                    switch (CommandID)
                    {
                        case (ushort)MAV_CMD.TAKEOFF:
                        case (ushort)MAV_CMD.VTOL_TAKEOFF:
                            {
                                if (MainView.Mission.GetWaypoint(this.WaypointID).Waypoint.alt <= 0f)
                                {
                                    MainView.Mission.ModifyAltitude(WaypointID, 35f);
                                }
                                MainView.Mission.ModifyParams(this.WaypointID, 0f, 3f, 0f, float.NaN);
                                break;
                            }
                        case (ushort)MAV_CMD.LAND:
                            if (MainView.Mission.GetWaypoint(WaypointID).Waypoint.alt > 0f)
                            {
                                MainView.Mission.ModifyAltitude(WaypointID, 0f);
                            }
                            MainView.Mission.ModifyParams(WaypointID, 0f, 0f, 0f, float.NaN);
                            break;
                        case (ushort)MAV_CMD.VTOL_LAND:
                            if (MainView.Mission.GetWaypoint(WaypointID).Waypoint.alt > 0f)
                            {
                                MainView.Mission.ModifyAltitude(WaypointID, 0f);
                            }
                            MainView.Mission.ModifyParams(WaypointID, 0f, 0f, 0f, float.NaN);
                            break;
                        case (ushort)MAV_CMD.DO_LAND_START:
                            MainView.Mission.ModifyParams(WaypointID, float.NaN, float.NaN, float.NaN, float.NaN);
                            break;
                        case (ushort)MAV_CMD.DO_VTOL_TRANSITION:
                            if (MainView.Mission.GetWaypoint(WaypointID).Waypoint.p1 != (float)MAV_VTOL_STATE.MC
                                && MainView.Mission.GetWaypoint(WaypointID).Waypoint.p1 != (float)MAV_VTOL_STATE.FW)
                            {
                                MainView.Mission.ModifyParams(WaypointID, (float)MAV_VTOL_STATE.MC, 0f, 0f, 0f);
                            }
                            break;
                        case (ushort)MAV_CMD.LOITER_TO_ALT:
                            {
                                if (MainView.Mission.GetWaypoint(WaypointID).Waypoint.alt <= 0f)
                                {
                                    MainView.Mission.ModifyAltitude(WaypointID, 100f);
                                }
                                if (MainView.Mission.GetWaypoint(WaypointID).Waypoint.p2 <= 30f)
                                {
                                    MainView.Mission.ModifyParams(WaypointID, 0f, 100f, float.NaN, 1f);
                                }
                                break;
                            }
                        case (ushort)MAV_CMD.LOITER_UNLIM:
                            if (MainView.Mission.GetWaypoint(WaypointID).Waypoint.alt <= 0f)
                            {
                                MainView.Mission.ModifyAltitude(WaypointID, 100f);
                            }
                            if (MainView.Mission.GetWaypoint(WaypointID).Waypoint.p3 == 0f)
                            {
                                MainView.Mission.ModifyParams(WaypointID, 0f, float.NaN, 100f, float.NaN);
                            }
                            MainView.Mission.ModifyParam4(WaypointID, float.NaN);
                            break;
                        case (ushort)MAV_CMD.LOITER_TIME:
                            if (MainView.Mission.GetWaypoint(WaypointID).Waypoint.alt <= 0f)
                            {
                                MainView.Mission.ModifyAltitude(WaypointID, 100f);
                            }
                            if (MainView.Mission.GetWaypoint(WaypointID).Waypoint.p3 == 0f)
                            {
                                MainView.Mission.ModifyParams(WaypointID, 0f, float.NaN, 100f, float.NaN);
                            }
                            MainView.Mission.ModifyParam1(WaypointID, 60f);
                            MainView.Mission.ModifyParam4(WaypointID, float.NaN);
                            break;
                        case (ushort)MAV_CMD.DO_CHANGE_SPEED:
                            if (MainView.Mission.GetWaypoint(WaypointID).Waypoint.p2 == 0f)
                            {
                                MainView.Mission.ModifyParams(WaypointID, 0f, 18f, 0f, 0f);
                            }
                            break;
                        case (ushort)MAV_CMD.DO_SET_CAM_TRIGG_DIST:
                            MainView.Mission.ModifyParams(WaypointID, 25f, float.NaN, float.NaN, float.NaN);
                            break;
                        case (ushort)MAV_CMD.DO_DIGICAM_CONTROL:
                            MainView.Mission.ModifyParams(WaypointID, 0, 0, 0, 0);
                            MainView.Mission.ModifyPosition(WaypointID, new PointLatLngAlt(1, 0, 0), true, false);
                            break;
                        case (ushort)MAV_CMD.DELAY:
                            MainView.Mission.ModifyParams(WaypointID, 30, 0, 0, 0);
                            break;
                        case (ushort)MAV_CMD.DO_JUMP:
                            MainView.Mission.ModifyParams(WaypointID, 1, 1, 0, 0);
                            break;
                        case (ushort)MAV_CMD.RETURN_TO_LAUNCH:
                            MainView.Mission.ModifyParams(WaypointID, float.NaN, float.NaN, float.NaN, float.NaN);
                            break;
                        case (ushort)MAV_CMD.WAYPOINT:
                            {
                                if (MainView.Mission.GetWaypoint(WaypointID).Waypoint.alt <= 0f)
                                {
                                    MainView.Mission.ModifyAltitude(WaypointID, 100f);
                                }
                                MainView.Mission.ModifyParams(WaypointID, 0f, 0f, 0f, float.NaN);
                                break;
                            }
                        case (ushort)MAV_CMD.DO_SET_ROI_LOCATION:
                            break;
                        default:
                            break;
                    }

                    // Switch to the new control layout with fields filled with default values
                    SwitchLayout();
                    onLayoutSwitched(EventArgs.Empty);
                };
            }

            HookEvents();

            WaypointInfoLabel.Height = 15;
        }

        //Update element input's values
        public void UpdateUI()
        {
            string wpid = ID;
            try
            {
                int wpidint;
                if (int.TryParse(wpid, out wpidint))
                {
                    wpidint += 1;
                    wpid = wpidint.ToString();
                }
            }
            catch (Exception e1)
            {
                MainView.log.Error("MissionElementEx: UpdateUI crashed", e1);
            }

            LBL_WaypointID.Text = wpid;

            var kv = torsaFen.GDMission.CmdParamName.GetValue()
                .FirstOrDefault(x => x.Key == Command);
            string cmdName = kv.Value;
            LBL_Command.Text = cmdName is null ? Command : cmdName;

            switch (WaypointType)
            {
                //Remove changing command for other lists
                case WP_TYPE.MISSION:
                    insertWaypointBeforeToolStripMenuItem.Visible = true;
                    insertWaypointAfterToolStripMenuItem.Visible = true;
                    break;
                case WP_TYPE.FENCE:
                case WP_TYPE.RALLY:
                    insertWaypointBeforeToolStripMenuItem.Visible = false;
                    insertWaypointAfterToolStripMenuItem.Visible = false;
                    LBL_Command.Click -= LBL_Command_Click;
                    break;
            }
        }

        //Call when switched
        public void UpdateLayout()
        {
            if (isActive)
            {
                this.SuspendLayout();
                // Return if the vehicle is armed and connected
                // Prevents from modifying mission elements
                if (MainView.MavInterface.MAV.cs.IsVehicleArmed &&
                    MainView.MavInterface.BaseStream.IsOpen)
                {
                    this.ResumeLayout();
                    return;
                }

                // Apply layout based on the command stored in the MissionElementEx object
                SwitchLayout();

                // Set element properties
                BTN_Menu.Visible = true;
                if (WaypointType == WP_TYPE.MISSION)
                {
                    BTN_MoveDown.Visible = true;
                    BTN_MoveUp.Visible = true;
                }

                this.BackColor = Colors.GreyBackground;
                ContentPanel.BackColor = Colors.GreyBackground;
                this.ResumeLayout();
            }
            else
            {
                //Clear controls if inactive
                this.DynamicControls.Controls.Clear();
                this.Height = DefaultHeight;

                // Set element properties
                BTN_Menu.Visible = true;
                BTN_MoveDown.Visible = false;
                BTN_MoveUp.Visible = false;

                this.BackColor = Colors.GreyBackground;
                ContentPanel.BackColor = Colors.GreyBackground;
            }


            onLayoutSwitched(EventArgs.Empty);
        }


        void LBL_Command_Click(object sender, EventArgs e)
        {
            if (isActive)
            {
                // Return if the vehicle is armed and connected
                // Prevents from modifying mission elements
                if (MainView.MavInterface.MAV.cs.IsVehicleArmed &&
                     MainView.MavInterface.BaseStream.IsOpen)
                    return;

                Label senderLabel = (Label)sender;
                Point position = new Point(0, senderLabel.Height);
                position = senderLabel.PointToScreen(position);
                ChangeCommandMenu.Show(position);
            }
        }

        void HookEvents()
        {
            LBL_Command.Click += LBL_Command_Click;

            // Show menu to switch altitude modes
            AltitudeLabel.Click += (sender, e) =>
            {
                Label senderLabel = (Label)sender;
                Point position = new Point(0, senderLabel.Height);
                position = senderLabel.PointToScreen(position);
                AltitudeModeChange.Show(position);
            };

            AltitudeInputBox.OnValueChanged += (sender, e) =>
            {
                // Set altitude value in the mission item
                try
                {
                    float alt;
                    float.TryParse(AltitudeInputBox.Value, System.Globalization.NumberStyles.Any,
                        System.Globalization.CultureInfo.InvariantCulture, out alt);

                    // Convert to whatever units ArduPilot is using
                    alt = (float)MainView.UnitsConverter.AltitudeToApUnits(alt);

                    if (MainView.Mission.GetWaypoint(WaypointID).Waypoint.alt != alt)
                    {
                        MainView.Mission.ModifyAltitude(WaypointID, alt);
                    }
                }
                catch (Exception e1)
                {
                    MainView.log.Error("MissionElementEx: HookEvents crashed", e1);
                }
            };

            BTN_Menu.Click += (sender, e) =>
            {
                // Return if the vehicle is armed and connected
                // Prevents from modifying mission elements
                if (MainView.MavInterface.MAV.cs.IsVehicleArmed &&
                    MainView.MavInterface.BaseStream.IsOpen)
                    return;

                //Show menu for modifying item
                ActionMenu.Show(BTN_Menu, new Point(0, BTN_Menu.Height));
            };

            // Delete waypoint button
            deleteWaypointToolStripMenuItem.Click += (sender, e) =>
            {
                switch (WaypointType)
                {
                    case WP_TYPE.MISSION:
                        {
                            MainView.Mission.DeleteWaypoint(WaypointID);
                            break;
                        }
                    case WP_TYPE.FENCE:
                        {
                            MainView.Mission.DeleteFence(WaypointID);
                            break;
                        }
                    case WP_TYPE.RALLY:
                        {
                            MainView.Mission.DeleteRally(WaypointID);
                            break;
                        }
                }
            };

            // Insert waypoint before
            insertWaypointBeforeToolStripMenuItem.Click += (sender, e) =>
            {
                MainView.Mission.SelectedWaypoint = WaypointID;
                if (MainView.Mission.SelectedWaypoint - 1 >= 0)
                {
                    try
                    {
                        MainView.Mission.InsertWaypointBefore();
                    }
                    catch (Exception e1)
                    {
                        MainView.log.Error("MissionElementEx: InsertwaypointBeforeAction", e1);
                    }
                }
            };

            // Insert waypoint after
            insertWaypointAfterToolStripMenuItem.Click += (sender, e) =>
            {
                MainView.Mission.SelectedWaypoint = WaypointID;  
                if (MainView.Mission.SelectedWaypoint + 1 < MainView.Mission.WaypointCount)
                {
                    try
                    {
                        MainView.Mission.InsertWaypointAfter();
                    }
                    catch (Exception e1)
                    {
                        MainView.log.Error("MissionElementEx: InsertwaypointAfterAction", e1);
                    }
                }
            };

            // Move up button
            BTN_MoveUp.Click += (sender, e) =>
            {
                try
                {
                    var wpid = this.WaypointID;

                    if (wpid > 0)
                    {
                        MainView.Mission.SwapWaypoints(wpid, wpid - 1);
                        //Reorder to update waypointlist automatically
                        MainView._dockWaypoints.updateIndexesOnly();
                        MainView._dockWaypoints.activateMissionElement(WaypointID-1);
                    }
                }
                catch (Exception e1)
                {
                    MainView.log.Error("MissionElementEx: MoveUp", e1);
                }
            };

            //Move down button
            BTN_MoveDown.Click += (sender, e) =>
            {
                try
                {
                    var wpid = this.WaypointID;

                    if (wpid < MainView.Mission.WaypointCount - 1)
                    {
                        MainView.Mission.SwapWaypoints(wpid, wpid + 1);
                        //Reorder to update waypointlist automatically
                        MainView._dockWaypoints.updateIndexesOnly();
                        MainView._dockWaypoints.activateMissionElement(WaypointID + 1);
                    }
                }
                catch (Exception e1)
                {
                    MainView.log.Error("MissionElementEx: MoveDown", e1);
                }
            };
        }

        // Set panel visibility and controls based on CommandID
        void SwitchLayout()
        {
            AltitudeBlock.Visible = false;

            Locationwp wp = new Locationwp();
            switch (WaypointType)
            {
                case WP_TYPE.MISSION:
                    wp = MainView.Mission.GetWaypoint(WaypointID).Waypoint;
                    break;
                case WP_TYPE.FENCE:
                    wp = MainView.Mission.GetFence(WaypointID).Waypoint;
                    break;
                case WP_TYPE.RALLY:
                    wp = MainView.Mission.GetRally(WaypointID).Waypoint;
                    break;
            }

            //Show Lat Lon inputs by default
            LatLonPanel.Visible = true;
            LatLonPanel.Height = 52;
            LatInput.Text = wp.lat.ToString(System.Globalization.CultureInfo.InvariantCulture);
            LonInput.Text = wp.lng.ToString(System.Globalization.CultureInfo.InvariantCulture);
            LatInput.Click += (sender, e) =>
            {
                LatInput.Focus();
            };
            LonInput.Click += (sender, e) =>
            {
                LonInput.Focus();
            };
            LatInput.KeyPress += (sender, e) =>
            {
                if (!char.IsControl(e.KeyChar)
                    && !char.IsDigit(e.KeyChar)
                    && (e.KeyChar != '.' && e.KeyChar != '-'))
                {
                    e.Handled = true;
                }

                if (e.KeyChar == '.' && LatInput.Text.IndexOf('.') > -1)
                    e.Handled = true;

                if ((e.KeyChar == '-' && LatInput.SelectionStart > 0) || LatInput.Text.IndexOf('-') > 0)
                    e.Handled = true;

                if (e.KeyChar == '\r')
                {
                    float lat;
                    if (!float.TryParse(LatInput.Text, System.Globalization.NumberStyles.Any,
                        System.Globalization.CultureInfo.InvariantCulture, out lat))
                        return;

                    // A rally row moves its rally point, not the mission item with the same index.
                    if (WaypointType == WP_TYPE.RALLY)
                    {
                        MainView.Mission.ModifyRallyPosition(WaypointID, new PointLatLngAlt(lat, MainView.Mission.GetRally(WaypointID).Waypoint.lng));
                        return;
                    }
                    PointLatLngAlt loc = MainView.Mission.GetWaypoint(WaypointID).Waypoint.toLatLonAlt();
                    MainView.Mission.ModifyPosition(WaypointID,
                        new PointLatLngAlt(lat, loc.Lng, loc.Alt), true, false);
                }
            };

            LonInput.KeyPress += (sender, e) =>
            {
                if (!char.IsControl(e.KeyChar)
                    && !char.IsDigit(e.KeyChar)
                    && (e.KeyChar != '.' && e.KeyChar != '-'))
                {
                    e.Handled = true;
                }

                if (e.KeyChar == '.' && LonInput.Text.IndexOf('.') > -1)
                    e.Handled = true;

                if ((e.KeyChar == '-' && LonInput.SelectionStart > 0) || LonInput.Text.IndexOf('-') > 0)
                    e.Handled = true;

                if (e.KeyChar == '\r')
                {
                    float lng;
                    if (!float.TryParse(LonInput.Text, System.Globalization.NumberStyles.Any,
                        System.Globalization.CultureInfo.InvariantCulture, out lng))
                        return;

                    if (WaypointType == WP_TYPE.RALLY)
                    {
                        MainView.Mission.ModifyRallyPosition(WaypointID, new PointLatLngAlt(MainView.Mission.GetRally(WaypointID).Waypoint.lat, lng));
                        return;
                    }
                    PointLatLngAlt loc = MainView.Mission.GetWaypoint(WaypointID).Waypoint.toLatLonAlt();
                    MainView.Mission.ModifyPosition(WaypointID,
                        new PointLatLngAlt(loc.Lat, lng, loc.Alt), true, false);
                }
            };
            //Set altitude value as a control default
            AltitudeInputBox.Value = MainView.UnitsConverter
                .AltitudeToDisplayUnits(wp.alt).ToString(System.Globalization.CultureInfo.InvariantCulture);

            switch (CommandID)
            {
                //Takeoff layout
                case (ushort)MAV_CMD.TAKEOFF:
                case (ushort)MAV_CMD.VTOL_TAKEOFF:
                    WaypointInfoLabel.Text = "Takeoff in VTOL mode, transition to forward flight and fly to the specified location.";
                    AltitudeBlock.Visible = true;
                    this.DynamicControls.Controls.Clear();
                    break;

                //VTOL Transition mode
                case (ushort)MAV_CMD.DO_VTOL_TRANSITION:
                    LatLonPanel.Visible = false;
                    LatLonPanel.Height = 0;
                    WaypointInfoLabel.Text = "Perform flight mode transition.";
                    AltitudeBlock.Visible = false;
                    this.DynamicControls.Controls.Clear();
                    this.DynamicControls.Controls.AddRange(UI_VtolTransitionMode.GenerateControls(WaypointID, wp));
                    break;

                //Waypoint layout
                case (ushort)MAV_CMD.WAYPOINT:
                    this.DynamicControls.Controls.Clear();
                    WaypointInfoLabel.Text = "Travel to a position in 3D space.";
                    AltitudeBlock.Visible = true;
                    break;

                //Land layout
                case (ushort)MAV_CMD.LAND:
                case (ushort)MAV_CMD.VTOL_LAND:
                    WaypointInfoLabel.Text = "Transition to VTOL and land.";
                    AltitudeBlock.Visible = true;
                    this.DynamicControls.Controls.Clear();
                    this.DynamicControls.Controls.AddRange(UI_LandMode.GenerateControls(WaypointID, wp));
                    break;

                //Autolanding layout, marker for beginning or AUTOLANDING sequence
                case (ushort)MAV_CMD.DO_LAND_START:
                    WaypointInfoLabel.Text = "Marker to indicate start of landing sequence.";
                    LatLonPanel.Visible = false;
                    LatLonPanel.Height = 0;
                    AltitudeBlock.Visible = false;
                    this.DynamicControls.Controls.Clear();
                    this.DynamicControls.Height = DefaultHeight;
                    break;

                //Loiter layout
                case (ushort)MAV_CMD.LOITER_TO_ALT:
                    WaypointInfoLabel.Text = "Loiter around specified position until altitude reached.";
                    AltitudeBlock.Visible = true;
                    DynamicControls.Controls.Clear();
                    DynamicControls.Controls.AddRange(UI_LoiterAltitude.GenerateControls(WaypointID, wp));
                    break;

                case (ushort)MAV_CMD.LOITER_TIME:
                    WaypointInfoLabel.Text = "Loiter around specified position for amount of time.";
                    AltitudeBlock.Visible = true;
                    DynamicControls.Controls.Clear();
                    DynamicControls.Controls.AddRange(UI_LoiterTime.GenerateControls(WaypointID, wp));
                    break;

                case (ushort)MAV_CMD.LOITER_UNLIM:
                    WaypointInfoLabel.Text = "Loiter around specified position indefinitely.";
                    AltitudeBlock.Visible = true;
                    DynamicControls.Controls.Clear();
                    DynamicControls.Controls.AddRange(UI_LoiterUnlim.GenerateControls(WaypointID, wp));
                    break;

                //2D Survey scan pattern
                case (ushort)MAV_CMD.SURVEY_GRID_PATTERN:
                    LatLonPanel.Visible = false;
                    LatLonPanel.Height = 0;
                    var srv_wp = MainView.Mission.GetWaypoint(WaypointID) as SurveyMissionItem;
                    WaypointInfoLabel.Text = "Area scan pattern.";
                    DynamicControls.Controls.Clear();
                    DynamicControls.Controls.AddRange(UI_SurveyGrid.GenerateControls(WaypointID, srv_wp));

                    break;

                //Corridor scan pattern
                case (ushort)MAV_CMD.CORRIDOR_GRID_PATTERN:
                    LatLonPanel.Visible = false;
                    LatLonPanel.Height = 0;
                    var crr_wp = MainView.Mission.GetWaypoint(WaypointID) as CorridorMissionItem;
                    WaypointInfoLabel.Text = "Corridor scan pattern.";
                    AltitudeBlock.Visible = true;
                    AltitudeInputBox.Value = MainView.UnitsConverter
                        .AltitudeToDisplayUnits(crr_wp.Altitude).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    DynamicControls.Controls.Clear();
                    DynamicControls.Controls.AddRange(UI_CorridorGrid.GenerateControls(WaypointID, crr_wp));
                    
                    break;

                //GEOFENCE 
                case (ushort)MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION:
                case (ushort)MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION:
                case (ushort)MAV_CMD.FENCE_CIRCLE_INCLUSION:
                case (ushort)MAV_CMD.FENCE_CIRCLE_EXCLUSION:
                    LatLonPanel.Visible = false;
                    LatLonPanel.Height = 0;
                    WaypointInfoLabel.Text = "Geo-Fence mission component.";
                    AltitudeBlock.Visible = false;
                    DynamicControls.Controls.Clear();
                    DynamicControls.Controls.AddRange(UI_GeofenceMode.GenerateControls(WaypointID, wp));
                    break;

                //Rally
                case (ushort)MAV_CMD.RALLY_POINT:
                    LatLonPanel.Visible = true;
                    WaypointInfoLabel.Text = "Emergency landing point.";
                    AltitudeBlock.Visible = false;
                    DynamicControls.Controls.Clear();
                    break;

                // Return to launch
                case (ushort)MAV_CMD.RETURN_TO_LAUNCH:
                    LatLonPanel.Visible = false;
                    LatLonPanel.Height = 0;
                    WaypointInfoLabel.Text = "Send the vehicle back to the home position.";
                    DynamicControls.Controls.Clear();
                    DynamicControls.Height = DefaultHeight;
                    break;

                case (ushort)MAV_CMD.DO_CHANGE_SPEED:
                    LatLonPanel.Visible = false;
                    LatLonPanel.Height = 0;
                    WaypointInfoLabel.Text = "Change airspeed (m/s).";
                    DynamicControls.Controls.Clear();
                    DynamicControls.Controls.AddRange(UI_DoChangeSpeed.GenerateControls(WaypointID, wp));
                    break;

                case (ushort)MAV_CMD.DO_SET_CAM_TRIGG_DIST:
                    LatLonPanel.Visible = false;
                    LatLonPanel.Height = 0;
                    WaypointInfoLabel.Text = "Set camera trigger distance.";
                    DynamicControls.Controls.Clear();
                    DynamicControls.Controls.AddRange(UI_DoSetCameraTrigger.GenerateControls(WaypointID, wp));
                    break;

                //Camera Control
                case (ushort)MAV_CMD.DO_DIGICAM_CONTROL:
                    LatLonPanel.Visible = false;
                    LatLonPanel.Height = 0;
                    WaypointInfoLabel.Text = "Onboard camera control.";
                    DynamicControls.Controls.Clear();
                    Panel MainContainer = new Panel()
                    {
                        Dock = DockStyle.Top,
                        Height = DefaultHeight,
                        Padding = new Padding(3)
                    };

                    Label lbl = new Label()
                    {
                        Text = "Action:",
                        AutoSize = true,
                        Location = new Point(6, 7)
                    };
                    MainContainer.Controls.Add(lbl);

                    ComboBox cb = new ComboBox()
                    {
                        Dock = DockStyle.Right
                    };
                    MainContainer.Controls.Add(cb);

                    cb.Items.AddRange(new object[] { "Trigger camera", "Recording control", "IR status Day/Night", "Change camera mode" });

                    cb.SelectedValueChanged += (sender, e) =>
                    {
                        int index = (sender as ComboBox).SelectedIndex;

                        // Clear custom panel if present
                        foreach (Control c in DynamicControls.Controls.Find("CustomControls", true))
                        {
                            DynamicControls.Controls.Remove(c);
                        }

                        DynamicControls.Height = DefaultHeight;

                        try
                        {
                            if (index > 0)
                            {
                                Panel CustomControls = new Panel()
                                {
                                    Name = "CustomControls",
                                    Dock = DockStyle.Bottom,
                                };

                                switch (index)
                                {
                                    //Recording On/OFF
                                    case 1:
                                        DynamicControls.Height = 67;
                                        CustomControls.Height = 40;

                                        var cb_rec_on = new RadioButton()
                                        {
                                            Text = "Record on.",
                                            Dock = DockStyle.Right,
                                            Checked = wp.p2 == 1,
                                        };
                                        var cb_rec_off = new RadioButton()
                                        {
                                            Text = "Record off.",
                                            Dock = DockStyle.Right,
                                            Checked = wp.p2 == 0,
                                        };
                                        CustomControls.Controls.Add(cb_rec_on);
                                        CustomControls.Controls.Add(cb_rec_off);

                                        cb_rec_on.CheckedChanged += (_sender, _e) =>
                                        {
                                            MainView.Mission.ModifyParam2(WaypointID, cb_rec_on.Checked ? 1 : 0);
                                        };
                                        cb_rec_off.CheckedChanged += (_sender, _e) =>
                                        {
                                            MainView.Mission.ModifyParam2(WaypointID, cb_rec_on.Checked ? 1 : 0);
                                        };
                                        break;

                                    //IR Day/Night
                                    case 2:
                                        DynamicControls.Height = 67;
                                        CustomControls.Height = 40;

                                        var cb_dayMode = new RadioButton()
                                        {
                                            Text = "Day mode.",
                                            Dock = DockStyle.Right,
                                            Checked = wp.p2 == 0,
                                        };
                                        var cb_IRMode = new RadioButton()
                                        {
                                            Text = "IR mode.",
                                            Dock = DockStyle.Right,
                                            Checked = wp.p2 == 1,
                                        };
                                        CustomControls.Controls.Add(cb_dayMode);
                                        CustomControls.Controls.Add(cb_IRMode);

                                        cb_dayMode.CheckedChanged += (_sender, _e) =>
                                        {
                                            MainView.Mission.ModifyParam2(WaypointID, cb_dayMode.Checked ? 0 : 1);
                                        };
                                        cb_IRMode.CheckedChanged += (_sender, _e) =>
                                        {
                                            MainView.Mission.ModifyParam2(WaypointID, cb_dayMode.Checked ? 0 : 1);
                                        };
                                        break;

                                    //Pilot/stow mode
                                    case 3:
                                        DynamicControls.Height = 67;
                                        CustomControls.Height = 40;

                                        var cb_pilotMode = new RadioButton()
                                        {
                                            Text = "Pilot",
                                            Dock = DockStyle.Right,
                                            Checked = wp.p2 != 0,
                                        };
                                        var cb_stowMode = new RadioButton()
                                        {
                                            Text = "Stow",
                                            Dock = DockStyle.Right,
                                            Checked = wp.p2 == 0,
                                        };
                                        CustomControls.Controls.Add(cb_pilotMode);
                                        CustomControls.Controls.Add(cb_stowMode);

                                        cb_pilotMode.CheckedChanged += (_sender, _e) =>
                                        {
                                            MainView.Mission.ModifyParam2(WaypointID, cb_pilotMode.Checked ? -35 : 0);
                                        };
                                        cb_stowMode.CheckedChanged += (_sender, _e) =>
                                        {
                                            MainView.Mission.ModifyParam2(WaypointID, cb_pilotMode.Checked ? -35 : 0);
                                        };
                                        break;
                                }
                                DynamicControls.Controls.Add(CustomControls);
                            }

                            int content_height = 0;
                            foreach (Control panel in ContentPanel.Controls)
                            {
                                content_height += panel.Height + panel.Padding.Top + panel.Padding.Bottom;
                            }
                            this.Height = content_height + HeadContainer.Height + Padding.Top + Padding.Bottom;

                            if (!AltitudeBlock.Visible)
                                this.Height -= AltitudeBlock.Height;

                            onLayoutSwitched(EventArgs.Empty);
                        }
                        catch (Exception e1)
                        {
                            MainView.log.Error("MissionElementEx: DoDigicamControl block", e1);
                        }

                        //Set mode after 
                        switch (index)
                        {
                            case 0:
                                {
                                    MainView.Mission.ModifyParams(WaypointID, 0, 0, 0, 0);
                                    MainView.Mission.ModifyPosition(WaypointID, new PointLatLngAlt(1, 0, 0), true, false);
                                    break;
                                }
                            case 1:
                                {
                                    //[1] toggle recording (stills)
                                    MainView.Mission.ModifyParam1(WaypointID, 2);
                                    break;
                                }
                            case 2:
                                {
                                    //[2] set IR/DAY (reply_p2 0=day,1=IR)
                                    MainView.Mission.ModifyParam1(WaypointID, 3);
                                    break;
                                }
                            case 3:
                                {
                                    //Pilot Mode (set mode) pilot 26=pilot -35 = stow
                                    MainView.Mission.ModifyParam1(WaypointID, 26);
                                    break;
                                }
                        }
                    };

                    if (wp.p1 == 0) { cb.SelectedIndex = 0; }
                    else if (wp.p1 == 2) { cb.SelectedIndex = 1; }
                    else if (wp.p1 == 3) { cb.SelectedIndex = 2; }
                    else if (wp.p1 == 26) { cb.SelectedIndex = 3; }
                    else { cb.SelectedIndex = 0; }
                    
                    DynamicControls.Controls.Add(MainContainer);
                    break;

                // Point camera at coordinates
                case (ushort)MAV_CMD.DO_SET_ROI_LOCATION:
                    WaypointInfoLabel.Text = "Point camera at location.";
                    AltitudeBlock.Visible = true;
                    break;

                // Delay
                case (ushort)MAV_CMD.DELAY:
                    LatLonPanel.Visible = false;
                    LatLonPanel.Height = 0;
                    WaypointInfoLabel.Text = "Delay until the specified time is reached.";
                    DynamicControls.Controls.Clear();
                    DynamicControls.Controls.AddRange(UI_DelayTime.GenerateControls(WaypointID, wp));
                    break;

                // Jump to waypoint ID
                case (ushort)MAV_CMD.DO_JUMP:
                    LatLonPanel.Visible = false;
                    LatLonPanel.Height = 0;
                    WaypointInfoLabel.Text = "Jump to specified waypoint number.";
                    DynamicControls.Controls.Clear();
                    DynamicControls.Controls.AddRange(UI_DoJump.GenerateControls(WaypointID, wp));
                    break;

                default:
                    WaypointInfoLabel.Text = "Undefined command.";
                    DynamicControls.Controls.Clear();
                    break;
            }

            // Once controls or labels are hidden and made visible,
            // reset the control height to fit with the layout change
            int controlHeight = 0;
            foreach (Control c in DynamicControls.Controls)
            {
                controlHeight += c.Height;
            }
            DynamicControls.Height = controlHeight;

            // Start by getting the content panel height
            int contentHeight = 0;
            foreach (Control c in ContentPanel.Controls)
            {
                contentHeight += c.Height + c.Padding.Top + c.Padding.Bottom;
            }
            // Add header and margins
            this.Height = contentHeight + HeadContainer.Height + Padding.Top + Padding.Bottom;

            // Remove AltitudeBlock height if hidden
            if (!AltitudeBlock.Visible)
                this.Height -= AltitudeBlock.Height;
        }

        private void InitializeComponent()
        {
            this.HeadContainer = new Panel();
            this.LBL_Command = new Label();
            this.LBL_WaypointID = new Label();
            this.BTN_MoveUp = new Button();
            this.BTN_MoveDown = new Button();
            this.BTN_Menu = new Button();
            this.ContentPanel = new Panel();
            this.LatLonPanel = new Panel();
            this.LonInput = new TextBox();
            this.LatInput = new TextBox();
            this.label2 = new Label();
            this.label1 = new Label();
            this.DynamicControls = new Panel();
            this.AltitudeBlock = new Panel();
            this.AltitudeLabel = new Label();
            this.WaypointInfoLabel = new Label();
            this.ChangeCommandMenu = new DarkUI.Controls.DarkContextMenu();
            this.AltitudeModeChange = new DarkUI.Controls.DarkContextMenu();
            this.altitudeRelativeToHomeToolStripMenuItem = new ToolStripMenuItem();
            this.altitudeAboveMeanSeaLevelToolStripMenuItem = new ToolStripMenuItem();
            this.altitudeAboveTerrainToolStripMenuItem = new ToolStripMenuItem();
            this.ActionMenu = new DarkUI.Controls.DarkContextMenu();
            this.deleteWaypointToolStripMenuItem = new ToolStripMenuItem();
            this.insertWaypointBeforeToolStripMenuItem = new ToolStripMenuItem();
            this.insertWaypointAfterToolStripMenuItem = new ToolStripMenuItem();
            this.AltitudeInputBox = new CustomTextBox();
            this.HeadContainer.SuspendLayout();
            this.ContentPanel.SuspendLayout();
            this.LatLonPanel.SuspendLayout();
            this.AltitudeBlock.SuspendLayout();
            this.AltitudeModeChange.SuspendLayout();
            this.ActionMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // HeadContainer
            // 
            this.HeadContainer.Controls.Add(this.LBL_Command);
            this.HeadContainer.Controls.Add(this.LBL_WaypointID);
            this.HeadContainer.Controls.Add(this.BTN_MoveUp);
            this.HeadContainer.Controls.Add(this.BTN_MoveDown);
            this.HeadContainer.Controls.Add(this.BTN_Menu);
            this.HeadContainer.Dock = DockStyle.Top;
            this.HeadContainer.Location = new Point(0, 0);
            this.HeadContainer.Name = "HeadContainer";
            this.HeadContainer.Size = new Size(DefaultWidth, 28);
            this.HeadContainer.TabIndex = 5;
            // 
            // LBL_Command
            // 
            this.LBL_Command.Dock = DockStyle.Fill;
            this.LBL_Command.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Command.Location = new Point(35, 0);
            this.LBL_Command.Name = "LBL_Command";
            this.LBL_Command.Padding = new Padding(0, 6, 0, 0);
            this.LBL_Command.Size = new Size(129, 28);
            this.LBL_Command.TabIndex = 9;
            this.LBL_Command.Text = "VTOL_TAKEOFF";
            // 
            // LBL_WaypointID
            // 
            this.LBL_WaypointID.Dock = DockStyle.Left;
            this.LBL_WaypointID.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.LBL_WaypointID.Location = new Point(0, 0);
            this.LBL_WaypointID.Name = "LBL_WaypointID";
            this.LBL_WaypointID.Padding = new Padding(0, 6, 0, 0);
            this.LBL_WaypointID.Size = new Size(35, 28);
            this.LBL_WaypointID.TabIndex = 8;
            this.LBL_WaypointID.Text = "999";
            // 
            // BTN_MoveUp
            // 
            this.BTN_MoveUp.BackgroundImage = MainView.isDayMode ? torsaFen.Properties.Resources.moveUp : torsaFen.Properties.Resources.moveUp_b;
            this.BTN_MoveUp.BackgroundImageLayout = ImageLayout.Center;
            this.BTN_MoveUp.Dock = DockStyle.Right;
            this.BTN_MoveUp.FlatAppearance.BorderSize = 0;
            this.BTN_MoveUp.FlatStyle = FlatStyle.Flat;
            this.BTN_MoveUp.Location = new Point(164, 0);
            this.BTN_MoveUp.Name = "BTN_MoveUp";
            this.BTN_MoveUp.Size = new Size(22, 28);
            this.BTN_MoveUp.TabIndex = 7;
            this.BTN_MoveUp.UseVisualStyleBackColor = true;
            // 
            // BTN_MoveDown
            // 
            this.BTN_MoveDown.BackgroundImage = MainView.isDayMode ? torsaFen.Properties.Resources.moveDown : torsaFen.Properties.Resources.moveDown_b;
            this.BTN_MoveDown.BackgroundImageLayout = ImageLayout.Center;
            this.BTN_MoveDown.Dock = DockStyle.Right;
            this.BTN_MoveDown.FlatAppearance.BorderSize = 0;
            this.BTN_MoveDown.FlatStyle = FlatStyle.Flat;
            this.BTN_MoveDown.Location = new Point(186, 0);
            this.BTN_MoveDown.Name = "BTN_MoveDown";
            this.BTN_MoveDown.Size = new Size(22, 28);
            this.BTN_MoveDown.TabIndex = 6;
            this.BTN_MoveDown.UseVisualStyleBackColor = true;
            // 
            // BTN_Menu
            // 
            this.BTN_Menu.BackgroundImage = MainView.isDayMode ? torsaFen.Properties.Resources.more : torsaFen.Properties.Resources.more_b;
            this.BTN_Menu.BackgroundImageLayout = ImageLayout.Center;
            this.BTN_Menu.Dock = DockStyle.Right;
            this.BTN_Menu.FlatAppearance.BorderSize = 0;
            this.BTN_Menu.FlatStyle = FlatStyle.Flat;
            this.BTN_Menu.Location = new Point(208, 0);
            this.BTN_Menu.Name = "BTN_Menu";
            this.BTN_Menu.Size = new Size(22, 28);
            this.BTN_Menu.TabIndex = 5;
            this.BTN_Menu.UseVisualStyleBackColor = true;
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this.LatLonPanel);
            this.ContentPanel.Controls.Add(this.DynamicControls);
            this.ContentPanel.Controls.Add(this.AltitudeBlock);
            this.ContentPanel.Controls.Add(this.WaypointInfoLabel);
            this.ContentPanel.Dock = DockStyle.Fill;
            this.ContentPanel.Location = new Point(0, 28);
            this.ContentPanel.Name = "ContentPanel";
            this.ContentPanel.Padding = new Padding(3);
            this.ContentPanel.Size = new Size(DefaultWidth, 135);
            this.ContentPanel.TabIndex = 6;
            // 
            // LatLonPanel
            // 
            this.LatLonPanel.BorderStyle = BorderStyle.FixedSingle;
            this.LatLonPanel.Controls.Add(this.LonInput);
            this.LatLonPanel.Controls.Add(this.LatInput);
            this.LatLonPanel.Controls.Add(this.label2);
            this.LatLonPanel.Controls.Add(this.label1);
            this.LatLonPanel.Dock = DockStyle.Top;
            this.LatLonPanel.Location = new Point(3, 84);
            this.LatLonPanel.Name = "LatLonPanel";
            this.LatLonPanel.Size = new Size(224, 52);
            this.LatLonPanel.TabIndex = 3;
            // 
            // LonInput
            // 
            this.LonInput.BorderStyle = BorderStyle.FixedSingle;
            this.LonInput.Location = new Point(105, 29);
            this.LonInput.Name = "LonInput";
            this.LonInput.Size = new Size(110, 20);
            this.LonInput.TabIndex = 5;
            // 
            // LatInput
            // 
            this.LatInput.BorderStyle = BorderStyle.FixedSingle;
            this.LatInput.Location = new Point(105, 5);
            this.LatInput.Name = "LatInput";
            this.LatInput.Size = new Size(110, 20);
            this.LatInput.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(6, 31);
            this.label2.Name = "label2";
            this.label2.Size = new Size(57, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Longitude:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(6, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(48, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Latitude:";
            // 
            // DynamicControls
            // 
            this.DynamicControls.Dock = DockStyle.Top;
            this.DynamicControls.Location = new Point(3, 57);
            this.DynamicControls.Name = "DynamicControls";
            this.DynamicControls.Size = new Size(224, DefaultHeight);
            this.DynamicControls.TabIndex = 2;
            // 
            // AltitudeBlock
            // 
            this.AltitudeBlock.Controls.Add(this.AltitudeLabel);
            this.AltitudeBlock.Controls.Add(this.AltitudeInputBox);
            this.AltitudeBlock.Dock = DockStyle.Top;
            this.AltitudeBlock.Location = new Point(3, 30);
            this.AltitudeBlock.Name = "AltitudeBlock";
            this.AltitudeBlock.Padding = new Padding(3);
            this.AltitudeBlock.Size = new Size(224, DefaultHeight);
            this.AltitudeBlock.TabIndex = 1;
            // 
            // AltitudeLabel
            // 
            this.AltitudeLabel.AutoSize = true;
            this.AltitudeLabel.Location = new Point(6, 7);
            this.AltitudeLabel.Name = "AltitudeLabel";
            this.AltitudeLabel.Size = new Size(62, 13);
            this.AltitudeLabel.TabIndex = 1;
            this.AltitudeLabel.Text = "Altitude (" + MainView.UnitsConverter.GetAltitudeUnits + "):";
            // 
            // WaypointInfoLabel
            // 
            this.WaypointInfoLabel.AutoEllipsis = true;
            this.WaypointInfoLabel.Dock = DockStyle.Top;
            this.WaypointInfoLabel.Location = new Point(3, 3);
            this.WaypointInfoLabel.Name = "WaypointInfoLabel";
            this.WaypointInfoLabel.Padding = new Padding(6, 0, 6, 0);
            this.WaypointInfoLabel.Size = new Size(224, DefaultHeight);
            this.WaypointInfoLabel.TabIndex = 0;
            this.WaypointInfoLabel.Text = "Unknown Command";
            // 
            // ChangeCommandMenu
            // 
            this.ChangeCommandMenu.BackColor = Color.FromArgb(60, 63, 65);
            this.ChangeCommandMenu.ForeColor = Color.FromArgb(220, 220, 220);
            this.ChangeCommandMenu.Name = "ChangeCommandMenu";
            this.ChangeCommandMenu.Size = new Size(61, 4);
            // 
            // AltitudeModeChange
            // 
            this.AltitudeModeChange.BackColor = Color.FromArgb(60, 63, 65);
            this.AltitudeModeChange.ForeColor = Color.FromArgb(220, 220, 220);
            this.AltitudeModeChange.Items.AddRange(new ToolStripItem[] {
                this.altitudeRelativeToHomeToolStripMenuItem,
                this.altitudeAboveMeanSeaLevelToolStripMenuItem,
                this.altitudeAboveTerrainToolStripMenuItem});
            this.AltitudeModeChange.Name = "AltitudeModeChange";
            this.AltitudeModeChange.Size = new Size(238, 70);
            // 
            // altitudeRelativeToHomeToolStripMenuItem
            // 
            this.altitudeRelativeToHomeToolStripMenuItem.Checked = true;
            this.altitudeRelativeToHomeToolStripMenuItem.CheckState = CheckState.Checked;
            this.altitudeRelativeToHomeToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.altitudeRelativeToHomeToolStripMenuItem.Name = "altitudeRelativeToHomeToolStripMenuItem";
            this.altitudeRelativeToHomeToolStripMenuItem.Size = new Size(237, 22);
            this.altitudeRelativeToHomeToolStripMenuItem.Text = "Altitude relative to home";
            // 
            // altitudeAboveMeanSeaLevelToolStripMenuItem
            // 
            this.altitudeAboveMeanSeaLevelToolStripMenuItem.Enabled = false;
            this.altitudeAboveMeanSeaLevelToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.altitudeAboveMeanSeaLevelToolStripMenuItem.Name = "altitudeAboveMeanSeaLevelToolStripMenuItem";
            this.altitudeAboveMeanSeaLevelToolStripMenuItem.Size = new Size(237, 22);
            this.altitudeAboveMeanSeaLevelToolStripMenuItem.Text = "Altitude Above Mean Sea level";
            // 
            // altitudeAboveTerrainToolStripMenuItem
            // 
            this.altitudeAboveTerrainToolStripMenuItem.Enabled = false;
            this.altitudeAboveTerrainToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.altitudeAboveTerrainToolStripMenuItem.Name = "altitudeAboveTerrainToolStripMenuItem";
            this.altitudeAboveTerrainToolStripMenuItem.Size = new Size(237, 22);
            this.altitudeAboveTerrainToolStripMenuItem.Text = "Altitude above terrain";
            // 
            // ActionMenu
            // 
            this.ActionMenu.BackColor = Color.FromArgb(60, 63, 65);
            this.ActionMenu.ForeColor = Color.FromArgb(220, 220, 220);
            this.ActionMenu.Items.AddRange(new ToolStripItem[] {
                this.deleteWaypointToolStripMenuItem,
                this.insertWaypointBeforeToolStripMenuItem,
                this.insertWaypointAfterToolStripMenuItem});
            this.ActionMenu.Name = "ActionMenu";
            this.ActionMenu.Size = new Size(195, 70);
            // 
            // deleteWaypointToolStripMenuItem
            // 
            this.deleteWaypointToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.deleteWaypointToolStripMenuItem.Name = "deleteWaypointToolStripMenuItem";
            this.deleteWaypointToolStripMenuItem.Size = new Size(194, 22);
            this.deleteWaypointToolStripMenuItem.Text = "Delete waypoint";
            // 
            // insertWaypointBeforeToolStripMenuItem
            // 
            this.insertWaypointBeforeToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.insertWaypointBeforeToolStripMenuItem.Name = "insertWaypointBeforeToolStripMenuItem";
            this.insertWaypointBeforeToolStripMenuItem.Size = new Size(194, 22);
            this.insertWaypointBeforeToolStripMenuItem.Text = "Insert waypoint before";
            // 
            // insertWaypointAfterToolStripMenuItem
            // 
            this.insertWaypointAfterToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.insertWaypointAfterToolStripMenuItem.Name = "insertWaypointAfterToolStripMenuItem";
            this.insertWaypointAfterToolStripMenuItem.Size = new Size(194, 22);
            this.insertWaypointAfterToolStripMenuItem.Text = "Insert waypoint after";
            // 
            // AltitudeInputBox
            // 
            this.AltitudeInputBox.Dock = DockStyle.Right;
            this.AltitudeInputBox.Increment = 5F;
            this.AltitudeInputBox.Location = new Point(111, 3);
            this.AltitudeInputBox.MaxValue = 2.147484E+09F;
            this.AltitudeInputBox.MinValue = -2.147484E+09F;
            this.AltitudeInputBox.Name = "AltitudeInputBox";
            this.AltitudeInputBox.OnlyPositive = false;
            this.AltitudeInputBox.Size = new Size(110, 21);
            this.AltitudeInputBox.TabIndex = 0;
            this.AltitudeInputBox.Value = "0";
            // 
            // MissionElementEx
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoValidate = AutoValidate.Disable;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.ContentPanel);
            this.Controls.Add(this.HeadContainer);
            this.Cursor = Cursors.Hand;
            this.Name = "MissionElementEx";
            this.Padding = new Padding(0, 0, 0, 3);
            this.Size = new Size(DefaultWidth, 166);
            this.HeadContainer.ResumeLayout(false);
            this.ContentPanel.ResumeLayout(false);
            this.LatLonPanel.ResumeLayout(false);
            this.LatLonPanel.PerformLayout();
            this.AltitudeBlock.ResumeLayout(false);
            this.AltitudeBlock.PerformLayout();
            this.AltitudeModeChange.ResumeLayout(false);
            this.ActionMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public static object InternalSyncObject
        {
            get
            {
                if (_internalSyncObject == null)
                {
                    Interlocked.CompareExchange(ref _internalSyncObject, new object(), null);
                }
                return _internalSyncObject;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    Monitor.Enter(InternalSyncObject);
                    try
                    {
                        if (_resourceManager == null)
                        {
                            Interlocked.Exchange(ref _resourceManager,
                                new ResourceManager("torsaFen.Forms.CustomControls.MissionElementEx", typeof(MissionElementEx).Assembly));
                        }
                    }
                    finally
                    {
                        Monitor.Exit(InternalSyncObject);
                    }
                }
                return _resourceManager;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get { return _resourceCulture; }
            set { _resourceCulture = value; }
        }

        public static Point ActionMenu_TrayLocation
        {
            get { return (Point)ResourceManager.GetObject(ResourceNames.ActionMenu_TrayLocation, _resourceCulture); }
        }

        public static Point AltitudeModeChange_TrayLocation
        {
            get { return (Point)ResourceManager.GetObject(ResourceNames.AltitudeModeChange_TrayLocation, _resourceCulture); }
        }

        public static Point ChangeCommandMenu_TrayLocation
        {
            get { return (Point)ResourceManager.GetObject(ResourceNames.ChangeCommandMenu_TrayLocation, _resourceCulture); }
        }

        public class ResourceNames
        {
            public const string ActionMenu_TrayLocation = "ActionMenu.TrayLocation";
            public const string AltitudeModeChange_TrayLocation = "AltitudeModeChange.TrayLocation";
            public const string ChangeCommandMenu_TrayLocation = "ChangeCommandMenu.TrayLocation";
        }
    }
}
