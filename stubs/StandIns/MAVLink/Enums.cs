// Stand-in for the MAVLink protocol library: the enums of the common dialect that the program
// uses, with the numeric values of the public MAVLink specification (names without the enum prefix).
using System;

namespace MAVLink
{
    /// <summary>
    /// Message ids of the common dialect messages this stand-in knows (24-bit in MAVLink 2).
    /// </summary>
    public enum MAVLINK_MSG_ID : uint
    {
        HEARTBEAT = 0,
        SYS_STATUS = 1,
        PING = 4,
        PARAM_REQUEST_READ = 20,
        PARAM_VALUE = 22,
        PARAM_SET = 23,
        GPS_RAW_INT = 24,
        ATTITUDE = 30,
        LOCAL_POSITION_NED = 32,
        GLOBAL_POSITION_INT = 33,
        MISSION_WRITE_PARTIAL_LIST = 38,
        MISSION_REQUEST = 40,
        MISSION_SET_CURRENT = 41,
        MISSION_CURRENT = 42,
        MISSION_REQUEST_LIST = 43,
        MISSION_COUNT = 44,
        MISSION_ACK = 47,
        MISSION_REQUEST_INT = 51,
        NAV_CONTROLLER_OUTPUT = 62,
        RC_CHANNELS = 65,
        RC_CHANNELS_OVERRIDE = 70,
        MISSION_ITEM_INT = 73,
        VFR_HUD = 74,
        COMMAND_LONG = 76,
        COMMAND_ACK = 77,
        ATTITUDE_TARGET = 83,
        POSITION_TARGET_LOCAL_NED = 85,
        POSITION_TARGET_GLOBAL_INT = 87,
        HIGHRES_IMU = 105,
        RADIO_STATUS = 109,
        LOG_REQUEST_DATA = 119,
        LOG_DATA = 120,
        GPS2_RAW = 124,
        DISTANCE_SENSOR = 132,
        ALTITUDE = 141,
        BATTERY_STATUS = 147,
        AUTOPILOT_VERSION = 148,
        WIND_COV = 231,
        VIBRATION = 241,
        HOME_POSITION = 242,
        EXTENDED_SYS_STATE = 245,
        ADSB_VEHICLE = 246,
        V2_EXTENSION = 248,
        NAMED_VALUE_FLOAT = 251,
        STATUSTEXT = 253,
        FLIGHT_INFORMATION = 264,
        MOUNT_ORIENTATION = 265,
    }

    /// <summary>
    /// Mission and command ids (MAV_CMD). The three *_GRID_PATTERN ids are the editor's own
    /// items: they are expanded into waypoints before upload and never reach a vehicle.
    /// </summary>
    public enum MAV_CMD : ushort
    {
        WAYPOINT = 16,
        LOITER_UNLIM = 17,
        LOITER_TURNS = 18,
        LOITER_TIME = 19,
        RETURN_TO_LAUNCH = 20,
        LAND = 21,
        TAKEOFF = 22,
        CONTINUE_AND_CHANGE_ALT = 30,
        LOITER_TO_ALT = 31,
        VTOL_TAKEOFF = 84,
        VTOL_LAND = 85,
        GUIDED_ENABLE = 92,
        DELAY = 93,
        DO_JUMP = 177,
        DO_CHANGE_SPEED = 178,
        DO_LAND_START = 189,
        DO_SET_ROI_LOCATION = 195,
        DO_SET_ROI = 201,
        DO_DIGICAM_CONTROL = 203,
        DO_SET_CAM_TRIGG_DIST = 206,
        PREFLIGHT_REBOOT_SHUTDOWN = 246,
        REQUEST_MESSAGE = 512,
        SET_CAMERA_MODE = 530,
        DO_VTOL_TRANSITION = 3000,
        FENCE_POLYGON_VERTEX_INCLUSION = 5001,
        FENCE_POLYGON_VERTEX_EXCLUSION = 5002,
        FENCE_CIRCLE_INCLUSION = 5003,
        FENCE_CIRCLE_EXCLUSION = 5004,
        RALLY_POINT = 5100,
        SURVEY_GRID_PATTERN = 50000,
        CORRIDOR_GRID_PATTERN = 50001,
        CROSS_GRID_PATTERN = 50002,
    }

