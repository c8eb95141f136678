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
            _robot = TestFiles.StartRobot(_folder, "--drain 0 --max-wait 100 " + options, _robot_log);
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


        /// <summary>
        /// Logs in with the Bluetooth robot: the port search (frmSearchCom) and the connection, as
        /// LoggedInProc does.
        /// </summary>
        private void Connect()
        {
            using (DialogAnswerer answerer = new DialogAnswerer().Answer(DialogResult.OK))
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
            using (DialogAnswerer answerer = new DialogAnswerer().Answer(DialogResult.Retry, DialogResult.Cancel))
            using (frmSearchCom frm = new frmSearchCom())
            {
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

            using (DialogAnswerer answerer = new DialogAnswerer().Answer(DialogResult.OK))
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
            using (DialogAnswerer answerer = new DialogAnswerer().Answer(DialogResult.OK))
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
            using (DialogAnswerer answerer = new DialogAnswerer().Answer(DialogResult.OK))
            {
                answerer.Always<frmRobotStart>(form =>
                {
                    foreach (string button in new[] { "btLED", "btSOUND", "btRIP", "btMIC", "btFACE", "btARM", "btFOOT", "btALL", "btBattery" })
                    {
                        DialogAnswerer.Click(form, button);
                    }
                    shown = new[] { Text(form, "lbRIP"), Text(form, "lbMIC"), Text(form, "lblBattery"), Text(form, "lblFirmVersion") };
                    DialogAnswerer.Click(form, close);
                });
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
            using (DialogAnswerer answerer = new DialogAnswerer().Answer(DialogResult.OK))
            using (frmRobotInit frm = new frmRobotInit())
            {
                answerer.Always<frmRobotInit>(form =>
                {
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
                });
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
        /// The settings window follows the firmware: from 2.01.07 on it shows and reads the offset
        /// pulses (#811); before 1.20 an edit moves the joint in whole degrees (#132) from the
        /// saved home angle.
        /// </summary>
        [Theory]
        [InlineData("2.01.07", "#810,0,0925", true)]
        [InlineData("1.10", "#132,0,092", false)]
        public void SettingsWindowFollowsTheFirmware(string firmware, string move, bool offset_pulses)
        {
            StartRobot("--firmware " + firmware);
            Connect();
            NewMainWindow();
            bool shown = !offset_pulses;
            using (DialogAnswerer answerer = new DialogAnswerer().Answer(DialogResult.OK))
            using (frmRobotInit frm = new frmRobotInit())
            {
                answerer.Always<frmRobotInit>(form =>
                {
                    shown = DialogAnswerer.Field<Control>(form, "ntbOffsetPulse1").Visible;
                    NumericUpDown editor = DialogAnswerer.Field<NumericUpDown>(form, "numericUpDown3");
                    editor.Value = 2.5M;
                    CallPrivate(form, "MoveAction", editor);
                    DialogAnswerer.Click(form, "bnExit");
                });
                frm.ShiftPressed = true;
                frm.ShowDialog();
            }

            Assert.Equal(offset_pulses, shown);
            Assert.Equal(offset_pulses, RobotLog.Contains("<- #811"));
            Assert.Contains("<- " + move, RobotLog);
        }

        /// <summary>
        /// The port watcher updates with no handler subscribed.
        /// </summary>
        [Fact]
        public void PortWatcherUpdatesWithoutHandlers()
        {
            SerialUtility.SerialPortDetector detector = new SerialUtility.SerialPortDetector();
            DialogAnswerer.Field<System.Collections.Generic.List<string>>(detector, "_port_list").Add("COM99");

            detector.Update();

            Assert.DoesNotContain("COM99", detector.PortList);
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
            using (DialogAnswerer answerer = new DialogAnswerer().Answer(DialogResult.OK))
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

                answerer.Always<frmSwitchOff>(form => DialogAnswerer.Click(form, "btOK"));
                MelvivexMain.Instance.SwitchOffProc();
                Assert.False(MelvivexMain.Instance.Arduino.IsOpen());
                Assert.Contains("<- K", RobotLog);

                Connect();
                main.Close();
                Assert.False(MelvivexMain.Instance.Arduino.IsOpen());
            }
        }
            // ------------------------------------------------------------------ rules

        [DllImport("libc")]
        private static extern int openpty(out int master, out int slave, IntPtr name, IntPtr termp, IntPtr winp);
        [DllImport("libc")]
        private static extern IntPtr ttyname(int fd);
        [DllImport("libc")]
        private static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")]
        private static extern int close(int fd);

        /// <summary>
        /// CommArduino's receive handler sorts the robot's and the adapter's lines (written by the
        /// test on a pseudo-terminal) into the fields its callers read.
        /// </summary>
        [Theory]
        [InlineData("S,30,520,0,0,90,90,90,90,90,180,600,640,0,E", "S,30,520,0,0,90,90,90,90,90,180,600,640,0,E|NONE|NONE||0,0")]
        [InlineData("End,130,S,5,E", "S,5,E|NONE|NONE||0,0")]
        [InlineData("End", "End|NONE|NONE||0,0")]
        [InlineData("USB,OK", "USB,OK|USB|NONE||0,0")]
        [InlineData("BLT,OK", "BLT,OK|BLT|NONE||0,0")]
        [InlineData("MON", "MON|NONE|ON||0,0")]
        [InlineData("MOF", "MOF|NONE|OFF||0,0")]
        [InlineData("INI,0925,0900,0900,0900,0900,0900,0880", "INI,0925,0900,0900,0900,0900,0900,0880|NONE|NONE||925,880")]
        [InlineData("INF", "INF|NONE|NONE||0,0")]
        [InlineData("INM,300,004", "INM,300,004|NONE|NONE||0,0")]
        [InlineData("MPL,0610", "MPL,0610|NONE|NONE||0,0")]
        [InlineData("..SDH,Melvivex,Maker,2.01.05,001EC0A7B2C4", "SDH,Melvivex,Maker,2.01.05,001EC0A7B2C4|NONE|NONE||0,0")]
        [InlineData("AOK", "AOK|NONE|NONE||0,0")]
        [InlineData("Connected", "Connected|NONE|NONE||0,0")]
        [InlineData("001EC0A7B2C4", "001EC0A7B2C4|NONE|NONE|001EC0A7B2C4|0,0")]
        public void RepliesAreParsed(string line, string expected)
        {
            int master, slave;
            Assert.Equal(0, openpty(out master, out slave, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero));
            Process.Start("ln", "-s " + Marshal.PtrToStringAnsi(ttyname(slave)) + " COM7").WaitForExit();
            close(slave);
            CommArduino com = new CommArduino();
            com.Initialize();
            CommReceiveEventArgs received = null;
            AutoResetEvent done = new AutoResetEvent(false);
            com.OnReceiveCommResp += (sender, e) => { received = e; done.Set(); };
            try
            {
                Assert.True(com.Connect(SERIAL_TYPE.BLT, "COM7", 115200, 1));
                byte[] data = System.Text.Encoding.ASCII.GetBytes(line + "\r\n");
                write(master, data, (IntPtr)data.Length);

                Assert.True(done.WaitOne(3000));
                Assert.Equal(expected, string.Join("|", received.ReceivedData, received.ConnectSerial, received.MotorPower,
                    received.RN4020_MAC, received.InitAngle[0] + "," + received.InitAngle[6]));
            }
            finally
            {
                com.Disconnect();
                close(master);
            }
        }

        private static void SetFirmwareVersion(string version)
        {
            typeof(MelvivexMain).GetProperty("FirmwareVersion").SetValue(MelvivexMain.Instance, version);
        }

        /// <summary>
        /// The battery percentage: from firmware 2.01 on, the level (10 mV) between a floor and a
        /// span that depend on the motor power limit; older firmware reports it as is; no firmware
        /// known gives -1.
        /// </summary>
        [Theory]
        [InlineData("2.01.05", 600, 640, 96)]
        [InlineData("2.01.05", 600, 540, 0)]
        [InlineData("2.01.05", 600, 700, 100)]
        [InlineData("2.01.05", 450, 640, 26)]
        [InlineData("2.01", 550, 570, 50)]
        [InlineData("2.00.09", 0, 75, 75)]
        [InlineData("-.-.-", 600, 640, -1)]
        public void MotorPowerLevelRate(string firmware, int limit, int level, int rate)
        {
            SetFirmwareVersion(firmware);
            MelvivexMain.Instance.MotorPowerLimit = limit;
            MelvivexMain.Instance.MelvivexResponse.MotorPowerLevel = level;

            Assert.Equal(rate, MelvivexMain.Instance.GetMotorPowerLevelRate());
        }

        /// <summary>
        /// Firmware before 2.01 has no motor power limit and raw microphone values; after 2.01.03
        /// the microphone release time is fixed.
        /// </summary>
        [Theory]
        [InlineData("2.00.09", false, false)]
        [InlineData("2.01", true, false)]
        [InlineData("2.01.03", true, false)]
        [InlineData("2.01.04", true, true)]
        [InlineData("10.0", true, true)]
        public void FirmwareVersionDecidesTheFeatures(string firmware, bool direct, bool fixed_release_time)
        {
            SetFirmwareVersion(firmware);
            MelvivexMain.Instance.MotorPowerLimit = 600;

            MelvivexMain.Instance.CheckFirmVersion();

            Assert.Equal(direct, MelvivexMain.Instance.MicValueDirect);
            Assert.Equal(fixed_release_time, MelvivexMain.Instance.MicValueReleaseTime);
            Assert.Equal(direct ? 600 : 0, MelvivexMain.Instance.MotorPowerLimit);
        }

        /// <summary>
        /// A newer firmware in the version list is announced; the same or an older one is not.
        /// </summary>
        [Theory]
        [InlineData("2.01.05", "2.01.06", false)]
        [InlineData("2.01.05", "2.01.05", true)]
        [InlineData("2.01.05", "2.01", true)]
        public void FirmwareVersionCheckAnnouncesANewerFirmware(string firmware, string latest, bool up_to_date)
        {
            SetFirmwareVersion(firmware);
            MelvivexMain.Instance.VerInfoItem["Melvivex_firm"] = new VerInfo("Melvivex_firm") { Version = latest };
            try
            {
                using (DialogAnswerer answerer = new DialogAnswerer().Answer(DialogResult.OK))
                {
                    Assert.Equal(up_to_date, MelvivexMain.Instance.FirmwareVersionCheck(null));
                    Assert.Equal(up_to_date ? 0 : 1, answerer.Messages.Count(m => m.Contains("( " + latest + " )")));
                }
            }
            finally
            {
                MelvivexMain.Instance.VerInfoItem.Remove("Melvivex_firm");
            }
        }
    }
}
