// Stand-in for the MAVLink protocol library: message payload structs of the common dialect.
// Each struct is the payload in MAVLink wire order (base fields sorted by type size, largest
// first, then extension fields in definition order); char[] fields are byte arrays.
using System.Runtime.InteropServices;

namespace MAVLink
{
    /// <summary>
    /// HEARTBEAT (0) and SYS_STATUS (1): presence, mode and system health.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_heartbeat_t
    {
        public uint custom_mode;
        public byte type;
        public byte autopilot;
        public byte base_mode;
        public byte system_status;
        public byte mavlink_version;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_sys_status_t
    {
        public uint onboard_control_sensors_present;
        public uint onboard_control_sensors_enabled;
        public uint onboard_control_sensors_health;
        public ushort load;
        public ushort voltage_battery;
        public short current_battery;
        public ushort drop_rate_comm;
        public ushort errors_comm;
        public ushort errors_count1;
        public ushort errors_count2;
        public ushort errors_count3;
        public ushort errors_count4;
        public sbyte battery_remaining;
        public uint onboard_control_sensors_present_extended;
        public uint onboard_control_sensors_enabled_extended;
        public uint onboard_control_sensors_health_extended;
    }

    /// <summary>
    /// PING (4): round-trip probe; a reply echoes time_usec and seq to the sender.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_ping_t
    {
        public ulong time_usec;
        public uint seq;
        public byte target_system;
        public byte target_component;
    }

    /// <summary>
    /// PARAM_REQUEST_READ (20), PARAM_VALUE (22), PARAM_SET (23): the parameter protocol.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_param_request_read_t
    {
        public short param_index;
        public byte target_system;
        public byte target_component;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] param_id;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_param_value_t
    {
        public float param_value;
        public ushort param_count;
        public ushort param_index;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] param_id;
        public byte param_type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_param_set_t
    {
        public float param_value;
        public byte target_system;
        public byte target_component;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] param_id;
        public byte param_type;
    }

