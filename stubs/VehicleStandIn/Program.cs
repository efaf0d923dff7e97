// Stand-in for the vehicle's autopilot: speaks MAVLink 2 on its end of a pseudo-terminal pair (made
// by socat, see stubs/vehicle.sh) so the program can connect, read telemetry and transfer data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using MAVLink;

namespace VehicleStandIn
{
    /// <summary>
    /// Usage: VehicleStandIn.exe DEVICE [--armed] [--log FILE]. Sends heartbeat (LOITER, armed
    /// with --armed), SYS_STATUS, HOME_POSITION and a PING request once a second and the GPS,
    /// position, attitude and HUD messages five times a second from a vehicle hovering 50 m above
    /// home. Answers the mission protocol for the mission, fence and rally lists (keeping what it
    /// is sent), PARAM_REQUEST_READ and PARAM_SET, COMMAND_LONG (reboot, request message), PING
    /// requests and LOG_REQUEST_DATA with the bytes of FILE under any log id.
    /// </summary>
    internal static class Program
    {
        private const byte SysId = 1, CompId = 1;
        private const double HomeLat = 48.1372, HomeLng = 11.5755;
        private const float HomeAlt = 520f, Height = 50f;

        private static readonly MavlinkParse _parser = new MavlinkParse();
        private static readonly object _writeLock = new object();
        private static readonly List<mavlink_mission_item_int_t>[] _lists = { new List<mavlink_mission_item_int_t>(), new List<mavlink_mission_item_int_t>(), new List<mavlink_mission_item_int_t>() };
        private static readonly string[] _paramNames = { "BAT_CAPACITY", "BAT_LOW_THR", "BAT_CRIT_THR" };
        private static readonly float[] _paramValues = { 10000f, 0.15f, 0.07f };
        private static Stream _out;
        private static bool _armed;
        private static byte[] _log = new byte[0];
        private static DateTime _boot = DateTime.Now;
        private static uint _pingSeq;
        private static mavlink_mission_item_int_t[] _upload;
        private static byte _uploadType;

        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: VehicleStandIn.exe DEVICE [--armed] [--log FILE]");
                return 2;
            }
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--armed")
                    _armed = true;
                else if (args[i] == "--log" && i + 1 < args.Length)
                    _log = File.ReadAllBytes(args[++i]);
            }
            // socat sets the pair raw; reads block until bytes arrive.
            Stream input = new FileStream(args[0], FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            _out = new FileStream(args[0], FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            new Thread(Telemetry) { IsBackground = true }.Start();
            Console.WriteLine("Vehicle stand-in on " + args[0] + (_armed ? ", armed" : "") + ", log of " + _log.Length + " bytes");
            MavlinkParse parser = new MavlinkParse();
            try
            {
                while (true)
                {
                    MAVLinkMessage packet = parser.ReadPacket(input);
                    if (packet != null)
                        Answer(packet);
                }
            }
            catch (Exception ex) when (ex is EndOfStreamException || ex is IOException)
            {
                Console.WriteLine("Link closed: " + ex.Message);
                return 0;
            }
        }

        private static void Telemetry()
        {
            MAVLINK_MSG_ID[] slow = { MAVLINK_MSG_ID.HEARTBEAT, MAVLINK_MSG_ID.SYS_STATUS, MAVLINK_MSG_ID.HOME_POSITION };
            MAVLINK_MSG_ID[] fast = { MAVLINK_MSG_ID.GPS_RAW_INT, MAVLINK_MSG_ID.GLOBAL_POSITION_INT, MAVLINK_MSG_ID.ATTITUDE, MAVLINK_MSG_ID.VFR_HUD };
            try
            {
                for (int tick = 0; ; tick++)
                {
                    if (tick % 5 == 0)
                    {
                        foreach (MAVLINK_MSG_ID id in slow)
                            Send(id, Message(id));
                        Send(MAVLINK_MSG_ID.PING, new mavlink_ping_t { time_usec = (ulong)(DateTime.Now - _boot).Ticks / 10, seq = _pingSeq++ });
                    }
                    foreach (MAVLINK_MSG_ID id in fast)
                        Send(id, Message(id));
                    Thread.Sleep(200);
                }
            }
            catch (IOException)
            {
                // The link is gone; the reading loop ends the program.
            }
        }

        /// <summary>
        /// The vehicle's current telemetry message of id, or null for one it does not send.
        /// </summary>
        private static object Message(MAVLINK_MSG_ID id)
        {
            uint bootMs = (uint)(DateTime.Now - _boot).TotalMilliseconds;
            int lat = (int)(HomeLat * 1e7), lng = (int)(HomeLng * 1e7);
            switch (id)
            {
                case MAVLINK_MSG_ID.HEARTBEAT:
                    // LOITER: main mode 4, sub mode 3, encoded as Common.getAvailableModesList reads it.
                    return new mavlink_heartbeat_t
                    {
                        custom_mode = 4u << 16 | 3u << 24, type = (byte)MAV_TYPE.VTOL_FIXEDROTOR, autopilot = (byte)MAV_AUTOPILOT.PX4,
                        base_mode = (byte)(MAV_MODE_FLAG.CUSTOM_MODE_ENABLED | (_armed ? MAV_MODE_FLAG.SAFETY_ARMED : 0)),
                        system_status = (byte)(_armed ? MAV_STATE.ACTIVE : MAV_STATE.STANDBY), mavlink_version = 3
                    };
                case MAVLINK_MSG_ID.SYS_STATUS:
                    return new mavlink_sys_status_t { voltage_battery = 23800, current_battery = 1420, battery_remaining = 76 };
                case MAVLINK_MSG_ID.HOME_POSITION:
                    return new mavlink_home_position_t { latitude = lat, longitude = lng, altitude = (int)(HomeAlt * 1000), q = new float[] { 1, 0, 0, 0 } };
                case MAVLINK_MSG_ID.GPS_RAW_INT:
                    return new mavlink_gps_raw_int_t { time_usec = bootMs * 1000UL, lat = lat, lon = lng, alt = (int)((HomeAlt + Height) * 1000), eph = 80, epv = 120, fix_type = 3, satellites_visible = 14 };
                case MAVLINK_MSG_ID.GLOBAL_POSITION_INT:
                    return new mavlink_global_position_int_t { time_boot_ms = bootMs, lat = lat, lon = lng, alt = (int)((HomeAlt + Height) * 1000), relative_alt = (int)(Height * 1000), hdg = 9000 };
                case MAVLINK_MSG_ID.ATTITUDE:
                    // The vehicle sways slowly and turns, so the horizon has something to show.
                    double t = bootMs / 1000.0;
                    return new mavlink_attitude_t { time_boot_ms = bootMs, roll = (float)(0.3 * Math.Sin(t / 3)), pitch = (float)(0.1 * Math.Sin(t / 5)), yaw = (float)(t / 10 % (2 * Math.PI)) };
                case MAVLINK_MSG_ID.VFR_HUD:
                    return new mavlink_vfr_hud_t { airspeed = 0.4f, alt = HomeAlt + Height, heading = 90, throttle = 45 };
                case MAVLINK_MSG_ID.FLIGHT_INFORMATION:
                    // The vehicle is armed from boot (or not at all): its arming time is 0 in the
                    // unit CurrentState.timeInAir reads, milliseconds since boot.
                    return new mavlink_flight_information_t { arming_time_utc = 0, time_boot_ms = bootMs };
                default:
                    return null;
            }
        }

        private static void Answer(MAVLinkMessage packet)
        {
            switch ((MAVLINK_MSG_ID)packet.msgid)
            {
                case MAVLINK_MSG_ID.MISSION_REQUEST_LIST:
                    byte listType = packet.ToStructure<mavlink_mission_request_list_t>().mission_type;
                    Send(MAVLINK_MSG_ID.MISSION_COUNT, new mavlink_mission_count_t { count = (ushort)_lists[listType].Count, target_system = packet.sysid, target_component = packet.compid, mission_type = listType });
                    break;
                case MAVLINK_MSG_ID.MISSION_REQUEST:
                case MAVLINK_MSG_ID.MISSION_REQUEST_INT:
                    mavlink_mission_request_int_t req = packet.ToStructure<mavlink_mission_request_int_t>();
                    if (req.seq < _lists[req.mission_type].Count)
                    {
                        mavlink_mission_item_int_t item = _lists[req.mission_type][req.seq];
                        item.target_system = packet.sysid;
                        item.target_component = packet.compid;
                        Send(MAVLINK_MSG_ID.MISSION_ITEM_INT, item);
                    }
                    break;
                case MAVLINK_MSG_ID.MISSION_COUNT:
                    mavlink_mission_count_t count = packet.ToStructure<mavlink_mission_count_t>();
                    _upload = new mavlink_mission_item_int_t[count.count];
                    _uploadType = count.mission_type;
                    RequestUpload(packet, 0);
                    break;
                case MAVLINK_MSG_ID.MISSION_ITEM_INT:
                    mavlink_mission_item_int_t received = packet.ToStructure<mavlink_mission_item_int_t>();
                    if (_upload != null && received.mission_type == _uploadType && received.seq < _upload.Length)
                    {
                        _upload[received.seq] = received;
                        RequestUpload(packet, received.seq + 1);
                    }
                    break;
                case MAVLINK_MSG_ID.MISSION_SET_CURRENT:
                    Send(MAVLINK_MSG_ID.MISSION_CURRENT, new mavlink_mission_current_t { seq = packet.ToStructure<mavlink_mission_set_current_t>().seq });
                    break;
                case MAVLINK_MSG_ID.PARAM_REQUEST_READ:
                    mavlink_param_request_read_t read = packet.ToStructure<mavlink_param_request_read_t>();
                    SendParam(read.param_index >= 0 ? read.param_index : Array.IndexOf(_paramNames, Name(read.param_id)));
                    break;
                case MAVLINK_MSG_ID.PARAM_SET:
                    mavlink_param_set_t set = packet.ToStructure<mavlink_param_set_t>();
                    int index = Array.IndexOf(_paramNames, Name(set.param_id));
                    if (index >= 0)
                        _paramValues[index] = set.param_value;
                    SendParam(index);
                    break;
                case MAVLINK_MSG_ID.COMMAND_LONG:
                    mavlink_command_long_t command = packet.ToStructure<mavlink_command_long_t>();
                    MAV_RESULT result = MAV_RESULT.UNSUPPORTED;
                    if (command.command == (ushort)MAV_CMD.PREFLIGHT_REBOOT_SHUTDOWN)
                    {
                        // A reboot restarts the boot clock.
                        _boot = DateTime.Now;
                        result = MAV_RESULT.ACCEPTED;
                    }
                    else if (command.command == (ushort)MAV_CMD.REQUEST_MESSAGE && Message((MAVLINK_MSG_ID)command.param1) != null)
                    {
                        Send((MAVLINK_MSG_ID)command.param1, Message((MAVLINK_MSG_ID)command.param1));
                        result = MAV_RESULT.ACCEPTED;
                    }
                    Send(MAVLINK_MSG_ID.COMMAND_ACK, new mavlink_command_ack_t { command = command.command, result = (byte)result, target_system = packet.sysid, target_component = packet.compid });
                    break;
                case MAVLINK_MSG_ID.PING:
                    // A request has target 0; an answer to this vehicle's own request needs none.
                    mavlink_ping_t ping = packet.ToStructure<mavlink_ping_t>();
                    if (ping.target_system == 0)
                        Send(MAVLINK_MSG_ID.PING, new mavlink_ping_t { time_usec = ping.time_usec, seq = ping.seq, target_system = packet.sysid, target_component = packet.compid });
                    break;
                case MAVLINK_MSG_ID.LOG_REQUEST_DATA:
                    SendLog(packet.ToStructure<mavlink_log_request_data_t>());
                    break;
            }
        }

        /// <summary>
        /// Asks for item seq of the list being uploaded; past its end the list is kept and the
        /// upload acknowledged.
        /// </summary>
        private static void RequestUpload(MAVLinkMessage packet, int seq)
        {
            if (seq < _upload.Length)
            {
                Send(MAVLINK_MSG_ID.MISSION_REQUEST_INT, new mavlink_mission_request_int_t { seq = (ushort)seq, target_system = packet.sysid, target_component = packet.compid, mission_type = _uploadType });
                return;
            }
            _lists[_uploadType] = new List<mavlink_mission_item_int_t>(_upload);
            Send(MAVLINK_MSG_ID.MISSION_ACK, new mavlink_mission_ack_t { target_system = packet.sysid, target_component = packet.compid, type = (byte)MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED, mission_type = _uploadType });
            Console.WriteLine("Received list " + _uploadType + ": " + _upload.Length + " items");
        }

        /// <summary>
        /// Sends parameter index; an unknown one (index -1 or past the list) gets no answer.
        /// </summary>
        private static void SendParam(int index)
        {
            if (index < 0 || index >= _paramNames.Length)
                return;
            byte[] id = new byte[16];
            Encoding.ASCII.GetBytes(_paramNames[index], 0, _paramNames[index].Length, id, 0);
            Send(MAVLINK_MSG_ID.PARAM_VALUE, new mavlink_param_value_t
            {
                param_value = _paramValues[index], param_count = (ushort)_paramNames.Length, param_index = (ushort)index, param_id = id, param_type = (byte)MAV_PARAM_TYPE.REAL32
            });
        }

        /// <summary>
        /// Sends the requested bytes of the log in LOG_DATA chunks of up to 90 bytes; a request at
        /// or past the end gets one chunk of 0 bytes.
        /// </summary>
        private static void SendLog(mavlink_log_request_data_t req)
        {
            long end = Math.Min(_log.Length, (long)req.ofs + req.count);
            long ofs = req.ofs;
            do
            {
                byte count = (byte)Math.Max(0, Math.Min(90, end - ofs));
                byte[] data = new byte[90];
                if (count > 0)
                    Array.Copy(_log, ofs, data, 0, count);
                Send(MAVLINK_MSG_ID.LOG_DATA, new mavlink_log_data_t { ofs = (uint)ofs, id = req.id, count = count, data = data });
                ofs += count;
            }
            while (ofs < end);
        }

        private static string Name(byte[] id)
        {
            return Encoding.ASCII.GetString(id).Split('\0')[0];
        }

        private static void Send(MAVLINK_MSG_ID id, object payload)
        {
            byte[] packet = _parser.GenerateMAVLinkPacket20(id, payload, false, SysId, CompId);
            lock (_writeLock)
            {
                _out.Write(packet, 0, packet.Length);
                _out.Flush();
            }
        }
    }
}
