/*
 * Keeps the latest decoded telemetry of one MAVLink vehicle and exposes it as display-ready
 * properties. UpdateCurrentState runs at most once per 50 ms unless forced. In that pass it takes
 * each cached message from the MAVState, copies it into a private struct field and usually clears
 * it from the cache. It also raises events when arming, flight mode or VTOL state changes, when an
 * ADSB vehicle arrives, or when telemetry is lost or regained. After that block, and on every
 * call, it invokes OnStateUpdateCallBack and notifies the attached observers. Most public
 * properties decode the stored structs on read with unit conversions, and several readers also
 * smooth values or update stored totals, so reading them changes state.
 */
using GMap.NET;
using MAVLink;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Utilities;
using Common;
using DLogger;


namespace torsaFen
{
    /// <summary>
    /// Serves both as the subject for AlveRio observers and as a source of ordinary .NET events;
    /// both are raised from UpdateCurrentState, and observers receive this instance itself rather
    /// than a copy.
    /// </summary>
    public class CurrentState : ICloneable, AlveRio.IUpdateSubject
    {
        /// <summary>
        /// Object that Handle Observers Collection
        /// </summary>
        private List<AlveRio.IUpdateObserver> _observers = new List<AlveRio.IUpdateObserver>();

        /// <summary>
        /// Attach a new Observer
        /// </summary>
        /// <param name="observer">New Observer</param>
        public void Attach(AlveRio.IUpdateObserver observer)
        {
            // The message is written even when the observer is already attached and so is not
            // added again.
            Console.WriteLine("Subject: Attached an observer.");
            // Duplicates are refused, so an observer attached twice is updated only once per
            // Notify and a single Detach removes it.
            if (!_observers.Contains(observer))
            {
                _observers.Add(observer);
            }
        }

        /// <summary>
        /// Detach Observer
        /// </summary>
        /// <param name="observer">Observer To Detach</param>
        public void Detach(AlveRio.IUpdateObserver observer)
        {
            // Removing an observer that is not attached leaves the list unchanged, since
            // List.Remove only returns false.
            _observers.Remove(observer);
            Console.WriteLine("Subject: Detached an observer.");
        }

        /// <summary>
        /// Notify all the observers that something has updated
        /// </summary>
        public void Notify()
        {
            // Observers run concurrently on thread-pool threads in no fixed order, and Notify
            // returns only after every Update has finished. An exception thrown by any observer
            // surfaces as an AggregateException from this call and, from UpdateCurrentState,
            // escapes that method.
            Parallel.ForEach(_observers, observer =>
            {             
                observer.Update(this);
            });
        }

        /// <summary>
        /// Current Mav Parent State
        /// </summary>
        public MAVState parent;
        /// <summary>
        /// BackingField for the public VerticalSpeed
        /// </summary>
        float _verticalspeed;
        /// <summary>
        /// BackingField for the public climbrate
        /// </summary>
        float _climbrate;

        /// <summary>
        /// OnStateUpdateCallBack Event
        /// </summary>
        public event EventHandler OnStateUpdateCallBack;

        /// <summary>
        /// Called to Invoke the OnStateUpdateCallBack Event
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected virtual void onStateUpdateCallBack(EventArgs e)
        {
            OnStateUpdateCallBack?.Invoke(this, e);
        }

        /// <summary>
        /// OnArmingStateChanged Event
        /// </summary>
        public event EventHandler<ArmingStateEventArgs> OnArmingStateChanged;

        /// <summary>
        /// Called to Invoke the OnArmingStateChanged Event
        /// </summary>
        /// <param name="e">ArmingStateEventArgs</param>
        protected virtual void onArmingStateChanged(ArmingStateEventArgs e)
        {
            OnArmingStateChanged?.Invoke(this, e); ;
        }

        /// <summary>
        /// OnFlightModeChanged Event
        /// </summary>
        public event EventHandler OnFlightModeChanged;

        /// <summary>
        /// Called to Invoke the OnFlightModeChanged Event
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected virtual void onFlightModeChanged(EventArgs e)
        {
            OnFlightModeChanged?.Invoke(this, e);
        }

        /// <summary>
        /// OnVtolStatusChanged Event
        /// </summary>
        public event EventHandler<uint> OnVtolStatusChanged;

        /// <summary>
        /// OnADSB_Update Event
        /// </summary>
        public event EventHandler OnADSB_Update;

        /// <summary>
        /// Called to Invoke the OnADSB_Update Event
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected virtual void onADSB_Update(EventArgs e)
        {
            OnADSB_Update?.Invoke(this, e);
        }

        /// <summary>
        /// Vertical Speed 
        /// </summary>
        [DisplayText("Vertical Speed", measured: MeasurementType.Speed)]
        public float VerticalSpeed
        {
            get
            {
                // A NaN in the backing field is written back as 0 on read, so later blends start
                // from 0 rather than carrying NaN forward.
                if (float.IsNaN(_verticalspeed))
                {
                    _verticalspeed = 0;
                }
                return _verticalspeed;
            }
            // Each assignment is an exponential blend that keeps 40% of the previous value and 60%
            // of the new one. Writing 2 after a stored 1 leaves 0.4 + 1.2 = 1.6, and repeated
            // writes of the same value converge on it.
            set { _verticalspeed = (_verticalspeed * 0.4f) + (value * 0.6f); }
        }

        /// <summary>
        /// ClimbRate
        /// </summary>
        [DisplayText("ClimbRate", measured: MeasurementType.Speed)]
        public float climbrate { get { return _climbrate; } set { _climbrate = value; } }

        /// <summary>
        /// Traveled Distance in Meters
        /// </summary>
        [DisplayText("Traveled Distance", measured: MeasurementType.Distance)]
        public float distTraveled { get; set; }

        /// <summary>
        /// DateTime of last Update
        /// </summary>
        private DateTime lastupdate = DateTime.Now;
        /// <summary>
        /// Last Update per second
        /// </summary>
        private DateTime lastsecondcounter = DateTime.Now;
        /// <summary>
        /// Last Position
        /// </summary>
        private PointLatLngAlt lastpos = new PointLatLngAlt();

        /// <summary>
        /// Last DateTime on Battery Current Update
        /// </summary>
        private DateTime _lastcurrent = DateTime.MinValue;

        /// <summary>
        /// Last DateTime on Altitude Update
        /// </summary>
        private DateTime lastalt = DateTime.MinValue;

        /// <summary>
        /// Distance Sensor in Meters
        /// </summary>
        [DisplayText("Distance Sensor", measured: MeasurementType.Altitude)]
        public float dist_sensor { get; set; }

        /// <summary>
        /// Collection of Messages that we recive
        /// </summary>
        public List<string> messages { get; set; }
        /// <summary>
        /// Current active critical message
        /// </summary>
        public string criticalMessage { get; set; }

        /// <summary>
        /// Fw capabilities from Mavlink    
        /// </summary>
        public uint Capabilities { get; set; }

        /// <summary>
        /// Reset all data considered as internals only
        /// </summary>
        /// <para> DO NOT USE THE FOLLOWING DATA IN THIS METHOD <para/>
        /// <para> Use @ResetState() Method Instead <para/>
        public void ResetInternals()
        {
            // Locks on this, the same monitor UpdateCurrentState holds, so a reset cannot
            // interleave with an update pass.
            lock (this)
            {
                
                // A fresh list discards all earlier messages; the constructor relies on this call
                // to create the list at all.
                messages = new List<string>();
                criticalMessage = "";
                useLocation = false;

                datetime = DateTime.MinValue;
                criticalMessageTime = DateTime.MinValue;
                VehicleBatteryUsed = 0;
                _lastcurrent = DateTime.MinValue;
                distTraveled = 0;
                // Capabilities starts with only the MISSION_FLOAT flag set.
                Capabilities = (uint)MAV_PROTOCOL_CAPABILITY.MISSION_FLOAT;
                // NaN angles mark the gimbal orientation as not yet received; NV_Pitch tests for
                // NaN and falls back to the extension system report until a MOUNT_ORIENTATION
                // packet arrives.
                _mount_orientation = new mavlink_mount_orientation_t
                {
                    roll = float.NaN,
                    pitch = float.NaN,
                    yaw = float.NaN,
                    yaw_absolute = float.NaN
                };

                // The backing field is assigned directly rather than the property, so a reset
                // raises neither OnTelemetryLost nor OnTelemetryRecover.
                _telemetryLostSeconds = 0;
                // Replacing the ADSB list rather than clearing it means a caller still holding the
                // earlier ADSB_Collection reference keeps the old entries.
                _adsb_collection = new List<mavlink_adsb_vehicle_t>();
                // Replacing the observer list drops every attached observer, so anything attached
                // before a later ResetInternals call must attach again.
                _observers = new List<AlveRio.IUpdateObserver>();

            }
        }

        /// <summary>
        /// Reset all data considered as part of the TORSAFEN state. (UAV)
        /// </summary>
        public void ResetState()
        {
            // Zeroing base_mode clears the SAFETY_ARMED bit, so IsVehicleArmed reads false until
            // the next heartbeat; the other heartbeat fields, including custom_mode and
            // system_status, are kept.
            _heartBeat.base_mode = 0;
            // Clear empties the existing list in place, unlike ResetInternals, so callers holding
            // ADSB_Collection see the removal.
            if (_adsb_collection != null)
            {
                _adsb_collection.Clear();
            }
        }

        /// <summary>
        /// Last global window position and camera look
        /// </summary>
        private mavlink_position_target_global_int_t _position_target_global_int
            = new mavlink_position_target_global_int_t() { yaw = float.NaN, yaw_rate = 150 }; // radius 150 stupid method for waypoint

        /// <summary>
        /// Last global position timestamp 
        /// </summary>
        public DateTime datetime { get; set; }

        /// <summary>
        /// Last Critical Message time stamp
        /// </summary>
        public DateTime criticalMessageTime { get; set; }

