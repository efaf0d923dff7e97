// Stand-in for the Communication library: IComm, the byte link to the vehicle.
namespace Communication
{
    /// <summary>A byte link to the vehicle: open it, then read what arrived and write packets.</summary>
    public interface IComm
    {
        string PortName { get; set; }
        int BaudRate { get; set; }

        /// <summary>Milliseconds Read waits for data; -1 waits forever.</summary>
        int ReadTimeout { get; set; }

        bool IsOpen { get; }

        void Open();
        void Close();
        int Read(byte[] buffer, int offset, int count);
        void Write(byte[] buffer, int offset, int count);
    }
}