    /// <summary>
    /// Coordinate frames (MAV_FRAME).
    /// </summary>
    public enum MAV_FRAME : byte
    {
        GLOBAL = 0,
        MISSION = 2,
        GLOBAL_RELATIVE_ALT = 3,
        GLOBAL_TERRAIN_ALT = 10,
    }

    /// <summary>
    /// Results of a mission item or list transfer (MAV_MISSION_RESULT), sent in MISSION_ACK.type.
    /// </summary>
    public enum MAV_MISSION_RESULT : byte
    {
        MAV_MISSION_ACCEPTED = 0,
        MAV_MISSION_ERROR = 1,
        MAV_MISSION_UNSUPPORTED_FRAME = 2,
        MAV_MISSION_UNSUPPORTED = 3,
        MAV_MISSION_NO_SPACE = 4,
        MAV_MISSION_INVALID = 5,
        MAV_MISSION_INVALID_PARAM1 = 6,
        MAV_MISSION_INVALID_PARAM2 = 7,
        MAV_MISSION_INVALID_PARAM3 = 8,
        MAV_MISSION_INVALID_PARAM4 = 9,
        MAV_MISSION_INVALID_PARAM5_X = 10,
        MAV_MISSION_INVALID_PARAM6_Y = 11,
        MAV_MISSION_INVALID_PARAM7 = 12,
        MAV_MISSION_INVALID_SEQUENCE = 13,
        MAV_MISSION_DENIED = 14,
        MAV_MISSION_OPERATION_CANCELLED = 15,
    }

    /// <summary>
    /// Which list a mission transfer addresses (MAV_MISSION_TYPE).
    /// </summary>
    public enum MAV_MISSION_TYPE : byte
    {
        MISSION = 0,
    }

    /// <summary>
    /// VTOL states (MAV_VTOL_STATE), in EXTENDED_SYS_STATE and as DO_VTOL_TRANSITION param1.
    /// </summary>
    public enum MAV_VTOL_STATE : byte
    {
        MC = 3,
        FW = 4,
    }

    /// <summary>
    /// Bits of HEARTBEAT.base_mode (MAV_MODE_FLAG).
    /// </summary>
    [Flags]
    public enum MAV_MODE_FLAG : byte
    {
        CUSTOM_MODE_ENABLED = 1,
        SAFETY_ARMED = 128,
    }

    /// <summary>
    /// System states (MAV_STATE), in HEARTBEAT.system_status.
    /// </summary>
    public enum MAV_STATE : byte
    {
        STANDBY = 3,
        ACTIVE = 4,
        CRITICAL = 5,
    }

    /// <summary>
    /// Vehicle types (MAV_TYPE), in HEARTBEAT.type; the ones a GCS and a VTOL link use.
    /// </summary>
    public enum MAV_TYPE : byte
    {
        GCS = 6,
        VTOL_FIXEDROTOR = 22,
    }

    /// <summary>
    /// Autopilot classes (MAV_AUTOPILOT), in HEARTBEAT.autopilot.
    /// </summary>
    public enum MAV_AUTOPILOT : byte
    {
        INVALID = 8,
        PX4 = 12,
    }

    /// <summary>
    /// Command results (MAV_RESULT), in COMMAND_ACK.result.
    /// </summary>
    public enum MAV_RESULT : byte
    {
        ACCEPTED = 0,
        UNSUPPORTED = 3,
    }

    /// <summary>
    /// Parameter value types (MAV_PARAM_TYPE), in PARAM_VALUE and PARAM_SET.
    /// </summary>
    public enum MAV_PARAM_TYPE : byte
    {
        REAL32 = 9,
    }

    /// <summary>
    /// Capability bits of AUTOPILOT_VERSION.capabilities (MAV_PROTOCOL_CAPABILITY).
    /// </summary>
    [Flags]
    public enum MAV_PROTOCOL_CAPABILITY : ulong
    {
        MISSION_FLOAT = 1,
    }
}
