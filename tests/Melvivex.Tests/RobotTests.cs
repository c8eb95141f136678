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
        }

        public void Dispose()
        {
            MelvivexMain.Instance.Arduino.Disconnect();
            MelvivexMain.Instance.MainForm = null;
            StopRobot();
            Environment.CurrentDirectory = _cwd;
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
                Assert.True(MelvivexMain.Instance.ConnectArduino());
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
            Assert.Equal(2, Regex(RobotLog, "<- E,0,001EC0A7B2C4"));
        }

        private static int Regex(string text, string part)
        {
            return text.Split('\n').Count(l => l.Contains(part));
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
    }
}