        /// <summary>
        /// Returns the mav is armed state
        /// </summary>
        public bool IsVehicleArmed
        {
            get
            {
                // Tests only the SAFETY_ARMED bit of the heartbeat base_mode; before any heartbeat
                // the zeroed struct reads as disarmed.
                return (_heartBeat.base_mode & (byte)MAVLink.MAV_MODE_FLAG.SAFETY_ARMED) == (byte)MAVLink.MAV_MODE_FLAG.SAFETY_ARMED;
            }

        }

        /// <summary>
        /// Returns the mav is 'land' state, where it relies on the copters internal landing routines
        /// </summary>
        public bool IsVehicleLanded
        { 
            get 
            {
                // Landed means system_status equals STANDBY exactly; ACTIVE, CRITICAL or any other
                // status reads as not landed.
                return (_heartBeat.system_status == (byte)MAVLink.MAV_STATE.STANDBY);
            } 
        }

        /// <summary>
        /// Returns the mav is in failsafe state
        /// </summary>
        public bool IsVehicleFailsafe
        {
            get
            {
                // Failsafe is read solely from system_status CRITICAL; EMERGENCY or other states
                // do not count.
                return (_heartBeat.system_status == (byte)MAVLink.MAV_STATE.CRITICAL);
            }
        }

        /// <summary>
        /// Returns the flighmode of the mav as sent by heartbeat
        /// </summary>
        public string VehicleFlightMode
        {
            get
            {
                // Without the CUSTOM_MODE_ENABLED bit custom_mode is not matched at all and the
                // result is Unknown.
                if ((_heartBeat.base_mode & (byte)MAVLink.MAV_MODE_FLAG.CUSTOM_MODE_ENABLED) != 0)
                {
                    var modeList = Common.getAvailableModesList();

                    // A null mode list also leaves the result Unknown.
                    if (modeList != null)
                    {
                        // ToList copies the mode collection before iterating, so the loop walks a
                        // snapshot.
                        foreach (var mode in modeList.ToList())
                        {
                            // Packs main_mode into bits 16 to 23 and sub_mode into bits 24 to 31;
                            // main 4 and sub 3 give 0x03040000, which must equal the heartbeat
                            // custom_mode exactly for a match.
                            var modeid = mode.Key.main_mode << 16 | mode.Key.sub_mode << 24;
                            if (modeid == _heartBeat.custom_mode)
                            {
                                // Reading has a side effect. Once 2 s have passed since
                                // guidedModeSetTime, any mode other than LOITER clears
                                // MainView.isGuidedModeSet.
                                if (mode.Value != "LOITER" && MainView.guidedModeSetTime.AddSeconds(2) < DateTime.Now)
                                    MainView.isGuidedModeSet = false;
                                return mode.Value;
                            }
                        }
                    }
                }
                // UpdateCurrentState compares against this string too, so a change to or from
                // Unknown raises OnFlightModeChanged.
                return "Unknown";
            }
        }

        /// <summary>
        /// Returns the vehicles battery voltage measured from telemetry
        /// </summary>
        [DisplayText("Battery Voltage (V)", 27.4f)]
        public double VehicleBatteryVoltage
        {
            get
            {
                // voltage_battery is in millivolts, so 25200 becomes 25.2 V.
                double v = _sys_status.voltage_battery / 1000f;

                return (v * 0.4f) + (v * 0.6f);
            }
        }



        /// <summary>
        /// Home altitude offset
        /// </summary>
        private float altoffsethome { get; set; }

        /// <summary>
        /// Returns the vehicles battery percentage as sent by the vehicle.
        /// block outputs greater than 100% or lower than 0%
        /// </summary>
        [DisplayText("Battery Percentage (%)", 15f)]
        public int VehicleBatteryRemaining
        {
            get
            {
                // The raw percentage is clamped into 0 to 100, so the -1 that MAVLink uses when
                // remaining charge is not reported shows as 0.
                int battery_remaining = _sys_status.battery_remaining;
                if (battery_remaining < 0) battery_remaining = 0;
                if (battery_remaining > 100) battery_remaining = 100;

                return battery_remaining;
            }
        }

        /// <summary>
        /// Returns the vehicles battery current in amps.
        /// </summary>
        [DisplayText("Battery Current (A)")]
        public float VehicleBatteryCurrent
        {
            get
            {
                try
                {
                    // current_battery is in units of 10 mA, so 1520 becomes 15.2 A.
                    float vehicle_battery_current = _sys_status.current_battery / 100f;
                    // On the first read the integration baseline is set to the current position
                    // timestamp, so that first interval contributes nothing.
                    if (_lastcurrent == DateTime.MinValue) _lastcurrent = datetime;

                    // A raw -1, which MAVLink uses when current is not measured, divides to -0.01
                    // and returns 0. This early return also skips moving the baseline, so the next
                    // measured read integrates across the whole gap.
                    if (vehicle_battery_current == -0.01f) return 0;
                   
                    // Integrates consumed charge as amps × 1000 × hours between position
                    // timestamps; 10 A over a 0.5 h gap adds 5000 mAh. The total grows only when
                    // this getter is read and datetime has moved, and the whole interval is scaled
                    // by the current present at that read.
                    VehicleBatteryUsed = (VehicleBatteryUsed + (vehicle_battery_current * 1000.0) * (datetime - _lastcurrent).TotalHours);

                    _lastcurrent = datetime;

                    return vehicle_battery_current;
                }
                catch { return -1; }
            }
        }

        /// <summary>
        /// Used mAh
        /// </summary>
        public double VehicleBatteryUsed { get; set; }

        /// <summary>
        /// Battery status of the vehicle
        /// </summary>
        private mavlink_battery_status_t _battery_status_vehicle;

        /// <summary>
        /// Battery status of the payload
        /// </summary>
        private mavlink_battery_status_t _battery_status_payload;

        /// <summary>
        /// Returns the vehicles used mAh
        /// </summary>
        [DisplayText("Battery Used (mAh)")]
        public int VehicleBatteryConsumed { get { return _battery_status_vehicle.current_consumed; } }

        /// <summary>
        /// Returns the vehicles battery power in Watts.
        /// </summary>
        [DisplayText("Battery Watts")]
        public int VehicleBatteryWatts
        {
            get
            {
                // Power is current in 10 mA units times 0.01 times the SYS_STATUS voltage,
                // truncated to whole watts: 1500 at 25.0 V gives 375 W.
                return (int)(_battery_status_vehicle.current_battery * 0.01f * VehicleBatteryVoltage);
            }
        }

        /// <summary>
        /// Returns the vehicles battery Remaining Time in H:M.
        /// </summary>
        [DisplayText("Battery Remaining (H:M)")]
        public string VehicleBatteryTimeRemaining
        {
            get
            {
                // time_remaining is in seconds, and only the Hours and Minutes parts of the
                // TimeSpan are shown. So 3700 s reads 01:01, and a value of a day or more drops
                // the days.
                var timeSpan = TimeSpan.FromSeconds(_battery_status_vehicle.time_remaining);
                return String.Format("{0:D2}:{1:D2}", timeSpan.Hours, timeSpan.Minutes);
            }
        }

        /// <summary>
        /// Returns the payload's used mAh
        /// </summary>
        [DisplayText("Payload Used (mAh)")]
        public int PayloadBatteryConsumed { get { return _battery_status_payload.current_consumed; } }

        /// <summary>
        /// Returns the payload's power in Watts.
        /// </summary>
        [DisplayText("Payload Watts")]
        public int PayloadBatteryWatts
        {
            get
            {
                // Multiplies payload current by the vehicle battery voltage; no payload voltage
                // enters the product.
                return (int)(_battery_status_payload.current_battery * 0.01f * VehicleBatteryVoltage);
            }
        }

        /// <summary>
        /// Returns the payload's battery current in amps.
        /// </summary>
        [DisplayText("Payload Current (A)")]
        public float PayloadBatteryCurrent
        {
            get
            {
                // Same 10 mA units as the vehicle current: 250 gives 2.5 A.
                return _battery_status_payload.current_battery * 0.01f;
            }
        }

        /// <summary>
        /// Returns the vehicles GPS LOCK 
        /// For full 3D you want this (0 no gps, 1 gps, 2 lock, 3+ 3d lock)
        /// </summary>
        [DisplayText("GPS Status")]
        public int VehicleGPS_Status
        {
            get
            {
                // Returns the raw GPS_RAW_INT fix_type without mapping, so values above 3, such as
                // the DGPS and RTK fix types, also pass through.
                return _gps_raw_int.fix_type;
            }
        }

        /// <summary>
        /// Hoz Precission of GPS
        /// </summary>
        public float VehicleGPS_HDOP
        {
            get
            {
                // eph is HDOP scaled by 100, so 123 becomes 1.23. MAVLink sends 65535 for unknown,
                // which shows as 655.35.
                return (float)Math.Round(_gps_raw_int.eph/100.0, 2);
            }
        }

        /// <summary>
        /// Returns the vehicles GPS Valid Satellite Count - count >=6 = Home Set * normal
        /// </summary>
        [DisplayText("GPS Sat Count", 6f)]
        public int VehicleGPS_Count
        {
            get
            {
                return _gps_raw_int.satellites_visible;
            }
        }

        /// <summary>
        /// Returns the vehicles course over ground in degrees.
        /// </summary>
        [DisplayText("Ground Course (deg)")]
        public float VehicleGroundCourse
        {
            get
            {
                // cog is in hundredths of a degree, so 9050 becomes 90.5; a negative value has 360
                // added.
                var groundCourse = _gps_raw_int.cog * 0.01f;
                return groundCourse < 0 ? groundCourse + 360 : groundCourse;
            }
        }

        /// <summary>
        /// Returns the vehicles latitude
        /// </summary>
        [DisplayText("Latitude", decimals: 5)]
        public double VehicleLatitude { get; set; }

        /// <summary>
        /// Returns the vehicles longitude
        /// </summary>
        [DisplayText("Longitude", decimals: 5)]
        public double VehicleLongitude { get; set; }

