using System;
using System.Collections.Concurrent;

namespace torsaFen
{
    /// <summary>
    /// State of one vehicle on the link: its ids, the latest packet of each message, its
    /// parameters and the decoded telemetry in cs.
    /// </summary>
    public class MAVState
    {
        public CurrentState cs = new CurrentState();
        public byte sysid;
        public byte compid;
        public DateTime lastvalidpacket = DateTime.MinValue;

        public event EventHandler<MAVLink.MAVLinkMessage> OnPacketReceived;

        private readonly ConcurrentDictionary<uint, MAVLink.MAVLinkMessage> _packets = new ConcurrentDictionary<uint, MAVLink.MAVLinkMessage>();

        public MAVState()
        {
            cs.parent = this;
        }

        public MAVLinkParamList param { get; } = new MAVLinkParamList();

        /// <summary>
        /// Keeps packet as the latest of its message id, marks the link alive and passes the
        /// packet to the OnPacketReceived handlers (on the link's reader thread).
        /// </summary>
        internal void addPacket(MAVLink.MAVLinkMessage packet)
        {
            _packets[packet.msgid] = packet;
            lastvalidpacket = DateTime.Now;
            OnPacketReceived?.Invoke(this, packet);
        }

        /// <summary>
        /// The latest packet of msgid not yet cleared, or null.
        /// </summary>
        public MAVLink.MAVLinkMessage getPacket(uint msgid)
        {
            MAVLink.MAVLinkMessage packet;
            _packets.TryGetValue(msgid, out packet);
            return packet;
        }

        public MAVLink.MAVLinkMessage getPacket(MAVLink.MAVLINK_MSG_ID msgid)
        {
            return getPacket((uint)msgid);
        }

        public void clearPacket(uint msgid)
        {
            MAVLink.MAVLinkMessage packet;
            _packets.TryRemove(msgid, out packet);
        }

        public void clearPacket(MAVLink.MAVLINK_MSG_ID msgid)
        {
            clearPacket((uint)msgid);
        }
    }

    /// <summary>
    /// The vehicle's parameters by name, as far as it has reported them (PARAM_VALUE). A name it
    /// has not reported gives null.
    /// </summary>
    public class MAVLinkParamList
    {
        private readonly ConcurrentDictionary<string, MAVLinkParam> _params = new ConcurrentDictionary<string, MAVLinkParam>();

        public MAVLinkParam this[string name]
        {
            get
            {
                MAVLinkParam param;
                _params.TryGetValue(name, out param);
                return param;
            }
            internal set { _params[name] = value; }
        }
    }

    /// <summary>
    /// One reported parameter: its value and the type the vehicle gave it (MAV_PARAM_TYPE), which
    /// a PARAM_SET of it repeats.
    /// </summary>
    public class MAVLinkParam
    {
        private readonly float _value;

        internal byte Type { get; }

        public MAVLinkParam(float value, byte type)
        {
            _value = value;
            Type = type;
        }

        public float GetValue()
        {
            return _value;
        }
    }
}
