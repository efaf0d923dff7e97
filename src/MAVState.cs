using System;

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

        public MAVState()
        {
            cs.parent = this;
        }

        public MAVLinkParamList param
        {
            get { throw new NotImplementedException(); }
        }

        public MAVLink.MAVLinkMessage getPacket(uint msgid)
        {
            throw new NotImplementedException();
        }

        public MAVLink.MAVLinkMessage getPacket(MAVLink.MAVLINK_MSG_ID msgid)
        {
            throw new NotImplementedException();
        }

        public void clearPacket(uint msgid)
        {
            throw new NotImplementedException();
        }

        public void clearPacket(MAVLink.MAVLINK_MSG_ID msgid)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The vehicle's parameters by name.
    /// </summary>
    public class MAVLinkParamList
    {
        public MAVLinkParam this[string name]
        {
            get { throw new NotImplementedException(); }
        }
    }

    public class MAVLinkParam
    {
        public float GetValue()
        {
            throw new NotImplementedException();
        }
    }
}
