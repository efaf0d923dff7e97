// Stand-in for the Communication library: CommSerial, a serial port read and written as a device file.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace Communication
{
    /// <summary>
    /// A serial link on a device file (/dev/ttyUSB0, a pseudo-terminal, ...). Open sets raw mode
    /// and the baud rate with stty and opens the file; a background thread buffers what arrives.
    /// Read takes from that buffer: with nothing buffered it waits up to ReadTimeout ms and
    /// then throws TimeoutException (as System.IO.Ports.SerialPort does); a count of 0
    /// returns 0 at once. If the device fails (unplugged), IsOpen turns false and reads throw
    /// IOException once the buffer is empty.
    /// </summary>
    public class CommSerial : IComm
    {
        private readonly object _lock = new object();
        private readonly object _writeLock = new object();
        private byte[] _buffer = new byte[4096];
        private int _count;
        private FileStream _stream;
        private Thread _reader;
        private volatile bool _running;
        private Exception _readError;

        public string PortName { get; set; }

        /// <summary>Applied when the port is opened.</summary>
        public int BaudRate { get; set; } = 9600;

        public int ReadTimeout { get; set; } = -1;

        public bool IsOpen => _stream != null && _readError == null;

        /// <summary>Bytes received and not yet read.</summary>
        public int BytesToRead
        {
            get
            {
                lock (_lock)
                {
                    return _count;
                }
            }
        }

        /// <summary>The serial devices the system lists (from System.IO.Ports.SerialPort).</summary>
        public static string[] GetPortNames()
        {
            return SerialPort.GetPortNames();
        }

        public void Open()
        {
            if (_stream != null)
                throw new InvalidOperationException("The port is already open.");

            // "min 0 time 1": a read returns after at most 0.1 s, so the reader thread can stop.
            RunStty("\"" + PortName + "\" raw -echo min 0 time 1 " + BaudRate);
            _stream = new FileStream(PortName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            lock (_lock)
            {
                _count = 0;
                _readError = null;
            }
            _running = true;
            _reader = new Thread(ReadLoop) { IsBackground = true, Name = "CommSerial " + PortName };
            _reader.Start();
        }

        public void Close()
        {
            if (_stream == null)
                return;
            _running = false;
            _reader.Join(2000);
            _stream.Dispose();
            _stream = null;
            lock (_lock)
            {
                _count = 0;
                Monitor.PulseAll(_lock);
            }
        }

        public void DiscardInBuffer()
        {
            lock (_lock)
            {
                _count = 0;
            }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            if (count == 0)
                return 0;
            lock (_lock)
            {
                WaitForData();
                int n = Math.Min(count, _count);
                Buffer.BlockCopy(_buffer, 0, buffer, offset, n);
                _count -= n;
                Buffer.BlockCopy(_buffer, n, _buffer, 0, _count);
                return n;
            }
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            FileStream stream = _stream ?? throw new InvalidOperationException("The port is closed.");
            lock (_writeLock)
            {
                stream.Write(buffer, offset, count);
                stream.Flush();
            }
        }

        /// <summary>Waits, holding _lock, until bytes are buffered; throws on timeout or a closed port.</summary>
        private void WaitForData()
        {
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(ReadTimeout);
            while (_count == 0)
            {
                if (_stream == null)
                    throw new InvalidOperationException("The port is closed.");
                if (_readError != null)
                    throw new IOException("The port failed: " + _readError.Message, _readError);
                if (ReadTimeout < 0)
                {
                    Monitor.Wait(_lock);
                    continue;
                }
                int left = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                if (left <= 0 || !Monitor.Wait(_lock, left) && _count == 0)
                    throw new TimeoutException("No data within " + ReadTimeout + " ms.");
            }
        }

        private void ReadLoop()
        {
            var chunk = new byte[1024];
            FileStream stream = _stream;
            while (_running)
            {
                int n;
                try
                {
                    n = stream.Read(chunk, 0, chunk.Length);
                    // A hung-up line reads as empty: a device file that has gone (unplugged
                    // adapter, ended pty) counts as a failure.
                    if (n <= 0 && !File.Exists(PortName))
                        throw new IOException("The device " + PortName + " is gone.");
                }
                catch (Exception ex)
                {
                    lock (_lock)
                    {
                        _readError = ex;
                        Monitor.PulseAll(_lock);
                    }
                    return;
                }
                if (n <= 0)
                {
                    // Nothing within 0.1 s, or a hung-up line that answers at once: wait a little.
                    Thread.Sleep(5);
                    continue;
                }
                lock (_lock)
                {
                    if (_count + n > _buffer.Length)
                        Array.Resize(ref _buffer, Math.Max(_buffer.Length * 2, _count + n));
                    Buffer.BlockCopy(chunk, 0, _buffer, _count, n);
                    _count += n;
                    Monitor.PulseAll(_lock);
                }
            }
        }

        private static void RunStty(string arguments)
        {
            var info = new ProcessStartInfo("stty", "-F " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                CreateNoWindow = true
            };
            using (Process process = Process.Start(info))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new IOException("stty failed on the port: " + error.Trim());
            }
        }
    }
}