        /// <summary>
        /// Alt abs
        /// </summary>
        [DisplayText("Altitude ABS", measured: MeasurementType.Altitude)]
        public double VehicleAltitudeAbs
        {
            get
            {
                // alt is millimetres above mean sea level from the raw GPS, so 123456 becomes
                // 123.456 m; the fused GLOBAL_POSITION_INT altitude is not used here.
                return _gps_raw_int.alt / 1000f;
            }
        }

        /// <summary>
        /// Alt above terrain in meters from srtm
        /// </summary>
        [DisplayText("Altitude AGL", measured: MeasurementType.Altitude)]
        public double VehicleAltitudeAGL
        {
            get
            {
                // Subtracts the SRTM terrain height at the current position from the ASL altitude,
                // doing the terrain lookup on every read.
                return VehicleAltitudeASL - srtm.getAltitude(VehicleLatitude, VehicleLongitude, 16).alt;
            }
        }

        public PointLatLng VehiclePosition
        {
            get
            {
                return new PointLatLng(VehicleLatitude, VehicleLongitude);
            }
        }

        /// <summary>
        /// Alt above terrain in meters at the position expected in 3 seconds
        /// </summary>
        public double VehicleAltitudeAGLExpected
        {
            get
            {
                var expectedLoc = new PointLatLngAlt(VehicleLatitude, VehicleLongitude, 0);
                // Projects the position three seconds ahead along the attitude yaw, not the GPS
                // course, at the current ground speed, so at 20 m/s the sample point is 60 m
                // ahead. Terrain there is subtracted from the current ASL altitude, giving the
                // height over that ground if altitude held.
                expectedLoc = expectedLoc.newpos(VehicleYaw, VehicleGroundSpeed * 3);
                return VehicleAltitudeASL - srtm.getAltitude(expectedLoc.Lat, expectedLoc.Lng, 16).alt;
            }
        }

        /// <summary>
        /// Last altitude used for climb rate
        /// </summary>
        private float oldalt;

        /// <summary>
        /// BackingField for the public VehicleAltitude
        /// </summary>
        private float _alt;

        /// <summary>
        /// Alt relative to home
        /// </summary>
        [DisplayText("Altitude Relative", measured: MeasurementType.Altitude)]
        public float VehicleAltitude
        {
            get
            {
                return _alt - altoffsethome;
            }
            set
            {
                _alt = value;

                // The climb rate is recomputed when at least 0.2 s of position time has passed and
                // the altitude changed, or when datetime has moved back before the last sample.
                // Otherwise the previous rate stands. A rise from 10 m to 12 m over 0.5 s gives 4
                // m/s.
                if (((datetime - lastalt).TotalSeconds >= 0.2 && oldalt != VehicleAltitude) || lastalt > datetime)
                {
                    // Both rates use the same difference quotient: climbrate takes it raw, while
                    // VerticalSpeed passes it through its 40/60 blend.
                    climbrate = (VehicleAltitude - oldalt) / (float)((datetime - lastalt).TotalSeconds);

                    VerticalSpeed = (VehicleAltitude - oldalt) / (float)((datetime - lastalt).TotalSeconds);
                   
                    // avoid Infinity
                    if (float.IsInfinity(this._verticalspeed))
                        this._verticalspeed = 0;

                    // The baseline moves only inside this branch, so skipped samples accumulate
                    // time and the next accepted one divides by the full span since the last
                    // accepted sample.
                    lastalt = datetime;
                    oldalt = VehicleAltitude;
                }
            }
        }

        

        /// <summary>
        /// Returns the vehicles GPS2 LOCK 
        /// For full 3D you want this (0 no gps, 1 gps, 2 lock, 3+ 3d lock)
        /// </summary>
        [DisplayText("GPS2 Status")]
        public int VehicleGPS2_Status
        {
            get
            {
                return _gps2_raw.fix_type;
            }
        }

        /// <summary>
        /// Returns the vehicles GPS2 Valid Satellite Count - count >=6 = Home Set * normal
        /// </summary>
        [DisplayText("GPS2 Sat Count", 6f)]
        public int VehicleGPS2_Count
        {
            get
            {
                return _gps2_raw.satellites_visible;
            }
        }

        /// <summary>
        /// Returns the vehicles roll in degrees.
        /// </summary>
        [DisplayText("Roll (deg)")]
        public float VehicleRoll
        {
            get
            {
                // Rad to degrees
                return (float)(_attitude.roll * MathHelper.rad2deg);
            }
        }

        /// <summary>
        /// Returns the vehicles pitch in degrees.
        /// </summary>
        [DisplayText("Pitch (deg)")]
        public float VehiclePitch
        {
            get
            {
                // Rad to degrees
                return (float)(_attitude.pitch * MathHelper.rad2deg);
            }
        }

        /// <summary>
        /// Returns the heading as sent by MAVLINK Group 30.
        /// </summary>
        [DisplayText("Yaw (deg)")]
        public float VehicleYaw
        {
            get
            {
                // Attitude yaw is in radians from -π to π; after conversion, negatives get 360
                // added, so -90° reads 270°.
                float inDegrees = (float)(_attitude.yaw * MathHelper.rad2deg);
                return inDegrees < 0 ? inDegrees + 360 : inDegrees;
            }
        }

        /// <summary>
        /// Returns the Alt above Sea Level
        /// </summary>
        public double VehicleAltitudeASL { get; set; }

        /// <summary>
        /// Returns the current waypoint number from the MAV including status value.
        /// </summary>
		[DisplayText("Next Waypoint")]
        public int NextWaypoint
        {
            get
            {
                // MAVLink mission sequence numbers start at 0, so seq 0 shows as waypoint 1.
                return _mission_current.seq + 1;
            }
        }

        /// <summary>
        /// Returns the current angle of roll as sent by MAVLINK.
        /// </summary>
        public float NavRoll
        {
            get
            {
                return _nav_controller_output.nav_roll;
            }
        }

        /// <summary>
        /// Returns the current angle of pitch as sent by MAVLINK.
        /// </summary>
        public float NavPitch
        {
            get
            {
                return _nav_controller_output.nav_pitch;
            }
        }

        /// <summary>
        /// Returns the Navigation Bearing as sent by MAVLINK.
        /// </summary>
        public float NavBearing
        {
            get
            {
                return _nav_controller_output.nav_bearing;
            }
        }

        /// <summary>
        /// Returns the current navigation target bearing as sent by MAVLINK.
        /// </summary>
        public float NavBearingTarget
        {
            get
            {
                return _nav_controller_output.target_bearing;
            }
        }

        /// <summary>
        /// Yaw Error
        /// </summary>
        public float NavBearingError
        {
            get
            {
                // A plain difference of target bearing and yaw in degrees, not wrapped into any
                // range.
                return NavBearingTarget - VehicleYaw;
            }
        }

        /// <summary>
        /// Returns the distance in meters to next waypoint as sent by MAVLINK.
        /// </summary>
        public float NavWaypointDistance
        {
            get
            {
                return _nav_controller_output.wp_dist;
            }
        }

        private float _targetalt;

        /// <summary>
        /// Fake Altitude Target
        /// </summary>
        [DisplayText("Target Altitude")]
        public float NavTargetAltitude
        {
            get
            {
                // Each read moves the stored target halfway toward the rounded sum of current
                // altitude and altitude error. From 0 toward 100, successive reads give 50, 75 and
                // 87.5, so the value depends on how often it is read.
                _targetalt = _targetalt * 0.5f + (float)Math.Round(VehicleAltitude + _nav_controller_output.alt_error, 0) * 0.5f;
                return _targetalt;
            }
        }
        private float _targetairspeed;

        /// <summary>
        /// Returns the Target Airspeed in meters per second from MAVLink
        /// </summary>
        [DisplayText("Target Airspeed")]
        public float NavTargetAirspeed
        {
            get
            {
                // Uses the same read-driven halfway smoothing as NavTargetAltitude, applied to
                // airspeed plus airspeed error rounded to whole metres per second.
                _targetairspeed = _targetairspeed * 0.5f + (float)Math.Round(VehicleAirSpeed + _nav_controller_output.aspd_error, 0) * 0.5f;
                return _targetairspeed;
            }
        }

        /// <summary>
        /// RC RSSI mapped to percent
        /// </summary>
        [DisplayText("RC RSSI %")]
        public int RcRssi
        {
            get
            {
                // Maps the RC_CHANNELS rssi range 0 to 254 onto 0 to 100 through MathHelper.map;
                // MAVLink reserves 255 for unknown, which lies outside that input range.
                return MathHelper.map(_rc_channels.rssi,0,254,0,100);
            }
        }

        /// <summary>
        /// The three version parts stay 0 until UpdateCurrentState decodes an AUTOPILOT_VERSION
        /// packet.
        /// </summary>
        private uint _majorVersion = 0;

        public uint FwMajorVersion
        {
            get
            {
                return _majorVersion;
            }
        }

        private uint _minorVersion = 0;

        public uint FwMinorVersion
        {
            get
            {
                return _minorVersion;
            }
        }

        private uint _patchVersion = 0;

        public uint FwPatchVersion
        {
            get
            {
                return _patchVersion;
            }
        }

        public string FwVersion
        {
            get
            {
                // Joins the parts with dots, so before AUTOPILOT_VERSION arrives it reads 0.0.0.
                return  $"{_majorVersion}.{_minorVersion}.{_patchVersion}";  
            }
        }

        public bool IsLatestFirmware
        {
            get
            {
                // Reads the version from MainView.MavInterface.MAV.cs rather than from this
                // instance. The test passes for any major above 1 or for major 1 with minor above
                // 8, so 1.9.0 and 2.0.0 pass while 1.8.5 fails.
                return MainView.MavInterface.MAV.cs.FwMajorVersion > 1 ||
                (MainView.MavInterface.MAV.cs.FwMajorVersion >= 1 &&
                MainView.MavInterface.MAV.cs.FwMinorVersion > 8);
            }
        }

