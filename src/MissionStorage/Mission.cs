/*
 * Holds a vehicle's plan as three lists (mission items, geofences and rally points), and raises
 * its edits through OnCollectionChanged. That method marks the plan dirty, takes the home position
 * from the first mission item, renumbers the waypoint tags and raises CollectionChanged. Editing
 * methods read an item's Waypoint into a local, change fields and assign it back before notifying;
 * a silent flag skips the notification so several edits can be announced once. DownloadWPS and
 * UploadWPS exchange the three lists with the autopilot through MainView.MavInterface in the order
 * mission, fence, rally, and SyncInProgress keeps two transfers from overlapping. LoadFromFile and
 * SaveToFile map the lists to and from a JSON plan file, and SaveToFile_CSV writes the flattened
 * route as a semicolon-separated table.
 */
using DarkUI.Forms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Utilities;
using torsaFen.GDMission;
using System.IO;
using torsaFen.GDMission.MissionFile;
using Newtonsoft.Json;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Public methods work on list indexes. The rally and fence Delete, Get and ModifyXPosition
    /// methods throw IndexOutOfRangeException on a bad index. Most waypoint Modify methods read the
    /// list indexer directly, so a bad index throws from the list before anything changes.
    /// </summary>
    public class Mission
    {
        /// <summary>
        /// Command ids compared with Locationwp.id. SurveyCommand and CorridorCommand mark the two
        /// complex item kinds, the only ids that GeneratePlainMission and UpdateWaypointTags expand
        /// through GenerateWaypoints into several waypoints.
        /// </summary>
        private const ushort CmdWaypoint = 16;
        private const ushort CmdLoiterUnlimited = 17;
        private const ushort CmdLoiterTurns = 18;
        private const ushort CmdLoiterTime = 19;
        private const ushort CmdReturnToLaunch = 20;
        private const ushort CmdLand = 21;
        private const ushort CmdTakeoff = 22;
        private const ushort CmdLoiterToAlt = 31;
        private const ushort CmdVtolTakeoff = 84;
        private const ushort CmdVtolLand = 85;
        private const ushort CmdDelay = 93;
        private const ushort CmdDoJump = 177;
        private const ushort CmdDoChangeSpeed = 178;
        private const ushort CmdDoLandStart = 189;
        private const ushort CmdDoSetRoiLocation = 195;
        private const ushort CmdDoDigicamControl = 203;
        private const ushort CmdDoSetCamTriggDist = 206;
        private const ushort CmdDoVtolTransition = 3000;
        /// <summary>
        /// Fence ids. A polygon fence keeps its vertices in Bounds and is sent as one item per
        /// vertex; a circle fence is one item with its centre in lat and lng and its radius in p1.
        /// ModifyFence switches between inclusion and exclusion within the same shape.
        /// </summary>
        private const ushort FencePolygonInclusion = 5001;
        private const ushort FencePolygonExclusion = 5002;
        private const ushort FenceCircleInclusion = 5003;
        private const ushort FenceCircleExclusion = 5004;
        private const ushort SurveyCommand = 50000;
        private const ushort CorridorCommand = 50001;

        /// <summary>
        /// Mission-type codes passed with every count, item and acknowledgement call, so that the
        /// mission, fence and rally lists are read and written as separate lists on the autopilot.
        /// </summary>
        private const byte MissionTypeMission = 0;
        private const byte MissionTypeFence = 1;
        private const byte MissionTypeRally = 2;

        /// <summary>
        /// Index into _waypoints. The SelectedWaypoint setter clamps it, but methods in this class
        /// write the field directly, and it becomes -1 once the last waypoint is deleted.
        /// </summary>
        private int _selectedWaypoint;
        private int _selectedRallyWaypoint;
        private bool _isDirty;
        private bool _syncInProgress;
        /// <summary>
        /// Replaced by the first mission item on each change notification while items exist.
        /// LoadCorridor and LoadSurvey use its lat and lng as the Waypoint position of loaded
        /// complex items, and the CSV export uses its alt as base altitude.
        /// </summary>
        public Locationwp HomePosition;
        public float ReturnAltitude;
        private List<GenericMissionItem> _waypoints;
        private List<GeoFence> _geofences;
        private List<RallyPoint> _rallypoints;
        /// <summary>
        /// Receives this Mission at construction and carries Undo and Redo.
        /// </summary>
        private MissionActionsTracker _missionActionsTracker;

        /// <summary>
        /// The setter clamps into the list. With 5 waypoints, -3 becomes 0 and 9 becomes 4. With no
        /// waypoints, any value of 0 or more other than the current one becomes -1, and setting the
        /// current value returns early without a check.
        /// </summary>
        public int SelectedWaypoint
        {
            get { return _selectedWaypoint; }
            set
            {
                if (value == _selectedWaypoint)
                    return;
                if (value < 0)
                    _selectedWaypoint = 0;
                else if (value >= _waypoints.Count)
                    _selectedWaypoint = _waypoints.Count - 1;
                else
                    _selectedWaypoint = value;
            }
        }

        /// <summary>
        /// Clamped like SelectedWaypoint, but against the rally list.
        /// </summary>
        public int SelectedRallyWaypoint
        {
            get { return _selectedRallyWaypoint; }
            set
            {
                if (value == _selectedRallyWaypoint)
                    return;
                if (value < 0)
                    _selectedRallyWaypoint = 0;
                else if (value >= _rallypoints.Count)
                    _selectedRallyWaypoint = _rallypoints.Count - 1;
                else
                    _selectedRallyWaypoint = value;
            }
        }

        /// <summary>
        /// Set on each change notification; cleared after a download that reaches its end and after
        /// an upload that returns true. Saving to a file leaves it unchanged.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        /// <summary>
        /// Set for the length of DownloadWPS and UploadWPS. A transfer started while it is set
        /// returns at once and does nothing.
        /// </summary>
        public bool SyncInProgress
        {
            get { return _syncInProgress; }
            set { _syncInProgress = value; }
        }

        /// <summary>
        /// Emptied by ClearMission, set by LoadFromFile before reading, and set by SaveToFile only
        /// after a successful write.
        /// </summary>
        public string MissionFilename { get; set; }

        /// <summary>
        /// Raised last in OnCollectionChanged, after the dirty flag, the home position and the tags
        /// are updated, so handlers see renumbered tags. The sender is the list that changed, or
        /// this Mission after a load.
        /// </summary>
        public event EventHandler<CollectionChangedEventArguments> CollectionChanged;

        /// <summary>
        /// Raised when a user moves a waypoint, with the waypoint before and after the move, so
        /// that the move can be undone.
        /// </summary>
        public event EventHandler<EventArgsUserAction> UserActionPerformed;

        /// <summary>
        /// Runs for a notified change to any of the three lists, so a fence or rally edit also
        /// refreshes the home position and, for every action except an indexed Modify, renumbers
        /// the waypoint tags.
        /// </summary>
        private void OnCollectionChanged(object sender, CollectionChangedEventArguments e)
        {
            _isDirty = true;
            if (_waypoints.Count > 0)
            {
                // Home follows the first mission item, but its altitude is then replaced by the
                // result of srtm.getAltitude at that item's latitude and longitude, called with 16
                // as its last argument.
                HomePosition = _waypoints[0].Waypoint;
                HomePosition.alt = (float)srtm.getAltitude(_waypoints[0].Waypoint.lat, _waypoints[0].Waypoint.lng, 16d).alt;
            }

            // Add, insert, remove, reverse, load, reset and swap change positions, and any item
            // moved or added shifts the tags of all items after it, so every tag is renumbered. A
            // Modify with ItemID -1 is treated the same way.
            if (e.Action != Action.Modify || e.ItemID == -1)
            {
                UpdateWaypointTags();
            }
            else
            {
                // ItemID is the item's list index.
                int index = e.ItemID;
                // A Modify of a simple item leaves the number of generated waypoints unchanged, so
                // the tags stay valid and are not recomputed. A survey or corridor may have
                // changed its grid and so its count of generated waypoints.
                if (index < _waypoints.Count)
                {
                    if (_waypoints[index] is SurveyMissionItem || _waypoints[index] is CorridorMissionItem)
                        UpdateWaypointTags();
                }
            }

            CollectionChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// True for the two ids whose items expand into a list of generated waypoints.
        /// </summary>
        private static bool IsComplexCommand(ushort id)
        {
            return id == SurveyCommand || id == CorridorCommand;
        }

        private static bool IsPolygonFence(ushort id)
        {
            return id == FencePolygonInclusion || id == FencePolygonExclusion;
        }

        private static bool IsCircleFence(ushort id)
        {
            return id == FenceCircleInclusion || id == FenceCircleExclusion;
        }

        /// <summary>
        /// Gives each item the position its first flattened waypoint has in GeneratePlainMission.
        /// Example: a waypoint, a survey that generates 12 waypoints and another waypoint get tags
        /// 0, 1 and 13, since the survey advances the counter by 12.
        /// </summary>
        private void UpdateWaypointTags()
        {
            int tag = 0;
            for (int i = 0; i < _waypoints.Count; i++)
            {
                _waypoints[i].WaypointTag = tag;
                // The full grid is generated just to be counted, so each renumbering costs one
                // grid generation per survey or corridor.
                if (IsComplexCommand(_waypoints[i].Waypoint.id))
                    tag += _waypoints[i].GenerateWaypoints().Count;
                else
                    tag++;
            }
        }

        /// <summary>
        /// Raises a notification for an item without changing it. A wpId above WaypointCount is
        /// taken as a tag and mapped to a list index through GetWaypointIndexByTag on
        /// MainView.Mission; a tag no item carries gives -1 and the call returns without notifying.
        /// </summary>
        public void ForceMissionUpdate(int wpId, Action action = Action.Modify)
        {
            int index = wpId;
            if (wpId > WaypointCount)
                index = MainView.Mission.GetWaypointIndexByTag(wpId);
            if (index < 0)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = action, ItemID = index });
        }

        /// <summary>
        /// Returns the live list itself, not a copy. Changes made through it raise no notification,
        /// so the dirty flag, home position and tags stay as they were until the next notified
        /// edit.
        /// </summary>
        public List<GenericMissionItem> GetWaypoints()
        {
            return _waypoints;
        }

        public int WaypointCount
        {
            get { return _waypoints.Count; }
        }

        public List<GeoFence> GetGeoFences()
        {
            return _geofences;
        }

        public int GeofenceCount
        {
            get { return _geofences.Count; }
        }

        public List<RallyPoint> GetRallyPoints()
        {
            return _rallypoints;
        }

        public int RallypointCount
        {
            get { return _rallypoints.Count; }
        }

        public void Undo()
        {
            _missionActionsTracker.Undo();
        }

        public void Redo()
        {
            _missionActionsTracker.Redo();
        }

        /// <summary>
        /// Starts with three empty lists and an empty filename. HomePosition keeps its default
        /// value until a notification finds at least one waypoint.
        /// </summary>
        public Mission()
        {
            _waypoints = new List<GenericMissionItem>();
            _geofences = new List<GeoFence>();
            _rallypoints = new List<RallyPoint>();
            _missionActionsTracker = new MissionActionsTracker(this);
            MissionFilename = "";
        }

        /// <summary>
        /// Notifies with the new point's index, which is the last position in the list.
        /// </summary>
        public void AddRally(Locationwp wp)
        {
            _rallypoints.Add(new RallyPoint(wp));
            OnCollectionChanged(_rallypoints, new CollectionChangedEventArguments { Action = Action.Add, ItemID = _rallypoints.Count - 1 });
        }

        /// <summary>
        /// A bad index throws IndexOutOfRangeException. With silent set, the point is removed
        /// without marking the plan dirty or raising CollectionChanged, so a caller can delete
        /// several and notify once.
        /// </summary>
        public void DeleteRally(int index, bool silent = false)
        {
            if (index < 0 || index >= _rallypoints.Count)
                throw new IndexOutOfRangeException();
            _rallypoints.RemoveAt(index);
            if (silent)
                return;
            OnCollectionChanged(_rallypoints, new CollectionChangedEventArguments { Action = Action.Remove, ItemID = index });
        }

        /// <summary>
        /// Only lat and lng change; the rally point keeps its altitude.
        /// </summary>
        public void ModifyRallyPosition(int index, PointLatLngAlt pnew)
        {
            if (index < 0 || index >= _rallypoints.Count)
                throw new IndexOutOfRangeException();
            Locationwp wp = _rallypoints[index].Waypoint;
            wp.lat = pnew.Lat;
            wp.lng = pnew.Lng;
            _rallypoints[index].Waypoint = wp;
            OnCollectionChanged(_rallypoints, new CollectionChangedEventArguments { Action = Action.Modify, ItemID = index });
        }

        public RallyPoint GetRally(int id)
        {
            if (id >= 0 && id < _rallypoints.Count)
                return _rallypoints[id];
            throw new IndexOutOfRangeException();
        }

        public void AddFence(GeoFence gf)
        {
            _geofences.Add(gf);
            OnCollectionChanged(_geofences, new CollectionChangedEventArguments { Action = Action.Add, ItemID = _geofences.Count - 1 });
        }

        /// <summary>
        /// Builds a fence around the location, passing 100 to the GeoFence constructor, then stores
        /// wp as its Waypoint so that wp's id and params decide the fence kind.
        /// </summary>
        public void AddFence(Locationwp wp)
        {
            _geofences.Add(new GeoFence(new PointLatLngAlt(wp), 100) { Waypoint = wp });
            OnCollectionChanged(_geofences, new CollectionChangedEventArguments { Action = Action.Add, ItemID = _geofences.Count - 1 });
        }

        public void DeleteFence(int index, bool silent = false)
        {
            if (index < 0 || index >= _geofences.Count)
                throw new IndexOutOfRangeException();
            _geofences.RemoveAt(index);
            if (silent)
                return;
            OnCollectionChanged(_geofences, new CollectionChangedEventArguments { Action = Action.Remove, ItemID = index });
        }

        public void ModifyFencePosition(int index, PointLatLngAlt pnew)
        {
            if (index < 0 || index >= _geofences.Count)
                throw new IndexOutOfRangeException();
            Locationwp wp = _geofences[index].Waypoint;
            wp.lat = pnew.Lat;
            wp.lng = pnew.Lng;
            _geofences[index].Waypoint = wp;
            OnCollectionChanged(_geofences, new CollectionChangedEventArguments { Action = Action.Modify, ItemID = index });
        }

        public GeoFence GetFence(int id)
        {
            if (id >= 0 && id < _geofences.Count)
                return _geofences[id];
            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// The radius is kept in p1 of the fence's Waypoint. There is no range check here, so a bad
        /// index throws from the list indexer.
        /// </summary>
        public void ModifyFenceRadius(int index, float radius)
        {
            Locationwp wp = _geofences[index].Waypoint;
            wp.p1 = radius;
            _geofences[index].Waypoint = wp;
            OnCollectionChanged(_geofences, new CollectionChangedEventArguments { Action = Action.Modify, ItemID = index });
        }

        /// <summary>
        /// Keeps the shape and sets only the inclusion or exclusion kind. Any id that is not a
        /// polygon fence takes the circle branch, so it ends up as a circle fence id.
        /// </summary>
        public void ModifyFence(int index, bool exclusion)
        {
            Locationwp wp = _geofences[index].Waypoint;
            if (IsPolygonFence(wp.id))
                wp.id = exclusion ? FencePolygonExclusion : FencePolygonInclusion;
            else
                wp.id = exclusion ? FenceCircleExclusion : FenceCircleInclusion;
            _geofences[index].Waypoint = wp;
            OnCollectionChanged(_geofences, new CollectionChangedEventArguments { Action = Action.Modify, ItemID = index });
        }

        /// <summary>
        /// Every location becomes a SimpleMissionItem. One Insert notification with ItemID -1
        /// follows, which renumbers all tags, unless silent is set.
        /// </summary>
        public void AddWPRange(List<Locationwp> wps, bool silent = false)
        {
            List<GenericMissionItem> items = new List<GenericMissionItem>();
            foreach (Locationwp wp in wps)
                items.Add(new SimpleMissionItem { Waypoint = wp });
            _waypoints.AddRange(items);
            if (silent)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Insert, ItemID = -1 });
        }

        /// <summary>
        /// With autoAltitude, a new item that is not a land inherits altitude and frame from the
        /// nearest navigation command, searched back from the end of the list; if none is found the
        /// last item's values are used. Example: if the last navigation command flies at 120 m, the
        /// new item gets alt 120 and that command's frame, whatever the items after it hold.
        /// </summary>
        public void AddWP(Locationwp wp, bool autoAltitude = false)
        {
            if (_waypoints.Count > 0 && wp.id != CmdLand && wp.id != CmdVtolLand && autoAltitude)
            {
                float altitude = _waypoints[_waypoints.Count - 1].Waypoint.alt;
                byte frame = _waypoints[_waypoints.Count - 1].Waypoint.frame;
                for (int i = _waypoints.Count - 1; i >= 0; i--)
                {
                    if (Common.isNavigationCommand(_waypoints[i].Waypoint.id))
                    {
                        altitude = _waypoints[i].Waypoint.alt;
                        frame = _waypoints[i].Waypoint.frame;
                        break;
                    }
                }
                // An altitude of 0 or below is not copied, so wp keeps its own altitude and frame.
                if (altitude > 0f)
                {
                    wp.alt = altitude;
                    wp.frame = frame;
                }
            }

            // Survey and corridor ids get their complex item classes, built around the location
            // with 100 passed to the constructor. Any other id becomes a simple item.
            switch (wp.id)
            {
                case SurveyCommand:
                    _waypoints.Add(new SurveyMissionItem(new PointLatLngAlt(wp), 100) { Waypoint = wp });
                    break;
                case CorridorCommand:
                    _waypoints.Add(new CorridorMissionItem(new PointLatLngAlt(wp), 100) { Waypoint = wp });
                    break;
                default:
                    _waypoints.Add(new SimpleMissionItem { Waypoint = wp });
                    break;
            }

            // Only an autoAltitude add moves the selection to the new item; a plain add leaves it
            // where it was.
            if (autoAltitude)
                _selectedWaypoint = _waypoints.Count - 1;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Add, ItemID = _waypoints.Count - 1 });
        }

        public void ModifyWaypointFrame(MAVLink.MAV_FRAME frame, bool silent = false)
        {
            ModifyWaypointFrame(_selectedWaypoint, frame, silent);
        }

        /// <summary>
        /// The frame is stored as the enum's byte value. A bad wpID throws before anything changes.
        /// </summary>
        public void ModifyWaypointFrame(int wpID, MAVLink.MAV_FRAME frame, bool silent = false)
        {
            Locationwp wp = _waypoints[wpID].Waypoint;
            wp.frame = (byte)frame;
            _waypoints[wpID].Waypoint = wp;
            if (silent)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Modify, ItemID = wpID });
        }

        public void ModifyCommand(ushort commandID)
        {
            ModifyCommand(_selectedWaypoint, commandID);
        }

        /// <summary>
        /// Changing a command resets the item's parameters to the defaults of the new command
        /// through SetDefaultValues, so values set for the old command are not kept.
        /// </summary>
        public void ModifyCommand(int wpID, ushort commandID)
        {
            // A survey or corridor is replaced at the same index by a SimpleMissionItem that
            // carries the old Waypoint. Its grid, bounds and camera settings are dropped, and the
            // new item no longer expands into generated waypoints.
            if (_waypoints[wpID] is SurveyMissionItem || _waypoints[wpID] is CorridorMissionItem)
            {
                Locationwp previous = _waypoints[wpID].Waypoint;
                _waypoints.RemoveAt(wpID);
                _waypoints.Insert(wpID, new SimpleMissionItem());
                _waypoints[wpID].Waypoint = previous;
            }

            Locationwp wp = _waypoints[wpID].Waypoint;
            wp.id = commandID;
            // A CmdDoSetRoiLocation item takes its altitude from srtm.getAltitude at its position,
            // replacing the one it had.
            if (wp.id == CmdDoSetRoiLocation)
                wp.alt = (float)srtm.getAltitude(wp.lat, wp.lng, 16d).alt;
            // Defaults are applied after the id change and the altitude lookup, so
            // SetDefaultValues sees the new command and the final altitude.
            SetDefaultValues(ref wp);
            _waypoints[wpID].Waypoint = wp;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Modify, ItemID = wpID });
        }

        private static void SetParams(ref Locationwp waypoint, float p1, float p2, float p3, float p4)
        {
            waypoint.p1 = p1;
            waypoint.p2 = p2;
            waypoint.p3 = p3;
            waypoint.p4 = p4;
        }

        /// <summary>
        /// Writes p1 to p4 for the command now in waypoint.id. Flying commands whose altitude is 0
        /// or below get a default altitude: 100, or 35 for takeoffs. Ids with no case here,
        /// including CmdLoiterTurns with its empty case, keep their parameters and altitude.
        /// </summary>
        private void SetDefaultValues(ref Locationwp waypoint)
        {
            switch (waypoint.id)
            {
                case CmdWaypoint:
                    if (waypoint.alt <= 0f)
                        waypoint.alt = 100f;
                    SetParams(ref waypoint, 0f, 0f, 0f, float.NaN);
                    break;
                case CmdLoiterUnlimited:
                    if (waypoint.alt <= 0f)
                        waypoint.alt = 100f;
                    // The loiter radius sits in p3 for the loiter commands, the slot
                    // ModifyLoiterRadius writes; CmdLoiterToAlt keeps it in p2.
                    SetParams(ref waypoint, 0f, float.NaN, 100f, float.NaN);
                    break;
                case CmdLoiterTurns:
                    break;
                case CmdLoiterTime:
                    if (waypoint.alt <= 0f)
                        waypoint.alt = 100f;
                    SetParams(ref waypoint, 60f, float.NaN, 100f, float.NaN);
                    break;
                case CmdReturnToLaunch:
                case CmdDoLandStart:
                    SetParams(ref waypoint, float.NaN, float.NaN, float.NaN, float.NaN);
                    break;
                case CmdLand:
                case CmdVtolLand:
                    // A land keeps an altitude of 0 or below and a positive one is set to 0, so a
                    // land carried over from a waypoint at 100 m ends at 0.
                    if (waypoint.alt > 0f)
                        waypoint.alt = 0f;
                    SetParams(ref waypoint, 0f, 0f, 0f, float.NaN);
                    break;
                case CmdTakeoff:
                case CmdVtolTakeoff:
                    if (waypoint.alt <= 0f)
                        waypoint.alt = 35f;
                    SetParams(ref waypoint, 0f, 3f, 0f, float.NaN);
                    break;
                case CmdLoiterToAlt:
                    if (waypoint.alt <= 0f)
                        waypoint.alt = 100f;
                    SetParams(ref waypoint, 0f, 100f, float.NaN, 1f);
                    break;
                case CmdDelay:
                    SetParams(ref waypoint, 30f, 0f, 0f, 0f);
                    break;
                case CmdDoJump:
                    SetParams(ref waypoint, 1f, 1f, 0f, 0f);
                    break;
                case CmdDoChangeSpeed:
                    SetParams(ref waypoint, 0f, 18f, 0f, 0f);
                    break;
                case CmdDoVtolTransition:
                    // p1 is kept only if it already equals the MC or the FW state value. Any other
                    // value becomes MC, and p2 to p4 are zeroed.
                    if (waypoint.p1 != (float)MAVLink.MAV_VTOL_STATE.MC && waypoint.p1 != (float)MAVLink.MAV_VTOL_STATE.FW)
                        waypoint.p1 = (float)MAVLink.MAV_VTOL_STATE.MC;
                    waypoint.p2 = 0f;
                    waypoint.p3 = 0f;
                    waypoint.p4 = 0f;
                    break;
                case CmdDoSetCamTriggDist:
                    SetParams(ref waypoint, 25f, float.NaN, float.NaN, float.NaN);
                    break;
                // The position fields are overwritten as well: lat becomes 1, lng 0 and alt 0, so
                // the item no longer holds the position it had before the change.
                case CmdDoDigicamControl:
                    SetParams(ref waypoint, 0f, 0f, 0f, 0f);
                    waypoint.lat = 1d;
                    waypoint.lng = 0d;
                    waypoint.alt = 0f;
                    break;
            }
        }

        /// <summary>
        /// ModifyParam1 to ModifyParam4 each overwrite one parameter with the value as given, with
        /// no check against the command. Unless silent is set, they notify with Modify on that
        /// index.
        /// </summary>
        public void ModifyParam1(int wpID, float p1, bool silent = false)
        {
            Locationwp wp = _waypoints[wpID].Waypoint;
            wp.p1 = p1;
            _waypoints[wpID].Waypoint = wp;
            if (silent)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Modify, ItemID = wpID });
        }

        public void ModifyParam2(int wpID, float p2, bool silent = false)
        {
            Locationwp wp = _waypoints[wpID].Waypoint;
            wp.p2 = p2;
            _waypoints[wpID].Waypoint = wp;
            if (silent)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Modify, ItemID = wpID });
        }

        public void ModifyParam3(int wpID, float p3, bool silent = false)
        {
            Locationwp wp = _waypoints[wpID].Waypoint;
            wp.p3 = p3;
            _waypoints[wpID].Waypoint = wp;
            if (silent)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Modify, ItemID = wpID });
        }

        public void ModifyParam4(int wpID, float p4, bool silent = false)
        {
            Locationwp wp = _waypoints[wpID].Waypoint;
            wp.p4 = p4;
            _waypoints[wpID].Waypoint = wp;
            if (silent)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// NaN means "leave unchanged", so this method cannot set a parameter to NaN; ModifyParam1
        /// to ModifyParam4 can. Example: ModifyParams(3, p2: 5f) changes only p2 of item 3 and
        /// notifies once.
        /// </summary>
        public void ModifyParams(int wpID, float p1 = float.NaN, float p2 = float.NaN, float p3 = float.NaN, float p4 = float.NaN, bool silent = false)
        {
            Locationwp wp = _waypoints[wpID].Waypoint;
            if (!float.IsNaN(p1))
                wp.p1 = p1;
            if (!float.IsNaN(p2))
                wp.p2 = p2;
            if (!float.IsNaN(p3))
                wp.p3 = p3;
            if (!float.IsNaN(p4))
                wp.p4 = p4;
            _waypoints[wpID].Waypoint = wp;
            if (silent)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// For a survey or corridor the item's Altitude property is set as well as Waypoint.alt.
        /// For every other id only Waypoint.alt changes.
        /// </summary>
        public void ModifyAltitude(int wpID, float alt, bool silent = false)
        {
            Locationwp wp = _waypoints[wpID].Waypoint;
            switch (wp.id)
            {
                case SurveyCommand:
                    (_waypoints[wpID] as SurveyMissionItem).Altitude = alt;
                    break;
                case CorridorCommand:
                    (_waypoints[wpID] as CorridorMissionItem).Altitude = alt;
                    break;
            }
            wp.alt = alt;
            _waypoints[wpID].Waypoint = wp;
            if (silent)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// The radius goes to p3 for the three loiter commands and to p2 for CmdLoiterToAlt. Any
        /// other id is written back unchanged but still raises a Modify notification.
        /// </summary>
        public void ModifyLoiterRadius(int wpID, float radius)
        {
            Locationwp wp = _waypoints[wpID].Waypoint;
            switch (wp.id)
            {
                case CmdLoiterUnlimited:
                case CmdLoiterTurns:
                case CmdLoiterTime:
                    wp.p3 = radius;
                    break;
                case CmdLoiterToAlt:
                    wp.p2 = radius;
                    break;
            }
            _waypoints[wpID].Waypoint = wp;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// Moves the selected item and reports the move as a user action, with the notification
        /// raised.
        /// </summary>
        public void ModifyPosition(PointLatLngAlt pnew)
        {
            ModifyPosition(_selectedWaypoint, pnew, true, false);
        }

        /// <summary>
        /// A negative index returns quietly; an index past the end throws from the list indexer.
        /// </summary>
        public void ModifyPosition(int wpID, PointLatLngAlt pnew, bool userAction = true, bool silent = false)
        {
            if (wpID < 0)
                return;
            _waypoints[wpID].Position = pnew;
            Locationwp previous = _waypoints[wpID].Waypoint;
            Locationwp wp = previous;
            wp.lat = pnew.Lat;
            wp.lng = pnew.Lng;
            // A NaN altitude in pnew keeps the item's current altitude, so only lat and lng move.
            if (!double.IsNaN(pnew.Alt))
                wp.alt = (float)pnew.Alt;
            // For CmdDoSetRoiLocation any altitude from pnew is overridden by srtm.getAltitude at
            // the new point.
            if (wp.id == CmdDoSetRoiLocation)
                wp.alt = (float)srtm.getAltitude(wp.lat, wp.lng, 16d).alt;
            _waypoints[wpID].Waypoint = wp;
            // The user-action event is raised before the change notification and does not depend
            // on silent. It carries the Waypoint state before and after the move.
            if (userAction)
                UserActionPerformed?.Invoke(this, new EventArgsUserAction { isUserAction = true, Action = new UserAction { type = USER_ACTION_TYPE.MODIFIED_POSITION, waypointID = wpID, prevWaypointState = previous, newWaypointState = wp } });
            if (!silent)
                OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// Swapped is notified with ItemID -1, so all tags are renumbered. Equal indexes swap an
        /// item with itself and still notify.
        /// </summary>
        public void SwapWaypoints(int indexA, int indexB)
        {
            GenericMissionItem item = _waypoints[indexA];
            _waypoints[indexA] = _waypoints[indexB];
            _waypoints[indexB] = item;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Swapped, ItemID = -1 });
        }

        /// <summary>
        /// Tags mark only the first generated waypoint of each item, so a tag that falls inside a
        /// survey's generated range matches no item and gives null. If two items share a tag, as
        /// after a complex item that generates no waypoints, FindLast returns the later one.
        /// </summary>
        public GenericMissionItem GetWaypointByTag(int tag)
        {
            return _waypoints.FindLast(x => x.WaypointTag == tag);
        }

        /// <summary>
        /// Returns -1 when no item carries the tag.
        /// </summary>
        public int GetWaypointIndexByTag(int tag)
        {
            return _waypoints.FindLastIndex(x => x.WaypointTag == tag);
        }

        /// <summary>
        /// Throws IndexOutOfRangeException rather than returning null.
        /// </summary>
        public GenericMissionItem GetWaypoint(int id)
        {
            if (id >= 0 && id < _waypoints.Count)
                return _waypoints[id];
            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// With no waypoints the selection is 0 or -1, and both throw.
        /// </summary>
        public GenericMissionItem GetCurrentWaypoint()
        {
            return GetWaypoint(_selectedWaypoint);
        }

        public GenericMissionItem GetLastWaypoint()
        {
            if (_waypoints.Count > 0)
                return _waypoints[_waypoints.Count - 1];
            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// TrimExcess releases the old capacity. The Reset notification renumbers tags over the
        /// empty list and leaves HomePosition as it was.
        /// </summary>
        public void ClearWaypoints()
        {
            _waypoints.Clear();
            _waypoints.TrimExcess();
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Reset, ItemID = -1 });
        }

        public void ClearGeofences()
        {
            _geofences.Clear();
            _geofences.TrimExcess();
            OnCollectionChanged(_geofences, new CollectionChangedEventArguments { Action = Action.Reset, ItemID = -1 });
        }

        public void ClearRallyPoints()
        {
            _rallypoints.Clear();
            _rallypoints.TrimExcess();
            OnCollectionChanged(_rallypoints, new CollectionChangedEventArguments { Action = Action.Reset, ItemID = -1 });
        }

        /// <summary>
        /// Empties all three lists and the filename but leaves _selectedWaypoint and HomePosition.
        /// The download passes true so the empty state is not announced; it raises its own Load
        /// notification at the end.
        /// </summary>
        public void ClearMission(bool downloading = false)
        {
            _waypoints.Clear();
            _geofences.Clear();
            _rallypoints.Clear();
            MissionFilename = "";
            if (!downloading)
                OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Reset, ItemID = -1 });
        }

        /// <summary>
        /// Throws when the selection lies outside the list, including -1 after the list has become
        /// empty.
        /// </summary>
        public void DeleteCurrentWaypoint()
        {
            if (_selectedWaypoint < 0 || _selectedWaypoint >= _waypoints.Count)
                throw new IndexOutOfRangeException();
            int index = _selectedWaypoint;
            _waypoints.RemoveAt(index);
            // The last item's deletion selects the new last one.
            if (_selectedWaypoint >= _waypoints.Count)
                _selectedWaypoint = _waypoints.Count - 1;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Remove, ItemID = index });
        }

        /// <summary>
        /// Unlike DeleteCurrentWaypoint, a bad index is ignored without an exception. The selection
        /// is pulled back only when it falls past the new end, so deleting an item before the
        /// selection leaves the index unchanged, and it then points at the following item.
        /// </summary>
        public void DeleteWaypoint(int index, bool silent = false)
        {
            if (index < 0 || index >= _waypoints.Count)
                return;
            _waypoints.RemoveAt(index);
            if (_selectedWaypoint >= _waypoints.Count)
                _selectedWaypoint = _waypoints.Count - 1;
            if (silent)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Remove, ItemID = index });
        }

        /// <summary>
        /// Copies from, keeping its frame and any other fields not set here, turns it into a plain
        /// waypoint and places it halfway along the bearing between the two points at their mean
        /// altitude. Example: altitudes 100 and 140 give 120, and the position is start.newpos at
        /// half of start.GetDistance(end) along start.GetBearing(end).
        /// </summary>
        private static Locationwp CreateMidpointWaypoint(Locationwp from, Locationwp to)
        {
            Locationwp wp = from;
            wp.id = CmdWaypoint;
            PointLatLngAlt start = new PointLatLngAlt(from.lat, from.lng, from.alt);
            PointLatLngAlt end = new PointLatLngAlt(to.lat, to.lng, to.alt);
            double altitude = start.Alt + (end.Alt - start.Alt) / 2d;
            double bearing = start.GetBearing(end);
            double distance = start.GetDistance(end);
            PointLatLngAlt middle = start.newpos(bearing, distance / 2d);
            wp.lat = middle.Lat;
            wp.lng = middle.Lng;
            wp.alt = (float)altitude;
            wp.p1 = 0f;
            wp.p2 = 0f;
            wp.p3 = 0f;
            wp.p4 = float.NaN;
            return wp;
        }

        /// <summary>
        /// Inserts a midpoint between the selected item and the nearest navigation command before
        /// it, at the selected index, so the selected item moves down by one. Throws when the
        /// selection is 0 or -1. If no navigation command is found, previous stays the item
        /// directly before the selection.
        /// </summary>
        public int InsertWaypointBefore()
        {
            if (_selectedWaypoint - 1 < 0)
                throw new IndexOutOfRangeException();

            int offset = 1;
            Locationwp previous = _waypoints[_selectedWaypoint - 1].Waypoint;
            int index = _selectedWaypoint - 1;
            while (index >= 0)
            {
                if (Common.isNavigationCommand(_waypoints[index].Waypoint))
                {
                    previous = _waypoints[index].Waypoint;
                    // The route leaves a survey or corridor from the last point of its Grid, so
                    // that point is used instead of the item's own position.
                    if (IsComplexCommand(previous.id))
                    {
                        PointLatLngAlt gridEnd = _waypoints[index].Grid.Last();
                        previous.lat = gridEnd.Lat;
                        previous.lng = gridEnd.Lng;
                        previous.alt = (float)gridEnd.Alt;
                    }
                    break;
                }
                index--;
                offset++;
            }

            Locationwp current = _waypoints[_selectedWaypoint].Waypoint;
            Locationwp inserted = CreateMidpointWaypoint(previous, current);
            _waypoints.Insert(_selectedWaypoint, new SimpleMissionItem { Waypoint = inserted });
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Insert, ItemID = _selectedWaypoint });
            // The sum equals the selected index, the new item's position. Example: with selection
            // 5 and the nearest navigation command at 2, the loop stops at index 2 with offset 3,
            // returning 5; with none found, index -1 and offset 6 also give 5.
            return index + offset;
        }

        /// <summary>
        /// Puts a midpoint between the selected item and the next navigation command after it.
        /// Throws when no item follows the selection.
        /// </summary>
        public int InsertWaypointAfter()
        {
            if (_selectedWaypoint + 1 >= _waypoints.Count)
                throw new IndexOutOfRangeException();

            Locationwp current = _waypoints[_selectedWaypoint].Waypoint;
            int index = _selectedWaypoint + 1;
            // If no navigation command follows, next stays the item right after the selection and
            // index ends at Count.
            Locationwp next = _waypoints[_selectedWaypoint + 1].Waypoint;
            while (index < _waypoints.Count)
            {
                if (Common.isNavigationCommand(_waypoints[index].Waypoint))
                {
                    next = _waypoints[index].Waypoint;
                    // The route enters a survey or corridor at the first point of its Grid, so the
                    // midpoint aims there.
                    if (IsComplexCommand(next.id))
                    {
                        PointLatLngAlt gridStart = _waypoints[index].Grid.First();
                        next.lat = gridStart.Lat;
                        next.lng = gridStart.Lng;
                        next.alt = (float)gridStart.Alt;
                    }
                    break;
                }
                index++;
            }

            Locationwp inserted = CreateMidpointWaypoint(current, next);
            // When other items lie between the selection and the next navigation command, the new
            // item goes right before that command, after those items. Example: selection 2,
            // non-navigation items at 3 and 4 and a waypoint at 5 insert at 5 and return 5. With
            // no navigation command after them, index is Count and the item is appended.
            if (Math.Abs(_selectedWaypoint - index) > 1)
            {
                _waypoints.Insert(index, new SimpleMissionItem { Waypoint = inserted });
                OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Insert, ItemID = index });
                return index;
            }

            // With the next navigation command directly after the selection, the item goes right
            // after it. The notification carries the selected index, and the new item's index is
            // returned.
            _waypoints.Insert(_selectedWaypoint + 1, new SimpleMissionItem { Waypoint = inserted });
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Insert, ItemID = _selectedWaypoint });
            return _selectedWaypoint + 1;
        }

        /// <summary>
        /// Reverses the item order, then turns a VTOL land now first into a VTOL takeoff and a VTOL
        /// takeoff now last into a VTOL land, so the reversed route begins and ends the right way
        /// round. Each ModifyCommand and ModifyAltitude call here raises its own Modify
        /// notification before the final Reverse one.
        /// </summary>
        public void ReverseMission()
        {
            if (_waypoints.Count <= 0)
                return;

            _waypoints.Reverse();
            // The land's altitude is read before ModifyCommand, whose SetDefaultValues already
            // raises a zero altitude to 35 m.
            if (_waypoints[0].Waypoint.id == CmdVtolLand)
            {
                bool hadNoAltitude = _waypoints[0].Waypoint.alt == 0f;
                ModifyCommand(0, CmdVtolTakeoff);
                // The new takeoff borrows the altitude of the old takeoff, now last, if there is
                // one, otherwise 35. This has to be read before the block below turns that last
                // item into a land.
                float takeoffAltitude = 35f;
                if (_waypoints[_waypoints.Count - 1].Waypoint.id == CmdVtolTakeoff)
                    takeoffAltitude = _waypoints[_waypoints.Count - 1].Waypoint.alt;
                if (hadNoAltitude)
                    ModifyAltitude(0, takeoffAltitude, false);
            }
            // The old takeoff, now last, becomes a VTOL land at altitude 0.
            if (_waypoints[_waypoints.Count - 1].Waypoint.id == CmdVtolTakeoff)
            {
                ModifyCommand(_waypoints.Count - 1, CmdVtolLand);
                if (_waypoints[_waypoints.Count - 1].Waypoint.alt > 0f)
                    ModifyAltitude(_waypoints.Count - 1, 0f, false);
            }
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments { Action = Action.Reverse, ItemID = -1 });
        }

        /// <summary>
        /// Flattens the plan into the sequence the autopilot receives: a complex item adds its
        /// generated waypoints in place and any other item adds its own Waypoint. While tags are
        /// current, an item's tag is the position of its first entry here.
        /// </summary>
        public List<Locationwp> GeneratePlainMission()
        {
            List<Locationwp> plain = new List<Locationwp>();
            foreach (GenericMissionItem item in _waypoints)
            {
                if (IsComplexCommand(item.Waypoint.id))
                    plain.AddRange(item.GenerateWaypoints());
                else
                    plain.Add(item.Waypoint);
            }
            return plain;
        }

        /// <summary>
        /// Integer percentage of done over total, capped at the bar's Maximum and set through
        /// ControlPropertyHelper.SetControlPropertyThreadSafe. Example: 3 of 8 gives 37. Callers
        /// call it only inside loops that run when their count is positive, so total is not 0
        /// there.
        /// </summary>
        private static void ReportProgress(ProgressBar progressBar, int done, int total)
        {
            int percent = done * 100 / total;
            ControlPropertyHelper.SetControlPropertyThreadSafe(progressBar, "Value", Math.Min(percent, progressBar.Maximum));
        }

        /// <summary>
        /// Returns at once while another transfer runs. downloadWPS_MAV handles its own errors and
        /// returns normally, so the flag is cleared afterwards.
        /// </summary>
        public void DownloadWPS(ProgressBar progressBar)
        {
            if (_syncInProgress)
                return;
            _syncInProgress = true;
            downloadWPS_MAV(progressBar);
            _syncInProgress = false;
        }

        /// <summary>
        /// Reads the mission, fence and rally lists in that order, acknowledging each, into lists
        /// emptied by ClearMission(true). A closed link returns before anything is cleared. After a
        /// completed read or a caught exception, the method selects item 0, raises Load and clears
        /// the dirty flag; the two failure returns in the mission loop clear the plan and skip that
        /// step.
        /// </summary>
        private void downloadWPS_MAV(ProgressBar progressBar)
        {
            try
            {
                MAVLinkInterface mav = MainView.MavInterface;
                // Returns before the plan is cleared, so a closed link keeps the plan and its
                // unsaved edits.
                if (!mav.BaseStream.IsOpen)
                {
                    DarkMessageBox.ShowWarning("Please connect first!", "Warning", DarkDialogButton.Ok);
                    return;
                }

                ClearMission(true);

                byte missionType = MissionTypeMission;
                int waypointCount = mav.getWaypointCount(missionType);
                for (ushort i = 0; i < waypointCount; i++)
                {
                    ReportProgress(progressBar, i, waypointCount);
                    Locationwp wp = mav.getWaypoint(i, missionType);
                    // One item is added per step, so the list length equals i before each add;
                    // otherwise the download is abandoned and the plan cleared.
                    if (_waypoints.Count == i)
                    {
                        _waypoints.Add(new SimpleMissionItem(new PointLatLngAlt(wp.lat, wp.lng, wp.alt)) { Waypoint = wp });
                    }
                    else
                    {
                        DarkMessageBox.ShowError("Mission download failed. Please check connection and try again...", "Download failed", DarkDialogButton.Close);
                        ClearMission(false);
                        return;
                    }
                }
                if (waypointCount != _waypoints.Count)
                {
                    DarkMessageBox.ShowError("Not all waypoints are downloaded from UAV. Please check connection and try again...", "Download failed", DarkDialogButton.Ok);
                    ClearMission(false);
                    return;
                }
                // The acknowledgement closes each list's transfer before the next list is
                // requested.
                mav.sendMissionAck(missionType);

                missionType = MissionTypeFence;
                int fenceCount = mav.getWaypointCount(missionType);
                for (ushort i = 0; i < fenceCount; i++)
                {
                    GeoFence fence = new GeoFence(mav.getWaypoint(i, missionType));
                    // A circle or other fence is one item. A polygon arrives as p1 consecutive
                    // items, one per vertex; the first vertex is the item just read and the rest
                    // are fetched here by advancing the shared counter i, so the outer loop
                    // resumes after the polygon. Example: a 4-vertex polygon at items 0 to 3 reads
                    // items 1, 2 and 3 here, and the outer loop continues at 4.
                    if (!IsPolygonFence(fence.Waypoint.id))
                    {
                        ReportProgress(progressBar, i, fenceCount);
                    }
                    else
                    {
                        fence.Bounds.Add(new PointLatLngAlt(fence.Waypoint.lat, fence.Waypoint.lng, fence.Waypoint.alt));
                        for (int vertexIndex = 1; vertexIndex < fence.Waypoint.p1; vertexIndex++)
                        {
                            i++;
                            Locationwp vertex = mav.getWaypoint(i, missionType);
                            fence.Bounds.Add(new PointLatLngAlt(vertex.lat, vertex.lng, vertex.alt));
                            ReportProgress(progressBar, i, fenceCount);
                        }
                    }
                    _geofences.Add(fence);
                }
                mav.sendMissionAck(missionType);

                missionType = MissionTypeRally;
                int rallyCount = mav.getWaypointCount(missionType);
                for (ushort i = 0; i < rallyCount; i++)
                {
                    Locationwp rally = mav.getWaypoint(i, missionType);
                    // A rally point arriving out of step is skipped and logged as a warning in the
                    // vehicle's message list; the download goes on.
                    if (_rallypoints.Count == i)
                        _rallypoints.Add(new RallyPoint(rally));
                    else
                        mav.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[WARN]:\tWrong rallypoints sequence.");
                }
                mav.sendMissionAck(missionType);
            }
            catch
            {
                // Any exception from the link is reported as a timeout, and the partly read plan
                // is cleared.
                DarkMessageBox.ShowWarning("Autopilot: Operation timeout. Please retry...", "Warning", DarkDialogButton.Ok);
                ClearMission(false);
            }

            _selectedWaypoint = 0;
            OnCollectionChanged(this, new CollectionChangedEventArguments { Action = Action.Load, ItemID = _selectedWaypoint });
            _isDirty = false;
        }

        /// <summary>
        /// Uploads the flattened mission. The dirty flag is cleared only when every stage of the
        /// upload returns success.
        /// </summary>
        public void UploadWPS(ProgressBar progressBar)
        {
            if (_syncInProgress)
                return;
            _syncInProgress = true;
            List<Locationwp> waypoints = GeneratePlainMission();
            if (uploadWPS_MAV(waypoints, progressBar))
                _isDirty = false;
            _syncInProgress = false;
        }

        /// <summary>
        /// Sends the mission, fence and rally lists in that order; each is announced with
        /// setWaypointCount and followed by sendMissionAck, the rally one only when rally points
        /// exist. Returns false without a message on a closed link, false with a message on a
        /// refusal it does not retry, and false on any exception.
        /// </summary>
        private bool uploadWPS_MAV(List<Locationwp> waypoints, ProgressBar progressBar)
        {
            MAVLinkInterface mav = MainView.MavInterface;
            if (!mav.BaseStream.IsOpen)
                return false;

            try
            {
                ushort waypointCount = (ushort)waypoints.Count;
                MAVLink.MAV_FRAME frame;
                byte missionType = MissionTypeMission;
                mav.setWaypointCount(waypointCount, missionType);

                for (int i = 0; i < waypoints.Count; i++)
                {
                    Locationwp wp = waypoints[i];
                    // Each mission item is sent 100 ms after the previous one, so a 50-item
                    // mission takes at least 5 s.
                    Thread.Sleep(100);
                    ReportProgress(progressBar, i, waypoints.Count);
                    // The frame sent comes from Common.getWaypointFrame, given the command id and
                    // the stored frame.
                    frame = Common.getWaypointFrame(wp.id, (MAVLink.MAV_FRAME)wp.frame);
                    MAVLink.MAV_MISSION_RESULT result = mav.setWaypoint(wp, (ushort)i, frame, 1, 1, missionType);
                    switch (result)
                    {
                        case MAVLink.MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED:
                            break;
                        // On an error result, a partial update from this index to the end is
                        // requested and the item is sent again, this time with 0 as the fifth
                        // argument.
                        case MAVLink.MAV_MISSION_RESULT.MAV_MISSION_ERROR:
                            mav.setWPPartialUpdate((ushort)i, waypointCount);
                            mav.setWaypoint(wp, (ushort)i, frame, 0, 1, missionType);
                            break;
                        case MAVLink.MAV_MISSION_RESULT.MAV_MISSION_NO_SPACE:
                            DarkMessageBox.ShowWarning("Upload failed, please reduce the number of wp's", "Warning", DarkDialogButton.Ok);
                            return false;
                        case MAVLink.MAV_MISSION_RESULT.MAV_MISSION_INVALID:
                            DarkMessageBox.ShowError("Upload failed, mission was rejected by the UAV,\n item had a bad option wp# " + i + " " + result, "Error", DarkDialogButton.Ok);
                            return false;
                        case MAVLink.MAV_MISSION_RESULT.MAV_MISSION_INVALID_SEQUENCE:
                            // The autopilot asked for a different item. The loop continues from
                            // the requested number, as i is incremented after break; a request
                            // for item 0 sends item 0 again.
                            i = mav.getRequestedWPNo() - 1;
                            if (i < -1)
                                i = -1;
                            break;
                        case MAVLink.MAV_MISSION_RESULT.MAV_MISSION_DENIED:
                            DarkMessageBox.ShowError("Upload waypoints error. Denied.", "Mission upload error.", DarkDialogButton.Ok);
                            return false;
                        default:
                            DarkMessageBox.ShowError("Upload wps failed " + (MAVLink.MAV_CMD)wp.id + " " + result, "Error", DarkDialogButton.Ok);
                            return false;
                    }
                }
                mav.sendMissionAck(missionType);
                // The current mission item is set to the first one only when the mission holds at
                // least one item.
                if (waypoints.Count > 0)
                    mav.setWPCurrent(0);

                missionType = MissionTypeFence;
                // Fence items counted as they go over the link: one per polygon vertex and one per
                // circle; fences with other ids are not sent. Example: a 5-vertex polygon and two
                // circles give 7.
                ushort fenceItemCount = 0;
                foreach (GeoFence fence in _geofences)
                {
                    if (IsPolygonFence(fence.Waypoint.id))
                        fenceItemCount += (ushort)fence.Bounds.Count;
                    else if (IsCircleFence(fence.Waypoint.id))
                        fenceItemCount++;
                }
                mav.setWaypointCount(fenceItemCount, missionType);

                if (fenceItemCount > 0)
                {
                    ushort sequence = 0;
                    foreach (GeoFence fence in _geofences)
                    {
                        // Items sent are measured against the number of fences, so the percentage
                        // can exceed 100 and is capped by ReportProgress.
                        ReportProgress(progressBar, sequence, _geofences.Count);
                        if (IsPolygonFence(fence.Waypoint.id))
                        {
                            for (int vertexIndex = 0; vertexIndex < fence.Bounds.Count; vertexIndex++)
                            {
                                PointLatLngAlt point = fence.Bounds[vertexIndex];
                                // Each vertex is sent as the fence's Waypoint with lat and lng
                                // replaced by that vertex and p1 set to the vertex count, the form
                                // the download loop reassembles into one polygon.
                                Locationwp vertex = fence.Waypoint;
                                vertex.lat = point.Lat;
                                vertex.lng = point.Lng;
                                vertex.p1 = fence.Bounds.Count;
                                MAVLink.MAV_MISSION_RESULT result = mav.setWaypoint(vertex, sequence++, MAVLink.MAV_FRAME.GLOBAL, 0, 1, missionType);
                                ReportProgress(progressBar, sequence, fence.Bounds.Count);
                                switch (result)
                                {
                                    case MAVLink.MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED:
                                        break;
                                    case MAVLink.MAV_MISSION_RESULT.MAV_MISSION_NO_SPACE:
                                        DarkMessageBox.ShowWarning("Geofence upload failed, please try again.", "Warning", DarkDialogButton.Ok);
                                        return false;
                                    case MAVLink.MAV_MISSION_RESULT.MAV_MISSION_INVALID:
                                        DarkMessageBox.ShowError("Geofence upload failed, mission was rejected by the UAV,\n item had a bad option wp# " + vertexIndex + " " + result, "Error", DarkDialogButton.Ok);
                                        return false;
                                    case MAVLink.MAV_MISSION_RESULT.MAV_MISSION_INVALID_SEQUENCE:
                                        // The request counts over the whole fence list: back to
                                        // the requested vertex of this polygon and its number.
                                        vertexIndex += mav.getRequestedWPNo() - sequence;
                                        sequence = (ushort)mav.getRequestedWPNo();
                                        break;
                                    case MAVLink.MAV_MISSION_RESULT.MAV_MISSION_DENIED:
                                        DarkMessageBox.ShowError("Geofence upload finished with error.", "Mission upload error.", DarkDialogButton.Ok);
                                        return false;
                                    default:
                                        DarkMessageBox.ShowError("Upload geofence failed: " + result, "Error", DarkDialogButton.Ok);
                                        return false;
                                }
                            }
                        }
                        else if (IsCircleFence(fence.Waypoint.id))
                        {
                            // A circle goes as a single item with its centre and the radius in p1.
                            mav.setWaypoint(fence.Waypoint, sequence++, MAVLink.MAV_FRAME.GLOBAL, 0, 1, missionType);
                        }
                    }
                }
                mav.sendMissionAck(missionType);

                missionType = MissionTypeRally;
                int rallyIndex = 0;
                mav.setWaypointCount((ushort)_rallypoints.Count, missionType);
                foreach (RallyPoint rally in _rallypoints)
                {
                    ReportProgress(progressBar, rallyIndex, _rallypoints.Count);
                    // Rally points go one item each, with the frame from Common.getWaypointFrame
                    // and GLOBAL_RELATIVE_ALT as the frame passed to it.
                    frame = Common.getWaypointFrame(rally.Waypoint.id, MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT);
                    mav.setWaypoint(rally.Waypoint, (ushort)rallyIndex, frame, 0, 0, missionType);
                    rallyIndex++;
                }
                if (rallyIndex > 0)
                    mav.sendMissionAck(missionType);
            }
            catch
            {
                // Any exception in any stage ends the upload with false after the warning.
                DarkMessageBox.ShowWarning("Autopilot: Operation timeout. Please retry...", "Warning", DarkDialogButton.Ok);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses with the invariant culture. A string that does not parse, or null, yields 0, so a
        /// bad value loads as 0 instead of stopping the load.
        /// </summary>
        private static float ParseFloat(string value)
        {
            float result;
            float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result);
            return result;
        }

        /// <summary>
        /// Copies camera geometry and overlaps from the file's setting into the item's camera; a
        /// missing name becomes empty.
        /// </summary>
        private static void ApplyCamera(PhotoCamera camera, QGCameraSetting setting)
        {
            camera.focalLength = setting.focalLength;
            camera.sensorHeight = setting.sensorHeight;
            camera.sensorWidth = setting.sensorWidth;
            camera.imageHeight = setting.resolutionHeight;
            camera.imageWidth = setting.resolutionWidth;
            camera.Overlap = setting.imageFrontalOverlap;
            camera.Sidelap = setting.imageSideOverlap;
            camera.CameraPresetName = setting.name ?? "";
        }

        /// <summary>
        /// Builds a corridor from a file item. Its Waypoint sits at HomePosition's lat and lng at
        /// the grid altitude, the polygon points become Bounds at that altitude, and Position ends
        /// at the last point.
        /// </summary>
        private CorridorMissionItem LoadCorridor(QGMissionItem item, byte frame)
        {
            Locationwp wp = default(Locationwp);
            wp.id = CorridorCommand;
            wp.alt = item.grid.altitude;
            wp.lat = HomePosition.lat;
            wp.lng = HomePosition.lng;
            wp.frame = frame;

            CorridorMissionItem corridor = new CorridorMissionItem { Waypoint = wp };
            corridor.Altitude = item.grid.altitude;
            corridor.GridStartPoint = item.grid.entryLocation;
            corridor.TrigDist = item.cameraTriggerDistance;
            corridor.Spacing = item.grid.spacing;
            corridor.Width = item.grid.width;
            corridor.Overshoot = item.grid.turnAroundDistance;
            corridor.isGrid = item.grid.isGrid;
            corridor.frame = frame;
            for (int i = 0; i < item.polygon.Count; i++)
            {
                // Each polygon entry holds latitude then longitude as strings.
                PointLatLngAlt point = new PointLatLngAlt(ParseFloat(item.polygon[i][0]), ParseFloat(item.polygon[i][1]), corridor.Altitude);
                corridor.Bounds.Add(point);
                corridor.Position = point;
            }
            ApplyCamera(corridor.Camera, item.camera);
            return corridor;
        }

        /// <summary>
        /// Same pattern as LoadCorridor with the survey grid fields. UpdateCameraSettings runs
        /// after ApplyCamera, so it works from the loaded camera values.
        /// </summary>
        private SurveyMissionItem LoadSurvey(QGMissionItem item, byte frame)
        {
            Locationwp wp = default(Locationwp);
            wp.id = SurveyCommand;
            wp.alt = item.grid.altitude;
            wp.lat = HomePosition.lat;
            wp.lng = HomePosition.lng;
            wp.frame = frame;

            SurveyMissionItem survey = new SurveyMissionItem { Waypoint = wp };
            survey.Altitude = item.grid.altitude;
            survey.Altitude2 = item.grid.altitude2;
            survey.Angle = item.grid.angle;
            survey.DoCrosspattern = item.grid.doCrossPattern;
            survey.GridStartPoint = item.grid.entryLocation;
            survey.TrigDist = item.cameraTriggerDistance;
            survey.Spacing = item.grid.spacing;
            survey.Overshoot = item.grid.turnAroundDistance;
            survey.LaneSeparation = item.grid.laneSeparation;
            survey.frame = frame;
            for (int i = 0; i < item.polygon.Count; i++)
            {
                PointLatLngAlt point = new PointLatLngAlt(ParseFloat(item.polygon[i][0]), ParseFloat(item.polygon[i][1]), survey.Altitude);
                survey.Bounds.Add(point);
                survey.Position = point;
            }
            ApplyCamera(survey.Camera, item.camera);
            survey.UpdateCameraSettings();
            return survey;
        }

        /// <summary>
        /// Clears the plan with a Reset notification, then fills the three lists directly without
        /// per-item notifications and raises one Load at the end. That also happens when reading or
        /// parsing fails, and the lists then hold whatever was read before the failure.
        /// </summary>
        public void LoadFromFile(string file)
        {
            ClearMission(false);
            MissionFilename = file;
            _selectedWaypoint = 0;
            try
            {
                QGPlan plan = JsonConvert.DeserializeObject<QGPlan>(File.ReadAllText(file));

                if (plan.geoFence.polygons != null)
                {
                    foreach (QGGeofencePolygon polygon in plan.geoFence.polygons)
                    {
                        GeoFence fence = new GeoFence();
                        fence.Bounds = new List<PointLatLngAlt>();
                        for (int i = 0; i < polygon.polygon.Count; i++)
                        {
                            // Polygon vertices are loaded at altitude 0.
                            PointLatLngAlt point = new PointLatLngAlt(ParseFloat(polygon.polygon[i][0]), ParseFloat(polygon.polygon[i][1]), 0d);
                            fence.Bounds.Add(point);
                        }
                        // The fence Waypoint carries only the id; lat, lng and p1 stay at their
                        // defaults, and the upload writes lat, lng and p1 for each vertex from
                        // Bounds.
                        Locationwp wp = default(Locationwp);
                        wp.id = polygon.exclusion ? FencePolygonExclusion : FencePolygonInclusion;
                        fence.Waypoint = wp;
                        _geofences.Add(fence);
                    }
                }

                if (plan.geoFence.circles != null)
                {
                    foreach (QGGeofenceCircle circle in plan.geoFence.circles)
                    {
                        GeoFence fence = new GeoFence();
                        fence.Bounds = new List<PointLatLngAlt>();
                        // A circle's _params hold latitude, longitude and radius in that order, as
                        // SaveToFile writes them.
                        float lat = ParseFloat(circle._params[0]);
                        float lng = ParseFloat(circle._params[1]);
                        float radius = ParseFloat(circle._params[2]);
                        Locationwp wp = default(Locationwp);
                        wp.id = circle.exclusion ? FenceCircleExclusion : FenceCircleInclusion;
                        wp.lat = lat;
                        wp.lng = lng;
                        wp.p1 = radius;
                        fence.Waypoint = wp;
                        _geofences.Add(fence);
                    }
                }

                if (plan.rallyPoints.points != null)
                {
                    foreach (QGRallyPoint rally in plan.rallyPoints.points)
                        _rallypoints.Add(new RallyPoint(new PointLatLngAlt(rally.point[0], rally.point[1], rally.point[2])));
                }

                foreach (QGMissionItem item in plan.mission.items)
                {
                    // Items of a version 1 file all use the GLOBAL_RELATIVE_ALT frame; other
                    // versions keep each item's own frame.
                    byte frame = plan.version != 1 ? (byte)item.frame : (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT;
                    // Complex items other than corridor and survey are skipped.
                    if (item.type == "ComplexItem")
                    {
                        if (item.complexItemType == "corridor")
                            _waypoints.Add(LoadCorridor(item, frame));
                        else if (item.complexItemType == "survey")
                            _waypoints.Add(LoadSurvey(item, frame));
                    }
                    else
                    {
                        Locationwp wp = default(Locationwp);
                        wp.id = (ushort)item.command;
                        // A simple item's _params hold p1 to p4 and then lat, lng and alt.
                        // Example: ["0","0","0","NaN","47.1","8.2","100"] loads with p4 NaN at
                        // 47.1, 8.2 and altitude 100.
                        double.TryParse(item._params[4], NumberStyles.Any, CultureInfo.InvariantCulture, out wp.lat);
                        double.TryParse(item._params[5], NumberStyles.Any, CultureInfo.InvariantCulture, out wp.lng);
                        wp.alt = ParseFloat(item._params[6]);
                        wp.p1 = ParseFloat(item._params[0]);
                        wp.p2 = ParseFloat(item._params[1]);
                        wp.p3 = ParseFloat(item._params[2]);
                        wp.p4 = ParseFloat(item._params[3]);
                        wp.frame = frame;
                        _waypoints.Add(new SimpleMissionItem(new PointLatLngAlt(wp.lat, wp.lng, wp.alt)) { Waypoint = wp });
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed load is logged only; no message is shown.
                MainView.log.Error("Mission: Load mission from file failed", ex);
            }

            OnCollectionChanged(this, new CollectionChangedEventArguments { Action = Action.Load, ItemID = -1 });
        }

        /// <summary>
        /// The reverse of ApplyCamera. Focal length and image size are cast to int, dropping any
        /// fraction: 4.5 becomes 4.
        /// </summary>
        private static QGCameraSetting CreateCameraSetting(PhotoCamera camera)
        {
            QGCameraSetting setting = new QGCameraSetting();
            setting.focalLength = (int)camera.focalLength;
            setting.sensorHeight = camera.sensorHeight;
            setting.sensorWidth = camera.sensorWidth;
            setting.resolutionHeight = (int)camera.imageHeight;
            setting.resolutionWidth = (int)camera.imageWidth;
            setting.imageFrontalOverlap = camera.Overlap;
            setting.imageSideOverlap = camera.Sidelap;
            setting.name = camera.CameraPresetName;
            return setting;
        }

        /// <summary>
        /// Writes each point as latitude and longitude strings in the invariant culture. Altitude
        /// is not written, and LoadFromFile reads these pairs back.
        /// </summary>
        private static List<List<string>> BoundsToPolygon(IEnumerable<PointLatLngAlt> bounds)
        {
            List<List<string>> polygon = new List<List<string>>();
            foreach (PointLatLngAlt point in bounds)
            {
                List<string> vertex = new List<string>();
                vertex.Add(point.Lat.ToString(CultureInfo.InvariantCulture));
                vertex.Add(point.Lng.ToString(CultureInfo.InvariantCulture));
                polygon.Add(vertex);
            }
            return polygon;
        }

        /// <summary>
        /// Writes plan version 2. Errors are logged and shown, not thrown, and MissionFilename is
        /// set only when the write succeeds.
        /// </summary>
        public void SaveToFile(string file)
        {
            try
            {
                QGPlan plan = new QGPlan();
                plan.fileType = "Plan";
                plan.groundStation = "TORSAFEN";
                plan.version = 2;
                plan.geoFence = new QGGeofence();
                plan.geoFence.polygons = new List<QGGeofencePolygon>();
                plan.geoFence.circles = new List<QGGeofenceCircle>();

                // All polygons are written before all circles, whatever their order in _geofences,
                // so a save and reload groups the fence list by shape.
                foreach (GeoFence fence in _geofences)
                {
                    if (IsPolygonFence(fence.Waypoint.id))
                    {
                        QGGeofencePolygon polygon = new QGGeofencePolygon();
                        polygon.exclusion = fence.Waypoint.id == FencePolygonExclusion;
                        polygon.polygon = BoundsToPolygon(fence.Bounds);
                        plan.geoFence.polygons.Add(polygon);
                    }
                }

                foreach (GeoFence fence in _geofences)
                {
                    if (IsCircleFence(fence.Waypoint.id))
                    {
                        QGGeofenceCircle circle = new QGGeofenceCircle();
                        circle._params = new List<string>();
                        circle.exclusion = fence.Waypoint.id == FenceCircleExclusion;
                        Locationwp wp = fence.Waypoint;
                        circle._params.Add(wp.lat.ToString(CultureInfo.InvariantCulture));
                        circle._params.Add(wp.lng.ToString(CultureInfo.InvariantCulture));
                        circle._params.Add(wp.p1.ToString(CultureInfo.InvariantCulture));
                        plan.geoFence.circles.Add(circle);
                    }
                }

                // Each rally point is written as latitude, longitude and altitude.
                plan.rallyPoints = new QGRallyPoints();
                plan.rallyPoints.version = 2;
                plan.rallyPoints.points = new List<QGRallyPoint>();
                foreach (RallyPoint rally in _rallypoints)
                {
                    QGRallyPoint point = new QGRallyPoint();
                    point.point = new float[] { (float)rally.Waypoint.lat, (float)rally.Waypoint.lng, rally.Waypoint.alt };
                    plan.rallyPoints.points.Add(point);
                }

                // These mission header values are fixed here and do not come from the plan.
                plan.mission = new QGMission();
                plan.mission.cruiseSpeed = 18;
                plan.mission.firmwareType = (int)MAVLink.MAV_AUTOPILOT.PX4;
                plan.mission.hoverSpeed = 5;
                plan.mission.items = new List<QGMissionItem>();
                plan.mission.vehicleType = 20;
                plan.mission.version = 2;

                foreach (GenericMissionItem missionItem in _waypoints)
                {
                    switch (missionItem.Waypoint.id)
                    {
                        // The survey angle and turn-around distance are written as ints, dropping
                        // fractions.
                        case SurveyCommand:
                        {
                            SurveyMissionItem survey = missionItem as SurveyMissionItem;
                            QGMissionItem item = new QGMissionItem();
                            item.autoContinue = true;
                            item.command = missionItem.Waypoint.id;
                            item.frame = survey.frame;
                            item.complexItemType = "survey";
                            item.grid = new QGGrid();
                            item.camera = CreateCameraSetting(survey.Camera);
                            item.grid.altitude = (float)survey.Altitude;
                            item.grid.altitude2 = (float)survey.Altitude2;
                            item.grid.doCrossPattern = survey.DoCrosspattern;
                            item.grid.angle = (int)survey.Angle;
                            item.grid.entryLocation = survey.GridStartPoint;
                            item.cameraTriggerDistance = (float)survey.TrigDist;
                            item.grid.spacing = (float)survey.Spacing;
                            item.grid.turnAroundDistance = (int)survey.Overshoot;
                            item.grid.laneSeparation = survey.LaneSeparation;
                            item.polygon = BoundsToPolygon(survey.Bounds);
                            item.type = "ComplexItem";
                            plan.mission.items.Add(item);
                            break;
                        }
                        case CorridorCommand:
                        {
                            CorridorMissionItem corridor = missionItem as CorridorMissionItem;
                            QGMissionItem item = new QGMissionItem();
                            item.autoContinue = true;
                            item.command = missionItem.Waypoint.id;
                            item.frame = corridor.frame;
                            item.complexItemType = "corridor";
                            item.grid = new QGGrid();
                            item.camera = CreateCameraSetting(corridor.Camera);
                            item.grid.altitude = (float)corridor.Altitude;
                            item.grid.entryLocation = corridor.GridStartPoint;
                            item.cameraTriggerDistance = (float)corridor.TrigDist;
                            item.grid.spacing = (float)corridor.Spacing;
                            item.grid.width = (int)corridor.Width;
                            item.grid.turnAroundDistance = (int)corridor.Overshoot;
                            item.grid.isGrid = corridor.isGrid;
                            item.polygon = BoundsToPolygon(corridor.Bounds);
                            item.type = "ComplexItem";
                            plan.mission.items.Add(item);
                            break;
                        }
                        default:
                        {
                            // A simple item writes p1 to p4, lat, lng and alt as seven
                            // invariant-culture strings, the order LoadFromFile reads.
                            Locationwp wp = missionItem.Waypoint;
                            QGMissionItem item = new QGMissionItem();
                            item.autoContinue = true;
                            item.command = wp.id;
                            item.frame = wp.frame;
                            item._params = new List<string>();
                            item._params.Add(wp.p1.ToString(CultureInfo.InvariantCulture));
                            item._params.Add(wp.p2.ToString(CultureInfo.InvariantCulture));
                            item._params.Add(wp.p3.ToString(CultureInfo.InvariantCulture));
                            item._params.Add(wp.p4.ToString(CultureInfo.InvariantCulture));
                            item._params.Add(wp.lat.ToString(CultureInfo.InvariantCulture));
                            item._params.Add(wp.lng.ToString(CultureInfo.InvariantCulture));
                            item._params.Add(wp.alt.ToString(CultureInfo.InvariantCulture));
                            item.type = "SimpleItem";
                            plan.mission.items.Add(item);
                            break;
                        }
                    }
                }

                // The planned home is HomePosition, whose altitude came from srtm.getAltitude at
                // the first item.
                plan.mission.plannedHomePosition = new List<string>();
                plan.mission.plannedHomePosition.Add(HomePosition.lat.ToString(CultureInfo.InvariantCulture));
                plan.mission.plannedHomePosition.Add(HomePosition.lng.ToString(CultureInfo.InvariantCulture));
                plan.mission.plannedHomePosition.Add(HomePosition.alt.ToString(CultureInfo.InvariantCulture));

                File.WriteAllText(file, JsonConvert.SerializeObject(plan, Formatting.Indented));
                MissionFilename = file;
            }
            catch (Exception ex)
            {
                MainView.log.Error("Mission: Save mission to file failed", ex);
                DarkMessageBox.ShowError("Mission could not be saved: " + ex.Message, "Save failed", DarkDialogButton.Ok);
            }
        }

        /// <summary>
        /// GetBytes adds no byte-order mark, so each call writes only the UTF-8 bytes of value. A
        /// null stream is skipped.
        /// </summary>
        private void addCSVText(FileStream fs, string value)
        {
            byte[] bytes = new UTF8Encoding(true).GetBytes(value);
            if (fs != null)
                fs.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Writes one semicolon-separated line per flattened waypoint, numbered from 1. AMSL is
        /// HomePosition.alt plus the waypoint's alt, and the feet column multiplies it by 3.281;
        /// home 420 and alt 100 give 520 and 1706.12. Exceptions reach the caller, unlike in
        /// SaveToFile.
        /// </summary>
        public void SaveToFile_CSV(string file)
        {
            FileStream stream = File.Create(file);
            addCSVText(stream, "Waypoint #;Lattitude;Longitude;AMSL(meter);AMSL(feets);\r\n");
            List<Locationwp> waypoints = GeneratePlainMission();
            int number = 0;
            foreach (Locationwp wp in waypoints)
            {
                number++;
                float amsl = HomePosition.alt + wp.alt;
                string line = number.ToString() + ";";
                line += wp.lat.ToString(CultureInfo.InvariantCulture) + ";";
                line += wp.lng.ToString(CultureInfo.InvariantCulture) + ";";
                line += amsl.ToString(CultureInfo.InvariantCulture) + ";";
                line += (amsl * 3.281f).ToString(CultureInfo.InvariantCulture) + ";";
                line += "\r\n";
                addCSVText(stream, line);
            }
            stream.Close();
        }

        /// <summary>
        /// ItemID is the index in the list passed as sender, or -1 when the change spans the whole
        /// list.
        /// </summary>
        public class CollectionChangedEventArguments : EventArgs
        {
            public Action Action { get; set; }
            public int ItemID { get; set; }
        }
        /// <summary>
        /// Kinds of change. Modify with a real index is the only kind for which OnCollectionChanged
        /// may leave the tags as they are.
        /// </summary>
        public enum Action
        {
            Add,
            Insert,
            Remove,
            Modify,
            Reverse,
            Load,
            Reset,
            Swapped,
            BoundChanged,
        }
    }
}
