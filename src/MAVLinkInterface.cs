using System;
using System.IO;
using System.Text;
using System.Threading;
using Communication;
using MAVLink;
using Utilities;

namespace torsaFen
{
    /// <summary>
    /// The MAVLink link to the vehicle over BaseStream: telemetry, the mission protocol for the
    /// mission, fence and rally lists, parameters and commands. Open starts a reader thread that
    /// keeps each packet in MAV, an update thread that decodes them into MAV.cs every 100 ms (also
    /// while nothing arrives, so a lost link shows) and a heartbeat to the vehicle once a second.
    /// A request that gets no answer within a second is sent again, three times in all; then the
    /// mission methods and RequestParam throw TimeoutException, setParam and doCommand give false.
    /// </summary>
    public class MAVLinkInterface
    {
        private const int ReplyTimeout = 1000;
        private const int Tries = 3;

        private readonly MavlinkParse _parser = new MavlinkParse();
        private Thread _reader;
        private Thread _updater;
        private Timer _heartbeat;
        private bool _mavlink2;
        private int _requestedWpNo;

        public IComm BaseStream { get; set; } = new CommSerial();
        public MAVState MAV { get; set; } = new MAVState();

        public byte sysidcurrent => MAV.sysid;
        public byte compidcurrent => MAV.compid;

        /// <summary>
        /// Opens BaseStream on its PortName and starts reading, decoding and the heartbeat.
        /// </summary>
        public void Open()
        {
            BaseStream.ReadTimeout = 500;
            BaseStream.Open();
            _reader = new Thread(readLoop) { IsBackground = true, Name = "MAVLink reader" };
            _updater = new Thread(updateLoop) { IsBackground = true, Name = "MAVLink update" };
            _reader.Start();
            _updater.Start();
            _heartbeat = new Timer(sendHeartbeat, null, 0, 1000);
        }

        /// <summary>
        /// Closes BaseStream. The threads end on their next pass and are not waited for: the
        /// update thread may be waiting for the UI thread that calls this.
        /// </summary>
        public void Close()
        {
            _reader = null;
            _updater = null;
            _heartbeat?.Dispose();
            BaseStream.Close();
        }

        private void readLoop()
        {
            MavlinkParse parser = new MavlinkParse();
            Stream stream = new CommStream(BaseStream);
            while (_reader == Thread.CurrentThread)
            {
                MAVLinkMessage packet;
                try
                {
                    packet = parser.ReadPacket(stream);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception ex)
                {
                    // Close ends a waiting read with an exception; any other (the device gone)
                    // ends the reading too.
                    if (_reader == Thread.CurrentThread)
                        MainView.log.Error("MAVLinkInterface: Reading the link failed.", ex);
                    return;
                }
                if (packet == null)
                    continue;
                try
                {
                    receive(packet);
                }
                catch (Exception ex)
                {
                    MainView.log.Error("MAVLinkInterface: Handling message " + packet.msgid + " failed.", ex);
                }
            }
        }

        /// <summary>
        /// The vehicle's heartbeat gives its ids and MAVLink version, PARAM_VALUE fills the
        /// parameter list; then the packet is kept and passed on.
        /// </summary>
        private void receive(MAVLinkMessage packet)
        {
            if (packet.msgid == (uint)MAVLINK_MSG_ID.HEARTBEAT)
            {
                MAV.sysid = packet.sysid;
                MAV.compid = packet.compid;
                _mavlink2 = packet.ismavlink2;
            }
            else if (packet.msgid == (uint)MAVLINK_MSG_ID.PARAM_VALUE)
            {
                mavlink_param_value_t value = packet.ToStructure<mavlink_param_value_t>();
                MAV.param[paramName(value.param_id)] = new MAVLinkParam(value.param_value, value.param_type);
            }
            MAV.cs.datetime = DateTime.Now;
            MAV.addPacket(packet);
        }

        private void updateLoop()
        {
            while (_updater == Thread.CurrentThread)
            {
                Thread.Sleep(100);
                try
                {
                    MAV.cs.UpdateCurrentState(false, this, MAV);
                }
                catch (Exception ex)
                {
                    MainView.log.Error("MAVLinkInterface: Telemetry update failed.", ex);
                }
            }
        }

        private void sendHeartbeat(object state)
        {
            // A link whose device has gone stays silent until it is closed.
            if (!BaseStream.IsOpen)
                return;
            try
            {
                mavlink_heartbeat_t heartbeat = new mavlink_heartbeat_t { type = (byte)MAV_TYPE.GCS, autopilot = (byte)MAV_AUTOPILOT.INVALID, mavlink_version = 3 };
                generatePacket((int)MAVLINK_MSG_ID.HEARTBEAT, heartbeat, MAV.sysid, MAV.compid);
            }
            catch (Exception ex)
            {
                MainView.log.Warning("MAVLinkInterface: Heartbeat not sent.", ex);
            }
        }