        /// <summary>
        /// mavlink_rc_channels_t
        /// </summary>
        private mavlink_rc_channels_t _rc_channels;

        private mavlink_rc_channels_override_t _rc_channels_override;

        /// <summary>
        /// mavlink_mission_item_int_t
        /// </summary>
        private mavlink_mission_item_int_t _mission_item_int;

        private mavlink_position_target_local_ned_t _position_target_local_ned;

        public void SetTargetGlobalInt(double lat, double lng, double alt, double radius, double yaw)
        {
            // Coordinates are stored as degrees × 10^7 truncated toward zero, so 47.1234567
            // becomes 471234567; altitude is truncated to whole metres.
            _position_target_global_int.lat_int = (int)(lat * 1.0e7);
            _position_target_global_int.lon_int = (int)(lng * 1.0e7);
            _position_target_global_int.alt = (int)(alt);
            // The yaw_rate field of the stored target carries the radius, and GuidedPositionRadius
            // reads it back from there.
            _position_target_global_int.yaw_rate = (float)radius;
            // Yaw arrives in degrees and is stored in radians; GuidedPositionYaw converts it back.
            _position_target_global_int.yaw = (float)(yaw * MathHelper.deg2rad);
            // Raises the one-shot flag that TargetGlobalIntUpdated hands to its next reader.
            _targetGlobalIntUpdated = true;
        }

        /// <summary>
        /// Changes only radius and yaw, keeping the last stored latitude, longitude and altitude.
        /// </summary>
        public void SetTargetGlobalInt(double radius, double yaw)
        {
            _position_target_global_int.yaw_rate = (float)radius;
            _position_target_global_int.yaw = (float)(yaw * MathHelper.deg2rad);
            _targetGlobalIntUpdated = true;
        }

        private bool _targetGlobalIntUpdated = false;

        public bool TargetGlobalIntUpdated
        {
            get
            {
                // Reading consumes the flag: true is returned once and the flag cleared, so with
                // several readers only the first sees the update.
                if (_targetGlobalIntUpdated == true)
                {
                    _targetGlobalIntUpdated = false;
                    return true;
                }
                else
                    return _targetGlobalIntUpdated;
            }
            // UpdateCurrentState sets this true after copying a received target.
            set { _targetGlobalIntUpdated = value; }
        }

        public double GuidedPositionLat
        {
            get
            {
                // Divides the stored 10^7-scaled integer back to degrees, so 471234567 gives
                // 47.1234567.
                return (_position_target_global_int.lat_int / 1.0e7);
            }
        }

        public double GuidedPositionLon
        {
            get
            {
                return (_position_target_global_int.lon_int / 1.0e7);
            }
        }

        public double GuidedPositionAlt
        {
            get
            {
                return (_position_target_global_int.alt);
            }
        }

        public double GuidedPositionRelativeAlt
        {
            get
            {
                // Subtracts the home altitude from HOME_POSITION in metres; with no home packet
                // yet, that home altitude is 0.
                return (_position_target_global_int.alt - VehicleHomeAltitude);
            }
        }

        public double GuidedPositionYaw
        {
            get
            {
                return _position_target_global_int.yaw * MathHelper.rad2deg;
            }
        }

        public double GuidedPositionRadius
        {
            get
            {
                return (_position_target_global_int.yaw_rate);
            }
        }

        /// <summary>
        /// Estimated distance based on battery remaining time and groundspeed
        /// </summary>
        [DisplayText("Estimated Distance", measured: MeasurementType.Distance)]
        public int ExpectedDistance
        {
            get
            {
                var time_remaining = _battery_status_vehicle.time_remaining;

                // A zero time_remaining, which MAVLink uses when no estimate is provided, yields 0
                // rather than a distance.
                if (time_remaining == 0)
                    return 0;

                // Ground speed in metres per second times remaining seconds, floored: 15 m/s for
                // 600 s gives 9000 m.
                return (int)Math.Floor(VehicleGroundSpeed * time_remaining);
            }
        }

        /// <summary>
        /// mavlink_vfr_hud_t
        /// </summary>
        private mavlink_vfr_hud_t _vfr_hud;

        /// <summary>
        /// Returns the velocity from mavlink packet in meters per second
        /// </summary>
		[DisplayText("Air Speed", 16f, measured: MeasurementType.Speed)]
        public float VehicleAirSpeed
        {
            get
            {
                return _vfr_hud.airspeed;
            }
        }

        /// <summary>
        /// Returns the ground speed from mavlink packet in meters per second
        /// </summary>
        [DisplayText("Ground Speed", measured: MeasurementType.Speed)]
        public float VehicleGroundSpeed
        {
            get
            {
                return _vfr_hud.groundspeed;
            }
        }

        /// <summary>
        /// Throttle
        /// </summary>
        [DisplayText("Throttle (%)", max: 98)]
        public int VehicleThrottle
        {
            get
            {
                return _vfr_hud.throttle;
            }
        }

        /// <summary>
        /// mavlink_altitude_t
        /// </summary>
        private mavlink_altitude_t _altitude;
        /// <summary>
        /// Set from ALTITUDE packets' altitude_amsl, separately from VehicleAltitudeASL, which
        /// follows raw GPS or the fused position.
        /// </summary>
        public float VehicleAltitudeAMSL { get; set; }


        

        /// <summary>
        /// From mavlink
        /// </summary>
        private mavlink_home_position_t _home_position;

        public double VehicleHomeAltitude {
            // HOME_POSITION altitude is in millimetres and latitude and longitude are in degrees ×
            // 10^7; all three read 0 until that packet arrives.
            get { return _home_position.altitude / 1000.0; }
        }
        public double VehicleHomeLatitude {
            get { return _home_position.latitude / 1.0e7; }
        }
        public double VehicleHomeLongitude {
            get { return _home_position.longitude / 1.0e7; }
        }

        public PointLatLng VehicleHomeLatLon {
            get { return new PointLatLng(VehicleHomeLatitude, VehicleHomeLongitude); }
        }

        /// <summary>
        /// Distance to home in meters, depends: mavlink_home_position_t
        /// </summary>
        [DisplayText("Distance to Home", measured: MeasurementType.Distance, max: 30000)]
        public int DistanceToHome
        {
            get
            {
                var HomeLoc = new PointLatLngAlt(VehicleHomeLatLon);
                var CurrentLoc = new PointLatLngAlt(VehicleLatitude, VehicleLongitude, VehicleAltitude);

                // Distance from home to the current position, rounded to whole metres; before
                // HOME_POSITION arrives, home sits at 0,0.
                return (int)Math.Round(HomeLoc.GetDistance(CurrentLoc));
            }
        }

        private mavlink_extended_sys_state_t _extended_sys_state;

        public uint VehicleVTOL_Status
        {
            get
            {
                // The raw vtol_state number; changes are also signalled through
                // OnVtolStatusChanged.
                return _extended_sys_state.vtol_state;
            }
        }

        /// <summary>
        /// The Collection of ADSB Vehicles
        /// </summary>
        private List<mavlink_adsb_vehicle_t> _adsb_collection;
        public List<mavlink_adsb_vehicle_t> ADSB_Collection
        {
            get
            {
                return _adsb_collection;
            }
        }

        /// <summary>
        /// Handles Adsb Vehicle Update
        /// </summary>
        /// <param name="adsb_vehicle">Recieved Vehicle</param>
        private void HandleAdsbVehicle(mavlink_adsb_vehicle_t adsb_vehicle)
        {
            // Before the ADSB list exists the report is dropped and no event fires.
            if (_adsb_collection == null)
                return;

            // Aircraft are identified by ICAO_address; an existing entry with the same address is
            // removed so the list holds one entry per address.
            if (_adsb_collection.Exists(x => {return x.ICAO_address == adsb_vehicle.ICAO_address;}))
            {
                mavlink_adsb_vehicle_t oldVehicle = _adsb_collection.Find(x => { return x.ICAO_address == adsb_vehicle.ICAO_address; });
                // Remove compares structs by value and deletes the first equal element, which is
                // the one Find returned.
                _adsb_collection.Remove(oldVehicle);
            }

            // The latest report is appended at the end, so list order follows the order of most
            // recent updates.
            _adsb_collection.Add(adsb_vehicle);

            // Fires once per received ADSB packet, whether the aircraft was new or already listed.
            onADSB_Update(EventArgs.Empty);
        }


        /// <summary>
        /// Written from WIND_COV in UpdateCurrentState as whole degrees brought into 0 to 360.
        /// </summary>
        [DisplayText("Wind Direction (Deg)")]
        public int WindDirection { get; set; }

        /// <summary>
        /// The length of the WIND_COV horizontal wind vector.
        /// </summary>
        [DisplayText("Wind Velocity", max: 9, measured: MeasurementType.Speed)]
        public double WindSpeed { get; set; }

        /// <summary>
        /// mavlink_wind_cov_t
        /// </summary>
        private mavlink_wind_cov_t _wind_cov;

        /// <summary>
        /// Each of these is replaced by a freshly zeroed struct before parsing, so a frame the
        /// parser rejects leaves the report all zero.
        /// </summary>
        private mavlink_v2_extension_SysReport_t _sys_report;
        private mavlink_v2_extension_LosReport_t _los_report;
        private mavlink_v2_extension_GndCrsReport_t _gnd_report;
        
