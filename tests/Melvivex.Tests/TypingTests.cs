using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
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
    /// Issue 7: the typing lessons of the School edition. The program keeps them in the "typing"
    /// folder beside itself (the test host's start folder here), made and removed by each test.
    /// </summary>
    public class TypingTests : IDisposable
    {
        // stubs/sftp/setup.sh serves ROOT/ftpdir as /ftpdir (its default ROOT)
        private const string SftpTypingFolder = "/srv/melvivex-sftp/ftpdir/qumenv/typing";

        private readonly string _folder = TestFiles.NewFolder();
        private readonly string _typing = Path.Combine(Application.StartupPath, "typing");
        private readonly string _user = "typing" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly List<string> _messages = new List<string>();
        private readonly StringBuilder _robot_log = new StringBuilder();
        private Process _robot;
        private frmMain _main;

        public TypingTests()
        {
            MelvivexResource.Initialize(Path.Combine(TestFiles.BinFolder, "Skin"));
            if (MelvivexMain.Instance.Arduino == null)
            {
                MelvivexMain.Instance.Initialize();
            }
            Log.Start(Path.Combine(_folder, "Log"));
            MelvivexMain.Instance.Edition = MelvivexMain.MelvivexEdition.School;
            MelvivexMain.Instance.UserId = _user;
            MelvivexMain.Instance.Student = new LocalStudentInfo(_user, "pass", "山田 花子", "ロボットコース");
            MelvivexMain.Instance.CurrentLocalStudentInfo = MelvivexMain.Instance.Student;
        }

        public void Dispose()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }
            Scratch.Stop();
            MelvivexMain.Instance.StopSockServer();
            MelvivexMain.Instance.Arduino.Disconnect();
            if (_robot != null)
            {
                _robot.Kill();
                _robot.WaitForExit(5000);
            }
            MelvivexMain.Instance.MainForm = null;
            MelvivexMain.Instance.Edition = MelvivexMain.MelvivexEdition.Home;
            MelvivexMain.Instance.UserId = string.Empty;
            MelvivexTyping.Instance.Dispose();
            if (Directory.Exists(_typing))
            {
                Directory.Delete(_typing, true);
            }
            string env = MelvivexMain.Instance.GetQumenvArchiveFileDir(_user);
            if (Directory.Exists(env))
            {
                Directory.Delete(env, true);
            }
            Log.Stop();
        }

        private static string Settings(params string[] lines)
        {
            return string.Join("\r\n", lines);
        }

        private void WriteTypingFolder(string settings, params string[] lessons)
        {
            Directory.CreateDirectory(_typing);
            if (settings != null)
            {
                File.WriteAllText(Path.Combine(_typing, "TypingSettings.txt"), settings, Encoding.UTF8);
            }
            foreach (string lesson in lessons)
            {
                // an empty zip, as a .sb2 project is a zip
                File.WriteAllBytes(Path.Combine(_typing, lesson), new byte[] { 0x50, 0x4b, 0x05, 0x06, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
            }
        }

        /// <summary>
        /// The main window as it stands after login, without the login dialog its Load opens.
        /// </summary>
        private frmMain ShowMain()
        {
            _main = new frmMain();
            _main.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), _main, "fmMain_Load");
            MelvivexMain.Instance.MainForm = _main;
            _main.Show();
            return _main;
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static T FindOpen<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
        }

        private static bool WaitFor(Func<bool> condition, int ms)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        private frmTypingMain ClickTypingButton()
        {
            using (new DialogAnswerer(_messages).Answer())
            {
                Field<Controls.ExButton>(_main, "btnTyping").PerformClick();
            }
            return FindOpen<frmTypingMain>();
        }

        /// <summary>
        /// The main window's typing button opens the typing window on the lessons of
        /// TypingSettings.txt and hides itself; without the typing folder or its settings file the
        /// code's message shows instead.
        /// </summary>
        [Theory]
        [InlineData(false, false, "タイピング練習用フォルダがありません")]
        [InlineData(true, false, "タイピング練習のセットアップに失敗しました")]
        [InlineData(true, true, null)]
        public void TypingButtonOpensTheTypingWindowOrShowsWhatIsMissing(bool folder, bool settings, string message)
        {
            if (folder)
            {
                WriteTypingFolder(settings ? Settings("1,1,キーをおそう,ホームポジション,T1_01.sb2") : null);
            }
            ShowMain();

            frmTypingMain typing = ClickTypingButton();

            if (message == null)
            {
                Assert.Empty(_messages);
                Assert.NotNull(typing);
                Assert.False(_main.Visible);
                Assert.Equal("キーをおそう", Field<Controls.ExListItem>(typing, "lItem1").Title);
            }
            else
            {
                Assert.StartsWith(message, Assert.Single(_messages));
                Assert.Null(typing);
                Assert.True(_main.Visible);
            }
        }

        /// <summary>
        /// TypingSettings.txt lines are "level,unit,title,subtitle,lesson file": lines with fewer
        /// fields or a level or unit that is no number are left out, the units are sorted by unit
        /// number, and a lesson file missing from the user's environment folder is logged but its
        /// unit kept.
        /// </summary>
        [Theory]
        [InlineData("1,2,B,b,B.sb2|1,1,A,a,A.sb2|2,0,C,c,C.sb2", "2-0 C,1-1 A,1-2 B", false)]
        [InlineData("1,1,A,a|1,2,B,b,B.sb2|", "1-2 B", false)]
        [InlineData("x,1,A,a,A.sb2|1,y,B,b,B.sb2|1,3,C,c,C.sb2", "1-3 C", false)]
        [InlineData("1,1,A,a,A.sb2|1,4,M,m,missing.sb2", "1-1 A,1-4 M", true)]
        public void LoadUnitListParsesTheSettingsFile(string lines, string units, bool missing_logged)
        {
            WriteTypingFolder(Settings(lines.Split('|')));
            string env_typing = Path.Combine(MelvivexMain.Instance.GetQumenvArchiveFileDir(_user), "typing");
            Directory.CreateDirectory(env_typing);
            foreach (string name in new[] { "A.sb2", "B.sb2", "C.sb2" })
            {
                File.WriteAllText(Path.Combine(env_typing, name), "");
            }

            Assert.True(MelvivexTyping.Instance.LoadUnitList(Path.Combine(_typing, "TypingSettings.txt")));

            Assert.Equal(units, string.Join(",", MelvivexTyping.Instance.Course.UnitList.Select(u => u.Level + "-" + u.UnitNo + " " + u.Title)));
            string log = TestFiles.ReadShared(Path.Combine(_folder, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log"));
            Assert.Equal(missing_logged, log.Contains("SB2File not exists at typing(file:\"" + Path.Combine(env_typing, "missing.sb2") + "\")"));
            Assert.DoesNotContain("A.sb2\")", log);
        }

        /// <summary>
        /// At start the School edition fetches typing.zip from the user server's SFTP stand-in
        /// (stubs/sftp/setup.sh) and unpacks it in place of the typing folder; the Home edition
        /// leaves the folder as it is.
        /// </summary>
        [Theory]
        [InlineData(MelvivexMain.MelvivexEdition.School, true)]
        [InlineData(MelvivexMain.MelvivexEdition.Home, false)]
        public void UpdateTypingEnvUnpacksTheServersTypingZip(MelvivexMain.MelvivexEdition edition, bool fetched)
        {
            string client = Path.Combine(_folder, "client.enc");
            TestFiles.WriteClientFile(client, "MLVX0001");
            Assert.True(MelvivexClientManager.Instance.Read(client));
            Directory.CreateDirectory(SftpTypingFolder);
            string zip = Path.Combine(SftpTypingFolder, "typing.zip");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(archive.CreateEntry("typing/TypingSettings.txt").Open(), Encoding.UTF8))
                {
                    writer.Write("1,1,キーをおそう,ホームポジション,T1_01.sb2\r\n");
                }
                archive.CreateEntry("typing/T1_01.sb2").Open().Close();
            }
            WriteTypingFolder(null, "old.sb2");
            MelvivexMain.Instance.Edition = edition;

            try
            {
                Assert.True(MelvivexTyping.Instance.UpdateTypingEnv());
            }
            finally
            {
                File.Delete(zip);
            }

            Assert.Equal(fetched, File.Exists(Path.Combine(_typing, "TypingSettings.txt")));
            Assert.Equal(fetched, File.Exists(Path.Combine(_typing, "T1_01.sb2")));
            Assert.Equal(!fetched, File.Exists(Path.Combine(_typing, "old.sb2")));
            Assert.False(File.Exists(Path.Combine(Application.StartupPath, "typing.zip")));
        }

        /// <summary>
        /// The typing window lists the level-1 lessons six at a time in unit order, the scroll bar
        /// moves the list, and its back button closes it and shows the main window again.
        /// </summary>
        [Fact]
        public void TypingWindowListsScrollsAndGoesBackToTheMainWindow()
        {
            List<string> lines = new List<string>();
            foreach (int no in new[] { 7, 0, 6, 1, 5, 2, 4, 3 })
            {
                lines.Add("1," + no + ",タイトル" + no + ",説明" + no + ",T1_0" + no + ".sb2");
            }
            lines.Add("2,9,レベル2,説明,T2_09.sb2");
            WriteTypingFolder(Settings(lines.ToArray()));
            ShowMain();
            frmTypingMain typing = ClickTypingButton();

            Assert.Equal("000", Field<Controls.ExListItem>(typing, "lItem1").UnitNo);
            Assert.Equal("005", Field<Controls.ExListItem>(typing, "lItem6").UnitNo);
            Field<VScrollBar>(typing, "lItemScroll").Value = 2;
            Assert.Equal("002", Field<Controls.ExListItem>(typing, "lItem1").UnitNo);
            Assert.Equal("タイトル7", Field<Controls.ExListItem>(typing, "lItem6").Title);

            Field<Controls.ExButton>(typing, "btnClose").PerformClick();

            Assert.True(typing.IsDisposed);
            Assert.True(_main.Visible);
        }

        /// <summary>
        /// Starting a lesson with the robot connected: the robot start dialog, then Scratch on the
        /// lesson with the assistant and the transparent bar over its stage, and the bridge turning
        /// blocks into robot commands while the typing window hides; when the pupil ends Scratch
        /// from the assistant's menu, the bar closes, the bridge stops, the motor power goes off,
        /// the assistant closes and the typing window comes back.
        /// </summary>
        [Fact]
        public void StartingALessonRunsScratchWithTheAssistantAndTheBridgeUntilScratchCloses()
        {
            _robot = TestFiles.StartRobot(_folder, "--usb --port COM3", _robot_log);
            Assert.True(MelvivexMain.Instance.Arduino.Connect(SERIAL_TYPE.USB, Path.Combine(_folder, "COM3"), 115200));
            WriteTypingFolder(Settings("1,1,キーをおそう,ホームポジション,T1_01.sb2"), "T1_01.sb2");
            ShowMain();
            frmTypingMain typing = ClickTypingButton();

            using (new DialogAnswerer(_messages).Answer().Always<frmRobotStart>(f => f.DialogResult = DialogResult.OK))
            {
                Field<Controls.ExButton>(Field<Controls.ExListItem>(typing, "lItem1"), "btProgram").PerformClick();
            }

            Assert.Empty(_messages);
            Assert.False(Scratch.IsExited(0));
            Assert.True(typing.Assist.Visible);
            Assert.NotNull(FindOpen<Utility.frmTransparentTyping>());
            Assert.False(typing.Visible);
            Assert.Contains("\r\n\r\nokey", Get("/QUM_LEDON/11/G/ON"));
            Assert.Contains("<- #100,3", RobotLog);

            // the pupil ends the lesson with the assistant menu's "おわる"
            frmAssist assist = typing.Assist;
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(assist, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
            Assert.True(WaitFor(() => FindOpen<frmAssistConfirm>() != null, 2000));
            Field<Controls.ExButton>(FindOpen<frmAssistConfirm>(), "exButton4").PerformClick();

            Assert.True(WaitFor(() => typing.Visible, 5000));
            Assert.True(assist.IsDisposed);
            Assert.Null(FindOpen<Utility.frmTransparentTyping>());
            Assert.Contains("<- #131", RobotLog);
            Assert.Throws<SocketException>(() => Get("/poll"));

            // the next lesson's assistant alone hears of Scratch's exit
            typeof(frmTypingMain).GetMethod("DispAssist", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(typing, new object[] { false });
            Assert.Single(Field<Delegate>(typing, "OnScratchExited").GetInvocationList());
            frmAssist next = typing.Assist;
            typeof(frmTypingMain).GetMethod("HideAssist", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(typing, null);
            next.Close();
        }

        private string RobotLog
        {
            get { lock (_robot_log) { return _robot_log.ToString(); } }
        }

        /// <summary>
        /// One HTTP GET to the bridge on 127.0.0.1:8099, as Scratch 2's HTTP extension sends it.
        /// </summary>
        private static string Get(string path)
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
    }
}
