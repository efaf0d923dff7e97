/*
 * Keeps a list of mission waypoints, geofence items or rally points (picked by three tab buttons)
 * and shows an editor for the selected entry. Once the window handle exists, it fills the list and
 * subscribes to the mission's CollectionChanged event and to the map's marker clicks. Each
 * collection event then adds, removes, retags or rebuilds rows, so list row i stays storage item
 * i. Selecting a row builds command-specific controls into DynamicControls and grows the bottom
 * split panel to fit them. Coordinate entry, the command menu, drag-and-drop and the Delete key
 * send edits back to MainView.Mission, and SELECTED_INDEX and currentLayout are the state these
 * handlers share.
 */
using torsaFen.MissionStorage;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using torsaFen.Forms.CustomControls.MissionElementUi;
using torsaFen.GDMission;
using static torsaFen.CurrentState;
using System.Globalization;
using MAVLink;
using torsaFen.GDCommon;
using Utilities;
using GMap.NET.WindowsForms;

using DarkUI.Controls;

namespace torsaFen.Forms.Docking
{
    /// <summary>
    /// Row indices in WaypointList are passed straight to MainView.Mission as storage indices, so
    /// every list update below must keep the rows in storage order for the active tab.
    /// </summary>
    public class DockWaypointManager : DarkUI.Docking.DarkToolWindow
    {
        /// <summary>
        /// True once the window has a parent, which this class treats as being placed in a dock;
        /// updateFullList skips its rebuild and IsChangesApplied reports nothing pending while it
        /// is false.
        /// </summary>
        private bool IsOnDock
        {
            get
            {
                if (Parent != null)
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Tab whose collection the list shows; its integer value is what the map receives through
        /// SetToolsMode, so reordering the members changes the value sent (MISSION 0, FENCE 1,
        /// RALLY 2).
        /// </summary>
        private ToolsMode currentLayout = ToolsMode.MISSION;
        private enum ToolsMode
        {
            MISSION,
            FENCE,
            RALLY
        }

        /// <summary>
        /// Storage index of the item whose editor is shown, or -1 when none is. A single-row
        /// selection rebuilds the editor only when the row differs from this value, and coordinate
        /// and command edits are applied to this index.
        /// </summary>
        private int SELECTED_INDEX = -1;

        /// <summary>
        /// Passed as the UTM flag when coordinates are submitted; it starts false and is only read
        /// in this class, so Enter submits go through the latitude/longitude path.
        /// </summary>
        private bool USEUTM = false;
        private DarkContextMenu ChangeCommandMenu;
        private DarkListView WaypointList;
        private Panel WaypointListContainer;
        private TableLayoutPanel TopMenuContainer;
        private SplitContainer MainContainer;
        private DarkButton BTN_WaypointTab;
        private DarkButton BTN_RallyTab;
        private Panel WaypointParamsContainer;
        private Panel HeadContainer;
        private DarkLabel LBL_Command;
        private Panel DynamicControls;
        private DarkLabel WaypointInfoLabel;
        private Panel ContentPanel;
        private DarkButton BTN_FenceTab;
        private DarkTextBox LonInput;
        private DarkTextBox LatInput;
        private DarkLabel label2;
        private Panel LonContainer;
        private Panel LatContainer;
        private DarkLabel label1;

        /// <summary>
        /// Builds the controls, then attaches only handlers that need no handle; list filling,
        /// mission subscriptions and the splitter setup wait for HandleCreated inside HookEvents.
        /// </summary>
        public DockWaypointManager()
        {
            InitializeComponent();
            HookEvents();
        }

        /// <summary>
        /// Must invoke after InitMenu
        /// </summary>
        private void HookDragNDropEvents()
        {
            // The list must allow drops itself or DragOver and DragDrop never fire; the drag is
            // started from onMouseDown.
            this.WaypointList.AllowDrop = true;
            this.WaypointList.MouseDown += onMouseDown;
            this.WaypointList.DragOver += onDragOver;
            this.WaypointList.DragDrop += onDragDrop;
        }

        private void onDragOver(object sender, DragEventArgs e)
        {
            // Every hover is accepted as a move wherever the pointer is; the target row is
            // resolved only on drop.
            e.Effect = DragDropEffects.Move;
        }

        private void onMouseDown(object sender, MouseEventArgs e)
        {
            // No drag starts while the mission is locked or outside the waypoint tab, so drops
            // only ever reorder mission waypoints.
            if (MainView.MissionLocked) return;
            if (currentLayout != ToolsMode.MISSION) return;
            if (WaypointList.SelectedIndices == null) return;
            if (WaypointList.SelectedIndices.Count == 0) return;

            // The drag starts only when the press lands on the first selected row; a press
            // elsewhere falls through to normal click selection. onDragDrop re-reads the selection
            // rather than the index carried as drag data.
            var ht = WaypointList.IndexFromPoint(new Point(e.X, e.Y));
            if (WaypointList.SelectedIndices.First() == ht)
            {
                WaypointList.DoDragDrop(WaypointList.SelectedIndices.First(), DragDropEffects.Move);
            }
        }

        private void onDragDrop(object sender, DragEventArgs e)
        {
            // DragEventArgs carries screen coordinates, so they are converted to list-client
            // coordinates before the row hit test; onMouseDown already gets client coordinates.
            Point cp = WaypointList.PointToClient(new Point(e.X, e.Y));
            int targetIndex = WaypointList.IndexFromPoint(cp);

            // The source is the first selected row, the same one onMouseDown started dragging;
            // both indices go to SwapWaypoints as storage indices because rows match storage
            // order.
            int srcIndex = WaypointList.SelectedIndices.First();

            MainView.Mission.SwapWaypoints(srcIndex, targetIndex);
            // The editor is closed and SELECTED_INDEX cleared because the item it showed may now
            // sit at a different index.
            hideEditor();
        }

        /// <summary>
        /// Hides the editor of items that were deleted or moved, or of the tab left. Resetting the
        /// index makes the next selection rebuild the editor even if it has the same index as
        /// before.
        /// </summary>
        private void hideEditor()
        {
            SELECTED_INDEX = -1;
            ContentPanel.Visible = false;
            LBL_Command.Visible = false;
        }


        private void HookLatLonEvents()
        {
            // Both boxes share one filter, and Enter in either one submits both values together.
            this.LatInput.KeyPress += onLatLonInputKeyPress;
            this.LonInput.KeyPress += onLatLonInputKeyPress;
        }

        private void onLatLonInputKeyPress(object sender, KeyPressEventArgs e)
        {
            //Filter out non-control, non-digit and non '.' , '-' characters 
            //https://docs.microsoft.com/en-us/dotnet/standard/base-types/character-encoding?redirectedfrom=MSDN
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.') && e.KeyChar != '-')
            {
                // Marking the key handled drops the character before it reaches the box; the
                // checks below see the text as it was before this key.
                e.Handled = true;
            }

            // only allow one decimal point
            if (e.KeyChar == '.'
                && (sender as TextBox).Text.IndexOf('.') > -1)
            {
                e.Handled = true;
            }

            // only allow minus sign at zero position
            if (e.KeyChar == '-'
                && (sender as TextBox).Text.IndexOf('-') > -1) { e.Handled = true; }

            // A minus is also refused unless the caret is at the start, so '-' can only lead the
            // text.
            if (e.KeyChar == '-'
                && (sender as TextBox).SelectionStart != 0) { e.Handled = true; }

            //Submit modification on Enter key press
            if (e.KeyChar == (char)Keys.Return)
            {
                // Return is a control character, so it passes the filter above. Both boxes are
                // parsed with the invariant culture, so '.' is the decimal separator whatever the
                // system locale; for example, '47.5' and '-122.25' give lat 47.5 and lon -122.25.
                double lat = 0;
                double lon = 0;
                // Text that does not parse, an empty field too, aborts the submit without applying
                // either coordinate.
                if (!Double.TryParse(LatInput.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out lat)) return;
                if (!Double.TryParse(LonInput.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out lon)) return;

                // USEUTM is false here, and no zone argument is given, so the values are taken as
                // degrees.
                ApplyLatLonChanges(lat, lon, USEUTM);
            }
        }

        /// <summary>
        /// Converts easting x and northing y in the given UTM zone into a
        /// latitude/longitude/altitude point through utmpos.
        /// </summary>
        private PointLatLngAlt convertFromUTM(double x, double y, int zone)
        {
            return new utmpos(x, y, zone).ToLLA();
        }

        /// <summary>
        /// Builds a point with NaN altitude from the two values and sends it to the item at
        /// SELECTED_INDEX: ModifyPosition on the waypoint tab, ModifyRallyPosition on the rally
        /// tab. The fence tab has no case, so nothing is applied there.
        /// </summary>
        private void ApplyLatLonChanges(double latValue, double lonValue, bool isUTM = false, int zone = 0)
        {
            //Convert values if necessary
            var newPointLatLngAlt = PointLatLngAlt.Zero;
            if (!isUTM)
            {
                newPointLatLngAlt = new PointLatLngAlt(latValue, lonValue, Double.NaN); //alt is not necessary at this point
            }

            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    MainView.Mission.ModifyPosition(SELECTED_INDEX, newPointLatLngAlt, true, false);
                    break;

                case ToolsMode.RALLY:
                    MainView.Mission.ModifyRallyPosition(SELECTED_INDEX, newPointLatLngAlt);
                    break;
            }
        }


        /// <summary>
        /// Sets bottom container height. IT WIILL WORK ONLY ON CREATED AND SHOWN HANDLE(Otherwise it will return error)
        /// Should be invoked after object was initalized.
        /// </summary>
        /// <param name="height"></param>
        private void SetBottomPanelHeight(int height)
        {
            ControlHelpers.BeginInvokeIfRequired(this, () =>
            {
                // The splitter distance is measured from the top, so a bottom panel of height h
                // needs roughly container height minus h. For a 659-pixel container and h = 300
                // the distance is 359, and a height larger than the container clamps the distance
                // to 0.
                int dist = MainContainer.Height - height;
                if (dist < 0) dist = 0;

                this.MainContainer.SplitterDistance = dist;
            });
        }

        /// <summary>
        /// Sets bottom container height using percent value FROM 0 TO 1
        /// </summary>
        /// <param name="percent"></param>
        private void SetBottomPanelHeight(float percent)
        {
            // The fraction is clamped to 0..1 first. For 0.5 on a 659-pixel container, Math.Round
            // turns 329.5 into 330 (ties go to the even value), so the splitter sits at 329.
            if (percent < 0f) percent = 0;
            if (percent > 1f) percent = 1f;
            ControlHelpers.BeginInvokeIfRequired(this, () =>
            {
                int height = (int)Math.Round(MainContainer.Height * percent);
                int dist = MainContainer.Height - height;
                if (dist < 0) dist = 0;

                this.MainContainer.SplitterDistance = dist;
            });
        }

        /// <summary>
        /// Reads true only when both coordinate rows are shown; setting it shows or hides the two
        /// rows together.
        /// </summary>
        private bool LatLonPanelVisible
        {
            get
            {
                return LatContainer.Visible && LonContainer.Visible;
            }

            set
            {
                LatContainer.Visible = value;
                LonContainer.Visible = value;
            }
        }

        /// <summary>
        /// Property calls SetBottomPanelHeight 
        /// </summary>
        private void ResizeBottomPanel()
        {
            // Sums the editor parts: dynamic controls, description label, command header and, when
            // shown, both coordinate rows. Example: 120 + 24 + 21 + 25 + 25 = 215 against a
            // 200-pixel bottom panel sets the height to 215.
            int height = DynamicControls.Height + WaypointInfoLabel.Height;
            height += LBL_Command.Height;

            if (LatContainer.Visible && LonContainer.Visible)
            {
                height += LatContainer.Height;
                height += LonContainer.Height;
            }

            // Only a larger need moves the splitter; an editor that already fits leaves the panel
            // at its current size, so this never shrinks it.
            if (height > MainContainer.Panel2.Height)
            {
                SetBottomPanelHeight(height);
            }
        }

        private void InitChangeCommandMenu()
        {
            // Fills the menu with readable names from CmdParamName, whose keys are MAV_CMD member
            // names. The three grid pattern commands are left out, so a single item cannot be
            // turned into a survey, corridor or cross grid through this menu.
            foreach (var item in CmdParamName.GetValue())
            {
                if (item.Key.Equals("SURVEY_GRID_PATTERN")) continue;
                if (item.Key.Equals("CORRIDOR_GRID_PATTERN")) continue;
                if (item.Key.Equals("CROSS_GRID_PATTERN")) continue;
                ChangeCommandMenu.Items.Add(item.Value);
            }
            ChangeCommandMenu.ItemClicked += ChangeCommandMenu_ItemClicked;
        }

        private void ChangeCommandMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Does nothing when no single-item editor is open (SELECTED_INDEX is -1) or when the
            // index lies past the last row.
            if (SELECTED_INDEX < 0 || SELECTED_INDEX >= WaypointList.Items.Count) return;
            ToolStripItem clickedItem = e.ClickedItem;

            // Reverse lookup from the clicked text to its key, the MAV_CMD member name; every menu
            // item was added from this same map, so each one finds an entry. Enum.Parse then turns
            // a name such as WAYPOINT into its numeric command id for ModifyCommand.
            var commandString = CmdParamName.GetValue().FirstOrDefault(x => x.Value == clickedItem.Text).Key;

            ushort commandId = (ushort)Enum.Parse(typeof(MAVLink.MAV_CMD), commandString);
            MainView.Mission.ModifyCommand(SELECTED_INDEX, commandId);
        }

