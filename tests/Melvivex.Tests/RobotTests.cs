using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Melvivex.Tests
{
    /// <summary>
    /// Issue 3: the robot. The program finds its serial ports in its working folder (COM3 there,
    /// made by the robot stand-in), so each test works in a folder of its own.
    /// </summary>
    public class RobotTests : IDisposable
    {
        private readonly string _folder = TestFiles.NewFolder();
        private readonly string _cwd = Environment.CurrentDirectory;
        private Process _robot;
        private readonly System.Text.StringBuilder _robot_log = new System.Text.StringBuilder();

        public RobotTests()
        {
            MelvivexResource.Initialize(Path.Combine(TestFiles.BinFolder, "Skin"));
            if (MelvivexMain.Instance.Arduino == null)
            {
                MelvivexMain.Instance.Initialize();
            }
            MelvivexMain.Instance.Edition = MelvivexMain.MelvivexEdition.Home;
            Environment.CurrentDirectory = _folder;
            Log.Start(Path.Combine(_folder, "Log"));
        }

        public void Dispose()
        {
            MelvivexMain.Instance.Arduino.Disconnect();
            if (MelvivexMain.Instance.MainForm != null)
            {
                MelvivexMain.Instance.MainForm.Dispose();
            }
            MelvivexMain.Instance.MainForm = null;
            StopRobot();
            Environment.CurrentDirectory = _cwd;
            Log.Stop();
        }

        /// <summary>
        /// Starts stubs/robot/robot.py (COM3 in the test's folder) and waits until it is up.
        /// </summary>
        private void StartRobot(string options = "")
        {
            string root = TestFiles.BinFolder;
            while (!File.Exists(Path.Combine(root, "stubs", "robot", "robot.py")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            ProcessStartInfo info = new ProcessStartInfo(Python, "\"" + Path.Combine(root, "stubs", "robot", "robot.py")
                + "\" --dir \"" + _folder + "\" --drain 0 --max-wait 100 " + options);
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            info.RedirectStandardInput = true;
            _robot = Process.Start(info);
            _robot.ErrorDataReceived += (s, e) => { lock (_robot_log) { _robot_log.AppendLine(e.Data); } };
            _robot.BeginErrorReadLine();
            for (int i = 0; i < 100 && !RobotLog.Contains("pid"); i++)
            {
                Thread.Sleep(50);
            }
        }

        private void StopRobot()
        {
            if (_robot != null && !_robot.HasExited)
            {
                Process.Start("kill", _robot.Id.ToString()).WaitForExit();
                _robot.WaitForExit(3000);
            }
        }

        private string ProgramLog
        {
            get { return TestFiles.ReadShared(Path.Combine(_folder, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log")); }
        }

        private string RobotLog
        {
            get { lock (_robot_log) { return _robot_log.ToString(); } }
        }

        private static string _python;
        private static string Python
        {
            get
            {
                if (_python == null)
                {
                    ProcessStartInfo info = new ProcessStartInfo("python3", "-c \"import sys;print(sys.executable)\"");
                    info.UseShellExecute = false;
                    info.RedirectStandardOutput = true;
                    using (Process p = Process.Start(info))
                    {
                        _python = p.StandardOutput.ReadToEnd().Trim();
                        p.WaitForExit();
                    }
                }
                return _python;
            }
        }

        /// <summary>
        /// Logs in with the Bluetooth robot: the port search (frmSearchCom) and the connection, as
        /// LoggedInProc does.
        /// </summary>
        private void Connect()
        {
            using (DialogAnswerer answerer = new DialogAnswerer())
            {
                Assert.True(MelvivexMain.Instance.ConnectArduino(), ProgramLog + RobotLog);
            }
            Assert.True(MelvivexMain.Instance.Arduino.IsOpen());
        }

        /// <summary>
        /// The program's settings (Melvivex.Properties.Settings.Default, internal to the program).
        /// </summary>
        private static System.Configuration.ApplicationSettingsBase Settings
        {
            get
            {
                return (System.Configuration.ApplicationSettingsBase)typeof(MelvivexMain).Assembly
                    .GetType("Melvivex.Properties.Settings").GetProperty("Default").GetValue(null);
            }
        }

        private static object CallPrivate(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        // ------------------------------------------------------------------ jobs

        /// <summary>
        /// The port search finds the robot on COM3, by GDH/E,0/I/#800 on Bluetooth or #800 alone on
        /// USB, remembers the port in the settings and CommArduino connects to it.
        /// </summary>
        [Theory]
        [InlineData("", SERIAL_TYPE.BLT)]
        [InlineData("--usb", SERIAL_TYPE.USB)]
        public void PortSearchFindsTheRobotAndConnects(string options, SERIAL_TYPE type)
        {
            StartRobot(options);
            Settings["ComBLT"] = "COM9";
            Settings["ComUSB"] = "COM9";

            Connect();

            Assert.Equal(type, MelvivexMain.Instance.Arduino.SerialType);
            Assert.Equal(type == SERIAL_TYPE.BLT ? "COM3" : "", Settings["ComBLT"]);
            Assert.Equal(type == SERIAL_TYPE.USB ? "COM3" : "", Settings["ComUSB"]);
            Assert.Equal(0, MelvivexMain.Instance.GetRobotInfo());
            Assert.Contains(type == SERIAL_TYPE.BLT ? "-> MLDP" : "-> USB,OK", RobotLog);
        }

        /// <summary>
        /// With no robot the search, in the modes that offer it, asks whether to retry; Retry
        /// searches again and Cancel ends the search.
        /// </summary>
        [Fact]
        public void NoRobotEndsInRetryOrCancelMessage()
        {
            using (DialogAnswerer answerer = new DialogAnswerer())
            using (frmSearchCom frm = new frmSearchCom())
            {
                answerer.Answers = new[] { DialogResult.Retry, DialogResult.Cancel };
                frm.Mode = frmSearchCom.SearchMode.Init;

                Assert.Equal(DialogResult.Cancel, frm.ShowDialog());
                Assert.Equal(new[] { "くむくむが見つかりません。\rリトライしますか？", "くむくむが見つかりません。\rリトライしますか？" }, answerer.Messages);
                Assert.False(MelvivexMain.Instance.Arduino.IsOpen());
            }
        }

        /// <summary>
        /// The reconnect button (frmRobotStart, frmRobotInit) closes the link, searches again and
        /// reconnects.
        /// </summary>
        [Fact]
        public void ReconnectSearchesAgainAndReconnects()
        {
            StartRobot();
            Connect();

            using (DialogAnswerer answerer = new DialogAnswerer())
            using (Form owner = new Form())
            {
                MelvivexMain.Instance.ReconnectProc(owner);
                Assert.Equal(new[] { "Qumcumと接続しました" }, answerer.Messages);
            }
            Assert.True(MelvivexMain.Instance.Arduino.IsOpen());
            Assert.Equal(0, MelvivexMain.Instance.GetRobotInfo());
            Assert.Equal(2, Lines(RobotLog, "<- E,0,001EC0A7B2C4"));
        }

        /// <summary>How many lines of text end in end.</summary>
        private static int Lines(string text, string end)
        {
            return text.Split('\n').Count(l => l.TrimEnd('\r').EndsWith(end));
        }

        /// <summary>
        /// The login screen shows the paired Bluetooth adapter's address (GDH).
        /// </summary>
        [Fact]
        public void PairedSerialNoIsTheAdaptersAddress()
        {
            StartRobot("--mac 001EC0A7B2FF");

            Assert.Equal("001EC0A7B2FF", MelvivexMain.Instance.GetPairedSerialNo());
            Assert.Equal("001EC0A7B2FF", MelvivexMain.Instance.LastMacAddress);
        }

        /// <summary>
        /// After connecting the program reads the robot's name and firmware (#805), its motor power
        /// limit (#807) and battery (#142), and warns when the battery is low.
        /// </summary>
        [Fact]
        public void RobotInfoAndBatteryWarning()
        {
            StartRobot("--firmware 2.01.07 --battery 6400 --power-limit 600");
            Connect();

            MelvivexMain.Instance.CheckRobotInit();
            Assert.Equal("Melvivex", MelvivexMain.Instance.RobotName);
            Assert.Equal("2.01.07", MelvivexMain.Instance.FirmwareVersion);
            Assert.Equal(600, MelvivexMain.Instance.MotorPowerLimit);
            Assert.Equal(640, MelvivexMain.Instance.MelvivexResponse.MotorPowerLevel);
            Assert.Equal(96, MelvivexMain.Instance.GetMotorPowerLevelRate());
            using (DialogAnswerer answerer = new DialogAnswerer())
            {
                Assert.True(MelvivexMain.Instance.CheckAndWarning(null));

                _robot.StandardInput.WriteLine("battery 5700");
                Thread.Sleep(300);
                Assert.True(MelvivexMain.Instance.CheckButtery());
                Assert.False(MelvivexMain.Instance.CheckAndWarning(null));
                Assert.Equal(new[] { "電池の残りが 21% です。\r\n電池を交換してね。" }, answerer.Messages);
            }
        }
            /// <summary>
        /// The main window as after the login (its Load, which logs in, is another job's).
        /// </summary>
        private static frmMain NewMainWindow()
        {
            frmMain main = new frmMain();
            main.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), main, "fmMain_Load");
            MelvivexMain.Instance.MainForm = main;
            return main;
        }

        private static string Text(Form form, string field)
        {
            return DialogAnswerer.Field<Control>(form, field).Text;
        }

        /// <summary>
        /// Opening a unit connects and checks the robot (ConnectAndInit), then the function check
        /// window runs each test with the robot's replies shown; OK starts the unit (motor power
        /// limit, start pose), BACK cancels it.
        /// </summary>
        [Theory]
        [InlineData("btOK", true)]
        [InlineData("btBACK", false)]
        public void FunctionCheckRunsEachTestThenOkStartsOrBackCancels(string close, bool started)
        {
            StartRobot("--distance 30 --mic 1023");
            Connect();
            frmMain main = NewMainWindow();
            string[] shown = null;
            bool result;
            using (DialogAnswerer answerer = new DialogAnswerer())
            {
                answerer.OnForm = form =>
                {
                    if (!(form is frmRobotStart))
                    {
                        return;
                    }
                    foreach (string button in new[] { "btLED", "btSOUND", "btRIP", "btMIC", "btFACE", "btARM", "btFOOT", "btALL", "btBattery" })
                    {
                        DialogAnswerer.Click(form, button);
                    }
                    shown = new[] { Text(form, "lbRIP"), Text(form, "lbMIC"), Text(form, "lblBattery"), Text(form, "lblFirmVersion") };
                    DialogAnswerer.Click(form, close);
                };
                result = (bool)CallPrivate(main, "ConnectAndInit", true);
                Assert.Empty(answerer.Messages);
            }

            Assert.Equal(started, result);
            Assert.InRange(int.Parse(shown[0]), 29, 31);
            Assert.InRange(int.Parse(shown[1]), 99, 100);
            Assert.Equal(new[] { "96 %", "2.01.05" }, shown.Skip(2));
            string log = RobotLog;
            foreach (string command in new[] { "#100,3", "#121,ku'mukumu", "#140", "#141",
                "#150,3,180,0500", "#150,6,000,0500", "#150,2,065,1000" })
            {
                Assert.Equal(2, Lines(log, "<- " + command));
            }
            Assert.Equal(4, Lines(log, "<- #110,00880,0100"));
            Assert.Equal(started, log.Contains("<- #902,0610"));
            Assert.Equal(started, log.Contains("<- #136,000,090,090,090,090,090,180"));
            Assert.Null(main.RobotStart);
        }

        /// <summary>
        /// The settings window reads the robot's values, moves it to all-90, standing and one-foot
        /// poses, writes the servo offsets and microphone release time (#900, #901), sets the motor
        /// power limit (#902) and shows the live microphone and ultrasonic values.
        /// </summary>
        [Fact]
        public void SettingsWindowReadsAndWritesTheRobotsValues()
        {
            StartRobot("--distance 42");
            Connect();
            NewMainWindow();
            decimal offset = 0, release = 0;
            string firmware = null, distance = null, mic = null;
            using (DialogAnswerer answerer = new DialogAnswerer())
            using (frmRobotInit frm = new frmRobotInit())
            {
                answerer.OnForm = form =>
                {
                    if (!(form is frmRobotInit))
                    {
                        return;
                    }
                    firmware = Text(form, "lblFirmVersion");
                    DialogAnswerer.Click(form, "bnAll90");
                    DialogAnswerer.Field<NumericUpDown>(form, "numericUpDown3").Value = 2.5M;
                    DialogAnswerer.Field<NumericUpDown>(form, "nudMicReleaseTime").Value = 3;
                    DialogAnswerer.Click(form, "btnUpdate");
                    offset = DialogAnswerer.Field<NumericUpDown>(form, "numericUpDown3").Value;
                    release = DialogAnswerer.Field<NumericUpDown>(form, "nudMicReleaseTime").Value;
                    DialogAnswerer.Click(form, "bnAll90");
                    DialogAnswerer.Click(form, "btnStand");
                    DialogAnswerer.Click(form, "btnOneFootRight");
                    DialogAnswerer.Click(form, "btnOneFootLeft");
                    DialogAnswerer.Field<CheckBox>(form, "chkMicCheck").Checked = true;
                    DialogAnswerer.Field<CheckBox>(form, "chkUSonicCheck").Checked = true;
                    for (int i = 0; i < 40 && Text(form, "lblUSonicValue") == string.Empty; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }
                    distance = Text(form, "lblUSonicValue");
                    mic = Text(form, "lblMicValue");
                    DialogAnswerer.Click(form, "bnExit");
                };
                frm.ShiftPressed = true;
                Assert.Equal(DialogResult.OK, frm.ShowDialog());
            }

            Assert.Equal("2.01.05", firmware);
            Assert.Equal(2.5M, offset);
            Assert.Equal(3, release);
            Assert.InRange(int.Parse(distance), 41, 43);
            Assert.NotEqual(string.Empty, mic);
            string log = RobotLog;
            Assert.Contains("<- #900,0925,0900,0900,0900,0900,0900,0900", log);
            Assert.Contains("<- #901,300,004", log);
            Assert.Contains("-> INI,0925,0900,0900,0900,0900,0900,0900", log);
            Assert.Contains("<- #150,2,115,1300", log);
            Assert.Contains("<- #150,4,068,1300", log);
            Assert.Contains("<- #131", log);
            MelvivexMain.Instance.GetMotorPowerLimit();
            Assert.Equal(610, MelvivexMain.Instance.MotorPowerLimit);
        }

        /// <summary>
        /// The main window's poll shows the battery in its label; the switch-off dialog and closing
        /// the window (DisconnectAndTerm) close the link.
        /// </summary>
        [Fact]
        public void MainWindowShowsBatteryAndDisconnects()
        {
            StartRobot();
            Connect();
            MelvivexMain.Instance.CheckRobotInit();
            using (DialogAnswerer answerer = new DialogAnswerer())
            using (frmMain main = NewMainWindow())
            {
                main.Show();
                DialogAnswerer.Field<System.Windows.Forms.Timer>(main, "timerMain").Start();
                for (int i = 0; i < 60 && Text(main, "lblBattery") != "96 %"; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Assert.Equal("96 %", Text(main, "lblBattery"));

                answerer.OnForm = form => { if (form is frmSwitchOff) DialogAnswerer.Click(form, "btOK"); };
                MelvivexMain.Instance.SwitchOffProc();
                Assert.False(MelvivexMain.Instance.Arduino.IsOpen());
                Assert.Contains("<- K", RobotLog);

                Connect();
                main.Close();
                Assert.False(MelvivexMain.Instance.Arduino.IsOpen());
            }
        }
    }
}
