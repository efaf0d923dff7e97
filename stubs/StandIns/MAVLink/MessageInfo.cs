// Stand-in for the MAVLink protocol library: the message table (by msgid: name, crc_extra, base
// and full payload length) and the X.25 checksum. crc_extra is computed at type init
// from each message's field signature, as the MAVLink specification defines it.
using System;
using System.Collections.Generic;

namespace MAVLink
{
    /// <summary>
    /// What the framing needs to know about one message id. minlength is the payload length of
    /// the base fields (a MAVLink 1 frame carries only these), length the full payload length
    /// with extension fields.
    /// </summary>
    public struct message_info
    {
        public string name;
        public byte crc;
        public uint minlength;
        public uint length;
    }

    /// <summary>
    /// The messages this stand-in frames and parses. Each signature lists the payload fields in
    /// wire order as "type name" or "type[count] name", base fields first, then after "|" the
    /// extension fields. Ids 99000 to 99003 are the vehicle's own messages.
    /// </summary>
    public static class MAVLINK_MESSAGE_INFOS
    {
        private static readonly Dictionary<uint, message_info> _infos = new Dictionary<uint, message_info>();

        static MAVLINK_MESSAGE_INFOS()
        {
            const string battery = "int32_t current_consumed,int32_t energy_consumed,int16_t temperature,uint16_t[10] voltages,int16_t current_battery,uint8_t id,uint8_t battery_function,uint8_t type,int8_t battery_remaining"
                + "|int32_t time_remaining,uint8_t charge_state,uint16_t[4] voltages_ext,uint8_t mode,uint32_t fault_bitmask";
            const string radio = "uint16_t rxerrors,uint16_t fixed,uint8_t rssi,uint8_t remrssi,uint8_t txbuf,uint8_t noise,uint8_t remnoise";
            const string missionItemRequest = "uint16_t seq,uint8_t target_system,uint8_t target_component|uint8_t mission_type";
            const string positionTarget = "float vx,float vy,float vz,float afx,float afy,float afz,float yaw,float yaw_rate,uint16_t type_mask,uint8_t coordinate_frame";

            Add(0, "HEARTBEAT", "uint32_t custom_mode,uint8_t type,uint8_t autopilot,uint8_t base_mode,uint8_t system_status,uint8_t mavlink_version");
            Add(1, "SYS_STATUS", "uint32_t onboard_control_sensors_present,uint32_t onboard_control_sensors_enabled,uint32_t onboard_control_sensors_health,uint16_t load,uint16_t voltage_battery,int16_t current_battery,uint16_t drop_rate_comm,uint16_t errors_comm,uint16_t errors_count1,uint16_t errors_count2,uint16_t errors_count3,uint16_t errors_count4,int8_t battery_remaining"
                + "|uint32_t onboard_control_sensors_present_extended,uint32_t onboard_control_sensors_enabled_extended,uint32_t onboard_control_sensors_health_extended");
            Add(4, "PING", "uint64_t time_usec,uint32_t seq,uint8_t target_system,uint8_t target_component");
            Add(20, "PARAM_REQUEST_READ", "int16_t param_index,uint8_t target_system,uint8_t target_component,char[16] param_id");
            Add(22, "PARAM_VALUE", "float param_value,uint16_t param_count,uint16_t param_index,char[16] param_id,uint8_t param_type");
            Add(23, "PARAM_SET", "float param_value,uint8_t target_system,uint8_t target_component,char[16] param_id,uint8_t param_type");
            Add(24, "GPS_RAW_INT", "uint64_t time_usec,int32_t lat,int32_t lon,int32_t alt,uint16_t eph,uint16_t epv,uint16_t vel,uint16_t cog,uint8_t fix_type,uint8_t satellites_visible"
                + "|int32_t alt_ellipsoid,uint32_t h_acc,uint32_t v_acc,uint32_t vel_acc,uint32_t hdg_acc,uint16_t yaw");
            Add(30, "ATTITUDE", "uint32_t time_boot_ms,float roll,float pitch,float yaw,float rollspeed,float pitchspeed,float yawspeed");
            Add(32, "LOCAL_POSITION_NED", "uint32_t time_boot_ms,float x,float y,float z,float vx,float vy,float vz");
            Add(33, "GLOBAL_POSITION_INT", "uint32_t time_boot_ms,int32_t lat,int32_t lon,int32_t alt,int32_t relative_alt,int16_t vx,int16_t vy,int16_t vz,uint16_t hdg");
            Add(38, "MISSION_WRITE_PARTIAL_LIST", "int16_t start_index,int16_t end_index,uint8_t target_system,uint8_t target_component|uint8_t mission_type");
            Add(40, "MISSION_REQUEST", missionItemRequest);
            Add(41, "MISSION_SET_CURRENT", "uint16_t seq,uint8_t target_system,uint8_t target_component");
            Add(42, "MISSION_CURRENT", "uint16_t seq");
            Add(43, "MISSION_REQUEST_LIST", "uint8_t target_system,uint8_t target_component|uint8_t mission_type");
            Add(44, "MISSION_COUNT", "uint16_t count,uint8_t target_system,uint8_t target_component|uint8_t mission_type");
            Add(47, "MISSION_ACK", "uint8_t target_system,uint8_t target_component,uint8_t type|uint8_t mission_type");
            Add(51, "MISSION_REQUEST_INT", missionItemRequest);
            Add(62, "NAV_CONTROLLER_OUTPUT", "float nav_roll,float nav_pitch,float alt_error,float aspd_error,float xtrack_error,int16_t nav_bearing,int16_t target_bearing,uint16_t wp_dist");
            Add(65, "RC_CHANNELS", "uint32_t time_boot_ms," + Channels(1, 18) + "uint8_t chancount,uint8_t rssi");
            Add(70, "RC_CHANNELS_OVERRIDE", Channels(1, 8) + "uint8_t target_system,uint8_t target_component|" + Channels(9, 18).TrimEnd(','));
            Add(73, "MISSION_ITEM_INT", "float param1,float param2,float param3,float param4,int32_t x,int32_t y,float z,uint16_t seq,uint16_t command,uint8_t target_system,uint8_t target_component,uint8_t frame,uint8_t current,uint8_t autocontinue|uint8_t mission_type");
            Add(74, "VFR_HUD", "float airspeed,float groundspeed,float alt,float climb,int16_t heading,uint16_t throttle");
            Add(76, "COMMAND_LONG", "float param1,float param2,float param3,float param4,float param5,float param6,float param7,uint16_t command,uint8_t target_system,uint8_t target_component,uint8_t confirmation");
            Add(77, "COMMAND_ACK", "uint16_t command,uint8_t result|uint8_t progress,int32_t result_param2,uint8_t target_system,uint8_t target_component");
            Add(83, "ATTITUDE_TARGET", "uint32_t time_boot_ms,float[4] q,float body_roll_rate,float body_pitch_rate,float body_yaw_rate,float thrust,uint8_t type_mask");
            Add(85, "POSITION_TARGET_LOCAL_NED", "uint32_t time_boot_ms,float x,float y,float z," + positionTarget);
            Add(87, "POSITION_TARGET_GLOBAL_INT", "uint32_t time_boot_ms,int32_t lat_int,int32_t lon_int,float alt," + positionTarget);
            Add(105, "HIGHRES_IMU", "uint64_t time_usec,float xacc,float yacc,float zacc,float xgyro,float ygyro,float zgyro,float xmag,float ymag,float zmag,float abs_pressure,float diff_pressure,float pressure_alt,float temperature,uint16_t fields_updated|uint8_t id");
            Add(109, "RADIO_STATUS", radio);
            Add(119, "LOG_REQUEST_DATA", "uint32_t ofs,uint32_t count,uint16_t id,uint8_t target_system,uint8_t target_component");
            Add(120, "LOG_DATA", "uint32_t ofs,uint16_t id,uint8_t count,uint8_t[90] data");
            Add(124, "GPS2_RAW", "uint64_t time_usec,int32_t lat,int32_t lon,int32_t alt,uint32_t dgps_age,uint16_t eph,uint16_t epv,uint16_t vel,uint16_t cog,uint8_t fix_type,uint8_t satellites_visible,uint8_t dgps_numch"
                + "|uint16_t yaw,int32_t alt_ellipsoid,uint32_t h_acc,uint32_t v_acc,uint32_t vel_acc,uint32_t hdg_acc");
            Add(132, "DISTANCE_SENSOR", "uint32_t time_boot_ms,uint16_t min_distance,uint16_t max_distance,uint16_t current_distance,uint8_t type,uint8_t id,uint8_t orientation,uint8_t covariance"
                + "|float horizontal_fov,float vertical_fov,float[4] quaternion,uint8_t signal_quality");
            Add(141, "ALTITUDE", "uint64_t time_usec,float altitude_monotonic,float altitude_amsl,float altitude_local,float altitude_relative,float altitude_terrain,float bottom_clearance");
            Add(147, "BATTERY_STATUS", battery);
            Add(148, "AUTOPILOT_VERSION", "uint64_t capabilities,uint64_t uid,uint32_t flight_sw_version,uint32_t middleware_sw_version,uint32_t os_sw_version,uint32_t board_version,uint16_t vendor_id,uint16_t product_id,uint8_t[8] flight_custom_version,uint8_t[8] middleware_custom_version,uint8_t[8] os_custom_version"
                + "|uint8_t[18] uid2");
            Add(231, "WIND_COV", "uint64_t time_usec,float wind_x,float wind_y,float wind_z,float var_horiz,float var_vert,float wind_alt,float horiz_accuracy,float vert_accuracy");
            Add(241, "VIBRATION", "uint64_t time_usec,float vibration_x,float vibration_y,float vibration_z,uint32_t clipping_0,uint32_t clipping_1,uint32_t clipping_2");
            Add(242, "HOME_POSITION", "int32_t latitude,int32_t longitude,int32_t altitude,float x,float y,float z,float[4] q,float approach_x,float approach_y,float approach_z|uint64_t time_usec");
            Add(245, "EXTENDED_SYS_STATE", "uint8_t vtol_state,uint8_t landed_state");
            Add(246, "ADSB_VEHICLE", "uint32_t ICAO_address,int32_t lat,int32_t lon,int32_t altitude,uint16_t heading,uint16_t hor_velocity,int16_t ver_velocity,uint16_t flags,uint16_t squawk,uint8_t altitude_type,char[9] callsign,uint8_t emitter_type,uint8_t tslc");
            Add(248, "V2_EXTENSION", "uint16_t message_type,uint8_t target_network,uint8_t target_system,uint8_t target_component,uint8_t[249] payload");
            Add(251, "NAMED_VALUE_FLOAT", "uint32_t time_boot_ms,float value,char[10] name");
            Add(253, "STATUSTEXT", "uint8_t severity,char[50] text|uint16_t id,uint8_t chunk_seq");
            Add(264, "FLIGHT_INFORMATION", "uint64_t arming_time_utc,uint64_t takeoff_time_utc,uint64_t flight_uuid,uint32_t time_boot_ms");
            Add(265, "MOUNT_ORIENTATION", "uint32_t time_boot_ms,float roll,float pitch,float yaw|float yaw_absolute");

            // The vehicle's own messages: a payload battery, an LTE radio, and the gimbal reports
            // whose leading word CurrentState skips (see mavlink_v2_extension_SysReport_t).
            Add(99000, "BATTERY_STATUS_PAYLOAD", battery);
            Add(99001, "RADIO_STATUS_LTE", radio);
            Add(99002, "LOS_REPORT", "uint16_t message_type,float upperLeftLat,float upperLeftLon,float upperRightLat,float upperRightLon,float lowerRightLat,float lowerRightLon,float lowerLeftLat,float lowerLeftLon");
            Add(99003, "GND_CRS_REPORT", "uint16_t message_type,float gndCrsLat,float gndCrsLon");
        }