        private void HookChangeCommandMenu()
        {

            LBL_Command.Click += (sender, e) =>
            {
                // The menu is refused only while the vehicle is armed and the link is open
                // together; if either is false it still opens.
                if (MainView.MavInterface.MAV.cs.IsVehicleArmed && MainView.MavInterface.BaseStream.IsOpen) return;

                var s = (Label)sender;
                // (0, label height) is the label's bottom-left corner, converted to screen
                // coordinates because Show takes a screen point, so the menu opens just under the
                // header.
                var clickCoords = new Point(0, s.Height);
                clickCoords = s.PointToScreen(clickCoords);
                ChangeCommandMenu.Show(clickCoords);
            };
        }
        /// <summary>
        /// Work that reads MainView or needs a window handle is deferred to HandleCreated; the tab,
        /// list and key handlers are attached during construction.
        /// </summary>
        private void HookEvents()
        {
            this.HandleCreated += (sender, e) =>
            {
                // SetBottomPanelHeight needs a created handle, which is why this setup lives in
                // HandleCreated and not in the constructor; the list is filled before the mission
                // events are hooked.
                updateFullList();
                HookMissionEvents();
                SetBottomPanelHeight(0.5f);
                InitChangeCommandMenu();
                HookChangeCommandMenu();
                HookDragNDropEvents();
                HookLatLonEvents();


                // The arming-state handler follows the connection: MainView_Connected adds it, and
                // MainView_Disconnected and WindowClosed remove it.
                MainView.Connected += MainView_Connected;
                MainView.Disconnected += MainView_Disconnected;

                // The waypoint tab starts highlighted because currentLayout starts as MISSION.
                BTN_WaypointTab.BackColor = DarkUI.Config.Colors.BlueBackground;
            };

            this.WindowClosed += (sender, e) =>
            {
                // Closing the dock puts the map back into mission tools mode and drops the mission,
                // marker, connection and arming subscriptions.
                MainView._dockMap.SetToolsMode((int)ToolsMode.MISSION);
                UnHookMissionEvents();
                MainView.Connected -= MainView_Connected;
                MainView.Disconnected -= MainView_Disconnected;
                MainView.MavInterface.MAV.cs.OnArmingStateChanged -= OnArmingStateChanged;
            };

            BTN_WaypointTab.Click += SwitchToolsLayout;
            BTN_FenceTab.Click += SwitchToolsLayout;
            BTN_RallyTab.Click += SwitchToolsLayout;

            WaypointList.SelectedIndicesChanged += WaypointList_SelectedIndicesChanged;
            // Delete removes the items of every selected row from the active tab's storage.
            WaypointList.PreviewKeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Delete) deleteSelectedMissionElements();
            };
        }

        private void MainView_Disconnected(object sender, EventArgs e)
        {
            MainView.MavInterface.MAV.cs.OnArmingStateChanged -= OnArmingStateChanged;
        }

        private void MainView_Connected(object sender, EventArgs e)
        {
            MainView.MavInterface.MAV.cs.OnArmingStateChanged += OnArmingStateChanged;
        }

        /// <summary>
        /// While armed the whole parameters container is hidden, and disarming shows it again; the
        /// change goes through BeginInvokeIfRequired like the other UI updates.
        /// </summary>
        private void OnArmingStateChanged(object sender, ArmingStateEventArgs e)
        {
            ControlHelpers.BeginInvokeIfRequired(this, () => {
                WaypointParamsContainer.Visible = !e.isArmed;
            });
        }

        private void HookMissionEvents()
        {
            // UnHookMissionEvents must remove these same two handlers, which WindowClosed does.
            MainView.Mission.CollectionChanged += Mission_CollectionChanged;
            MainView._dockMap.OnMarkerClick += MainMap_OnMarkerClick;
        }

        private void UnHookMissionEvents()
        {
            MainView.Mission.CollectionChanged -= Mission_CollectionChanged;
            MainView._dockMap.OnMarkerClick -= MainMap_OnMarkerClick;
        }

        /// <summary>
        /// Checks if interface has some modifaction unapplied
        /// DOCK MUST BE INITALIZED STATE
        /// </summary>
        /// <returns>
        /// true - if no changes
        /// false - if some modifications discovered (editing fields color become red)
        /// </returns>
        public bool IsChangesApplied()
        {
            // With no dock parent, or with the editor hidden, there is nothing to lose, so the
            // method reports true.
            if (!IsOnDock) return true;
            if (!ContentPanel.Visible) return true; //Nothing is visible so nothing modified

            //Check for text fields which changes is not applied
            if (ContentPanel.Controls.Find("ApplyButton", true).Length > 0)
            {
                //Check button visibility
                var btn = ContentPanel.Controls.Find("ApplyButton", true)[0];
                // The apply control is found by its Name across nested editor controls, so
                // generated editors must name it ApplyButton for this check to see it. Only the
                // first match is examined; when visible it is painted red and the caller is told
                // edits are pending.
                if (btn.Visible)
                {
                    btn.BackColor = Color.Red;
                    return false;
                }
                else return true;
            }
            else return true;
        }

        private void WaypointList_SelectedIndicesChanged(object sender, EventArgs e)
        {
            // While the mission is locked, selection changes are ignored entirely and the editor
            // stays as it was.
            if (MainView.MissionLocked) return;

            // The parameters container is made visible on every selection change that gets past
            // the lock check, including one that empties the selection.
            if (!this.WaypointParamsContainer.Visible) this.WaypointParamsContainer.Visible = true;

            // An empty selection leaves the editor and SELECTED_INDEX untouched.
            if (WaypointList.SelectedIndices.Count <= 0) return;

            //Handle group selection
            if (WaypointList.SelectedIndices.Count > 1)
            {
                // With several rows, the single-item editor is hidden and selectGroup decides
                // whether a shared editor can be shown; SELECTED_INDEX keeps its previous value.
                if (!LBL_Command.Visible) LBL_Command.Visible = true;
                LBL_Command.Text = "Group";
                ContentPanel.Visible = false;
                selectGroup(WaypointList.SelectedIndices);
                return;
            }
            else
            {
                // A single row rebuilds the editor only when it differs from SELECTED_INDEX, so
                // re-selecting the current row keeps typed but unapplied values.
                var selectedId = WaypointList.SelectedIndices[0];

                //Show menu
                if (SELECTED_INDEX != selectedId)
                {
                    // Pending edits block the move: the previous row is selected again, which
                    // raises this handler with the old index, and that call stops early because
                    // the index equals SELECTED_INDEX.
                    if (!IsChangesApplied())
                    {
                        WaypointList.SelectItem(SELECTED_INDEX);  // revert selection
                        return;
                    }

                    if (!ContentPanel.Visible) ContentPanel.Visible = true;
                    if (!LBL_Command.Visible) LBL_Command.Visible = true;
                    SELECTED_INDEX = selectedId;
                    // The header text is copied from the row, so it shows the same "[tag]  name"
                    // form.
                    LBL_Command.Text = WaypointList.Items[selectedId].Text;
                    selectWaypoint(selectedId);
                }
            }
        }

        /// <summary>
        /// The row chosen is MainView.Mission.SelectedWaypoint, not anything read from the clicked
        /// marker; out-of-range values and the fence and rally tabs are ignored.
        /// </summary>
        void MainMap_OnMarkerClick(GMapMarker item, MouseEventArgs e)
        {
            //Select active element
            if (currentLayout == ToolsMode.MISSION)
            {
                var activeWPIndex = MainView.Mission.SelectedWaypoint;
                if (activeWPIndex >= 0 && activeWPIndex < WaypointList.Items.Count) WaypointList.SelectItem(activeWPIndex);
            }
        }

        /// <summary>
        /// Takes sender object and read it's Control Name property
        /// Uses switch statement to change layout to properly
        /// </summary>
        /// <param name="sender"></param>
        private void SwitchToolsLayout(object sender, EventArgs e)
        {
            // Tabs are told apart by comparing the sender's Name with each button's Name; the
            // matching button turns blue and the other two grey.
            string senderName = (sender as Control).Name;

            switch (senderName)
            {
                case string name when name.Equals(BTN_WaypointTab.Name):
                    currentLayout = ToolsMode.MISSION;
                    BTN_WaypointTab.BackColor = DarkUI.Config.Colors.BlueBackground;
                    BTN_FenceTab.BackColor = DarkUI.Config.Colors.GreyBackground;
                    BTN_RallyTab.BackColor = DarkUI.Config.Colors.GreyBackground;
                    break;
                case string name when name.Equals(BTN_FenceTab.Name):
                    currentLayout = ToolsMode.FENCE;
                    BTN_WaypointTab.BackColor = DarkUI.Config.Colors.GreyBackground;
                    BTN_FenceTab.BackColor = DarkUI.Config.Colors.BlueBackground;
                    BTN_RallyTab.BackColor = DarkUI.Config.Colors.GreyBackground;
                    break;
                case string name when name.Equals(BTN_RallyTab.Name):
                    currentLayout = ToolsMode.RALLY;
                    BTN_WaypointTab.BackColor = DarkUI.Config.Colors.GreyBackground;
                    BTN_FenceTab.BackColor = DarkUI.Config.Colors.GreyBackground;
                    BTN_RallyTab.BackColor = DarkUI.Config.Colors.BlueBackground;
                    break;
            }

            // The map gets the same mode, then the list is refilled from the new collection and
            // the editor closed, since SELECTED_INDEX referred to the previous tab.
            MainView._dockMap.SetToolsMode((int)currentLayout);

            updateFullList();
            hideEditor();
        }

        /// <summary>
        /// Turns each storage change into the smallest list update that keeps rows aligned with
        /// storage indices.
        /// </summary>
        private void Mission_CollectionChanged(object sender, MissionStorage.Mission.CollectionChangedEventArguments e)
        {
            //Compare sender type to current tool layout
            if (e.Action != MissionStorage.Mission.Action.Load)
            {
                // The sender's runtime type tells which collection changed, and a change to a
                // collection other than the active tab's is dropped. Load skips this filter and,
                // having no case below, falls to the default full rebuild.
                if (sender is List<GenericMissionItem> && currentLayout != ToolsMode.MISSION) return;
                if (sender is List<GeoFence> && currentLayout != ToolsMode.FENCE) return;
                else if (sender is List<RallyPoint> && currentLayout != ToolsMode.RALLY) return;
            }

            switch (e.Action)
            {
                case Mission.Action.Reset:
                    // Reset clears every row and hides the editor on the UI thread.
                    ControlHelpers.BeginInvokeIfRequired(this, () => 
                    {
                        WaypointList.Items.Clear();
                        ContentPanel.Visible = false;
                        LBL_Command.Visible = false;
                    });
                    break;
                case Mission.Action.Add:
                    // A newly added item is appended and then selected as the last row, on the UI
                    // thread.
                    ControlHelpers.BeginInvokeIfRequired(this, () =>
                    {
                        addSingleItem(e.ItemID);
                        selectLastWaypoint();
                    });
                    break;
                case Mission.Action.Remove:
                    // The row goes, every later row is retagged, and the row before is selected.
                    // Example: removing item 3 of 6 leaves rows 0 to 4, retags rows 3 and 4 and
                    // selects row 2; removing item 0 selects nothing.
                    deleteMissionElement(e.ItemID);
                    updateTags(e.ItemID);

                    //Select previous element
                    var index = e.ItemID - 1;
                    if (index >= 0 && index < WaypointList.Items.Count)
                    {
                        WaypointList.SelectItem(index);
                    }
                    break;
                case Mission.Action.Swapped:
                    // Two items changed places, so the list is rebuilt rather than patched.
                    updateFullList();
                    break;
                case Mission.Action.Modify:
                    // Skipped while several rows are selected, so a group editor is not replaced
                    // by a single item's editor.
                    if (WaypointList.SelectedIndices.Count <= 1)
                    {
                        // The list text is updated before the editor is rebuilt for the modified
                        // item; a survey or corridor edit renumbers the items after it.
                        updateSingleItem(e.ItemID);
                        updateTags(e.ItemID);
                        selectWaypoint(e.ItemID);
                    }            
                    break;
                case Mission.Action.Insert:
                    // If storage is more than one item ahead of the list, one insert cannot
                    // realign them and the list is rebuilt. Example: storage 10 and list 8 gives 2
                    // and a rebuild; storage 9 and list 8 gives 1, so only row e.ItemID is
                    // inserted, later rows are retagged and the new row is selected.
                    if (MainView.Mission.WaypointCount - WaypointList.Items.Count > 1)//If mission is not loaded
                    {
                        updateFullList();
                    }
                    else
                    {
                        insertWaypoint(e.ItemID);
                        updateTags(e.ItemID);

                        if (e.ItemID >= 0 && e.ItemID < WaypointList.Items.Count)
                        {
                            WaypointList.SelectItem(e.ItemID); //Select inserted item
                        }
                    }
                    break;

                default:
                    updateFullList();
                    break;
            }
        }

        private void updateFullList()
        {
            // Rebuilds every row for the active tab from storage in storage order, so afterwards
            // row i is item i; the editor is not closed here.
            ControlHelpers.BeginInvokeIfRequired(this, () =>
            {
                //Skip update if dock is hidden
                if (!IsOnDock) return;
                // Before the handle exists this returns quietly; HandleCreated calls this method
                // again once it does.
                if (!IsHandleCreated) return;

                WaypointList.Items.Clear();

                switch (currentLayout)
                {
                    case ToolsMode.MISSION:
                        {
                            for (int i = 0; i < MainView.Mission.WaypointCount; i++)
                                appendMissionElement(MainView.Mission.GetWaypoint(i));
                            break;
                        }
                    case ToolsMode.FENCE:
                        {
                            for (int i = 0; i < MainView.Mission.GeofenceCount; i++)
                                appendMissionElement(MainView.Mission.GetFence(i));
                            break;
                        }
                    case ToolsMode.RALLY:
                        {
                            for (int i = 0; i < MainView.Mission.RallypointCount; i++)
                                appendMissionElement(MainView.Mission.GetRally(i));
                            break;
                        }
                }
            });
        }

        /// <summary>
        /// Precondition: itemId must be the last storage index, because the row is appended at the
        /// end whatever itemId is.
        /// </summary>
        private void addSingleItem(int itemId)
        {
            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    var waypointItem = MainView.Mission.GetWaypoint(itemId);
                    appendMissionElement(waypointItem);
                    break;
                case ToolsMode.FENCE:
                    var fenceItem = MainView.Mission.GetFence(itemId);
                    appendMissionElement(fenceItem);
                    break;
                case ToolsMode.RALLY:
                    var rallyItem = MainView.Mission.GetRally(itemId);
                    appendMissionElement(rallyItem);
                    break;
            }
        }

        private void selectLastWaypoint()
        {
            // Selecting the row raises SelectedIndicesChanged, which builds its editor.
            WaypointList.SelectItem(WaypointList.Items.Count - 1);
        }
        
        private void selectWaypoint(int itemId)
        {
            // Negative ids are ignored. The editor for the active tab is built, then
            // ResizeBottomPanel grows the panel if it needs more room; SELECTED_INDEX is left as
            // it is.
            if (itemId < 0) return;

            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    buildInterfaceForMissionObject(new int[] { itemId });
                    break;
                case ToolsMode.FENCE:
                    buildInterfaceForFenceObject(itemId);
                    break;
                case ToolsMode.RALLY:
                    buildInterfaceForRallyObject(itemId);
                    break;
            }

            ResizeBottomPanel();
        }

        /// <summary>
        /// Future use: parse and make info about list of selected elements
        /// </summary>
        /// <param name="group"></param>
        private void selectGroup(List<int> group)
        {
            // Sorting puts the lowest index first, and buildInterfaceForMissionObject uses that
            // first index as its template. Only the waypoint tab is handled; fence and rally
            // groups just resize the panel.
            if (group.Count <= 0) return;

            //Make-up temporary object
            group.Sort();
            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    {
                        // prevId takes the first item's command id; any later item with a
                        // different id ends the method with a message in the header and no editor.
                        int prevId = -1;
                        foreach (var index in group)
                        {
                            var waypointItem = MainView.Mission.GetWaypoint(index);
                            if (prevId < 0)
                            {
                                prevId = waypointItem.Waypoint.id;
                                continue;
                            }

                            if (prevId != waypointItem.Waypoint.id)
                            {
                                LBL_Command.Text = "Not the same waypoint type.";
                                return;
                            }
                        }

                        // The id becomes its MAV_CMD member name and then the readable name from
                        // CmdParamName; for example, three WAYPOINT items show "Group of "
                        // followed by WAYPOINT's readable name.
                        var commandStr = Enum.GetName(typeof(MAVLink.MAV_CMD), prevId);
                        var readableName = CmdParamName.GetValue().FirstOrDefault(x => x.Key == commandStr).Value;

                        LBL_Command.Text = "Group of " + readableName;

                        //Print interface
                        if (prevId == (ushort)MAVLink.MAV_CMD.WAYPOINT)
                        {
                            // Only plain waypoints get a shared editor, built over all selected
                            // indices.
                            if(!ContentPanel.Visible) ContentPanel.Visible = true;
                            buildInterfaceForMissionObject(group.ToArray());
                        }
                    }
                    break;
            }

            ResizeBottomPanel();
        }

        private void updateSingleItem(int itemId)
        {
            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    var waypointItem = MainView.Mission.GetWaypoint(itemId);

                    var commandStr = Enum.GetName(typeof(MAVLink.MAV_CMD), waypointItem.Waypoint.id);
                    var readableName = CmdParamName.GetValue().FirstOrDefault(x => x.Key == commandStr).Value;

                    // Label format: the zero-based WaypointTag plus one, left-padded with zeros to
                    // three characters, or T or L for takeoff and landing commands, then two
                    // spaces and the readable name. Example: tag 4 gives "[005]  " plus the name,
                    // and a TAKEOFF item gives "[00T]  " plus the name.
                    string tag = (waypointItem.WaypointTag + 1).ToString();
                    if (waypointItem.Waypoint.id == (ushort)MAV_CMD.TAKEOFF || waypointItem.Waypoint.id == (ushort)MAV_CMD.VTOL_TAKEOFF)
                    {
                        tag = "T";
                    }
                    else if (waypointItem.Waypoint.id == (ushort)MAV_CMD.LAND || waypointItem.Waypoint.id == (ushort)MAV_CMD.VTOL_LAND)
                    {
                        tag = "L";
                    }
                    WaypointList.Items[itemId].Text = "[" + tag.PadLeft(3, '0') + "]  " + readableName;
                    // The header gets the same text, so an open editor shows the item's new label.
                    LBL_Command.Text = "[" + tag.PadLeft(3, '0') + "]  " + readableName;
                    break;
            }
        }

        private void insertWaypoint(int itemId)
        {

            // Only the waypoint tab inserts a row; in the other tabs nothing is added and this
            // placeholder is discarded.
            DarkListItem m = new DarkListItem("UNKNOWN");

            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    var waypointItem = MainView.Mission.GetWaypoint(itemId);

                    var commandStr = Enum.GetName(typeof(MAVLink.MAV_CMD), waypointItem.Waypoint.id);
                    var readableName = CmdParamName.GetValue().FirstOrDefault(x => x.Key == commandStr).Value;

                    string tag = (waypointItem.WaypointTag + 1).ToString();
                    if (waypointItem.Waypoint.id == (ushort)MAV_CMD.TAKEOFF || waypointItem.Waypoint.id == (ushort)MAV_CMD.VTOL_TAKEOFF)
                    {
                        tag = "T";
                    }
                    else if (waypointItem.Waypoint.id == (ushort)MAV_CMD.LAND || waypointItem.Waypoint.id == (ushort)MAV_CMD.VTOL_LAND)
                    {
                        tag = "L";
                    }

                    // Same label format as updateSingleItem; rows after the insert still carry
                    // their old tags until updateTags runs, which Mission_CollectionChanged does
                    // right after.
                    m.Text = "[" + tag.PadLeft(3, '0') + "]  " + readableName;

                    WaypointList.Items.Insert(itemId, m);
                    break;
            }
        }

        private void updateTags(int startItem = 0)
        {
            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    // Rewrites row texts from startItem to the last row, because inserting or
                    // removing a waypoint can shift the tag of each one after it.
                    for (int itemId = startItem; itemId < WaypointList.Items.Count; itemId++)
                    {
                        // The walk stops once the index reaches the mission's waypoint count.
                        if (itemId >= MainView.Mission.WaypointCount) break;

                        var waypointItem = MainView.Mission.GetWaypoint(itemId);

                        var commandStr = Enum.GetName(typeof(MAVLink.MAV_CMD), waypointItem.Waypoint.id);
                        var readableName = CmdParamName.GetValue().FirstOrDefault(x => x.Key == commandStr).Value;

                        string tag = (waypointItem.WaypointTag + 1).ToString();
                        if (waypointItem.Waypoint.id == (ushort)MAV_CMD.TAKEOFF || waypointItem.Waypoint.id == (ushort)MAV_CMD.VTOL_TAKEOFF)
                        {
                            tag = "T";
                        }
                        else if (waypointItem.Waypoint.id == (ushort)MAV_CMD.LAND || waypointItem.Waypoint.id == (ushort)MAV_CMD.VTOL_LAND)
                        {
                            tag = "L";
                        }

                        WaypointList.Items[itemId].Text = "[" + tag.PadLeft(3, '0') + "]  " + readableName;
                    }
                    break;
            }
        }

        private void deleteMissionElement(int itemId)
        {
            if (MainView.MissionLocked) return;

            // Removes only the list row; on a Remove event storage has already changed.
            // Out-of-range ids and a locked mission leave the list alone.
            if (itemId >= 0 && itemId < WaypointList.Items.Count)
                WaypointList.Items.RemoveAt(itemId);
        }

        private void deleteSelectedMissionElements()
        {
            if (MainView.MissionLocked) return;

            var list = WaypointList.SelectedIndices;
            // The order must be ascending for the deletedCount offset below to hit the right items.
            list.Sort();     //Sorting for backward deleting
            // Each earlier deletion shifts later items down by one, so each index is reduced by
            // the count already deleted. Example: selected rows 2, 5 and 7 become deletes at 2, 4
            // and 5.
            int deletedCount = 0;
            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    foreach (int storageItemId in list)
                    {
                        MainView.Mission.DeleteWaypoint(storageItemId - deletedCount, true);
                        deletedCount++;
                    }
                    break;
                case ToolsMode.FENCE:
                    foreach (var storageItemId in list)
                    {
                        MainView.Mission.DeleteFence(storageItemId - deletedCount, true);
                        deletedCount++;
                    }
                    break;
                case ToolsMode.RALLY:
                    foreach (var storageItemId in list)
                    {
                        MainView.Mission.DeleteRally(storageItemId - deletedCount, true);
                        deletedCount++;
                    }
                    break;
            }

            // Called once after all deletions with index 0 and Load; a Load event reaching
            // Mission_CollectionChanged rebuilds the whole list through its default case.
            MainView.Mission.ForceMissionUpdate(0, Mission.Action.Load);
            // The editor is closed because the item it showed may be gone.
            hideEditor();
        }

        private void appendMissionElement(object item)
        {
            // The text depends on the runtime type: waypoints get the tagged label described in
            // updateSingleItem, fence and rally items get fixed texts, and anything else keeps
            // "UNKNOWN".
            DarkListItem m = new DarkListItem("UNKNOWN");

            switch (item)
            {
                case GenericMissionItem _:
                    var waypoint = item as GenericMissionItem;

                    var command = Enum.GetName(typeof(MAVLink.MAV_CMD), waypoint.Waypoint.id);

                    var tag = (waypoint.WaypointTag + 1).ToString();
                    if (waypoint.Waypoint.id == (ushort)MAV_CMD.TAKEOFF || waypoint.Waypoint.id == (ushort)MAV_CMD.VTOL_TAKEOFF)
                    {
                        tag = "T";
                    }
                    else if (waypoint.Waypoint.id == (ushort)MAV_CMD.LAND || waypoint.Waypoint.id == (ushort)MAV_CMD.VTOL_LAND)
                    {
                        tag = "L";
                    }

                    var readableName = CmdParamName.GetValue().FirstOrDefault(x => x.Key == command).Value;

                    m.Text = "[" + tag.PadLeft(3, '0') + "]  " + readableName;
                    break;
                case GeoFence _:
                    m.Text = "[00F] Geofence";
                    break;
                case RallyPoint _:
                    m.Text = "[00R] Rally";
                    break;
            }
            WaypointList.Items.Add(m);
        }

        /// <summary>
        /// Builds the editor from the first index's command id. Each case sets the description,
        /// decides whether the coordinate rows show, and fills DynamicControls from a generator
        /// class. Only WAYPOINT hands the generator the whole array, so it alone edits a group;
        /// afterwards DynamicControls is sized to its children.
        /// </summary>
        private void buildInterfaceForMissionObject(int[] storage_indices_array)
        {
            if (storage_indices_array == null) return;
            //Print interface
            ControlHelpers.BeginInvokeIfRequired(this, () =>
            {

                // Index 0 is the template; selectGroup sorts the group, so for several items this
                // is the lowest selected index.
                var fi = storage_indices_array.First();
                var point = MainView.Mission.GetWaypoint(fi).Waypoint;

                // Coordinates are shown by default and written in the invariant culture, which the
                // Enter parser also uses; cases without a position hide them again.
                LatLonPanelVisible = true;
                LatInput.Text = point.lat.ToString(CultureInfo.InvariantCulture);
                LonInput.Text = point.lng.ToString(CultureInfo.InvariantCulture);

                switch (point.id)
                {
                    case (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF:
                    case (ushort)MAVLink.MAV_CMD.TAKEOFF:
                        WaypointInfoLabel.Text = "Takeoff in VTOL mode, transition to forward flight and fly to the specified location.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_Waypoint.GenerateControls(new int[] { fi }, point));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_VTOL_TRANSITION:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text = "Perform flight mode transition.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_VtolTransitionMode.GenerateControls(fi, point));
                        break;

                    case (ushort)MAVLink.MAV_CMD.WAYPOINT:
                        WaypointInfoLabel.Text = "Travel to a position in 3D space.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_Waypoint.GenerateControls(storage_indices_array, point));
                        break;

                    case (ushort)MAVLink.MAV_CMD.VTOL_LAND:
                    case (ushort)MAVLink.MAV_CMD.LAND:
                        WaypointInfoLabel.Text = "Transition to VTOL and land.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_LandMode.GenerateControls(fi,point));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_LAND_START:
                        WaypointInfoLabel.Text = "Marker to indicate start of landing sequence.";
                        LatLonPanelVisible = false;

                        DynamicControls.Controls.Clear();
                        DynamicControls.Height = 27;
                        break;

                    case (ushort)MAVLink.MAV_CMD.LOITER_TO_ALT:
                        WaypointInfoLabel.Text = "Loiter around specified position until altitude reached.";

                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_LoiterAltitude.GenerateControls(fi, point));
                        break;

                    case (ushort)MAVLink.MAV_CMD.LOITER_TIME:
                        WaypointInfoLabel.Text = "Loiter around specified position for amount of time.";

                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_LoiterTime.GenerateControls(fi, point));
                        break;

                    case (ushort)MAVLink.MAV_CMD.LOITER_UNLIM:
                        WaypointInfoLabel.Text = "Loiter around specified position indefinitely.";

                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_LoiterUnlim.GenerateControls(fi, point));
                        break;


                    case (ushort)MAVLink.MAV_CMD.SURVEY_GRID_PATTERN:
                        LatLonPanelVisible = false;

                        // The stored item is cast to its survey type for the generator; "as"
                        // yields null if the item is of another type.
                        var survey_wp = MainView.Mission.GetWaypoint(fi) as SurveyMissionItem;

                        WaypointInfoLabel.Text = "Area scan pattern.";

                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_SurveyGrid.GenerateControls(fi, survey_wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.CORRIDOR_GRID_PATTERN:
                        LatLonPanelVisible = false;
                        var cor_wp = MainView.Mission.GetWaypoint(fi) as CorridorMissionItem;
                        WaypointInfoLabel.Text = "Corridor scan pattern.";

                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_CorridorGrid.GenerateControls(fi, cor_wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.RETURN_TO_LAUNCH:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text = "Send the vehicle back to the home position.";

                        DynamicControls.Controls.Clear();
                        DynamicControls.Height = 27;
                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text = "Change airspeed (m/s).";

                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_DoChangeSpeed.GenerateControls(fi, point));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text = "Set camera trigger distance.";

                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_DoSetCameraTrigger.GenerateControls(fi, point));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_DIGICAM_CONTROL:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text = "Onboard camera control.";

                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_DoDigicamControl.GenerateControls(fi, point));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION:
                        WaypointInfoLabel.Text = "Point camera at location.";

                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_Waypoint.GenerateControls(new int[] { fi }, point));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DELAY:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text = "Delay until the specified time is reached.";

                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_DelayTime.GenerateControls(fi, point));

                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_JUMP:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text = "Jump to specified waypoint number.";

                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_DoJump.GenerateControls(fi, point));
                        break;

                    default:
                        WaypointInfoLabel.Text = "Undefined command";
                        // Commands without their own case still get a generic editor from
                        // UI_UnknownCommand, with the coordinate rows hidden.
                        LatLonPanelVisible = false;

                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_UnknownCommand.GenerateControls(fi, point));

                        break;
                }

                // More than one index arrives only from selectGroup's WAYPOINT path; coordinates
                // are hidden because one pair cannot describe several points.
                if (storage_indices_array.Length > 1)
                {
                    LatLonPanelVisible = false;
                }

                //Calculate panel height
                int dynamic_height = 0;
                // The panel is set to the sum of its children's heights; for example, three
                // 27-pixel controls give 81, and with no children the height becomes 0.
                foreach (Control cntrl in DynamicControls.Controls)
                    dynamic_height += cntrl.Height;

                DynamicControls.Height = dynamic_height;
            });
        }

        private void buildInterfaceForFenceObject(int item_index_in_storage)
        {
            ControlHelpers.BeginInvokeIfRequired(this, () =>
            {
                var point = MainView.Mission.GetFence(item_index_in_storage).Waypoint;

                // Only the four polygon and circle fence commands get controls; fence items are
                // edited entirely through them, with the coordinate rows hidden.
                switch (point.id)
                {
                    case (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION:
                    case (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION:
                    case (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION:
                    case (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text = "Geo-Fence mission component.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_GeofenceMode.GenerateControls(item_index_in_storage, point));
                        break;

                    default:
                        break;
                }

                //Calculate panel height
                int dynamic_height = 0;
                foreach (Control cntrl in DynamicControls.Controls)
                    dynamic_height += cntrl.Height;
                DynamicControls.Height = dynamic_height;
            });
        }

        private void buildInterfaceForRallyObject(int item_index_in_storage)
        {
            ControlHelpers.BeginInvokeIfRequired(this, () =>
            {
                var point = MainView.Mission.GetRally(item_index_in_storage).Waypoint;
                // Rally items always show coordinates, so Enter there moves the point through
                // ApplyLatLonChanges; RALLY_POINT clears the dynamic controls and leaves an editor
                // with coordinates only.
                LatLonPanelVisible = true;
                LatInput.Text = point.lat.ToString(CultureInfo.InvariantCulture);
                LonInput.Text = point.lng.ToString(CultureInfo.InvariantCulture);

                if (point.id == (ushort)MAVLink.MAV_CMD.RALLY_POINT)
                {
                    LatLonPanelVisible = true;
                    WaypointInfoLabel.Text = "Emergency landing point.";

                    DynamicControls.Controls.Clear();
                }

                //Calculate panel height
                int dynamic_height = 0;
                foreach (Control cntrl in DynamicControls.Controls)
                    dynamic_height += cntrl.Height;

                DynamicControls.Height = dynamic_height;

            });
        }


        //GENERATED
        private void InitializeComponent()
        {
            this.MainContainer = new System.Windows.Forms.SplitContainer();
            this.WaypointListContainer = new System.Windows.Forms.Panel();
            this.WaypointList = new DarkUI.Controls.DarkListView();
            this.TopMenuContainer = new System.Windows.Forms.TableLayoutPanel();
            this.BTN_RallyTab = new DarkUI.Controls.DarkButton();
            this.BTN_FenceTab = new DarkUI.Controls.DarkButton();
            this.BTN_WaypointTab = new DarkUI.Controls.DarkButton();
            this.WaypointParamsContainer = new System.Windows.Forms.Panel();
            this.ContentPanel = new System.Windows.Forms.Panel();
            this.LonContainer = new System.Windows.Forms.Panel();
            this.LonInput = new DarkUI.Controls.DarkTextBox();
            this.label2 = new DarkUI.Controls.DarkLabel();
            this.LatContainer = new System.Windows.Forms.Panel();
            this.label1 = new DarkUI.Controls.DarkLabel();
            this.LatInput = new DarkUI.Controls.DarkTextBox();
            this.DynamicControls = new System.Windows.Forms.Panel();
            this.WaypointInfoLabel = new DarkUI.Controls.DarkLabel();
            this.HeadContainer = new System.Windows.Forms.Panel();
            this.LBL_Command = new DarkUI.Controls.DarkLabel();
            this.ChangeCommandMenu = new DarkUI.Controls.DarkContextMenu();
            ((System.ComponentModel.ISupportInitialize)(this.MainContainer)).BeginInit();
            this.MainContainer.Panel1.SuspendLayout();
            this.MainContainer.Panel2.SuspendLayout();
            this.MainContainer.SuspendLayout();
            this.WaypointListContainer.SuspendLayout();
            this.TopMenuContainer.SuspendLayout();
            this.WaypointParamsContainer.SuspendLayout();
            this.ContentPanel.SuspendLayout();
            this.LonContainer.SuspendLayout();
            this.LatContainer.SuspendLayout();
            this.HeadContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainContainer
            // 
            this.MainContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainContainer.Location = new System.Drawing.Point(0, 25);
            this.MainContainer.Name = "MainContainer";
            this.MainContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // MainContainer.Panel1
            // 
            this.MainContainer.Panel1.Controls.Add(this.WaypointListContainer);
            this.MainContainer.Panel1.Controls.Add(this.TopMenuContainer);
            this.MainContainer.Panel1.Padding = new System.Windows.Forms.Padding(3);
            // 
            // MainContainer.Panel2
            // 
            this.MainContainer.Panel2.Controls.Add(this.WaypointParamsContainer);
            this.MainContainer.Panel2.Padding = new System.Windows.Forms.Padding(3);
            this.MainContainer.Size = new System.Drawing.Size(310, 659);
            this.MainContainer.SplitterDistance = 363;
            this.MainContainer.TabIndex = 3;
            // 
            // WaypointListContainer
            // 
            this.WaypointListContainer.Controls.Add(this.WaypointList);
            this.WaypointListContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WaypointListContainer.Location = new System.Drawing.Point(3, 31);
            this.WaypointListContainer.Name = "WaypointListContainer";
            this.WaypointListContainer.Padding = new System.Windows.Forms.Padding(3);
            this.WaypointListContainer.Size = new System.Drawing.Size(302, 327);
            this.WaypointListContainer.TabIndex = 2;
            // 
            // WaypointList
            // 
            this.WaypointList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WaypointList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.WaypointList.Location = new System.Drawing.Point(3, 3);
            this.WaypointList.MultiSelect = true;
            this.WaypointList.Name = "WaypointList";
            this.WaypointList.Size = new System.Drawing.Size(296, 321);
            this.WaypointList.TabIndex = 0;
            // 
            // TopMenuContainer
            // 
            this.TopMenuContainer.ColumnCount = 3;
            this.TopMenuContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.TopMenuContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.TopMenuContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34F));
            this.TopMenuContainer.Controls.Add(this.BTN_RallyTab, 2, 0);
            this.TopMenuContainer.Controls.Add(this.BTN_FenceTab, 1, 0);
            this.TopMenuContainer.Controls.Add(this.BTN_WaypointTab, 0, 0);
            this.TopMenuContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopMenuContainer.Location = new System.Drawing.Point(3, 3);
            this.TopMenuContainer.Name = "TopMenuContainer";
            this.TopMenuContainer.RowCount = 1;
            this.TopMenuContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TopMenuContainer.Size = new System.Drawing.Size(302, 28);
            this.TopMenuContainer.TabIndex = 3;
            // 
            // BTN_RallyTab
            // 
            this.BTN_RallyTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BTN_RallyTab.Location = new System.Drawing.Point(201, 3);
            this.BTN_RallyTab.Name = "BTN_RallyTab";
            this.BTN_RallyTab.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_RallyTab.Size = new System.Drawing.Size(98, 22);
            this.BTN_RallyTab.TabIndex = 2;
            this.BTN_RallyTab.Text = "Rally";
            // 
            // BTN_FenceTab
            // 
            this.BTN_FenceTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BTN_FenceTab.Location = new System.Drawing.Point(102, 3);
            this.BTN_FenceTab.Name = "BTN_FenceTab";
            this.BTN_FenceTab.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_FenceTab.Size = new System.Drawing.Size(93, 22);
            this.BTN_FenceTab.TabIndex = 1;
            this.BTN_FenceTab.Text = "Fence";
            // 
            // BTN_WaypointTab
            // 
            this.BTN_WaypointTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BTN_WaypointTab.Location = new System.Drawing.Point(3, 3);
            this.BTN_WaypointTab.Name = "BTN_WaypointTab";
            this.BTN_WaypointTab.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_WaypointTab.Size = new System.Drawing.Size(93, 22);
            this.BTN_WaypointTab.TabIndex = 0;
            this.BTN_WaypointTab.Text = "Waypoint";
            // 
            // WaypointParamsContainer
            // 
            this.WaypointParamsContainer.Controls.Add(this.ContentPanel);
            this.WaypointParamsContainer.Controls.Add(this.HeadContainer);
            this.WaypointParamsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WaypointParamsContainer.Location = new System.Drawing.Point(3, 3);
            this.WaypointParamsContainer.Name = "WaypointParamsContainer";
            this.WaypointParamsContainer.Padding = new System.Windows.Forms.Padding(3);
            this.WaypointParamsContainer.Size = new System.Drawing.Size(302, 284);
            this.WaypointParamsContainer.TabIndex = 0;
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this.LonContainer);
            this.ContentPanel.Controls.Add(this.LatContainer);
            this.ContentPanel.Controls.Add(this.DynamicControls);
            this.ContentPanel.Controls.Add(this.WaypointInfoLabel);
            this.ContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContentPanel.Location = new System.Drawing.Point(3, 30);
            this.ContentPanel.Name = "ContentPanel";
            this.ContentPanel.Padding = new System.Windows.Forms.Padding(3);
            this.ContentPanel.Size = new System.Drawing.Size(296, 251);
            this.ContentPanel.TabIndex = 4;
            this.ContentPanel.Visible = false;
            // 
            // LonContainer
            // 
            this.LonContainer.Controls.Add(this.LonInput);
            this.LonContainer.Controls.Add(this.label2);
            this.LonContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.LonContainer.Location = new System.Drawing.Point(3, 91);
            this.LonContainer.Name = "LonContainer";
            this.LonContainer.Padding = new System.Windows.Forms.Padding(3);
            this.LonContainer.Size = new System.Drawing.Size(290, 25);
            this.LonContainer.TabIndex = 7;
            // 
            // LonInput
            // 
            this.LonInput.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(73)))), ((int)(((byte)(74)))));
            this.LonInput.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LonInput.Dock = System.Windows.Forms.DockStyle.Right;
            this.LonInput.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.LonInput.Location = new System.Drawing.Point(177, 3);
            this.LonInput.Name = "LonInput";
            this.LonInput.Size = new System.Drawing.Size(110, 20);
            this.LonInput.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Left;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.label2.Location = new System.Drawing.Point(3, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 19);
            this.label2.TabIndex = 3;
            this.label2.Text = "Longitude:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LatContainer
            // 
            this.LatContainer.Controls.Add(this.label1);
            this.LatContainer.Controls.Add(this.LatInput);
            this.LatContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.LatContainer.Location = new System.Drawing.Point(3, 66);
            this.LatContainer.Name = "LatContainer";
            this.LatContainer.Padding = new System.Windows.Forms.Padding(3);
            this.LatContainer.Size = new System.Drawing.Size(290, 25);
            this.LatContainer.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Left;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 19);
            this.label1.TabIndex = 2;
            this.label1.Text = "Latitude:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LatInput
            // 
            this.LatInput.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(73)))), ((int)(((byte)(74)))));
            this.LatInput.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LatInput.Dock = System.Windows.Forms.DockStyle.Right;
            this.LatInput.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.LatInput.Location = new System.Drawing.Point(177, 3);
            this.LatInput.Name = "LatInput";
            this.LatInput.Size = new System.Drawing.Size(110, 20);
            this.LatInput.TabIndex = 4;
            // 
            // DynamicControls
            // 
            this.DynamicControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.DynamicControls.Location = new System.Drawing.Point(3, 27);
            this.DynamicControls.Name = "DynamicControls";
            this.DynamicControls.Size = new System.Drawing.Size(290, 39);
            this.DynamicControls.TabIndex = 2;
            // 
            // WaypointInfoLabel
            // 
            this.WaypointInfoLabel.AutoEllipsis = true;
            this.WaypointInfoLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.WaypointInfoLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.WaypointInfoLabel.Location = new System.Drawing.Point(3, 3);
            this.WaypointInfoLabel.Name = "WaypointInfoLabel";
            this.WaypointInfoLabel.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.WaypointInfoLabel.Size = new System.Drawing.Size(290, 24);
            this.WaypointInfoLabel.TabIndex = 0;
            this.WaypointInfoLabel.Text = "Unknown Command";
            // 
            // HeadContainer
            // 
            this.HeadContainer.Controls.Add(this.LBL_Command);
            this.HeadContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.HeadContainer.Location = new System.Drawing.Point(3, 3);
            this.HeadContainer.Name = "HeadContainer";
            this.HeadContainer.Padding = new System.Windows.Forms.Padding(3);
            this.HeadContainer.Size = new System.Drawing.Size(296, 27);
            this.HeadContainer.TabIndex = 0;
            // 
            // LBL_Command
            // 
            this.LBL_Command.Dock = System.Windows.Forms.DockStyle.Top;
            this.LBL_Command.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Command.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.LBL_Command.Location = new System.Drawing.Point(3, 3);
            this.LBL_Command.Name = "LBL_Command";
            this.LBL_Command.Padding = new System.Windows.Forms.Padding(3);
            this.LBL_Command.Size = new System.Drawing.Size(290, 21);
            this.LBL_Command.TabIndex = 0;
            this.LBL_Command.Text = "Waypoint";
            this.LBL_Command.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.LBL_Command.Visible = false;
            // 
            // ChangeCommandMenu
            // 
            this.ChangeCommandMenu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(63)))), ((int)(((byte)(65)))));
            this.ChangeCommandMenu.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.ChangeCommandMenu.Name = "ChangeCommandMenu";
            this.ChangeCommandMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // DockWaypointManager
            // 
            this.Controls.Add(this.MainContainer);
            this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Right;
            this.DockText = "Waypoint manager";
            this.Name = "DockWaypointManager";
            this.SerializationKey = "DockWaypointManager";
            this.Size = new System.Drawing.Size(310, 684);
            this.MainContainer.Panel1.ResumeLayout(false);
            this.MainContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MainContainer)).EndInit();
            this.MainContainer.ResumeLayout(false);
            this.WaypointListContainer.ResumeLayout(false);
            this.TopMenuContainer.ResumeLayout(false);
            this.WaypointParamsContainer.ResumeLayout(false);
            this.ContentPanel.ResumeLayout(false);
            this.LonContainer.ResumeLayout(false);
            this.LonContainer.PerformLayout();
            this.LatContainer.ResumeLayout(false);
            this.LatContainer.PerformLayout();
            this.HeadContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

    }
}