        public int getWaypointCount(byte missionType)
        {
            mavlink_mission_request_list_t list = new mavlink_mission_request_list_t { target_system = MAV.sysid, target_component = MAV.compid, mission_type = missionType };
            MAVLinkMessage reply = answered(request(MAVLINK_MSG_ID.MISSION_REQUEST_LIST, list, packet => packet.msgid == (uint)MAVLINK_MSG_ID.MISSION_COUNT
                && packet.ToStructure<mavlink_mission_count_t>().mission_type == missionType), "the list request");
            return reply.ToStructure<mavlink_mission_count_t>().count;
        }

        public Locationwp getWaypoint(ushort index, byte missionType)
        {
            mavlink_mission_request_int_t req = new mavlink_mission_request_int_t { seq = index, target_system = MAV.sysid, target_component = MAV.compid, mission_type = missionType };
            MAVLinkMessage reply = answered(request(MAVLINK_MSG_ID.MISSION_REQUEST_INT, req, packet => packet.msgid == (uint)MAVLINK_MSG_ID.MISSION_ITEM_INT
                && packet.ToStructure<mavlink_mission_item_int_t>().seq == index
                && packet.ToStructure<mavlink_mission_item_int_t>().mission_type == missionType), "the request for item " + index);
            mavlink_mission_item_int_t item = reply.ToStructure<mavlink_mission_item_int_t>();
            return new Locationwp
            {
                id = item.command, p1 = item.param1, p2 = item.param2, p3 = item.param3, p4 = item.param4,
                lat = item.x / 1e7, lng = item.y / 1e7, alt = item.z, frame = item.frame
            };
        }

        /// <summary>
        /// Starts an upload of count items; the vehicle answers with a request for the first item
        /// (or an ACK when count is 0). A refusing ACK throws.
        /// </summary>
        public void setWaypointCount(ushort count, byte missionType)
        {
            mavlink_mission_count_t msg = new mavlink_mission_count_t { count = count, target_system = MAV.sysid, target_component = MAV.compid, mission_type = missionType };
            MAVLinkMessage reply = upload(MAVLINK_MSG_ID.MISSION_COUNT, msg, missionType, -1);
            if (reply.msgid != (uint)MAVLINK_MSG_ID.MISSION_ACK)
                return;
            MAV_MISSION_RESULT result = (MAV_MISSION_RESULT)reply.ToStructure<mavlink_mission_ack_t>().type;
            if (result != MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED)
                throw new InvalidOperationException("The vehicle refused the list: " + result);
        }

        /// <summary>
        /// Sends item index. The vehicle's ACK gives its result; its request for the next item
        /// gives ACCEPTED, for another item INVALID_SEQUENCE (getRequestedWPNo tells which).
        /// Latitude and longitude travel as degrees * 1e7.
        /// </summary>
        public MAV_MISSION_RESULT setWaypoint(Locationwp wp, ushort index, MAV_FRAME frame, byte current, byte autocontinue, byte missionType)
        {
            mavlink_mission_item_int_t item = new mavlink_mission_item_int_t
            {
                param1 = wp.p1, param2 = wp.p2, param3 = wp.p3, param4 = wp.p4,
                x = (int)Math.Round(wp.lat * 1e7), y = (int)Math.Round(wp.lng * 1e7), z = wp.alt,
                seq = index, command = wp.id, target_system = MAV.sysid, target_component = MAV.compid,
                frame = (byte)frame, current = current, autocontinue = autocontinue, mission_type = missionType
            };
            MAVLinkMessage reply = upload(MAVLINK_MSG_ID.MISSION_ITEM_INT, item, missionType, index);
            if (reply.msgid == (uint)MAVLINK_MSG_ID.MISSION_ACK)
                return (MAV_MISSION_RESULT)reply.ToStructure<mavlink_mission_ack_t>().type;
            return _requestedWpNo == index + 1 ? MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED : MAV_MISSION_RESULT.MAV_MISSION_INVALID_SEQUENCE;
        }