        /// <summary>
        /// The entry of msgid; an unknown id gives a default entry whose name is null.
        /// </summary>
        public static message_info GetMessageInfo(uint msgid)
        {
            _infos.TryGetValue(msgid, out message_info info);
            return info;
        }

        private static string Channels(int first, int last)
        {
            string text = "";
            for (int i = first; i <= last; i++)
            {
                text += "uint16_t chan" + i + "_raw,";
            }
            return text;
        }

        /// <summary>
        /// crc_extra, minlength and length are derived here from the signature as written, in the
        /// order written, while the MAVLink library lists them as fixed values per message. A
        /// signature whose base fields are not in wire order therefore gives a crc_extra and a
        /// field layout that differ from the library's. Only fields before "|" feed crc_extra and
        /// minlength. For example, HEARTBEAT's 4+1+1+1+1+1 bytes give 9 for both.
        /// </summary>
        private static void Add(uint msgid, string name, string signature)
        {
            // crc_extra: X.25 over "NAME " and, per base field, "type name " plus the array
            // length byte for arrays; the two CRC bytes are folded into one.
            ushort crc = MavlinkCRC.Accumulate(name + " ", MavlinkCRC.Init);
            string[] parts = signature.Split('|');
            uint minlength = 0;
            uint length = 0;
            for (int part = 0; part < parts.Length; part++)
            {
                foreach (string field in parts[part].Split(','))
                {
                    string[] typeAndName = field.Split(' ');
                    string fieldType = typeAndName[0];
                    int count = 1;
                    int bracket = fieldType.IndexOf('[');
                    if (bracket >= 0)
                    {
                        count = int.Parse(fieldType.Substring(bracket + 1, fieldType.Length - bracket - 2));
                        fieldType = fieldType.Substring(0, bracket);
                    }
                    uint size = (uint)(TypeSize(fieldType) * count);
                    length += size;
                    if (part == 0)
                    {
                        minlength += size;
                        crc = MavlinkCRC.Accumulate(fieldType + " " + typeAndName[1] + " ", crc);
                        if (bracket >= 0)
                        {
                            crc = MavlinkCRC.Accumulate((byte)count, crc);
                        }
                    }
                }
            }
            _infos[msgid] = new message_info
            {
                name = name,
                crc = (byte)((crc & 0xFF) ^ (crc >> 8)),
                minlength = minlength,
                length = length,
            };
        }

