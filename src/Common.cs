/*
 * Helpers for talking to a MAVLink vehicle. A table maps PX4 main/sub mode numbers to display
 * names, and classifiers decide how mission commands are drawn and which frame they use. A serial
 * scanner probes each COM port at several baud rates until a MAVLink packet parses. There is also
 * a queue spoken by a background text-to-speech thread, and a log downloader that pulls a vehicle
 * log in 90-byte chunks by answering each LOG_DATA reply with the next LOG_REQUEST_DATA. The rest
 * are JSON file helpers, a reader of command descriptions from XML, a cross-thread control
 * property setter and a current-weather reader. SpeechEngine and LogDownloadController keep
 * per-instance state that a worker thread or packet handler shares with the caller under locks.
 */
#undef DEBUG

using Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Speech.Synthesis;
using System.Threading;
using System.Threading.Tasks;
using Communication;
using System.IO.Ports;
using DarkUI.Forms;
using System.Windows.Forms;

namespace torsaFen
{
    public class Common
    {
        /// <summary>
        /// Main mode numbers start at 1 and rise by one in declaration order, so MANUAL is 1, AUTO
        /// is 4 and SIMPLE is 9; the raw main_mode numbers in getAvailableModesList follow this
        /// numbering.
        /// </summary>
        public enum PX4_CUSTOM_MAIN_MODE
        {
            PX4_CUSTOM_MAIN_MODE_MANUAL = 1,
            PX4_CUSTOM_MAIN_MODE_ALTCTL,
            PX4_CUSTOM_MAIN_MODE_POSCTL,
            PX4_CUSTOM_MAIN_MODE_AUTO,
            PX4_CUSTOM_MAIN_MODE_ACRO,
            PX4_CUSTOM_MAIN_MODE_OFFBOARD,
            PX4_CUSTOM_MAIN_MODE_STABILIZED,
            PX4_CUSTOM_MAIN_MODE_RATTITUDE,
            PX4_CUSTOM_MAIN_MODE_SIMPLE
        }
        /// <summary>
        /// Sub modes used under AUTO, numbered 1 (READY) to 9 (PRECLAND); a table entry with main
        /// mode 4 and sub mode 3 is therefore AUTO with AUTO_LOITER.
        /// </summary>
        public enum PX4_CUSTOM_SUB_MODE_AUTO
        {
            PX4_CUSTOM_SUB_MODE_AUTO_READY = 1,
            PX4_CUSTOM_SUB_MODE_AUTO_TAKEOFF,
            PX4_CUSTOM_SUB_MODE_AUTO_LOITER,
            PX4_CUSTOM_SUB_MODE_AUTO_MISSION,
            PX4_CUSTOM_SUB_MODE_AUTO_RTL,
            PX4_CUSTOM_SUB_MODE_AUTO_LAND,
            PX4_CUSTOM_SUB_MODE_AUTO_RTGS,
            PX4_CUSTOM_SUB_MODE_AUTO_FOLLOW_TARGET,
            PX4_CUSTOM_SUB_MODE_AUTO_PRECLAND
        }
        /// <summary>
        /// The numeric identity of a flight mode plus flags; canBeSet decides whether
        /// GetAvailableModes offers the mode, and modes outside AUTO use sub mode 0.
        /// </summary>
        public struct Modes2Name
        {
            public uint main_mode;
            public uint sub_mode;
            public bool canBeSet;
            public bool fixedWing;
            public bool multiRotor;
            public Modes2Name(uint main_mode, uint sub_mode, bool canBeSet, bool fixedWing, bool multiRotor)
            {
                this.main_mode = main_mode;
                this.sub_mode = sub_mode;
                this.canBeSet = canBeSet;
                this.fixedWing = fixedWing;
                this.multiRotor = multiRotor;
            }
        }

        #region modes