    /// <summary>
    /// GPS_RAW_INT (24) and GPS2_RAW (124): raw GNSS fixes (degE7, mm).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_gps_raw_int_t
    {
        public ulong time_usec;
        public int lat;
        public int lon;
        public int alt;
        public ushort eph;
        public ushort epv;
        public ushort vel;
        public ushort cog;
        public byte fix_type;
        public byte satellites_visible;
        public int alt_ellipsoid;
        public uint h_acc;
        public uint v_acc;
        public uint vel_acc;
        public uint hdg_acc;
        public ushort yaw;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_gps2_raw_t
    {
        public ulong time_usec;
        public int lat;
        public int lon;
        public int alt;
        public uint dgps_age;
        public ushort eph;
        public ushort epv;
        public ushort vel;
        public ushort cog;
        public byte fix_type;
        public byte satellites_visible;
        public byte dgps_numch;
        public ushort yaw;
        public int alt_ellipsoid;
        public uint h_acc;
        public uint v_acc;
        public uint vel_acc;
        public uint hdg_acc;
    }

    /// <summary>
    /// ATTITUDE (30), ATTITUDE_TARGET (83), LOCAL_POSITION_NED (32), GLOBAL_POSITION_INT (33),
    /// ALTITUDE (141), VFR_HUD (74), NAV_CONTROLLER_OUTPUT (62): attitude, position and flight data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_attitude_t
    {
        public uint time_boot_ms;
        public float roll;
        public float pitch;
        public float yaw;
        public float rollspeed;
        public float pitchspeed;
        public float yawspeed;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_attitude_target_t
    {
        public uint time_boot_ms;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public float[] q;
        public float body_roll_rate;
        public float body_pitch_rate;
        public float body_yaw_rate;
        public float thrust;
        public byte type_mask;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_local_position_ned_t
    {
        public uint time_boot_ms;
        public float x;
        public float y;
        public float z;
        public float vx;
        public float vy;
        public float vz;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_global_position_int_t
    {
        public uint time_boot_ms;
        public int lat;
        public int lon;
        public int alt;
        public int relative_alt;
        public short vx;
        public short vy;
        public short vz;
        public ushort hdg;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_altitude_t
    {
        public ulong time_usec;
        public float altitude_monotonic;
        public float altitude_amsl;
        public float altitude_local;
        public float altitude_relative;
        public float altitude_terrain;
        public float bottom_clearance;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_vfr_hud_t
    {
        public float airspeed;
        public float groundspeed;
        public float alt;
        public float climb;
        public short heading;
        public ushort throttle;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_nav_controller_output_t
    {
        public float nav_roll;
        public float nav_pitch;
        public float alt_error;
        public float aspd_error;
        public float xtrack_error;
        public short nav_bearing;
        public short target_bearing;
        public ushort wp_dist;
    }

    /// <summary>
    /// POSITION_TARGET_LOCAL_NED (85) and POSITION_TARGET_GLOBAL_INT (87): controller setpoints.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_position_target_local_ned_t
    {
        public uint time_boot_ms;
        public float x;
        public float y;
        public float z;
        public float vx;
        public float vy;
        public float vz;
        public float afx;
        public float afy;
        public float afz;
        public float yaw;
        public float yaw_rate;
        public ushort type_mask;
        public byte coordinate_frame;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_position_target_global_int_t
    {
        public uint time_boot_ms;
        public int lat_int;
        public int lon_int;
        public float alt;
        public float vx;
        public float vy;
        public float vz;
        public float afx;
        public float afy;
        public float afz;
        public float yaw;
        public float yaw_rate;
        public ushort type_mask;
        public byte coordinate_frame;
    }

    /// <summary>
    /// The mission protocol: MISSION_WRITE_PARTIAL_LIST (38),
    /// MISSION_SET_CURRENT (41), MISSION_CURRENT (42), MISSION_REQUEST_LIST (43),
    /// MISSION_COUNT (44), MISSION_ACK (47), MISSION_REQUEST_INT (51), MISSION_ITEM_INT (73).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_write_partial_list_t
    {
        public short start_index;
        public short end_index;
        public byte target_system;
        public byte target_component;
        public byte mission_type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_set_current_t
    {
        public ushort seq;
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_current_t
    {
        /// <summary>
        /// MISSION_CURRENT in the common dialect also has extension fields after seq, including
        /// total, mission_state and mission_mode; this stub keeps only seq, so a payload built from
        /// it carries the current item number and nothing else.
        /// </summary>
        public ushort seq;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_request_list_t
    {
        public byte target_system;
        public byte target_component;
        public byte mission_type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_count_t
    {
        public ushort count;
        public byte target_system;
        public byte target_component;
        public byte mission_type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_ack_t
    {
        public byte target_system;
        public byte target_component;
        public byte type;
        public byte mission_type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_request_int_t
    {
        public ushort seq;
        public byte target_system;
        public byte target_component;
        public byte mission_type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_item_int_t
    {
        public float param1;
        public float param2;
        public float param3;
        public float param4;
        public int x;
        public int y;
        public float z;
        public ushort seq;
        public ushort command;
        public byte target_system;
        public byte target_component;
        public byte frame;
        public byte current;
        public byte autocontinue;
        public byte mission_type;
    }

    /// <summary>
    /// RC_CHANNELS (65) and RC_CHANNELS_OVERRIDE (70): radio control channels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_rc_channels_t
    {
        public uint time_boot_ms;
        public ushort chan1_raw;
        public ushort chan2_raw;
        public ushort chan3_raw;
        public ushort chan4_raw;
        public ushort chan5_raw;
        public ushort chan6_raw;
        public ushort chan7_raw;
        public ushort chan8_raw;
        public ushort chan9_raw;
        public ushort chan10_raw;
        public ushort chan11_raw;
        public ushort chan12_raw;
        public ushort chan13_raw;
        public ushort chan14_raw;
        public ushort chan15_raw;
        public ushort chan16_raw;
        public ushort chan17_raw;
        public ushort chan18_raw;
        public byte chancount;
        public byte rssi;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_rc_channels_override_t
    {
        public ushort chan1_raw;
        public ushort chan2_raw;
        public ushort chan3_raw;
        public ushort chan4_raw;
        public ushort chan5_raw;
        public ushort chan6_raw;
        public ushort chan7_raw;
        public ushort chan8_raw;
        public byte target_system;
        public byte target_component;
        public ushort chan9_raw;
        public ushort chan10_raw;
        public ushort chan11_raw;
        public ushort chan12_raw;
        public ushort chan13_raw;
        public ushort chan14_raw;
        public ushort chan15_raw;
        public ushort chan16_raw;
        public ushort chan17_raw;
        public ushort chan18_raw;
    }

    /// <summary>
    /// COMMAND_LONG (76) and COMMAND_ACK (77): the command protocol.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_command_long_t
    {
        public float param1;
        public float param2;
        public float param3;
        public float param4;
        public float param5;
        public float param6;
        public float param7;
        public ushort command;
        public byte target_system;
        public byte target_component;
        public byte confirmation;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_command_ack_t
    {
        public ushort command;
        public byte result;
        public byte progress;
        public int result_param2;
        public byte target_system;
        public byte target_component;
    }

    /// <summary>
    /// HIGHRES_IMU (105), VIBRATION (241), WIND_COV (231), DISTANCE_SENSOR (132): sensor data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_highres_imu_t
    {
        public ulong time_usec;
        public float xacc;
        public float yacc;
        public float zacc;
        public float xgyro;
        public float ygyro;
        public float zgyro;
        public float xmag;
        public float ymag;
        public float zmag;
        public float abs_pressure;
        public float diff_pressure;
        public float pressure_alt;
        public float temperature;
        public ushort fields_updated;
        public byte id;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_vibration_t
    {
        public ulong time_usec;
        public float vibration_x;
        public float vibration_y;
        public float vibration_z;
        public uint clipping_0;
        public uint clipping_1;
        public uint clipping_2;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_wind_cov_t
    {
        public ulong time_usec;
        public float wind_x;
        public float wind_y;
        public float wind_z;
        public float var_horiz;
        public float var_vert;
        public float wind_alt;
        public float horiz_accuracy;
        public float vert_accuracy;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_distance_sensor_t
    {
        public uint time_boot_ms;
        public ushort min_distance;
        public ushort max_distance;
        public ushort current_distance;
        public byte type;
        public byte id;
        public byte orientation;
        public byte covariance;
        public float horizontal_fov;
        public float vertical_fov;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public float[] quaternion;
        public byte signal_quality;
    }

    /// <summary>
    /// RADIO_STATUS (109): telemetry radio link quality.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_radio_status_t
    {
        public ushort rxerrors;
        public ushort @fixed;
        public byte rssi;
        public byte remrssi;
        public byte txbuf;
        public byte noise;
        public byte remnoise;
    }

    /// <summary>
    /// LOG_REQUEST_DATA (119) and LOG_DATA (120): onboard log download in 90-byte chunks.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_log_request_data_t
    {
        public uint ofs;
        public uint count;
        public ushort id;
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_log_data_t
    {
        public uint ofs;
        public ushort id;
        public byte count;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 90)]
        public byte[] data;
    }

    /// <summary>
    /// BATTERY_STATUS (147) and AUTOPILOT_VERSION (148).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_battery_status_t
    {
        public int current_consumed;
        public int energy_consumed;
        public short temperature;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public ushort[] voltages;
        public short current_battery;
        public byte id;
        public byte battery_function;
        public byte type;
        public sbyte battery_remaining;
        public int time_remaining;
        public byte charge_state;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public ushort[] voltages_ext;
        public byte mode;
        public uint fault_bitmask;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_autopilot_version_t
    {
        public ulong capabilities;
        public ulong uid;
        public uint flight_sw_version;
        public uint middleware_sw_version;
        public uint os_sw_version;
        public uint board_version;
        public ushort vendor_id;
        public ushort product_id;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] flight_custom_version;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] middleware_custom_version;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] os_custom_version;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public byte[] uid2;
    }

    /// <summary>
    /// HOME_POSITION (242) and EXTENDED_SYS_STATE (245).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_home_position_t
    {
        public int latitude;
        public int longitude;
        public int altitude;
        public float x;
        public float y;
        public float z;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public float[] q;
        public float approach_x;
        public float approach_y;
        public float approach_z;
        public ulong time_usec;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_extended_sys_state_t
    {
        public byte vtol_state;
        public byte landed_state;
    }

    /// <summary>
    /// ADSB_VEHICLE (246): a traffic report, keyed by ICAO_address.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_adsb_vehicle_t
    {
        public uint ICAO_address;
        public int lat;
        public int lon;
        public int altitude;
        public ushort heading;
        public ushort hor_velocity;
        public short ver_velocity;
        public ushort flags;
        public ushort squawk;
        public byte altitude_type;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public byte[] callsign;
        public byte emitter_type;
        public byte tslc;
    }

    /// <summary>
    /// NAMED_VALUE_FLOAT (251) and STATUSTEXT (253): named values and text messages.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_named_value_float_t
    {
        public uint time_boot_ms;
        public float value;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] name;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_statustext_t
    {
        public byte severity;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public byte[] text;
        public ushort id;
        public byte chunk_seq;
    }

    /// <summary>
    /// FLIGHT_INFORMATION (264) and MOUNT_ORIENTATION (265).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_flight_information_t
    {
        public ulong arming_time_utc;
        public ulong takeoff_time_utc;
        public ulong flight_uuid;
        public uint time_boot_ms;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mount_orientation_t
    {
        public uint time_boot_ms;
        public float roll;
        public float pitch;
        public float yaw;
        public float yaw_absolute;
    }

    /// <summary>
    /// Gimbal reports of the vehicle's own messages (own layout, not in the public dialect):
    /// SysReport travels in V2_EXTENSION, LosReport as msgid 99002, GndCrsReport as 99003.
    /// CurrentState decodes each from payload byte 2 on, so a sender puts a uint16 word first
    /// (V2_EXTENSION's message_type) and the report bytes after it. Degrees; 400 means none.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_v2_extension_SysReport_t
    {
        public float pitch;
        public float roll;
        public float fov;
        public byte systemMode;
        public byte recordingStatus;
        public byte activeSensor;
        public byte trackerStatus;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_v2_extension_LosReport_t
    {
        public float upperLeftLat;
        public float upperLeftLon;
        public float upperRightLat;
        public float upperRightLon;
        public float lowerRightLat;
        public float lowerRightLon;
        public float lowerLeftLat;
        public float lowerLeftLon;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_v2_extension_GndCrsReport_t
    {
        public float gndCrsLat;
        public float gndCrsLon;
    }
}