        /// <summary>
        /// Decodes an extension system report from a raw frame buffer into report; when it returns
        /// early, report keeps whatever the caller passed in.
        /// </summary>
        public void MavlinkParseSysReport(byte[] packet, ref mavlink_v2_extension_SysReport_t report)
        {
            // v1 or 2 "magic value" start and awk stuff - account for magic value flag
            int headerlength = 8;
            // A first byte of 253 is the MAVLink 2 start marker, which moves the payload start
            // from byte 8 to byte 12.
            if (packet[0] == 253)
                headerlength = 12;

            // sanity check
            if (packet.Length < 1) return;

            // Byte 1 of both MAVLink framings holds the payload length.
            int payloadlength = packet[1];

            // A buffer shorter than the header plus the declared payload is rejected without
            // touching report.
            if (packet.Length < headerlength + payloadlength) return;

            object obpacket = new mavlink_v2_extension_SysReport_t();
            int structsize = Marshal.SizeOf(obpacket);

            // A payload longer than the target struct is clipped to the struct size. A shorter
            // payload leaves the remaining fields at their zero defaults, as with MAVLink 2
            // trailing-zero truncation.
            if (payloadlength > structsize)
                payloadlength = structsize;

            // The struct is boxed in an object so ByteArrayToStructure can fill it through the
            // reference, then it is unboxed into report.
            MavlinkUtil.ByteArrayToStructure(packet, ref obpacket, headerlength, payloadlength);

            report = (mavlink_v2_extension_SysReport_t)obpacket;
        }

        /// <summary>
        /// The same framing steps as MavlinkParseSysReport, applied to the LosReport struct.
        /// </summary>
        public void MavlinkParseLosReport(byte[] packet, ref mavlink_v2_extension_LosReport_t report)
        {
            // v1 or 2 "magic value" start and awk stuff - account for magic value flag
            int headerlength = 8;
            if (packet[0] == 253)
                headerlength = 12;

            // sanity check
            if (packet.Length < 1) return;

            int payloadlength = packet[1];

            if (packet.Length < headerlength + payloadlength) return;

            object obpacket = new mavlink_v2_extension_LosReport_t();
            int structsize = Marshal.SizeOf(obpacket);

            if (payloadlength > structsize)
                payloadlength = structsize;

            MavlinkUtil.ByteArrayToStructure(packet, ref obpacket, headerlength, payloadlength);

            report = (mavlink_v2_extension_LosReport_t)obpacket;
        }


        /// <summary>
        /// The same framing steps again, for the GndCrsReport struct.
        /// </summary>
        public void MavlinkParseGndReport(byte[] packet, ref mavlink_v2_extension_GndCrsReport_t report)
        {
            // v1 or 2 "magic value" start and awk stuff - account for magic value flag
            int headerlength = 8;
            if (packet[0] == 253)
                headerlength = 12;

            // sanity check
            if (packet.Length < 1) return;

            int payloadlength = packet[1];

            if (packet.Length < headerlength + payloadlength) return;

            object obpacket = new mavlink_v2_extension_GndCrsReport_t();
            int structsize = Marshal.SizeOf(obpacket);

            if (payloadlength > structsize)
                payloadlength = structsize;

            MavlinkUtil.ByteArrayToStructure(packet, ref obpacket, headerlength, payloadlength);

            report = (mavlink_v2_extension_GndCrsReport_t)obpacket;
        }

        /// <summary>
        /// Last gimbal mount orientation
        /// </summary>
        private mavlink_mount_orientation_t _mount_orientation;

        public float NV_Pitch
        {
            get {
                // While the mount orientation pitch is NaN, as after ResetInternals, the pitch
                // from the latest extension system report is returned; once MOUNT_ORIENTATION
                // arrives, its value is used.
                if (!float.IsNaN(_mount_orientation.pitch))
                    return _mount_orientation.pitch;

                return _sys_report.pitch;
            }
        }
        public float NV_Roll
        {
            get
            {
                if (!float.IsNaN(_mount_orientation.yaw))
                    return _mount_orientation.yaw;

                return _sys_report.roll;
            }
        }
        public float NV_FOV {
            get { return _sys_report.fov; }
        }

        /// <summary>
        /// Current Gimbal Mode NORMAL = 0, Point = 1
        /// </summary>
        public int NV_Mode { get; set; }

        /// <summary>
        /// Current Gimbal Rec/Snap Mode
        /// </summary>
        public byte NV_RecState { get; set; }

        /// <summary>
        /// Current Gimbal Sensor
        /// </summary>
        public byte NV_SensorState { get; set; }

        /// <summary>
        /// Current Gimbal Tracking State
        /// </summary>
        public byte NV_TrackerStatus { get; set; }

        /// <summary>
        /// Copied from each GndCrsReport packet, including values of 400, which UpdateCurrentState
        /// skips only for the SRTM altitude lookup.
        /// </summary>
        public float gndCrsLat { get; set; }

        public float gndCrsLon { get; set; }

        public float gndCrsAlt { get; set; }

        /// <summary>
        /// Starts 10 s in the past, so a new instance reads as not connected until one of the
        /// extension packets arrives.
        /// </summary>
        private DateTime NV_MessageSeen = DateTime.Now.AddSeconds(-10);