        private static int TypeSize(string fieldType)
        {
            switch (fieldType)
            {
                case "char":
                case "int8_t":
                case "uint8_t":
                    return 1;
                case "int16_t":
                case "uint16_t":
                    return 2;
                case "int32_t":
                case "uint32_t":
                case "float":
                    return 4;
                case "int64_t":
                case "uint64_t":
                case "double":
                    return 8;
                default:
                    // This throws inside the static constructor. As a result, a single bad
                    // signature makes every later use of MAVLINK_MESSAGE_INFOS fail with
                    // TypeInitializationException. The library's fixed table has no such parsing
                    // step.
                    throw new ArgumentException("Unknown MAVLink field type " + fieldType);
            }
        }
    }

    /// <summary>
    /// CRC-16/MCRF4XX (the X.25 checksum of MAVLink): start 0xFFFF, no final xor.
    /// </summary>
    internal static class MavlinkCRC
    {
        internal const ushort Init = 0xFFFF;

        internal static ushort Accumulate(byte data, ushort crc)
        {
            byte tmp = (byte)(data ^ (byte)(crc & 0xFF));
            tmp ^= (byte)(tmp << 4);
            return (ushort)((crc >> 8) ^ (tmp << 8) ^ (tmp << 3) ^ (tmp >> 4));
        }

        internal static ushort Accumulate(string text, ushort crc)
        {
            foreach (char c in text)
            {
                crc = Accumulate((byte)c, crc);
            }
            return crc;
        }

        internal static ushort Accumulate(byte[] data, int offset, int count, ushort crc)
        {
            for (int i = offset; i < offset + count; i++)
            {
                crc = Accumulate(data[i], crc);
            }
            return crc;
        }
    }
}
