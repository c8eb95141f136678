using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CommonModels;
using Xunit;

namespace Melvivex.Tests
{
    /// <summary>
    /// The robot stand-in (stubs/robot/robot.py, as a USB robot) on a pseudo-terminal, with
    /// MelvivexMain initialized as Program.Main does and its CommArduino connected to it.
    /// </summary>
    public sealed class RobotFixture : IDisposable
    {
        private readonly Process _robot;
        private readonly StringBuilder _log = new StringBuilder();
        public readonly string Folder = TestFiles.NewFolder();

        public RobotFixture()
        {
            _robot = TestFiles.StartRobot(Folder, "--usb --port COM7", _log);

            MelvivexMain.Instance.Edition = MelvivexMain.MelvivexEdition.Home;
            MelvivexResource.Initialize(Path.Combine(TestFiles.BinFolder, "Skin"));
            MelvivexMain.Instance.Initialize();
            Connect();
        }

        public string Log
        {
            get { lock (_log) { return _log.ToString(); } }
        }

        public void Connect()
        {
            Assert.True(MelvivexMain.Instance.Arduino.Connect(SERIAL_TYPE.USB, Path.Combine(Folder, "COM7"), 115200));
        }

        /// <summary>
        /// One HTTP GET to the bridge on 127.0.0.1:8099, as Scratch 2's HTTP extension sends it;
        /// the bridge ends the response by closing the connection.
        /// </summary>
        public static string Get(string path)
        {
            using (TcpClient client = new TcpClient("127.0.0.1", 8099))
            using (NetworkStream stream = client.GetStream())
            {
                byte[] request = Encoding.ASCII.GetBytes("GET " + path + " HTTP/1.1\r\nHost: 127.0.0.1:8099\r\n\r\n");
                stream.Write(request, 0, request.Length);
                stream.ReadTimeout = 10000;
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public void Dispose()
        {
            MelvivexMain.Instance.StopSockServer();
            MelvivexMain.Instance.Arduino.Disconnect();
            _robot.Kill();
            _robot.WaitForExit(5000);
            _robot.Dispose();
        }
    }

    public class ScratchBridgeTests : IClassFixture<RobotFixture>
    {
        private readonly RobotFixture _robot;

        public ScratchBridgeTests(RobotFixture robot)
        {
            _robot = robot;
            if (!MelvivexMain.Instance.Arduino.IsOpen())
            {
                _robot.Connect();
            }
        }

        /// <summary>
        /// A block Scratch sends (job id at index 1, parts URL-encoded) reaches the robot as the
        /// code's serial command, its reply ends the request, and the poll then shows the robot's
        /// values and no busy block.
        /// </summary>
        [Theory]
        [InlineData("/QUM_LEDON/11/G/ON", "#100,3")]
        [InlineData("/QUM_MOTORANGLE/12/%E9%A1%94/120", "#132,3,120")]
        [InlineData("/QUM_VOICETALK/13/konnichiwa", "#121,konnichiwa")]
        public void BlockReachesTheRobotAndThePollShowsItDone(string path, string serial)
        {
            MelvivexMain.Instance.StartSockServer();
            try
            {
                string reply = RobotFixture.Get(path);

                Assert.Contains("\r\n\r\nokey", reply);
                Assert.Contains("<- " + serial, _robot.Log);
                string poll = RobotFixture.Get("/poll");
                Assert.Contains("svpos/6 180\n", poll);
                Assert.DoesNotContain("_busy", poll);
            }
            finally
            {
                MelvivexMain.Instance.StopSockServer();
            }
        }

        /// <summary>
        /// While the robot has not answered a block, the poll lists its job id in "_busy".
        /// </summary>
        [Fact]
        public void PollListsTheBlockAsBusyUntilTheRobotAnswers()
        {
            MelvivexMain.Instance.StartSockServer();
            try
            {
                Thread block = new Thread(() => RobotFixture.Get("/QUM_SOUND/77/1000/0.44"));
                block.Start();
                Assert.True(DialogAnswerer.WaitFor(() => RobotFixture.Get("/poll").Contains("_busy 77\n"), 900));
                block.Join();

                Assert.DoesNotContain("_busy", RobotFixture.Get("/poll"));
            }
            finally
            {
                MelvivexMain.Instance.StopSockServer();
            }
        }

        /// <summary>
        /// Unknown blocks and bad arguments are answered "okey" without anything sent to the robot.
        /// </summary>
        [Theory]
        [InlineData("/QUM_DANCE/21/1")]
        [InlineData("/QUM_MOTORANGLE/22/%E5%8F%B3%E3%81%A4%E3%81%BE%E5%85%88/150")]
        [InlineData("/QUM_SOUND/23/long/0.44")]
        public void BlocksTheCodeCannotConvertAreAnsweredWithoutTheRobot(string path)
        {
            MelvivexMain.Instance.StartSockServer();
            try
            {
                int before = _robot.Log.Length;

                Assert.Contains("\r\n\r\nokey", RobotFixture.Get(path));
                Thread.Sleep(200);
                Assert.DoesNotContain("<- #", _robot.Log.Substring(before));
            }
            finally
            {
                MelvivexMain.Instance.StopSockServer();
            }
        }

        /// <summary>
        /// Without a robot, a block is answered "okey", handed to OnSendNotConnected and not left busy.
        /// </summary>
        [Fact]
        public void WithoutTheRobotABlockIsAnsweredAndHandedOn()
        {
            string not_sent = null;
            MelvivexMain.Instance.OnSendNotConnected = cmd => not_sent = cmd;
            MelvivexMain.Instance.Arduino.Disconnect();
            MelvivexMain.Instance.StartSockServer();
            try
            {
                Assert.Contains("\r\n\r\nokey", RobotFixture.Get("/QUM_MOTORANGLE/31/%E9%A1%94/100"));

                Assert.Equal("#132,3,100\r", not_sent);
                Assert.DoesNotContain("_busy", RobotFixture.Get("/poll"));
            }
            finally
            {
                MelvivexMain.Instance.StopSockServer();
                MelvivexMain.Instance.OnSendNotConnected = null;
            }
        }

        /// <summary>
        /// "/command..." requests of other programs reach OnReceiveAppCommand.
        /// </summary>
        [Fact]
        public void CommandRequestReachesOnReceiveAppCommand()
        {
            string msg = null;
            MelvivexMain.ReceiveAppCommandDelegate handler = (s, e) => msg = e.Msg;
            MelvivexMain.Instance.OnReceiveAppCommand += handler;
            MelvivexMain.Instance.StartSockServer();
            try
            {
                Assert.Contains("Connection: close", RobotFixture.Get("/command/open/%20x"));

                Assert.Equal("/command/open/%20x", msg);
            }
            finally
            {
                MelvivexMain.Instance.StopSockServer();
                MelvivexMain.Instance.OnReceiveAppCommand -= handler;
            }
        }

        private static CourseInfo.UnitInfo NewUnit(RobotFixture robot)
        {
            string me = Path.Combine(robot.Folder, "Me");
            Directory.CreateDirectory(me);
            string sb2 = Path.Combine(me, "unit.sb2");
            File.WriteAllBytes(sb2, new byte[] { 0x50, 0x4b, 0x05, 0x06, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
            ProjectFile.PathMe = me;
            ProjectFile.PathWork = me;
            CourseInfo.UnitInfo unit = new CourseInfo.UnitInfo();
            unit.Level = 9;
            unit.UnitNo = 1;
            unit.Title = "unit.sb2";
            unit.SB2File = sb2;
            MelvivexMain.Instance.Course.UnitList.Clear();
            MelvivexMain.Instance.Course.UnitList.Add(unit);
            return unit;
        }

        /// <summary>
        /// The main window as it stands after login, without the login dialog its Load opens.
        /// </summary>
        private static frmMain NewMain()
        {
            frmMain main = new frmMain();
            main.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), main, "fmMain_Load");
            MelvivexMain.Instance.MainForm = main;
            typeof(frmMain).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null);
            main.Show();
            return main;
        }

        private static bool StartProject(frmMain main, CourseInfo.UnitInfo unit)
        {
            using (new DialogAnswerer().Answer(DialogResult.OK).Always<frmRobotStart>(f => f.DialogResult = DialogResult.OK))
            {
                MethodInfo start = typeof(frmMain).GetMethod("StartProject", BindingFlags.Instance | BindingFlags.NonPublic);
                return (bool)start.Invoke(main, new object[] { unit });
            }
        }

        /// <summary>
        /// Starting a unit checks and prepares its project, starts Scratch on it with the assistant
        /// shown and the bridge served, and hides the main window.
        /// </summary>
        [Fact]
        public void StartingAUnitStartsScratchWithTheAssistantAndTheBridge()
        {
            CourseInfo.UnitInfo unit = NewUnit(_robot);
            using (frmMain main = NewMain())
            {
                try
                {
                    Assert.True(StartProject(main, unit));

                    Assert.True(Scratch.CheckExists());
                    Assert.False(Scratch.IsExited(0));
                    Assert.True(main.Assist.Visible);
                    Assert.False(main.Visible);
                    Assert.Contains("svpos/6 180\n", RobotFixture.Get("/poll"));
                }
                finally
                {
                    Scratch.Stop();
                    DialogAnswerer.WaitFor(() => main.Visible, 5000);
                }
            }
        }

        /// <summary>
        /// When Scratch is closed (it saves), the bridge stops, the motor power goes off, the unit's
        /// times are recorded on the unit list and the main window comes back without the assistant.
        /// </summary>
        [Fact]
        public void ClosingScratchBringsTheMainWindowBackWithTheUnitTimeRecorded()
        {
            CourseInfo.UnitInfo unit = NewUnit(_robot);
            using (frmMain main = NewMain())
            {
                Assert.True(StartProject(main, unit));
                int sent = _robot.Log.Length;

                Scratch.ScratchProc.CloseMainWindow();

                Assert.True(DialogAnswerer.WaitFor(() => main.Visible, 5000));
                Assert.Null(main.Assist);
                Assert.Contains("<- #131", _robot.Log.Substring(sent));
                Assert.NotEqual(DateTime.MinValue, unit.Start);
                Assert.True(unit.End >= unit.Start);
                Assert.Throws<SocketException>(() => RobotFixture.Get("/poll"));
            }
        }

        /// <summary>
        /// A click on the assistant opens its menu beside it, with the main window handed on, and
        /// robot replies while Scratch runs only refresh its battery (no new battery query each).
        /// </summary>
        [Fact]
        public void ClickOnTheAssistantOpensItsMenuBesideIt()
        {
            CourseInfo.UnitInfo unit = NewUnit(_robot);
            using (frmMain main = NewMain())
            {
                try
                {
                    Assert.True(StartProject(main, unit));
                    int sent = _robot.Log.Length;
                    RobotFixture.Get("/QUM_LEDOFF/41/R");
                    DialogAnswerer.WaitFor(() => false, 500);
                    Assert.DoesNotContain("<- #142", _robot.Log.Substring(sent));

                    MethodInfo click = typeof(frmAssist).GetMethod("frmAssist_MouseClick", BindingFlags.Instance | BindingFlags.NonPublic);
                    click.Invoke(main.Assist, new object[] { main.Assist, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });

                    frmAssistConfirm menu = null;
                    DialogAnswerer.WaitFor(() => (menu = FindOpen<frmAssistConfirm>()) != null, 2000);
                    Assert.Same(main.Assist, menu.Owner);
                    Assert.Same(main, menu.MainForm);
                    Assert.Equal(main.Assist.Left, menu.Right);
                    menu.Close();
                }
                finally
                {
                    Scratch.Stop();
                    DialogAnswerer.WaitFor(() => main.Visible, 5000);
                }
            }
        }

        private static T FindOpen<T>() where T : Form
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form is T && form.Visible)
                {
                    return (T)form;
                }
            }
            return null;
        }
    }
}