        public bool NV_Connected {
            get {
                // True only within 3 s of the last SysReport, LosReport or GndCrsReport packet; a
                // packet seen 2.5 s ago counts as connected, while one seen 4 s ago does not.
                if (DateTime.Now > NV_MessageSeen.AddSeconds(3))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Rebuilt from each LosReport packet with up to four corner points, skipping any corner
        /// whose latitude is 400.
        /// </summary>
        public List<PointLatLng> gimbal_los_points = new List<PointLatLng>();


        /// <summary>
        /// RADIO_STATUS
        /// </summary>
        private mavlink_radio_status_t _radio_status;
        /// <summary>
        /// Filled from the packet cached under id 99001u, decoded with the RADIO_STATUS layout.
        /// </summary>
        private mavlink_radio_status_t _radio_status_lte;

        [DisplayText("Radio RSSI")]
        public int Radio_RSSI
        {
            get
            {
                return _radio_status.rssi;
            }
        }

        [DisplayText("Radio Remote RSSI")]
        public int Radio_RemRSSI
        {
            get
            {
                return _radio_status.remrssi;
            }
        }

        [DisplayText("Radio Noise")]
        public int Radio_Noise
        {
            get
            {
                return _radio_status.noise;
            }
        }

        [DisplayText("Radio Remote Noise")]
        public int Radio_RemNoise
        {
            get
            {
                return _radio_status.remnoise;
            }
        }

        [DisplayText("Radio RxErrors")]
        public int Radio_RxErrors
        {
            get
            {
                return _radio_status.rxerrors;
            }
        }


        [DisplayText("LTE RSSI")]
        public int LTE_RSSI
        {
            get
            {
                return _radio_status_lte.rssi;
            }
        }

        [DisplayText("LTE Remote RSSI")]
        public int LTE_RemRSSI
        {
            get
            {
                return _radio_status_lte.remrssi;
            }
        }

        [DisplayText("LTE Noise")]
        public int LTE_Noise
        {
            get
            {
                return _radio_status_lte.noise;
            }
        }

        [DisplayText("LTE Remote Noise")]
        public int LTE_RemNoise
        {
            get
            {
                return _radio_status_lte.remnoise;
            }
        }


        [DisplayText("LTE RxErrors")]
        public int LTE_RxErrors
        {
            get
            {
                return _radio_status_lte.rxerrors;
            }
        }

        /// <summary>
        /// mavlink_named_value_float_t
        /// </summary>
        [DisplayText("PDB Temperature", max: 95, measured: MeasurementType.Temperature)]
        public double PDBTemperature { get; set; }

        /// <summary>
        /// heartbeat mavlink message
        /// </summary>
        private mavlink_heartbeat_t _heartBeat;

        /// <summary>
        /// tracks last run ArmedStatus
        /// </summary>
        private bool _armedState;

        /// <summary>
        /// tracks last reported flight mode
        /// </summary>
        private string _flightMode;

        /// <summary>
        /// states what gps source to use
        /// </summary>
        private bool useLocation = false; 

        /// <summary>
        /// mavlink_sys_status_t
        /// </summary>
        private mavlink_sys_status_t _sys_status;

        /// <summary>
        /// gps raw - GPS_RAW_INT
        /// </summary>
        private mavlink_gps_raw_int_t _gps_raw_int;

        /// <summary>
        /// gps2 raw -GPS2_RAW
        /// </summary>
        private mavlink_gps2_raw_t _gps2_raw;

        /// <summary>
        /// mavlink_attitude_target_t
        /// </summary>
        private mavlink_attitude_target_t _attitude_target;

        /// <summary>
        /// mavlink_attitude_t
        /// </summary>
        private mavlink_attitude_t _attitude;

        /// <summary>
        /// mavlink_local_position_ned_t
        /// </summary>
        private mavlink_local_position_ned_t _local_position_ned;

        /// <summary>
        /// mavlink_global_position_int_t
        /// </summary>
        public mavlink_global_position_int_t _global_position_int;

        /// <summary>
        /// mavlink_mission_current_t
        /// </summary>
        private mavlink_mission_current_t _mission_current;

        /// <summary>
        /// mavlink_nav_controller_output_t
        /// </summary>
        private mavlink_nav_controller_output_t _nav_controller_output;

        /// <summary>
        /// The last computed time in air, kept so the value freezes after disarming.
        /// </summary>
        private int _flightTimeSec = 0;

        /// <summary>
        /// mavlink_high_res_imu_t
        /// </summary>
        private mavlink_highres_imu_t _high_res_imu;
        /// <summary>
        /// The arming time source for timeInAir; UpdateCurrentState requests this message each time
        /// the vehicle arms.
        /// </summary>
        private mavlink_flight_information_t _flight_information;

        public CurrentState()
        {
            // Creates the message, ADSB and observer lists and sets the defaults the properties
            // rely on, such as the NaN gimbal angles.
            ResetInternals();
        }

        /// <summary>
        /// Time in Air is computed from the boot time and the arming time given by the vehicle
        /// </summary>
        [DisplayText("Time in Air (sec)")]
        public int timeInAir
        {
            get
            {
                if (IsVehicleArmed)
                {
                    // While armed, this is boot time in ms minus arming_time_utc, times 0.001 and
                    // truncated, so 125000 minus 5000 gives 120 s. Until FLIGHT_INFORMATION
                    // arrives, arming_time_utc is 0 and the result is time since boot.
                    _flightTimeSec = (int)((_attitude.time_boot_ms - _flight_information.arming_time_utc) * 0.001);
                    return _flightTimeSec;
                }

                // When disarmed, the last armed value is returned, so the display freezes rather
                // than resetting.
                return _flightTimeSec;
            }
        }

        /// <summary>
        /// Time in Air is computed from the boot time and the arming time given by the vehicle
        /// </summary>
        [DisplayText("Time in Air (H:M:S)")]
        public string timeInAirHMS
        {
            get {
                // Only hours, minutes and seconds are formatted, so 3725 s reads 01:02:05 and
                // whole days are dropped.
                var timeSpan = TimeSpan.FromSeconds(timeInAir);
                return String.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            }
        }

        /// <summary>
        /// Total Estimated Flight Time to Reach Home
        /// </summary>
        public static double ComputeFlightTimeToHome(double _UavAltitudeAbs, double _Airspeed, double _WindDirection, double _WindSpeed, double _BearingHome, double _DistanceHome)
        {
            try
            {
                // Standard-atmosphere temperature falls 6.5 °C per 1000 m from 15 °C at sea level,
                // so 1000 m gives 8.5 °C and 281.5 K.
                var UAVTemperature = 15 - _UavAltitudeAbs * 0.0065f;
                var tempKTemperature = 273f + UAVTemperature;
                // Pressure comes from the barometric formula in hPa, times 100 to pascals, then
                // density is p / (287 × T); at 0 m this is 101325 / (287 × 288), about 1.226
                // kg/m³.
                var Density = 1013.25 * Math.Pow(1 - 6.5 * _UavAltitudeAbs / 288150, 5.255) * 100 / (287 * tempKTemperature);
                // True airspeed scales the given airspeed by the square root of 1.225 over
                // density, so it is nearly unchanged at sea level and grows with altitude.
                var airspeed_TAS = _Airspeed * Math.Sqrt(1.225 / Density); // in m/s

                // C# % keeps the sign of its left operand, so this angle can be negative, which
                // Sin and Cos accept unchanged.
                var WindAngle = ((_WindDirection - 180) % 360 - _BearingHome) % 360;
                // Beta is the crab angle from the sine rule, sin β = sin(angle) × wind / TAS. When
                // wind × sin(angle) exceeds TAS, Asin gives NaN and the method returns 0.
                var Beta = Math.Asin(Math.Sin(WindAngle * MathHelper.deg2rad) * _WindSpeed / airspeed_TAS) * MathHelper.rad2deg;

                // Ground speed along the bearing home: the air speed's share of it less the wind's.
                // This is the sine rule's third side, kept finite when Beta is 0 (no wind, or wind
                // along the bearing).
                var GroundSpeedHome = airspeed_TAS * Math.Cos(Beta * MathHelper.deg2rad) - _WindSpeed * Math.Cos(WindAngle * MathHelper.deg2rad);

                // With wind direction 180, bearing 0, wind 5 m/s and TAS about 20 m/s, the angle
                // and β are 0 and ground speed is 20 - 5 = 15 m/s, so 3000 m takes 200 s.
                var HomeFlightTime = _DistanceHome / GroundSpeedHome;

                if (Double.IsNaN(HomeFlightTime))
                    return 0;

                // A negative ground speed gives a negative time, which is reported as 0.
                return HomeFlightTime > 0 ? HomeFlightTime : 0;
            }
            catch {
                // Any exception is logged with all six inputs and the estimate falls back to 0.
                MainView.log.Error($"ComputeFlightTimeToHome: One of the parameters is NaN: {_UavAltitudeAbs} {_Airspeed} {_WindDirection} {_WindSpeed} {_BearingHome} {_DistanceHome}");
                return 0;
            }
        }

        [DisplayText("Course to Home")]
        public int CourseToHome
        {
            get
            {
                var HomeLoc = new PointLatLngAlt(VehicleHomeLatLon);
                var CurrentLoc = new PointLatLngAlt(VehicleLatitude, VehicleLongitude, VehicleAltitudeASL);

                // A disarmed vehicle reports 0, which cannot be told apart from a true northward
                // course.
                if (!IsVehicleArmed)
                    return 0;

                // The bearing from the current point to home in degrees, rounded to an integer.
                return (int)Math.Round(CurrentLoc.GetBearing(HomeLoc));
            }
        }
        [DisplayText("Time to home (H:M:S)")]
        public string FlightTimeToHome
        {
            get
            {
                // Feeds ASL altitude, airspeed, wind, the integer course and the distance to home
                // into the estimate; results while disarmed are replaced by zeros below.
                var homeFlightTime = ComputeFlightTimeToHome(
                    this.VehicleAltitudeASL,
                    this.VehicleAirSpeed,
                    this.WindDirection,
                    this.WindSpeed,
                    this.CourseToHome,
                    this.DistanceToHome);
                
                if (Double.IsNaN(homeFlightTime))
                    return "00:00:00";

                if (!IsVehicleArmed)
                    return "00:00:00";

                // Only hours, minutes and seconds of the estimate are kept, so 200 s shows as
                // 00:03:20.
                var timeSpan = TimeSpan.FromSeconds(homeFlightTime);
                return String.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            }
        }

        /// <summary>
        /// Moving base
        /// </summary>
        private PointLatLngAlt _movingbase = new PointLatLngAlt();

        /// <summary>
        /// Set when a new moving base is detected
        /// </summary>
        public PointLatLngAlt MovingBase 
        { 
            get { 
                return _movingbase; 
            } 
            set {
                // The new point replaces the old only when latitude, longitude or altitude
                // differs; an equal point leaves the existing instance in place.
                if (_movingbase.Lat != value.Lat || _movingbase.Lng != value.Lng || _movingbase.Alt != value.Alt)
                {
                    _movingbase = value;
                }
            } 
        }

        /// <summary>
        /// Telemetry Lost event
        /// </summary>
        public event EventHandler OnTelemetryLost;

        /// <summary>
        /// Invokes Telemetry Lost event
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected virtual void onTelemetryLost(EventArgs e)
        {
            OnTelemetryLost?.Invoke(this, e);
        }

        /// <summary>
        /// Telemetry Recover event
        /// </summary>
        public event EventHandler OnTelemetryRecover;

        /// <summary>
        /// Invokes Telemetry Recover event
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected virtual void onTelemetryRecover(EventArgs e)
        {
            OnTelemetryRecover?.Invoke(this, e);
        }

        private int _telemetryLostSeconds;

        public int telemetryLostSeconds
        {
            get { return _telemetryLostSeconds; }

            set
            {
                // Recovery fires once, when the count drops from above 2 to 2 or less, for example
                // from 5 to 0.
                if (_telemetryLostSeconds > 2 && value <= 2)
                {
                    onTelemetryRecover(EventArgs.Empty);
                }

                if (_telemetryLostSeconds != value)
                {
                    _telemetryLostSeconds = value;
                }

                // Loss fires on every assignment while the count is above 2, not only on the
                // transition, so subscribers get a repeated event on each update pass during an
                // outage.
                if (_telemetryLostSeconds > 2)
                {
                    onTelemetryLost(EventArgs.Empty);
                }
            }
        }

        public void UpdateCurrentState(bool updatenow, MAVLinkInterface mavinterface, MAVState MAV)
        {
            lock (this)
            {
                // Decoding runs at most once per 50 ms of wall time unless updatenow is true.
                // Calls inside that window skip straight to the callback and Notify below.
                if (DateTime.Now > lastupdate.AddMilliseconds(50) | updatenow)
                {
                    lastupdate = DateTime.Now;

                   
                    if (parent != null)
                    {
                        // Ages above 2 s are stored as whole seconds, so 2.5 s stores 2 and fires
                        // nothing, while 3.1 s stores 3 and fires OnTelemetryLost; tracking
                        // happens only once parent is set.
                        if ((DateTime.Now - MAV.lastvalidpacket).TotalSeconds > 2)
                        {
                            telemetryLostSeconds = (int)(DateTime.Now - MAV.lastvalidpacket).TotalSeconds;
                        }
                        else
                        {
                            telemetryLostSeconds = 0;
                        }
                    }

                    // Distance is accumulated once per change of the seconds digit of datetime, so
                    // position timestamps set the pace, not wall time.
                    if (datetime.Second != lastsecondcounter.Second)
                    {
                        lastsecondcounter = datetime;
                        
                        // A leg is added only while armed and after a non-zero last position;
                        // otherwise the current point just becomes the new starting point.
                        if (lastpos.Lat != 0 && lastpos.Lng != 0 && IsVehicleArmed)
                        {
                            // With the link's base stream closed, the running total is zeroed
                            // before the leg is added.
                            if (!mavinterface.BaseStream.IsOpen)
                                distTraveled = 0;

                            distTraveled += (float)lastpos.GetDistance(new PointLatLngAlt(VehicleLatitude, VehicleLongitude));
                            lastpos = new PointLatLngAlt(VehicleLatitude, VehicleLongitude);
                        }
                        else
                        {
                            lastpos = new PointLatLngAlt(VehicleLatitude, VehicleLongitude);
                        }
                    }

                    MAVLink.MAVLinkMessage packet;

                    // Each block decodes the packet cached for an id when one is present. Most
                    // blocks then clear it so the packet is not decoded again, but the two battery
                    // status reads leave theirs cached and decode it on every pass.
                    packet = MAV.getPacket((uint)MAVLink.MAVLINK_MSG_ID.BATTERY_STATUS);
                    if (packet != null)
                    {
                        _battery_status_vehicle = packet.ToStructure<MAVLink.mavlink_battery_status_t>();
                    }

                    // The packet cached under id 99000u is decoded with the BATTERY_STATUS layout
                    // and kept as the payload battery.
                    packet = MAV.getPacket(99000u);
                    if (packet != null)
                    {
                        _battery_status_payload = packet.ToStructure<MAVLink.mavlink_battery_status_t>();
                    }

                    packet = MAV.getPacket(99003u);
                    if (packet != null)
                    {
                        _gnd_report = new mavlink_v2_extension_GndCrsReport_t();
                        // Decoded from the raw buffer with MavlinkParseGndReport rather than
                        // ToStructure.
                        this.MavlinkParseGndReport(packet.buffer, ref _gnd_report);
                        gndCrsLat = _gnd_report.gndCrsLat;
                        gndCrsLon = _gnd_report.gndCrsLon;
                        // Ground altitude is looked up in SRTM only when neither coordinate equals
                        // 400; otherwise the previous gndCrsAlt stays.
                        if (gndCrsLat != 400 && gndCrsLon != 400)
                        {
                            gndCrsAlt = (float)Utilities.srtm.getAltitude(gndCrsLat, gndCrsLon).alt;
                        }
                        // Each of the three extension packets refreshes NV_MessageSeen, which
                        // drives NV_Connected.
                        NV_MessageSeen = DateTime.Now;
                        MAV.clearPacket(99003u);
                    }

                    packet = MAV.getPacket(99002u);
                    if (packet != null)
                    {
                        _los_report = new mavlink_v2_extension_LosReport_t();
                        this.MavlinkParseLosReport(packet.buffer, ref _los_report);
                        // The list is cleared first, so it reflects only the latest LosReport, in
                        // upper-left, upper-right, lower-right, lower-left order.
                        gimbal_los_points.Clear();
                        if(_los_report.upperLeftLat != 400) gimbal_los_points.Add(new PointLatLngAlt(_los_report.upperLeftLat, _los_report.upperLeftLon));
                        if (_los_report.upperRightLat != 400) gimbal_los_points.Add(new PointLatLngAlt(_los_report.upperRightLat, _los_report.upperRightLon));
                        if (_los_report.lowerRightLat != 400) gimbal_los_points.Add(new PointLatLngAlt(_los_report.lowerRightLat, _los_report.lowerRightLon));
                        if (_los_report.lowerLeftLat != 400) gimbal_los_points.Add(new PointLatLngAlt(_los_report.lowerLeftLat, _los_report.lowerLeftLon));
                        NV_MessageSeen = DateTime.Now;
                        MAV.clearPacket(99002u);
                    }

                    packet = MAV.getPacket((uint)MAVLink.MAVLINK_MSG_ID.V2_EXTENSION);
                    if (packet != null)
                    {
                        _sys_report = new mavlink_v2_extension_SysReport_t();
                        this.MavlinkParseSysReport(packet.buffer, ref _sys_report);
                        NV_Mode = _sys_report.systemMode;
                        NV_RecState = _sys_report.recordingStatus;
                        NV_SensorState = _sys_report.activeSensor;
                        NV_TrackerStatus = _sys_report.trackerStatus;
                        NV_MessageSeen = DateTime.Now;
                        MAV.clearPacket((uint)MAVLink.MAVLINK_MSG_ID.V2_EXTENSION);
                    }

                    packet = MAV.getPacket((uint)MAVLink.MAVLINK_MSG_ID.MOUNT_ORIENTATION);
                    if (packet != null)
                    {
                        // Once decoded, non-NaN mount angles take over from the system report in
                        // NV_Pitch.
                        _mount_orientation = packet.ToStructure<mavlink_mount_orientation_t>();
                        MAV.clearPacket((uint)MAVLink.MAVLINK_MSG_ID.MOUNT_ORIENTATION);
                    }

                        packet = MAV.getPacket((uint)MAVLink.MAVLINK_MSG_ID.AUTOPILOT_VERSION);
                    if (packet != null)
                    {
                        mavlink_autopilot_version_t apv;


                        apv = packet.ToStructure<mavlink_autopilot_version_t>();

                        byte[] temp = new byte[8];

                        
                        // Copies the eight custom version bytes in reverse, index 7 to position 0
                        // through index 0 to position 7.
                        for (int i = 7; i >= 0; i--)
                        {
                            temp[Math.Abs(i - 7)] = apv.flight_custom_version[i];
                        }

                        string firmware_hash = "";
                        StringBuilder builder = new StringBuilder();
                        for (int i = 0; i < temp.Length; i++)
                        {
                            builder.Append(temp[i].ToString("x2"));
                        }
                        // Each byte becomes two lowercase hex digits, sixteen in all, and the
                        // first seven form the reported hash.
                        firmware_hash = builder.ToString().Substring(0, 7);

                        // Log lines go to the messages list of MainView.MavInterface.MAV.cs, not
                        // necessarily to this instance's list.
                        MainView.MavInterface.MAV.cs.messages.Add(System.DateTime.Now.ToLongTimeString() + "\t[INFO]:\tFirmware hash: " + firmware_hash);
                        // Format: A.B.C.D where (int)D = (int)version >> 24 & 0xff and (int)C = (int)version >> 16 & 0xff and (int)B = (int)version >> 8 & 0xff.

                        _majorVersion = (apv.flight_sw_version >> 24) & 0xff;
                        // For instance, 0x010C0300 gives major 1, minor 12 and patch 3, and the
                        // low byte is not kept.
                        _minorVersion = (apv.flight_sw_version >> 16) & 0xff;
                        _patchVersion = (apv.flight_sw_version >> 8) & 0xff;
                        MainView.MavInterface.MAV.cs.messages.Add(System.DateTime.Now.ToLongTimeString() + "\t[INFO]:\tFirmware version " + _majorVersion.ToString() + "." + _minorVersion.ToString() + "." + _patchVersion.ToString());

                        MAV.clearPacket((uint)MAVLink.MAVLINK_MSG_ID.AUTOPILOT_VERSION);
                    }

                    packet = MAV.getPacket((uint)MAVLink.MAVLINK_MSG_ID.HEARTBEAT);
                    if (packet != null)
                    {
                        // The heartbeat is stored before the checks because IsVehicleArmed and
                        // VehicleFlightMode both read _heartBeat.
                        _heartBeat = packet.ToStructure<mavlink_heartbeat_t>();

                        // _armedState starts false, so the first heartbeat from an already armed
                        // vehicle raises OnArmingStateChanged.
                        if (IsVehicleArmed != _armedState)
                        {
                            _armedState = IsVehicleArmed;
                            onArmingStateChanged(new ArmingStateEventArgs() {isArmed = _armedState});
                            if (_armedState == true)
                            {
                                // On each arming, FLIGHT_INFORMATION is requested so timeInAir
                                // gets a fresh arming time; the reply is decoded in a later pass.
                                MainView.MavInterface.doCommandFast(MAV_CMD.REQUEST_MESSAGE, (float)MAVLink.MAVLINK_MSG_ID.FLIGHT_INFORMATION, 0, 0, 0, 0, 0, 0, false);
                            }
                        }

                        // _flightMode starts null, so the first heartbeat always raises
                        // OnFlightModeChanged. VehicleFlightMode is read twice here, and each read
                        // may clear MainView.isGuidedModeSet.
                        if (VehicleFlightMode != _flightMode)
                        {
                            _flightMode = VehicleFlightMode;
                            onFlightModeChanged(EventArgs.Empty);
                        }
                        MAV.clearPacket((uint)MAVLink.MAVLINK_MSG_ID.HEARTBEAT);
                    }

                    packet = MAV.getPacket((uint)MAVLink.MAVLINK_MSG_ID.SYS_STATUS);
                    if (packet != null)
                    {
                        _sys_status = packet.ToStructure<MAVLink.mavlink_sys_status_t>();
                        MAV.clearPacket((uint)MAVLink.MAVLINK_MSG_ID.SYS_STATUS);
                    }

                    packet = MAV.getPacket((uint)MAVLink.MAVLINK_MSG_ID.PING);
                    if (packet != null)
                    {
                        MAVLink.mavlink_ping_t ping = packet.ToStructure<MAVLink.mavlink_ping_t>();
                        // The reply echoes time_usec and seq and is addressed to the sender's
                        // system and component ids taken from the received packet.
                        MAVLink.mavlink_ping_t pong = new mavlink_ping_t { time_usec = ping.time_usec, seq = ping.seq, target_system = packet.sysid, target_component = packet.compid };
                        try
                        {
                            MainView.MavInterface.generatePacket((int)MAVLink.MAVLINK_MSG_ID.PING, pong, MainView.MavInterface.sysidcurrent, MainView.MavInterface.compidcurrent, false);
                        }
                        catch { MainView.log.Info("CurrentState: Send Ping failed."); }

                        MAV.clearPacket((uint)MAVLink.MAVLINK_MSG_ID.PING);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.GPS_RAW_INT);
                    if (packet != null)
                    {
                        _gps_raw_int = packet.ToStructure<MAVLink.mavlink_gps_raw_int_t>();
                        // Raw GPS sets position only while useLocation is false. After a
                        // GLOBAL_POSITION_INT with non-zero coordinates, the fused position takes
                        // over from the next pass.
                        if (!useLocation)
                        {
                            VehicleLatitude = _gps_raw_int.lat * 1.0e-7;
                            VehicleLongitude = _gps_raw_int.lon * 1.0e-7;
                            this.VehicleAltitudeASL = _gps_raw_int.alt / 1000.0f;
                        }
                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.GPS_RAW_INT);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.GPS2_RAW);
                    if (packet != null)
                    {
                        _gps2_raw = packet.ToStructure<MAVLink.mavlink_gps2_raw_t>();

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.GPS2_RAW);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.ATTITUDE);
                    if (packet != null)
                    {
                        _attitude = packet.ToStructure<MAVLink.mavlink_attitude_t>();
                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.ATTITUDE);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.LOCAL_POSITION_NED);
                    if (packet != null)
                    {
                        _local_position_ned = packet.ToStructure<MAVLink.mavlink_local_position_ned_t>();
                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.LOCAL_POSITION_NED);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.GLOBAL_POSITION_INT);
                    if (packet != null)
                    {
                        _global_position_int = packet.ToStructure<MAVLink.mavlink_global_position_int_t>();
                       
                        // relative_alt is in millimetres above home; assigning VehicleAltitude
                        // runs the climb-rate logic.
                        VehicleAltitude = _global_position_int.relative_alt / 1000.0f;

                        useLocation = true;
                        // Coordinates of exactly 0,0 mark the fused position as unusable, handing
                        // position back to GPS_RAW_INT on the next pass.
                        if (_global_position_int.lat == 0 && _global_position_int.lon == 0)
                        {
                            useLocation = false;
                        }
                        else
                        {
                            VehicleLatitude = _global_position_int.lat / 1.0e7;
                            VehicleLongitude = _global_position_int.lon / 1.0e7;
                            this.VehicleAltitudeASL = _global_position_int.alt / 1000.0f;
                        }
                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.GLOBAL_POSITION_INT);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.MISSION_CURRENT);
                    if (packet != null)
                    {
                        _mission_current = packet.ToStructure<MAVLink.mavlink_mission_current_t>();
                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.MISSION_CURRENT);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.NAV_CONTROLLER_OUTPUT);
                    if (packet != null)
                    {
                        _nav_controller_output = packet.ToStructure<MAVLink.mavlink_nav_controller_output_t>();

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.NAV_CONTROLLER_OUTPUT);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.RC_CHANNELS);
                    if (packet != null)
                    {
                        _rc_channels = packet.ToStructure<MAVLink.mavlink_rc_channels_t>();

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.RC_CHANNELS);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.RC_CHANNELS_OVERRIDE);
                    if (packet != null)
                    {
                        _rc_channels_override = packet.ToStructure<MAVLink.mavlink_rc_channels_override_t>();

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.RC_CHANNELS_OVERRIDE);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.MISSION_ITEM_INT);
                    if (packet != null)
                    {
                        _mission_item_int = packet.ToStructure<MAVLink.mavlink_mission_item_int_t>();

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.MISSION_ITEM_INT);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.VFR_HUD); 
                    if (packet != null)
                    {
                        _vfr_hud = packet.ToStructure<MAVLink.mavlink_vfr_hud_t>();

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.VFR_HUD);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.ATTITUDE_TARGET);
                    if (packet != null)
                    {
                        _attitude_target = packet.ToStructure<MAVLink.mavlink_attitude_target_t>();

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.ATTITUDE_TARGET);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.POSITION_TARGET_LOCAL_NED);
                    if (packet != null)
                    {
                        _position_target_local_ned = packet.ToStructure<MAVLink.mavlink_position_target_local_ned_t>();

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.POSITION_TARGET_LOCAL_NED);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.POSITION_TARGET_GLOBAL_INT);
                    if (packet != null)
                    {
                        MAVLink.mavlink_position_target_global_int_t position_target_global_int = packet.ToStructure<MAVLink.mavlink_position_target_global_int_t>();
                        // Position always follows the received target. Yaw and the yaw_rate field
                        // holding the radius are taken only when the received yaw_rate is
                        // non-zero, so a locally set radius survives targets that carry 0.
                        _position_target_global_int.lat_int = position_target_global_int.lat_int;
                        _position_target_global_int.lon_int = position_target_global_int.lon_int;
                        _position_target_global_int.alt = position_target_global_int.alt;
                        if (position_target_global_int.yaw_rate != 0)
                        {
                            _position_target_global_int.yaw = position_target_global_int.yaw;
                            _position_target_global_int.yaw_rate = position_target_global_int.yaw_rate;
                        }
                        // Lets the next TargetGlobalIntUpdated reader pick up the received target.
                        TargetGlobalIntUpdated = true;

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.POSITION_TARGET_GLOBAL_INT);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.HIGHRES_IMU);
                    if (packet != null)
                    {
                        _high_res_imu = packet.ToStructure<MAVLink.mavlink_highres_imu_t>();

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.HIGHRES_IMU);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.ALTITUDE);
                    if (packet != null)
                    {
                        _altitude = packet.ToStructure<MAVLink.mavlink_altitude_t>();
                        // Decoded after GLOBAL_POSITION_INT, so when both arrive in one pass this
                        // altitude_relative overrides relative_alt and drives the climb rate.
                        VehicleAltitude = _altitude.altitude_relative;
                        VehicleAltitudeAMSL = _altitude.altitude_amsl;

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.ALTITUDE);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.WIND_COV);
                    if (packet != null)
                    {
                        _wind_cov = packet.ToStructure<MAVLink.mavlink_wind_cov_t>();
                        // Direction is atan2(wind_y, wind_x) in degrees, floored to an integer, so
                        // it lies from -180 to 180.
                        WindDirection = (int)Math.Floor(Math.Atan2(_wind_cov.wind_y, _wind_cov.wind_x) * MathHelper.rad2deg);

                        // Negatives are shifted into 0 to 360: for -90, integer division gives -90
                        // / 360 = 0, plus 1 makes 360, so the result is 270.
                        if(WindDirection < 0)
                            WindDirection += ((WindDirection / 360 + 1) * 360);

                        // Adds 360 while still negative; after the shift above this normally does
                        // nothing.
                        for (; WindDirection < 0; WindDirection += 360) { }

                        // Speed is the horizontal vector length, so wind_x 3 and wind_y 4 give 5.
                        WindSpeed = Math.Sqrt(Math.Pow(_wind_cov.wind_x, 2) + Math.Pow(_wind_cov.wind_y, 2));
                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.WIND_COV);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.VIBRATION);
                    if (packet != null)
                    {
                        mavlink_vibration_t vibration = packet.ToStructure<MAVLink.mavlink_vibration_t>();

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.VIBRATION);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.FLIGHT_INFORMATION);
                    if (packet != null)
                    {
                        _flight_information = packet.ToStructure<MAVLink.mavlink_flight_information_t>();

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.FLIGHT_INFORMATION);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.HOME_POSITION);
                    if (packet != null)
                    {
                        _home_position = packet.ToStructure<MAVLink.mavlink_home_position_t>();

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.HOME_POSITION);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.EXTENDED_SYS_STATE);
                    if (packet != null)
                    {
                        // The old state is saved before overwriting so that only a real change
                        // raises OnVtolStatusChanged with the new state. The field starts at 0, so
                        // a first packet with a non-zero state also fires.
                        byte oldVTOLState = _extended_sys_state.vtol_state;

                        _extended_sys_state = packet.ToStructure<MAVLink.mavlink_extended_sys_state_t>();

                        if(oldVTOLState != _extended_sys_state.vtol_state)
                        {
                            OnVtolStatusChanged?.Invoke(this, _extended_sys_state.vtol_state);
                        }
                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.EXTENDED_SYS_STATE);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.STATUSTEXT);
                    if (packet != null)
                    {
                        MAVLink.mavlink_statustext_t statustext = packet.ToStructure<MAVLink.mavlink_statustext_t>();
                        
                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.STATUSTEXT);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.DISTANCE_SENSOR);
                    if (packet != null)
                    {
                        MAVLink.mavlink_distance_sensor_t sensorrange = packet.ToStructure<MAVLink.mavlink_distance_sensor_t>();
                        // current_distance is in centimetres, so 250 becomes 2.5 m.
                        dist_sensor = sensorrange.current_distance * 0.01f;
                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.DISTANCE_SENSOR);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.RADIO_STATUS);
                    if (packet != null)
                    {
                        _radio_status = packet.ToStructure<MAVLink.mavlink_radio_status_t>();

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.RADIO_STATUS);
                    }

                    packet = MAV.getPacket(99001u);
                    if (packet != null)
                    {
                        // The packet cached under id 99001u is decoded with the RADIO_STATUS
                        // layout into the separate LTE fields.
                        _radio_status_lte = packet.ToStructure<MAVLink.mavlink_radio_status_t>();

                        MAV.clearPacket(99001u);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.ADSB_VEHICLE);
                    if (packet != null)
                    {
                        MAVLink.mavlink_adsb_vehicle_t adsb_vehicle = packet.ToStructure<MAVLink.mavlink_adsb_vehicle_t>();
                        
                        // HandleAdsbVehicle raises OnADSB_Update while this lock is held.
                        this.HandleAdsbVehicle(adsb_vehicle);

                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.ADSB_VEHICLE);
                    }

                    packet = MAV.getPacket(MAVLink.MAVLINK_MSG_ID.NAMED_VALUE_FLOAT);
                    if (packet != null)
                    {
                        MAVLink.mavlink_named_value_float_t namedValue = packet.ToStructure<MAVLink.mavlink_named_value_float_t>();

                        try
                        {
                            // name is a fixed-size zero-padded byte array; decoding all of it and
                            // testing with Contains makes the match independent of that padding.
                            if (System.Text.Encoding.UTF8.GetString(namedValue.name, 0, namedValue.name.Length).Contains("tempPDB"))
                            {
                                 PDBTemperature = namedValue.value;
                            }
                        }
                        catch { MainView.log.Warning("CurrentState: tempPDB parse failed."); }
                        MAV.clearPacket(MAVLink.MAVLINK_MSG_ID.NAMED_VALUE_FLOAT);
                    }
                    
                }

                // Runs on every call, even when the 50 ms window skipped decoding, so subscribers
                // and observers may see the same state repeatedly.
                try
                {
                    // Exceptions from callback handlers are swallowed, so the Notify that follows
                    // still runs.
                    if (OnStateUpdateCallBack != null)
                    {
                        onStateUpdateCallBack(EventArgs.Empty);
                    }
                }
                catch { }

                // Send State Update to all Observers
                Notify();
            }
        }

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy. Struct fields such as the heartbeat are
            // copied, while the message, ADSB, observer and gimbal point lists and the event
            // handlers are shared with the original.
            return MemberwiseClone();
        }


        /// <summary>
        /// Carries the new armed flag with OnArmingStateChanged, filled from _armedState in
        /// UpdateCurrentState.
        /// </summary>
        public class ArmingStateEventArgs : EventArgs
        {
            public bool isArmed { get; set; }
           
            public ArmingStateEventArgs()
            {

            }
        }

    }
}