        /// <summary>
        /// Reopens items startIndex to endIndex of the mission list (its only caller's list) for
        /// upload; the vehicle requests startIndex.
        /// </summary>
        public void setWPPartialUpdate(ushort startIndex, ushort endIndex)
        {
            mavlink_mission_write_partial_list_t msg = new mavlink_mission_write_partial_list_t
            {
                start_index = (short)startIndex, end_index = (short)endIndex, target_system = MAV.sysid, target_component = MAV.compid
            };
            upload(MAVLINK_MSG_ID.MISSION_WRITE_PARTIAL_LIST, msg, (byte)MAV_MISSION_TYPE.MISSION, -1);
        }

        /// <summary>
        /// The item number of the vehicle's last upload request.
        /// </summary>
        public int getRequestedWPNo()
        {
            return _requestedWpNo;
        }

        /// <summary>
        /// Makes item index the current one; the vehicle confirms with MISSION_CURRENT.
        /// </summary>
        public void setWPCurrent(ushort index)
        {
            mavlink_mission_set_current_t msg = new mavlink_mission_set_current_t { seq = index, target_system = MAV.sysid, target_component = MAV.compid };
            answered(request(MAVLINK_MSG_ID.MISSION_SET_CURRENT, msg, packet => packet.msgid == (uint)MAVLINK_MSG_ID.MISSION_CURRENT
                && packet.ToStructure<mavlink_mission_current_t>().seq == index), "setting the current item");
        }

        public void sendMissionAck(byte missionType)
        {
            mavlink_mission_ack_t ack = new mavlink_mission_ack_t
            {
                target_system = MAV.sysid, target_component = MAV.compid, type = (byte)MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED, mission_type = missionType
            };
            generatePacket((int)MAVLINK_MSG_ID.MISSION_ACK, ack, MAV.sysid, MAV.compid);
        }

        /// <summary>
        /// Sends one message from this station (system 255, component 190). sysid and compid name
        /// the vehicle it is for; on this one-vehicle link its ids travel in the payload. MAVLink 2
        /// is used once the vehicle speaks it (the fence and rally lists need its extension
        /// fields), or when forced; signing is not supported.
        /// </summary>
        public void generatePacket(int messageType, object payload, int sysid, int compid, bool forceMavlink2 = false, bool forceSigning = false)
        {
            byte[] packet = forceMavlink2 || forceSigning || _mavlink2
                ? _parser.GenerateMAVLinkPacket20((MAVLINK_MSG_ID)messageType, payload, forceSigning)
                : _parser.GenerateMAVLinkPacket10((MAVLINK_MSG_ID)messageType, payload);
            BaseStream.Write(packet, 0, packet.Length);
        }

        /// <summary>
        /// Sends the command and waits for its COMMAND_ACK; true when the vehicle accepted it.
        /// </summary>
        public bool doCommand(MAV_CMD command, float p1, float p2, float p3, float p4, float p5, float p6, float p7)
        {
            MAVLinkMessage reply = request(MAVLINK_MSG_ID.COMMAND_LONG, commandLong(command, p1, p2, p3, p4, p5, p6, p7), packet => packet.msgid == (uint)MAVLINK_MSG_ID.COMMAND_ACK
                && packet.ToStructure<mavlink_command_ack_t>().command == (ushort)command);
            return reply != null && reply.ToStructure<mavlink_command_ack_t>().result == (byte)MAV_RESULT.ACCEPTED;
        }

        /// <summary>
        /// Sends the command and returns at once. With requireAck it waits as doCommand does and
        /// throws when the command is not accepted.
        /// </summary>
        public void doCommandFast(MAV_CMD command, float p1, float p2, float p3, float p4, float p5, float p6, float p7, bool requireAck)
        {
            if (requireAck)
            {
                if (!doCommand(command, p1, p2, p3, p4, p5, p6, p7))
                    throw new InvalidOperationException("The vehicle did not accept " + command);
                return;
            }
            generatePacket((int)MAVLINK_MSG_ID.COMMAND_LONG, commandLong(command, p1, p2, p3, p4, p5, p6, p7), MAV.sysid, MAV.compid);
        }

        /// <summary>
        /// Asks the vehicle for the parameter; its answer lands in MAV.param.
        /// </summary>
        public void RequestParam(string name)
        {
            mavlink_param_request_read_t req = new mavlink_param_request_read_t
            {
                param_index = -1, target_system = MAV.sysid, target_component = MAV.compid, param_id = paramId(name)
            };
            answered(request(MAVLINK_MSG_ID.PARAM_REQUEST_READ, req, packet => isParamValue(packet, name)), "the request for " + name);
        }

