/*
 * Shows the rows of one of three lists held by MainView.Mission (waypoints, fences or rally
 * points), chosen by the tab buttons, which also set the map's tools mode. missionElementsList and
 * the flow panel's controls are kept in the same order. UpdateFullList rebuilds both from an index
 * on the UI thread, while Mission_CollectionChanged patches or appends single rows when it can and
 * otherwise falls back to a rebuild. Mission and marker-click events are hooked once the handle
 * exists and unhooked when the window closes. Row highlighting is shared between
 * activateMissionElement and each row's label click through _currentActiveElement.
 */
using DarkUI.Docking;
using torsaFen.Forms.CustomControls;
using torsaFen.MissionStorage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace torsaFen.Forms.Docking
{
    internal partial class DockWaypoints : DarkToolWindow
    {
        /// <summary>
        /// Tab currently shown; starts on the waypoint list.
        /// </summary>
        private ToolsMode _currentLayout = ToolsMode.MISSION;
        /// <summary>
        /// Row controls in panel order; row i stands for item i of the shown list, which is how
        /// updateSingleItem and updateIndexesOnly index it.
        /// </summary>
        private ObservableCollection<MissionElementEx> missionElementsList;
        /// <summary>
        /// Set while a rebuild runs; read and written only under syncObj.
        /// </summary>
        private bool operationPending = false;

        /// <summary>
        /// Declaration order fixes the ints sent to the map's SetToolsMode: MISSION 0, FENCE 1,
        /// RALLY 2.
        /// </summary>
        private enum ToolsMode
        {
            MISSION,
            FENCE,
            RALLY
        }

        public DockWaypoints()
        {
            InitializeComponent();
            missionElementsList = new ObservableCollection<MissionElementEx>();
            // In the constructor the window has no parent or handle yet, so UpdateFullList returns
            // at once and clearPlannedMission only empties the backing list. The rows are built
            // later by the ParentChanged and HandleCreated handlers.
            if (MainView.Mission.WaypointCount > 0)
            {
                UpdateFullList(0);
            }
            else
            {
                clearPlannedMission();
            }
            HookEvents();
        }

        /// <summary>
        /// UpdateFullList builds nothing until the window sits in a parent.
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

        private object syncObj = new object();
        /// <summary>
        /// Waypoint index of the highlighted mission row, or -1 before any has been chosen.
        /// </summary>
        private int _currentActiveElement = -1;

        private void HookEvents()
        {
            // The row panel stays at most 258 pixels wide and narrows with the window.
            Resize += (s, e) =>
            {
                if (ClientSize.Width > 258)
                    missionItemsFlowLayout.Width = 258;
                else
                    missionItemsFlowLayout.Width = ClientSize.Width;
            };

            // Rebuilds on docking, since rebuilds asked for without a parent were skipped.
            ParentChanged += (object sender, EventArgs e) =>
            {
                UpdateFullList(0);
            };

            // Mission events are hooked only here because their handlers call Invoke, which needs
            // the handle.
            HandleCreated += (object sender, EventArgs e) =>
            {
                UpdateFullList(0);
                HookMissionEvents();
            };

            // Closing puts the map back into mission mode and detaches from the mission and map
            // events.
            WindowClosed += (object sender, EventArgs e) =>
            {
                MainView._dockMap.SetToolsMode((int)ToolsMode.MISSION);
                UnHookMissionEvents();
            };

            BTN_WaypointTab.Click += new EventHandler(SwitchToolsLayout);
            BTN_FenceTab.Click += new EventHandler(SwitchToolsLayout);
            BTN_RallyTab.Click += new EventHandler(SwitchToolsLayout);

        }

        private void SwitchToolsLayout(object sender, EventArgs e)
        {
            // Buttons are told apart by Name. A sender matching none keeps the current tab but
            // still resyncs the map and rebuilds.
            string name = (sender as Control).Name;
            switch (name)
            {
                case var s when s.Equals(BTN_WaypointTab.Name):
                    _currentLayout = ToolsMode.MISSION;
                    break;
                case var s when s.Equals(BTN_FenceTab.Name):
                    _currentLayout = ToolsMode.FENCE;
                    break;
                case var s when s.Equals(BTN_RallyTab.Name):
                    _currentLayout = ToolsMode.RALLY;
                    break;
            }
            MainView._dockMap.SetToolsMode((int)_currentLayout);
            UpdateFullList(0);
        }

        /// <summary>
        /// Disposing a control removes it from the panel, so taking index 0 until none are left
        /// empties it. Hiding the panel and suspending layout avoid a redraw per removal. Without a
        /// handle, only the backing list is cleared.
        /// </summary>
        private void clearPlannedMission()
        {
            missionElementsList.Clear();
            if (IsHandleCreated)
            {
                Invoke(new MethodInvoker(() =>
                {
                    this.missionItemsFlowLayout.SuspendLayout();
                    this.missionItemsFlowLayout.Visible = false;
                    while (this.missionItemsFlowLayout.Controls.Count > 0)
                    {
                        this.missionItemsFlowLayout.Controls[0].Dispose();
                    }
                    this.missionItemsFlowLayout.Visible = true;
                    this.missionItemsFlowLayout.ResumeLayout();
                }));
            }
        }

        private void HookMissionEvents()
        {
            MainView.Mission.CollectionChanged += Mission_CollectionChanged;
            MainView._dockMap.OnMarkerClick += MainMap_OnMarkerClick;
        }

        private void MainMap_OnMarkerClick(GMap.NET.WindowsForms.GMapMarker item, MouseEventArgs e)
        {
            int ind = MainView.Mission.GetWaypointIndexByTag(MainView._dockMap.ElbeLor.SelectedPoint);
            // Only the waypoint tab reacts, highlighting the mission's selected waypoint.
            if(_currentLayout == ToolsMode.MISSION)
            {
                activateMissionElement(MainView.Mission.SelectedWaypoint);
            }
        }

        private void UnHookMissionEvents()
        {
            MainView.Mission.CollectionChanged -= Mission_CollectionChanged;
            MainView._dockMap.OnMarkerClick -= MainMap_OnMarkerClick;
        }

        /// <summary>
        /// Keeps the rows in step with mission changes: Reset clears them, Modify patches one row
        /// or rebuilds from the changed item, and Add appends one row. Every other case, and every
        /// failed patch or append, rebuilds the whole list.
        /// </summary>
        private void Mission_CollectionChanged(object sender, Mission.CollectionChangedEventArguments e)
        {
            // Changes of a list that the chosen tab does not show leave the rows alone.
            if (e.Action != Mission.Action.Load)
            {
                if (sender is List<GenericMissionItem> && _currentLayout != ToolsMode.MISSION) return;
                if (sender is List<GeoFence> && _currentLayout != ToolsMode.FENCE) return;
                if (sender is List<RallyPoint> && _currentLayout != ToolsMode.RALLY) return;
            }
            if (e.Action == Mission.Action.Reset)
            {
                clearPlannedMission();
                return;
            }
            else if (e.Action == Mission.Action.Modify)
            {
                int itemId = e.ItemID;
                // A patch applies only while the row list matches the shown list. Otherwise the
                // item id is looked up as a waypoint tag, and the rebuild starts at its index so
                // the earlier rows stay. If that rebuild throws, a full one from 0 follows; a tag
                // with no index also ends in a full rebuild.
                if (itemId >= 0 && updateSingleItem(itemId))
                {
                    // Fence rows keep their own labels; the labels follow mission tags only.
                    if (_currentLayout == ToolsMode.MISSION)
                        updateIndexesOnly();
                    return;
                }
                else
                {
                    int jumpTo;
                    jumpTo = MainView.Mission.GetWaypointIndexByTag(itemId);
                    if (jumpTo >= 0)
                    {
                        try
                        {
                            UpdateFullList(jumpTo);
                        }
                        catch
                        {
                            UpdateFullList(0);
                        }
                        return;
                    }
                }
                UpdateFullList(0);
                return;
            }
            // Invoke hands back addSingleItem's result. Without a handle, or when it gives false,
            // the add falls through to the full rebuild below.
            if (e.Action == Mission.Action.Add)
            {
                // The row is made and added on the UI thread, as a rebuild's rows are.
                if (IsHandleCreated && (bool)Invoke(new Func<bool>(() => addSingleItem(e.ItemID))))
                {
                    return;
                }
            }
            UpdateFullList(0);
        }

        /// <summary>
        /// Relabels the mission rows without rebuilding them: takeoff commands show T, landings
        /// show L and all others show the tag. Equal counts are needed because row i is paired with
        /// waypoint i; otherwise it rebuilds. It does nothing before the control is created.
        /// </summary>
        public void updateIndexesOnly()
        {
            if(!Created)
            {
                return;
            }
            if (MainView.Mission.WaypointCount != missionElementsList.Count)
            {
                UpdateFullList(0);
                return;
            }
            Invoke(new MethodInvoker(() =>
            {
                int ci = 0;
                foreach (var wp in MainView.Mission.GetWaypoints())
                {
                    MissionElementEx wpEX = missionElementsList[ci];
                    switch (wp.Waypoint.id)
                    {
                        case (ushort)MAVLink.MAV_CMD.TAKEOFF:
                        case (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF:
                            wpEX.ID = "T";
                            break;
                        case (ushort)MAVLink.MAV_CMD.LAND:
                        case (ushort)MAVLink.MAV_CMD.VTOL_LAND:
                            wpEX.ID = "L";
                            break;
                        default:
                            wpEX.ID = wp.WaypointTag.ToString();
                            break;
                    }
                    wpEX.UpdateUI();
                    ci++;
                }
            }));
        }

        /// <summary>
        /// Highlights the mission row whose WaypointID equals elementID, working on the list of
        /// MainView._dockWaypoints. The id is stored even before the control is created. A later
        /// call with the same id only refreshes that row's layout, and returns early for ids
        /// outside the list.
        /// </summary>
        public void activateMissionElement(int elementID)
        {
            if (_currentActiveElement == elementID)
            {
                if (MainView._dockWaypoints.missionElementsList.Count <= elementID) return;
                if (elementID < 0) return;
                MainView._dockWaypoints.missionElementsList[elementID].UpdateLayout();                
                return;
            }
            _currentActiveElement = elementID;            
            
            if (!this.Created)
            {
                return;
            }
            Invoke(new MethodInvoker(() =>
            {
                int count = 0;
                foreach (var element in MainView._dockWaypoints.missionElementsList)
                {
                    if (element.isActive)
                    {
                        element.isActive = false;
                        element.UpdateLayout(); 
                        count++;
                    }
                    
                    if (element.WaypointID == elementID)
                    {
                        element.isActive = true;
                        element.UpdateLayout(); 
                        count++;
                    }

                    // count tallies re-laid rows (old highlights turned off and the new one turned
                    // on); the scan ends once it passes two.
                    if (count > 2)
                    {
                        break;
                    }
                }
                                
            }));
        }

        /// <summary>
        /// Builds the row for item itemId of the shown list and appends it to the end of the panel
        /// and the list, with itemId as its WaypointID. Each of the three tabs returns true.
        /// </summary>
        private bool addSingleItem(int itemId)
        {
            if (_currentLayout == ToolsMode.MISSION)
            {
                var item = MainView.Mission.GetWaypoint(itemId);
                addMissionElement(item, itemId);
                return true;
            }
            else if (_currentLayout == ToolsMode.FENCE)
            {
                var item = MainView.Mission.GetFence(itemId);
                addMissionElement(item, itemId);
                return true;
            }
            else if (_currentLayout == ToolsMode.RALLY)
            {
                var item = MainView.Mission.GetRally(itemId);
                addMissionElement(item, itemId);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Patches row itemId in place from the mission; false tells Mission_CollectionChanged to
        /// rebuild instead. Waypoint rows take their command name from MAV_CMD, and loiter commands
        /// also get a new layout. Fence rows are set to F and Fence, and any exception while
        /// patching gives false. The rally tab always gives false.
        /// </summary>
        private bool updateSingleItem(int itemId)
        {
            if (_currentLayout == ToolsMode.MISSION)
            {
                // Row i only matches waypoint i while both counts agree.
                if (missionElementsList.Count != MainView.Mission.WaypointCount || itemId >= missionElementsList.Count)
                {
                    return false;
                }
                var item = MainView.Mission.GetWaypoint(itemId);
                // Enum.GetName gives null for an id that is not a MAV_CMD member.
                string cmd = Enum.GetName(typeof(MAVLink.MAV_CMD), item.Waypoint.id);
                missionElementsList[itemId].Command = cmd;
                missionElementsList[itemId].CommandID = item.Waypoint.id;
                missionElementsList[itemId].WaypointType = MissionElementEx.WP_TYPE.MISSION;
                missionElementsList[itemId].UpdateUI();
                if (item.Waypoint.id == (ushort)MAVLink.MAV_CMD.LOITER_UNLIM
                        || item.Waypoint.id == (ushort)MAVLink.MAV_CMD.LOITER_TURNS
                        || item.Waypoint.id == (ushort)MAVLink.MAV_CMD.LOITER_TIME)
                {
                    missionElementsList[itemId].UpdateLayout();
                }
                if (missionElementsList[itemId].CommandID != item.Waypoint.id)
                {
                    missionElementsList[itemId].UpdateLayout();
                }
                return true;
            }
            else if (_currentLayout == ToolsMode.FENCE)
            {

                if (missionElementsList.Count != MainView.Mission.GeofenceCount || itemId > missionElementsList.Count)
                {
                    return false;
                }
                try
                {
                    var item = MainView.Mission.GetFence(itemId);
                    missionElementsList[itemId].CommandID = item.Waypoint.id;
                    missionElementsList[itemId].ID = "F";
                    missionElementsList[itemId].Command = "Fence";
                    missionElementsList[itemId].WaypointType = MissionElementEx.WP_TYPE.FENCE;
                    missionElementsList[itemId].WaypointID = (ushort)(itemId);
                    missionElementsList[itemId].UpdateUI();
                }
                catch { return false; }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Drops and rebuilds the rows from fromIndex to the end of the shown list, keeping the
        /// rows before it. Example: with 5 waypoints and fromIndex 3, rows 0 to 2 stay, and rows 3
        /// and 4 are made anew with WaypointIDs 3 and 4. Nothing happens off the dock or before the
        /// handle exists.
        /// </summary>
        private void UpdateFullList(int fromIndex = 0)
        {
            if(!IsOnDock)
            {
                return;
            }

            if(!IsHandleCreated)
            {
                return;
            }

            lock (syncObj)
            {
                if (operationPending)
                {
                    return;
                }
                operationPending = true;
            }
            // The lock is not held while the rebuild waits for the UI thread, so a rebuild asked
            // for there meanwhile is dropped instead of waiting on the lock.
            try
            {
                // All control work runs on the UI thread, and Invoke blocks until it is done.
                Invoke(new MethodInvoker(() =>
                {
                    int index = fromIndex;
                    // The backing list and the panel both lose their rows from fromIndex onward.
                    while (missionElementsList.Count > fromIndex)
                        missionElementsList.RemoveAt(fromIndex);
                    this.missionItemsFlowLayout.SuspendLayout();
                    this.missionItemsFlowLayout.Visible = false;
                    // Disposing removes the control from the panel, so the same index reaches each
                    // following control.
                    while (this.missionItemsFlowLayout.Controls.Count > fromIndex)
                    {
                        this.missionItemsFlowLayout.Controls[fromIndex].Dispose();
                    }
                    this.missionItemsFlowLayout.Visible = true;
                    this.missionItemsFlowLayout.ResumeLayout();

                    switch (_currentLayout)
                    {
                        case ToolsMode.MISSION:
                            for (int i = fromIndex; i < MainView.Mission.WaypointCount; i++)
                            {
                                this.addMissionElement(MainView.Mission.GetWaypoint(i), index++);
                            }
                            break;
                        case ToolsMode.FENCE:
                            for (int i = fromIndex; i < MainView.Mission.GeofenceCount; i++)
                            {
                                this.addMissionElement(MainView.Mission.GetFence(i), index++);
                            }
                            break;
                        case ToolsMode.RALLY:
                            for (int i = fromIndex; i < MainView.Mission.RallypointCount; i++)
                            {
                                this.addMissionElement(MainView.Mission.GetRally(i), index++);
                            }
                            break;

                    }

                    this.missionItemsFlowLayout.ResumeLayout();
                }));
            }
            finally
            {
                // Cleared in finally so that a rebuild which throws does not block every later
                // one.
                lock (syncObj)
                {
                    operationPending = false;
                }
            }
        }

        /// <summary>
        /// Builds one row from a waypoint, fence or rally item and adds it to the end of both
        /// missionElementsList and the panel. It must therefore run on the UI thread, which both
        /// callers arrange through Invoke.
        /// </summary>
        private void addMissionElement(object item, int itemIndex)
        {
            MissionElementEx newWP = new MissionElementEx();

            if(item is GenericMissionItem)
            {
                GenericMissionItem wp = item as GenericMissionItem;
                string cmd = Enum.GetName(typeof(MAVLink.MAV_CMD), wp.Waypoint.id);
                newWP.Command = cmd;
                newWP.CommandID = wp.Waypoint.id;
                newWP.WaypointType = MissionElementEx.WP_TYPE.MISSION;

                // Takeoff and land commands show T or L; all other commands show the waypoint tag.
                switch (wp.Waypoint.id)
                {
                    case (ushort)MAVLink.MAV_CMD.TAKEOFF:
                    case (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF:
                        newWP.ID = "T";
                        break;
                    case (ushort)MAVLink.MAV_CMD.LAND:
                    case (ushort)MAVLink.MAV_CMD.VTOL_LAND:
                        newWP.ID = "L";
                        break;
                    default:
                        newWP.ID = wp.WaypointTag.ToString();
                        break;
                }
                newWP.WaypointID = (ushort)itemIndex;
            }

            if (item is GeoFence)
            {
                GeoFence wp = item as GeoFence;
                newWP.CommandID = wp.Waypoint.id;
                newWP.ID = "F";
                newWP.Command = "Fence polygon";
                // Circle fence commands get their own label, and the other fence commands keep the
                // polygon label.
                if (wp.Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION
                |wp.Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION)
                {
                    newWP.Command = "Fence circle";
                }
                newWP.WaypointType = MissionElementEx.WP_TYPE.FENCE;
                newWP.WaypointID = (ushort)itemIndex;
            }

            if (item is RallyPoint)
            {
                RallyPoint wp = item as RallyPoint;
                newWP.CommandID = wp.Waypoint.id;
                newWP.ID = "R";
                newWP.Command = "Rally";
                newWP.WaypointID = (ushort)itemIndex;
                newWP.WaypointType = MissionElementEx.WP_TYPE.RALLY;
            }

            // A click clears the first highlighted row it finds and highlights this one.
            newWP.LBL_Command.Click += new EventHandler((object sender, EventArgs e) =>
            {
                foreach (var element in MainView._dockWaypoints.missionElementsList)
                {
                    if (element.isActive)
                    {
                        element.isActive = false;
                        element.UpdateLayout();
                        break;
                    }
                }
                newWP.isActive = true;
                newWP.UpdateLayout();
                // Tracked as activateMissionElement tracks it, so that activating the row
                // highlighted before from the map is not taken for a repeat.
                if (newWP.WaypointType == MissionElementEx.WP_TYPE.MISSION)
                    _currentActiveElement = newWP.WaypointID;
            });
            // Appending to the list and to the panel together keeps row i at the same position in
            // both.
            newWP.UpdateUI();
            missionElementsList.Add(newWP);
            this.missionItemsFlowLayout.Controls.Add(newWP);
        }
    }
}
