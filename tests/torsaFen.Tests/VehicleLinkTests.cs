/*
 * Tests the MAVLink exchange with a vehicle program over a socat pseudo-terminal pair. The
 * VehicleLink fixture writes a seeded 1000-byte flight log, starts socat to link two
 * pseudo-terminals, and starts VehicleStandIn.exe under mono on the vehicle end. Its public
 * constructor then opens MainView.MavInterface on the gcs end and waits for vehicle state to
 * arrive. The tests share that open link: a mission, fence and rally upload followed by a
 * download, a log download compared byte for byte, and a transfer that times out while the vehicle
 * process is frozen with SIGSTOP. MessageShownBy captures the text of any DarkMessageBox.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DarkUI.Forms;
using torsaFen.MissionStorage;
using Utilities;
using Xunit;

namespace torsaFen.Tests
{
    /// <summary>
    /// Runs the vehicle stand-in on one end of a socat pseudo-terminal pair and keeps
    /// MainView.MavInterface open on the other end while the tests run.
    /// </summary>
    public class VehicleLink : IDisposable
    {
        /// <summary>
        /// The "N" format leaves out hyphens; the folder is unique for each fixture.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "torsaFen-link-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept public so the log download test can compare the file against these exact bytes.
        /// </summary>
        public readonly byte[] Log = new byte[1000];
        public readonly Process Vehicle;
        private readonly Process _socat;
        private readonly string _gcs;

        public VehicleLink() : this(null, true)
        {
            // The time is taken before opening, so only state received after the open counts as an
            // answer.
            DateTime opened = DateTime.Now;
            MainView.MavInterface.BaseStream.PortName = Dir + "/gcs";
            MainView.MavInterface.Open();
            WaitFor(() => MainView.MavInterface.MAV.cs.datetime > opened);
            // WaitFor returns silently on timeout, so the condition is checked once more here.
            if (MainView.MavInterface.MAV.cs.datetime <= opened)
                throw new InvalidOperationException("The vehicle stand-in does not answer.");
        }

        /// <summary>Starts the stand-in only, its other end linked as gcs (Dir/gcs when null).</summary>
        internal VehicleLink(string gcs, bool armed)
        {
            Directory.CreateDirectory(Dir);
            // The fixed seed writes the same log bytes on every run.
            new Random(4).NextBytes(Log);
            File.WriteAllBytes(Dir + "/flight.log", Log);
            _gcs = gcs ?? Dir + "/gcs";
            // link= creates symlinks at _gcs and Dir/vehicle, and raw with echo=0 passes bytes
            // through unchanged.
            _socat = Process.Start(new ProcessStartInfo("socat", $"PTY,link={_gcs},raw,echo=0 PTY,link={Dir}/vehicle,raw,echo=0") { UseShellExecute = false });
            // The vehicle must not open its end before socat has created both links.
            WaitFor(() => File.Exists(_gcs) && File.Exists(Dir + "/vehicle"));
            // The program gets the vehicle end, an optional --armed flag and the log file it
            // serves.
            Vehicle = Process.Start(new ProcessStartInfo("mono", $"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VehicleStandIn.exe")} {Dir}/vehicle {(armed ? "--armed" : "")} --log {Dir}/flight.log") { UseShellExecute = false });
        }

        public static void WaitFor(Func<bool> condition)
        {
            // Polls every 50 ms for at most 10 seconds and reports nothing either way; callers
            // check the condition themselves.
            for (DateTime end = DateTime.Now.AddSeconds(10); !condition() && DateTime.Now < end;)
                Thread.Sleep(50);
        }

        public void Dispose()
        {
            // The port is closed before the processes it talks to are killed.
            MainView.MavInterface.Close();
            Vehicle.Kill();
            _socat.Kill();
            // When a path is passed in, _gcs can lie outside Dir, so it is deleted on its own.
            File.Delete(_gcs);
            Directory.Delete(Dir, true);
        }
    }

    /// <summary>
    /// One link serves every test in the class, so a test that disturbs the vehicle must leave it
    /// answering.
    /// </summary>
    public class VehicleLinkTests : IClassFixture<VehicleLink>
    {
        private readonly VehicleLink _link;

        public VehicleLinkTests(VehicleLink link)
        {
            _link = link;
        }

        private static Locationwp Wp(ushort id, double lat, double lng, float alt, float p1 = 0)
        {
            // An object initializer is used so that p1 can be set, for example the 250 m circle
            // fence and the 5 given to the waypoint.
            return new Locationwp { id = id, lat = lat, lng = lng, alt = alt, p1 = p1, frame = 3 };
        }

        /// <summary>
        /// Runs action while a second thread closes each DarkMessageBox it shows; gives the first
        /// box's message, or null when none was shown.
        /// </summary>
        internal static string MessageShownBy(Action action)
        {
            string message = null;
            bool done = false;
            Thread closer = new Thread(() =>
            {
                for (; !done; Thread.Sleep(100))
                {
                    // Only visible boxes with a handle are taken, so Invoke has a window to run
                    // on.
                    foreach (DarkMessageBox box in Application.OpenForms.OfType<DarkMessageBox>().Where(form => form.IsHandleCreated && form.Visible).ToList())
                    {
                        // Reads the private _message field by reflection to get the body text;
                        // Text would give only the caption. Only the first message is kept.
                        message = message ?? (string)typeof(DarkMessageBox).GetField("_message", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                        box.Invoke((Action)box.Close);
                    }
                }
            });
            closer.Start();
            action();
            done = true;
            // Joining makes sure the closer has finished before message is read.
            closer.Join();
            return message;
        }

        [Fact]
        public void UploadedMissionWithSurveyFencesAndRallyPointDownloadTheSame()
        {
            Mission mission = new Mission();
            mission.AddWP(Wp((ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF, 48.1372, 11.5755, 40f));
            mission.AddWP(Wp((ushort)MAVLink.MAV_CMD.WAYPOINT, 48.1391234, 11.5787654, 90f, 5f));
            mission.AddWP(Wp((ushort)MAVLink.MAV_CMD.SURVEY_GRID_PATTERN, 48.1385, 11.5770, 100f));
            ((SurveyMissionItem)mission.GetWaypoint(2)).Spacing = 50;
            mission.AddWP(Wp((ushort)MAVLink.MAV_CMD.VTOL_LAND, 48.1372, 11.5755, 0f));
            mission.AddFence(Wp((ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION, 48.1380, 11.5770, 0f));
            mission.AddFence(Wp((ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION, 48.1400, 11.5800, 0f, 250f));
            mission.AddRally(Wp((ushort)MAVLink.MAV_CMD.RALLY_POINT, 48.1365, 11.5741, 60f));
            Mission back = new Mission();
            ProgressBar progress = new ProgressBar();

            Assert.Null(MessageShownBy(() =>
            {
                // Upload and download run inside one action, so a message box from either one
                // fails the Null assertion.
                mission.UploadWPS(progress);
                back.DownloadWPS(progress);
            }));

            List<Locationwp> sent = mission.GeneratePlainMission(), got = back.GeneratePlainMission();
            Assert.Equal(sent.Count, got.Count);
            for (int i = 0; i < sent.Count; i++)
            {
                Locationwp a = sent[i], b = got[i];
                // The expected frame is the one getWaypointFrame derives, so a do-command comes
                // back in the MISSION frame and not in its frame of 3.
                Assert.Equal(new object[] { a.id, (byte)Common.getWaypointFrame(a.id, (MAVLink.MAV_FRAME)a.frame), a.alt, a.p1, a.p2, a.p3, a.p4 },
                             new object[] { b.id, b.frame, b.alt, b.p1, b.p2, b.p3, b.p4 });
                // Six decimals allow for rounding in transfer.
                Assert.Equal(a.lat, b.lat, 6);
                Assert.Equal(a.lng, b.lng, 6);
            }
            Assert.Equal(new ushort[] { (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION, (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION }, back.GetGeoFences().Select(fence => fence.Waypoint.id));
            // The single polygon vertex added earlier must come back as a fence with four bounds.
            Assert.Equal(4, back.GetFence(0).Bounds.Count);
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(mission.GetFence(0).Bounds[i].Lat, back.GetFence(0).Bounds[i].Lat, 6);
                Assert.Equal(mission.GetFence(0).Bounds[i].Lng, back.GetFence(0).Bounds[i].Lng, 6);
            }
            Assert.Equal(250f, back.GetFence(1).Waypoint.p1);
            // 48.14 is the circle's centre latitude, 48.1400, and p1 keeps its 250.
            Assert.Equal(48.14, back.GetFence(1).Waypoint.lat, 6);
            Assert.Equal(1, back.RallypointCount);
            Assert.Equal(new[] { 48.1365, 11.5741, 60 }, new[] { back.GetRally(0).Waypoint.lat, back.GetRally(0).Waypoint.lng, back.GetRally(0).Waypoint.alt }.Select(v => Math.Round(v, 6)));
        }

        private class NoProgress : IProgressReporterDialog
        {
            /// <summary>
            /// The event accessors ignore handlers, so Aborted can never be raised.
            /// </summary>
            public event EventHandler Aborted { add { } remove { } }

            public void UpdateStatus(string status)
            {
            }
        }

        [Fact]
        public void LogDownloadWritesTheVehiclesLogByteForByte()
        {
            string file = _link.Dir + "/downloaded.log";

            // Runs off the test thread so SpinUntil can bound it. 1000 matches the length of Log.
            Task download = Task.Run(() => new LogDownloadController(MainView.MavInterface).DownloadToFile(new NoProgress(), 1, file, 1000));

            // SpinUntil returns false if the download has not finished within 30 seconds.
            Assert.True(SpinWait.SpinUntil(() => download.IsCompleted, 30000));
            Assert.Null(download.Exception);
            Assert.Equal(_link.Log, File.ReadAllBytes(file));
        }

        [Fact]
        public void TransferFromASilentVehicleEndsInTheTimeoutMessage()
        {
            string vehicle = _link.Vehicle.Id.ToString();
            ProgressBar progress = new ProgressBar();
            // SIGSTOP freezes the vehicle, so it stops answering while socat keeps both terminals
            // open.
            Process.Start("kill", "-STOP " + vehicle).WaitForExit();
            string message;
            // A link that waited for ever would get its answers once the vehicle resumes, and
            // show no message.
            using (new System.Threading.Timer(state => Process.Start("kill", "-CONT " + vehicle).WaitForExit(), null, 15000, Timeout.Infinite))
            {
                message = MessageShownBy(() => new Mission().DownloadWPS(progress));
            }
            // Resumes the vehicle at once when the timer has not yet fired, so later tests sharing
            // the link get answers; SIGCONT has no effect on a running process.
            Process.Start("kill", "-CONT " + vehicle).WaitForExit();
            // The exact text shows that the timeout path ended the transfer.
            Assert.Equal("Autopilot: Operation timeout. Please retry...", message);
        }
    }
}