        /// <summary>
        /// True only when the vehicle answers with the new value. A name it has not reported is
        /// sent only with force (then as a float), else the result is false.
        /// </summary>
        public bool setParam(string name, float value, bool force = false)
        {
            MAVLinkParam known = MAV.param[name];
            if (known == null && !force)
                return false;
            mavlink_param_set_t set = new mavlink_param_set_t
            {
                param_value = value, target_system = MAV.sysid, target_component = MAV.compid, param_id = paramId(name),
                param_type = known != null ? known.Type : (byte)MAV_PARAM_TYPE.REAL32
            };
            MAVLinkMessage reply = request(MAVLINK_MSG_ID.PARAM_SET, set, packet => isParamValue(packet, name));
            return reply != null && reply.ToStructure<mavlink_param_value_t>().param_value == value;
        }

        /// <summary>
        /// Sends payload and waits for the first packet that answer accepts, sending again after
        /// each ReplyTimeout without one; null after the last try.
        /// </summary>
        private MAVLinkMessage request(MAVLINK_MSG_ID messageType, object payload, Func<MAVLinkMessage, bool> answer)
        {
            MAVLinkMessage reply = null;
            ManualResetEventSlim received = new ManualResetEventSlim();
            EventHandler<MAVLinkMessage> handler = (sender, packet) =>
            {
                if (!received.IsSet && answer(packet))
                {
                    reply = packet;
                    received.Set();
                }
            };
            MAV.OnPacketReceived += handler;
            try
            {
                for (int i = 0; i < Tries && !received.IsSet; i++)
                {
                    generatePacket((int)messageType, payload, MAV.sysid, MAV.compid);
                    received.Wait(ReplyTimeout);
                }
            }
            finally
            {
                MAV.OnPacketReceived -= handler;
            }
            return reply;
        }

        private static MAVLinkMessage answered(MAVLinkMessage reply, string what)
        {
            if (reply == null)
                throw new TimeoutException("The vehicle did not answer " + what + ".");
            return reply;
        }

        /// <summary>
        /// Sends an upload message and waits for the vehicle's MISSION_ACK of missionType or its
        /// request for an item of it other than skip (a request for the item just sent is an old
        /// one); the requested number is kept for getRequestedWPNo.
        /// </summary>
        private MAVLinkMessage upload(MAVLINK_MSG_ID messageType, object payload, byte missionType, int skip)
        {
            MAVLinkMessage reply = answered(request(messageType, payload, packet =>
            {
                if (packet.msgid == (uint)MAVLINK_MSG_ID.MISSION_ACK)
                    return packet.ToStructure<mavlink_mission_ack_t>().mission_type == missionType;
                if (packet.msgid != (uint)MAVLINK_MSG_ID.MISSION_REQUEST_INT && packet.msgid != (uint)MAVLINK_MSG_ID.MISSION_REQUEST)
                    return false;
                // MISSION_REQUEST has the layout of MISSION_REQUEST_INT.
                mavlink_mission_request_int_t req = packet.ToStructure<mavlink_mission_request_int_t>();
                return req.mission_type == missionType && req.seq != skip;
            }), "the " + messageType);
            if (reply.msgid != (uint)MAVLINK_MSG_ID.MISSION_ACK)
                _requestedWpNo = reply.ToStructure<mavlink_mission_request_int_t>().seq;
            return reply;
        }

        private mavlink_command_long_t commandLong(MAV_CMD command, float p1, float p2, float p3, float p4, float p5, float p6, float p7)
        {
            return new mavlink_command_long_t
            {
                param1 = p1, param2 = p2, param3 = p3, param4 = p4, param5 = p5, param6 = p6, param7 = p7,
                command = (ushort)command, target_system = MAV.sysid, target_component = MAV.compid
            };
        }

        private static bool isParamValue(MAVLinkMessage packet, string name)
        {
            return packet.msgid == (uint)MAVLINK_MSG_ID.PARAM_VALUE && paramName(packet.ToStructure<mavlink_param_value_t>().param_id) == name;
        }

        /// <summary>
        /// Parameter names travel as 16 ASCII bytes, zero-padded when shorter.
        /// </summary>
        private static byte[] paramId(string name)
        {
            byte[] id = new byte[16];
            Encoding.ASCII.GetBytes(name, 0, Math.Min(name.Length, 16), id, 0);
            return id;
        }

        private static string paramName(byte[] id)
        {
            return Encoding.ASCII.GetString(id).Split('\0')[0];
        }

        /// <summary>
        /// The link read as a stream, for MavlinkParse: reads wait up to the link's ReadTimeout.
        /// </summary>
        private class CommStream : Stream
        {
            private readonly IComm _comm;

            public CommStream(IComm comm)
            {
                _comm = comm;
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => false;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return _comm.Read(buffer, offset, count);
            }

            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }
    }
}