        /// <summary>
        /// Builds a fresh list on every call, so a caller may change the result freely; the order
        /// of the entries matters because GetModeByName takes the first name that matches.
        /// </summary>
        static public List<KeyValuePair<Modes2Name, string>> getAvailableModesList()
        {
            return new List<KeyValuePair<Modes2Name, string>>{
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 1 , sub_mode = 0, canBeSet = false, fixedWing = true, multiRotor = true}, "MANUAL"),
               
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 7 , sub_mode = 0, canBeSet = false, fixedWing = true, multiRotor = true}, "STABILIZED"),
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 5 , sub_mode = 0, canBeSet = false, fixedWing = true, multiRotor = true}, "ACRO"),
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 8 , sub_mode = 0, canBeSet = false, fixedWing = true, multiRotor = true}, "RATTITUDE"),
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 2 , sub_mode = 0, canBeSet = false, fixedWing = true, multiRotor = true}, "ALTITUDE"),
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 3 , sub_mode = 0, canBeSet = false, fixedWing = true, multiRotor = true}, "POSITION"),
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 6 , sub_mode = 0, canBeSet = false, fixedWing = true, multiRotor = true}, "OFFBOARD"),
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 4 , sub_mode = 3, canBeSet = true, fixedWing = true, multiRotor = true}, "LOITER"),
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 4 , sub_mode = 4, canBeSet = true, fixedWing = true, multiRotor = true}, "MISSION"),
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 4 , sub_mode = 5, canBeSet = true, fixedWing = true, multiRotor = true}, "RETURN"),
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 4 , sub_mode = 8, canBeSet = false, fixedWing = true, multiRotor = true}, "FOLLOWME"),
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 4 , sub_mode = 6, canBeSet = true, fixedWing = true, multiRotor = true}, "LAND"),
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 4 , sub_mode = 9, canBeSet = false, fixedWing = true, multiRotor = true}, "PRECLAND"),
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 4 , sub_mode = 1, canBeSet = false, fixedWing = true, multiRotor = true}, "READY"), 
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 4 , sub_mode = 7, canBeSet = false, fixedWing = true, multiRotor = true}, "RTGS"),
                new KeyValuePair<Modes2Name, string> (new Modes2Name{ main_mode = 4 , sub_mode = 2, canBeSet = false, fixedWing = true, multiRotor = true}, "TAKEOFF"),
            };
        }
        /// <summary>
        /// Picks the first entry whose name contains the uppercased argument, so matching is by
        /// substring. "land" finds LAND (4, 6) because LAND is listed before PRECLAND. "pos" finds
        /// POSITION (3, 0). An empty string matches MANUAL (1, 0), since every name contains it.
        /// With no match both outputs stay 0; a null name throws on ToUpper.
        /// </summary>
        static public void GetModeByName(string ModeName, out uint mainMode, out uint subMode)
        {
            // Zero in both outputs means no match, as no entry in the table has main mode 0.
            mainMode = 0;
            subMode = 0;

            foreach (KeyValuePair<Modes2Name, string> pair in getAvailableModesList())
            {
                if (pair.Value.Contains(ModeName.ToUpper()))
                {
                    mainMode = pair.Key.main_mode;
                    subMode = pair.Key.sub_mode;
                    return;
                }
            }

        }
        /// <summary>
        /// Returns only the names flagged canBeSet, in table order, which with the current table
        /// are LOITER, MISSION, RETURN and LAND.
        /// </summary>
        static public List<string> GetAvailableModes()
        {
            List<string> modes = new List<string>();
            foreach (KeyValuePair<Modes2Name, string> pair in getAvailableModesList())
            {
                if (pair.Key.canBeSet) modes.Add(pair.Value);
            }

            return modes;
        }

        #endregion

        /// <summary>
        /// Classifies a mission item by its command id alone.
        /// </summary>
        public static bool isNavigationCommand(Locationwp waypoint)
        {
            return isNavigationCommand(waypoint.id);
        }

        /// <summary>
        /// Returns false for the listed commands and true for every other id, including ids not
        /// defined in MAV_CMD, so a command absent from this list counts as navigation.
        /// </summary>
        public static bool isNavigationCommand(ushort command)
        {
            switch (command)
            {
                case (ushort)MAVLink.MAV_CMD.RETURN_TO_LAUNCH:
                case (ushort)MAVLink.MAV_CMD.DO_LAND_START:
                case (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION:
                case (ushort)MAVLink.MAV_CMD.DELAY:
                case (ushort)MAVLink.MAV_CMD.DO_DIGICAM_CONTROL:
                case (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED:
                case (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST:
                case (ushort)MAVLink.MAV_CMD.SET_CAMERA_MODE:
                case (ushort)MAVLink.MAV_CMD.DO_VTOL_TRANSITION:
                case (ushort)MAVLink.MAV_CMD.RALLY_POINT:
                case (ushort)MAVLink.MAV_CMD.DO_JUMP:
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Drawable commands are those numbered below 95 other than CONTINUE_AND_CHANGE_ALT and
        /// GUIDED_ENABLE, plus every command in the explicit list whatever its number; anything
        /// else returns false.
        /// </summary>
        public static bool isWaypointDrawable(ushort command)
        {
            // Some commands are processed onboard, alternative flight path, logos and other effects
            // Only navigation commands are planned to be shown
            if ((command < 95
                && command != (ushort)MAVLink.MAV_CMD.CONTINUE_AND_CHANGE_ALT
                && command != (ushort)MAVLink.MAV_CMD.GUIDED_ENABLE) ||
                (command == (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED ||
                command == (ushort)MAVLink.MAV_CMD.RETURN_TO_LAUNCH ||
                command == (ushort)MAVLink.MAV_CMD.DELAY ||
                command == (ushort)MAVLink.MAV_CMD.DO_VTOL_TRANSITION ||
                command == (ushort)MAVLink.MAV_CMD.DO_LAND_START ||
                command == (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST ||
                command == (ushort)MAVLink.MAV_CMD.DO_DIGICAM_CONTROL ||
                command == (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION ||
                command == (ushort)MAVLink.MAV_CMD.DO_JUMP ||
                command == (ushort)MAVLink.MAV_CMD.DO_SET_ROI ||
                command == (ushort)MAVLink.MAV_CMD.SURVEY_GRID_PATTERN ||
                command == (ushort)MAVLink.MAV_CMD.CORRIDOR_GRID_PATTERN
                ))
                return true;

            return false;
        }
        /// <summary>
        /// Commands in the first group get the MISSION frame, and DO_SET_ROI_LOCATION gets GLOBAL,
        /// whatever frame the item carries. RALLY_POINT and all other commands keep
        /// wp_defined_frame. The first group is isNavigationCommand's non-navigation list without
        /// DO_SET_ROI_LOCATION and RALLY_POINT.
        /// </summary>
        public static MAVLink.MAV_FRAME getWaypointFrame(ushort command, MAVLink.MAV_FRAME wp_defined_frame)
        {
            switch (command)
            {
                case (ushort)MAVLink.MAV_CMD.DO_JUMP:
                case (ushort)MAVLink.MAV_CMD.RETURN_TO_LAUNCH:
                case (ushort)MAVLink.MAV_CMD.DO_LAND_START:
                case (ushort)MAVLink.MAV_CMD.DELAY:
                case (ushort)MAVLink.MAV_CMD.DO_DIGICAM_CONTROL:
                case (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED:
                case (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST:
                case (ushort)MAVLink.MAV_CMD.SET_CAMERA_MODE:
                case (ushort)MAVLink.MAV_CMD.DO_VTOL_TRANSITION:
                    return MAVLink.MAV_FRAME.MISSION;
                case (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION:
                    return MAVLink.MAV_FRAME.GLOBAL;
                case (ushort)MAVLink.MAV_CMD.RALLY_POINT:
                    return wp_defined_frame;
                default:
                    return wp_defined_frame;
            }
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Blocks the caller until task completes and returns its result. The await runs inside
        /// Task.Run, so its continuation goes to the thread pool instead of needing the caller's
        /// synchronization context, which a blocked UI thread could not serve. GetResult rethrows
        /// the task's own exception, not an AggregateException.
        /// </summary>
        public static T AwaitSync<T>(this Task<T> task)
        {
            return Task.Run(async () => await task.ConfigureAwait(true)).GetAwaiter().GetResult();
        }
    }
    /// <summary>
    /// Finds the serial port a MAVLink device talks on by trying ports one after another; static
    /// fields carry the result, with foundport and portName naming the hit and portinterface
    /// holding its CommSerial, already closed.
    /// </summary>
    class SerialScan
    {
        private static ConcurrentBag<IComm> portinterface;
        /// <summary>
        /// runlock guards run and running. run at 1 lets probes continue, and at 0 makes a probe
        /// give up after its next one-second wait. running counts probes in progress.
        /// </summary>
        private static object runlock = new object();
        private static int run = 0;
        public static int running = 0;

        /// <summary>
        /// Tried in this order for each port; the first rate at which a packet parses ends the
        /// probe of that port.
        /// </summary>
        private static int[] bauds = { 57600, 115200, 38400, 19200, 9600 };

        public static string portName;

        private static string[] portlist;

        public static bool foundport = false;

        /// <summary>
        /// Resets the search state, takes the port list and hands ProgressScan to a progress dialog
        /// as its background work, themed like the main view.
        /// </summary>
        public static void Scan(bool connect = false)
        {
            foundport = false;
            portinterface = new ConcurrentBag<IComm>();
            lock (runlock)
            {
                run = 1;
                running = 0;
            }

            // The list is read once per scan, so a port attached later is tried only by the next
            // call to Scan.
            portlist = CommSerial.GetPortNames();

            var progressReporterDialogue = new torsaFen.Forms.Dialogs.ProgressReporterDialog(false) {
                StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen,
                Text = "Connecting...",
                TopMost = false
            };

            new SeldaTra.ColorTheme() { Theme = MainView.isDayMode? SeldaTra.ColorTheme.ColorScheme.Light : SeldaTra.ColorTheme.ColorScheme.Dark }
                                                .ApplyTheme(progressReporterDialogue.Controls);

            progressReporterDialogue.DoWork += ProgressScan;
            progressReporterDialogue.UpdateStatus("Searching for COM ports...");
            progressReporterDialogue.RunBackgroundOperation();
            progressReporterDialogue.Dispose();
        }

        /// <summary>
        /// Probes the ports in list order, one at a time, updating the dialog text before each;
        /// every doread call returns before the next port starts, so running drops back to 0 after
        /// each probe.
        /// </summary>
        private static void ProgressScan(IProgressReporterDialog progress_sender)
        {
            progress_sender.UpdateStatus("Trying to connect");
            foreach (string port in portlist)
            {
                progress_sender.UpdateStatus("Trying to connect " + port);
                // Clone returns the same string typed as object, matching doread's object
                // parameter.
                doread(port.Clone());
            }
        }

        /// <summary>
        /// Opens port at each baud rate in turn, discards buffered input, waits a second and tries
        /// to parse a MAVLink packet from whatever arrived. On success it records the port and
        /// stops trying rates. Exceptions from opening or reading mark the port as unusable without
        /// stopping the scan, and the port is closed on those paths too.
        /// </summary>
        private static void doread(object o)
        {
            lock (runlock) running++;

            string port = (string)o;
            CommSerial commPort = new CommSerial();

            try
            {
                commPort.PortName = port;

                foreach (int baud in bauds)
                {
                    if (baud != 0) commPort.BaudRate = baud;

                    commPort.Open();
                    commPort.DiscardInBuffer();
                    // The wait gives the device time to send at this rate; only the bytes already
                    // buffered after it are examined.
                    Thread.Sleep(1000);

                    lock (runlock) // see if we were asked to stop
                    {
                        if (run == 0)
                        {
                            commPort.Close();
                            return;
                        }
                    }

                    // With nothing received, readcount is 0, the buffer is empty and this rate
                    // counts as a miss.
                    int readcount = commPort.BytesToRead;
                    byte[] buffer = new byte[readcount];

                    int bytesRead = commPort.Read(buffer, 0, readcount);

                    if (bytesRead > 0)
                    {
                        using (var ms = new MemoryStream(buffer, 0, bytesRead))
                        {
                            var parser = new MAVLink.MavlinkParse(false);

                            try
                            {
                                MAVLink.MAVLinkMessage packet;

                                // Reads from the captured bytes until a packet of nonzero length
                                // comes back; if the parser throws, the empty catch below treats
                                // the rate as a miss and the next rate is tried.
                                do
                                {
                                    packet = parser.ReadPacket(ms);
                                } while (packet == null || packet.Length <= 0);

                                commPort.Close();

                                foundport = true;
                                portinterface.Add(commPort);
                                portName = port;
                                // Leaves the baud loop at once; the port was closed just above, so
                                // the close below is skipped.
                                break;
                            }
                            catch { }
                        }
                    }
                    // Closing after each rate lets the next rate reopen the port with new
                    // settings; a failure to close is ignored.
                    try
                    {
                        commPort.Close();
                    }
                    catch { }

                    if (foundport)
                        break;
                }

                return;
            }
            catch
            {
                // ignore bad ports, but do not leave one open
                try
                {
                    commPort.Close();
                }
                catch { }
            }
            finally
            {
                // Once a port is found, the last probe to finish clears run, so the probes of the
                // ports after it stop after their first wait.
                lock (runlock)
                {
                    running--;
                    if (running == 0 && foundport)
                        run = 0;
                }
            }
        }
    }
    /// <summary>
    /// Speaks queued text one message at a time on its own background thread; messages are accepted
    /// only between RunThread and StopThread.
    /// </summary>
    public class SpeechEngine
    {
        private Thread SpeechThread;
        /// <summary>
        /// Set by RunThread and StopThread and read by the worker loop; clearing it ends the loop
        /// after the current message and its pause.
        /// </summary>
        private bool SpeechThreadRun;
        private List<string> SpeechMessages;
        private SpeechSynthesizer SpeechSynth;

        public SpeechEngine()
        {
            SpeechThreadRun = false;
            SpeechMessages = new List<string>();
            SpeechSynth = new SpeechSynthesizer();
        }

        /// <summary>
        /// Does nothing while the flag is set, so repeated calls start one thread; as a background
        /// thread it does not keep the process alive.
        /// </summary>
        public void RunThread()
        {
            if (SpeechThreadRun) return;

            // start new mainloops
            SpeechThread = new Thread(mainloop)
            {
                IsBackground = true,
                Priority = ThreadPriority.BelowNormal,
                Name = "SpeechEngine Thread"
            };
            SpeechThreadRun = true;
            SpeechThread.Start();
        }

        /// <summary>
        /// Only clears the flag: the thread finishes the message it is speaking, sleeps, then
        /// exits, and queued messages stay in the list.
        /// </summary>
        public void StopThread()
        {
            SpeechThreadRun = false;
        }

        public void CleanQueue()
        {
            lock (SpeechMessages) SpeechMessages.Clear();
        }
        /// <summary>
        /// Drops empty strings and any message pushed while the thread is not meant to run; a null
        /// message throws on Length.
        /// </summary>
        public void PushNewMessage(string message)
        {
            if (SpeechThreadRun)
            {
                if (message.Length>0) lock (SpeechMessages) SpeechMessages.Add(message);
            }
        }

        /// <summary>
        /// Peeks at the head of the queue under the lock but speaks outside it, so PushNewMessage
        /// and CleanQueue are not held up during speech; Speak returns only when the message has
        /// been spoken. Every pass sleeps one second, which also spaces consecutive messages.
        /// </summary>
        void mainloop()
        {
            while (SpeechThreadRun)
            {
                string message = null;
                lock (SpeechMessages) if (SpeechMessages.Count > 0) message = SpeechMessages[0];
                if (message != null) //Speech
                {
                    //synth.Speak out the current item in the speech buffer 
                    SpeechSynth.Speak(message);
                    // Checked again because CleanQueue may have emptied the list, and a new
                    // message taken its place, while the speech was playing.
                    lock (SpeechMessages)
                        if (SpeechMessages.Count > 0 && ReferenceEquals(SpeechMessages[0], message)) SpeechMessages.RemoveAt(0);
                }
                Thread.Sleep(1000);
            }
        }
    }
    /// <summary>
    /// Downloads one vehicle log to a file in 90-byte chunks. Each accepted LOG_DATA reply is
    /// written and at once followed by a request for the next chunk, while DownloadToFile waits and
    /// re-requests when data stops. The handler subscribed here unsubscribes itself when the log
    /// ends or the download is aborted.
    /// </summary>
    public class LogDownloadController
    {
        private MAVLinkInterface mavInterface;

        private FileStream logFile = null;
        private ushort logID = 0;
        /// <summary>
        /// File position of the next byte expected; it advances only when the chunk at exactly this
        /// offset is written.
        /// </summary>
        private uint offset = 0;
        /// <summary>
        /// Both are shared between the packet handler, which writes them, and the wait loop in
        /// DownloadToFile, which reads them.
        /// </summary>
        private volatile bool isFinished = false;
        private volatile uint totalBytesDownloaded = 0;

        public LogDownloadController(MAVLinkInterface mavInterface)
        {
            this.mavInterface = mavInterface;
            this.mavInterface.MAV.OnPacketReceived += MAV_OnPacketReceived;
        }

        /// <summary>
        /// Blocks until the log is complete or the dialog is aborted; logsize is used only in the
        /// status text, so with the default 0 the total reads 0 kb.
        /// </summary>
        public void DownloadToFile(IProgressReporterDialog progress_sender, ushort logID, string fullPath, uint logsize = 0)
        {
            logFile = new FileStream(fullPath, FileMode.Create, FileAccess.ReadWrite);

            this.logID = logID;
            offset = 0;
            isFinished = false;

            // This first request starts the chain that handleLogData continues with each reply.
            RequestLogData(this.logID, offset, 90);

            progress_sender.Aborted += (s, e) =>
            {
                // Under the lock that the packet handler writes in, so no write meets a closed file.
                lock (logFile)
                {
                    logFile.Close();
                    mavInterface.MAV.OnPacketReceived -= MAV_OnPacketReceived;
                    isFinished = true;
                }
            };

            // calculating speed
            uint bytesPrev = 0;
            uint bytesDiff = 0;
            DateTime lastlog = DateTime.Now;
            // request lost packets timeout...
            int timeout = 5;
            while (!isFinished)
            {
                // Once per second bytesDiff becomes the bytes received in that second. After five
                // seconds in a row with no new bytes, the request for the current offset is sent
                // again, restarting a chain broken by a lost packet.
                if (DateTime.Now > lastlog.AddSeconds(1))
                {
                    bytesDiff = (totalBytesDownloaded - bytesPrev);
                    bytesPrev = totalBytesDownloaded;
                    lastlog = DateTime.Now;

                    // do timeout
                    if (bytesDiff == 0)
                        timeout--;
                    else
                        timeout = 5;

                    if (timeout <= 0)
                    {
                        RequestLogData(this.logID, offset, 90);
                        timeout = 5;
                    }
                }

                // Speed is bytesDiff * 0.008, bytes per second times 8 divided by 1000: 4,500
                // bytes in the last second shows as 36 kbps.
                progress_sender.UpdateStatus(String.Format("Downloading: {0} kb / {1} kb ({2} kbps)",
                    Math.Round(totalBytesDownloaded / 1024f, 2), Math.Round(logsize / 1024f),
                    Math.Round((bytesDiff) * 0.008, 2)));
            }
        }
        /// <summary>
        /// Addresses the request to the vehicle's own system and component ids; every request from
        /// this class asks for 90 bytes, the size handleLogData uses to spot the last chunk.
        /// </summary>
        void RequestLogData(ushort id, uint offset, uint count)
        {
            MAVLink.mavlink_log_request_data_t req = new MAVLink.mavlink_log_request_data_t();
            req.target_component = mavInterface.MAV.compid;
            req.target_system = mavInterface.MAV.sysid;
            req.id = id;
            req.ofs = offset;
            req.count = count;

            mavInterface.generatePacket((byte)MAVLink.MAVLINK_MSG_ID.LOG_REQUEST_DATA, req, mavInterface.MAV.sysid, mavInterface.MAV.compid, false, false);
        }

        /// <summary>
        /// Every message other than LOG_DATA is ignored.
        /// </summary>
        private void MAV_OnPacketReceived(object sender, MAVLink.MAVLinkMessage message)
        {
            if (message.msgid == (uint)MAVLink.MAVLINK_MSG_ID.LOG_DATA)
                handleLogData(message);
        }

        private void handleLogData(MAVLink.MAVLinkMessage message)
        {
            MAVLink.mavlink_log_data_t packet = message.ToStructure<MAVLink.mavlink_log_data_t>();

            // A packet for another log or another offset is not written, but still triggers a new
            // request for the expected offset. After an abort nothing is written.
            lock (logFile)
            if (!isFinished && packet.id == logID && packet.ofs == offset)
            {
                // Seeks only when the file position differs from the chunk offset; with chunks
                // written in order the position already matches.
                if (logFile.Position != packet.ofs)
                    logFile.Seek(packet.ofs, SeekOrigin.Begin);

                logFile.Write(packet.data, 0, packet.count);

                // Example: a 90-byte chunk at offset 180 moves offset to 270, and the request at
                // the end asks for bytes from 270.
                offset = packet.ofs + packet.count;

                // Equals the new offset, so the progress shown is the end of the last chunk
                // written.
                totalBytesDownloaded = packet.ofs + packet.count;

                // got it all
                if (packet.count < 90 || packet.count == 0)
                {
                    logFile.Close();
                    mavInterface.MAV.OnPacketReceived -= MAV_OnPacketReceived;
                    isFinished = true;

                    // Returning here skips the request below, so the chain stops.
                    return;
                }
            }

            RequestLogData(logID, offset, 90);
        }
    }
    class SerializerHelper
    {
        /// <summary>
        /// Writes obj as indented JSON with enums as their names, replacing any existing file.
        /// </summary>
        public static void Serialize<T>(T obj, string file)
        {
            using (var sw = File.CreateText(file))
            {
                var ser = new JsonSerializer();
                ser.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
                ser.Formatting = Formatting.Indented;
                ser.Serialize(sw, obj);
            }
        }

        /// <summary>
        /// Reads with the same enum-name converter; a result that is not a T comes back as null,
        /// and a missing file throws.
        /// </summary>
        public static T Deserialize<T>(string file) where T : class
        {
            using (StreamReader sr = File.OpenText(file))
            {
                var ser = new JsonSerializer();
                ser.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
                return ser.Deserialize(sr, typeof(T)) as T;
            }
        }
    }
    static class Helpers
    {
        /// <summary>
        /// Maps each command element under the APM element of xml_definitions/mavcmd.xml, a path
        /// relative to the current directory, to a description string. For each command it walks
        /// the nested elements and keeps the text of the last one read, or an empty string if it
        /// has none. A repeated command name replaces the earlier entry. When the file is missing
        /// the user is told and an empty dictionary is returned.
        /// </summary>
        public static Dictionary<string, string> readCMDXML()
        {
            Dictionary<string, string> descriptions = new Dictionary<string, string>();

            string file = "xml_definitions/mavcmd.xml";
            if (!File.Exists(file))
            {
                MessageBox.Show("Missing mavcmd.xml file");
                return descriptions;
            }

            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(file))
            {
                reader.Read();
                // The document element must be CMD, otherwise ReadStartElement throws.
                reader.ReadStartElement("CMD");

                reader.ReadToFollowing("APM");

                System.Xml.XmlReader inner = reader.ReadSubtree();

                // skip the first <enum> element
                inner.Read();
                // go to root element
                inner.MoveToElement();
                inner.Read();

                while (inner.Read())
                {
                    inner.MoveToElement();
                    if (inner.IsStartElement())
                    {
                        string command = inner.Name;
                        string param_description = "";
                        int paramindex = 0;

                        // ReadSubtree confines param to the current command element, so the loop
                        // below ends at that element's close.
                        System.Xml.XmlReader param = inner.ReadSubtree();

                        param.Read();
                        while (param.Read())
                        {
                            param.MoveToElement();
                            if (param.IsStartElement())
                            {
                                // Each later child element overwrites the value kept from the one
                                // before.
                                param_description = param.ReadString();
                                paramindex++;
                            }
                        }

                        descriptions[(command)] = param_description;
                    }
                }
            }

            return descriptions;
        }
    }
    public static class ControlPropertyHelper
    {
        private delegate void SetControlPropertyThreadSafeDelegate(Control control, string propertyName, object propertyValue);
        /// <summary>
        /// Called off the control's UI thread, it calls itself again through Invoke, which waits
        /// for the UI thread to run it. On the UI thread it sets the named property by reflection,
        /// so (label, "Text", "Armed") sets label.Text. A wrong name, a value of the wrong type or
        /// an invoke failure is logged as a warning rather than thrown.
        /// </summary>
        public static void SetControlPropertyThreadSafe(Control control, string propertyName, object propertyValue)
        {
            try
            {
                if (control.InvokeRequired)
                {
                    control.Invoke(new SetControlPropertyThreadSafeDelegate(SetControlPropertyThreadSafe),
                                    new object[] { control, propertyName, propertyValue });
                }
                else
                {
                    control.GetType().InvokeMember(propertyName,
                           System.Reflection.BindingFlags.SetProperty, null, control, new object[] { propertyValue });
                }
            }
            catch (Exception ex)
            {
                torsaFen.MainView.log.Warning("Set control property helper failed.", ex);
            }
        }
    }

    /// <summary>
    /// Fetches current weather as XML from OpenWeatherMap in metric units and keeps the last values
    /// parsed in fields exposed through read-only properties.
    /// </summary>
    class WeatherForecast
    {
        const string API_KEY = "YOUR_OPENWEATHERMAP_API_KEY";
        const string CurrentUrl = "https://api.openweathermap.org/data/2.5/weather?q=@LOC@&mode=xml&units=metric&APPID=" + API_KEY;
        const string CurrentUrlLatLng = "https://api.openweathermap.org/data/2.5/weather?lat=@LAT@&lon=@LNG@&mode=xml&units=metric&APPID=" + API_KEY;

        private float _temperature;
        private float _humidity;
        private float _pressure;
        private float _windspeed;
        private float _winddirection;
        private float _clouds;
        private string _cloudsType;
        private float _visibility;

        public float Temperature => _temperature;
        public float Humidity => _humidity;
        public float Pressure => _pressure;
        public float WindSpeed => _windspeed;
        public float WindDirection => _winddirection;
        public float Clouds => _clouds;
        public string CloudsType => _cloudsType;
        public float Visibility => _visibility;

        /// <summary>
        /// Inserts location into the URL as given; any exception while reading, not only a network
        /// failure, is logged with the same message and returns false.
        /// </summary>
        public bool GetForecast(string location)
        {
            try
            {
                string url = CurrentUrl.Replace("@LOC@", location);
                ReadForecastXml(url);
            }
            catch
            {
                MainView.log.Warning("WeatherForecast: no internet connection.");
                return false;
            }

            return true;
        }

        public bool GetForecast(double lat, double lng)
        {
            try
            {
                // Invariant culture keeps '.' as the decimal separator, so 52.5 is not sent as
                // 52,5 on a comma locale.
                string url = CurrentUrlLatLng.Replace("@LAT@", lat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                url = url.Replace("@LNG@", lng.ToString(System.Globalization.CultureInfo.InvariantCulture));
                ReadForecastXml(url);
            }
            catch
            {
                MainView.log.Warning("WeatherForecast: no internet connection.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the value attribute of each recognised element into the matching field; a field
        /// whose element is absent keeps the value from an earlier call, and a value that fails to
        /// parse sets its field to 0, as TryParse does.
        /// </summary>
        private void ReadForecastXml(string url)
        {
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(url))
            {
                while (reader.Read())
                {
                    // End tags carry their start tag's name but no attributes, so they are
                    // skipped.
                    if (reader.NodeType == System.Xml.XmlNodeType.EndElement) continue;

                    switch (reader.Name)
                    {
                        // lastupdate is matched but nothing is read from it.
                        case "lastupdate":
                            break;
                        case "temperature":
                            float.TryParse(reader["value"], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _temperature);
                            break;
                        case "humidity":
                            float.TryParse(reader["value"], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _humidity);
                            break;
                        case "pressure":
                            float.TryParse(reader["value"], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _pressure);
                            break;
                        case "speed":
                            float.TryParse(reader["value"], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _windspeed);
                            break;
                        case "direction":
                            float.TryParse(reader["value"], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _winddirection);
                            break;
                        case "clouds":
                            float.TryParse(reader["value"], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _clouds);
                            // A missing name attribute leaves CloudsType null.
                            _cloudsType = reader["name"];
                            break;
                        case "visibility":
                            float.TryParse(reader["value"], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _visibility);
                            break;
                    }
                }
            }
        }
    }
}
