using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Melvivex.Controls;
using Xunit;

namespace Melvivex.Tests
{
    /// <summary>
    /// The School edition against the stand-ins: the user server (stubs/userserver, started here on
    /// 127.0.0.1:80) and the SFTP server set up by stubs/sftp/setup.sh (.ci/run) on ROOT
    /// /srv/melvivex-sftp.
    /// </summary>
    public class SchoolEditionTests : IDisposable
    {
        const string Client = "TST0001";
        static readonly string Remote = Path.Combine("/srv/melvivex-sftp", "ftpdir", "qumenv", Client);
        // one data folder for the class: the program keeps its log folder once it has one
        static readonly string Home = TestFiles.NewFolder();
        readonly Process _server;
        readonly MelvivexMain.MelvivexEdition _edition = MelvivexMain.Instance.Edition;

        public SchoolEditionTests()
        {
            string root = TestFiles.BinFolder;
            while (!Directory.Exists(Path.Combine(root, "stubs")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Home);
            // the log folder under the new Program.LocalLogRoot, started as Program.Main starts it
            MelvivexMain.Instance.LogPath = string.Empty;
            Log.Start(MelvivexMain.Instance.LogPath);
            if (Directory.Exists(Program.LocalAppDataRoot))
            {
                foreach (string d in Directory.GetDirectories(Program.LocalAppDataRoot).Where(d => Path.GetFileName(d) != "Log"))
                {
                    Directory.Delete(d, true);
                }
            }
            string home = TestFiles.NewFolder();
            string data = Path.Combine(home, "server", Client);
            Directory.CreateDirectory(data);
            foreach (string f in Directory.GetFiles(Path.Combine(root, "stubs", "userserver", "data", "MLVX0001")))
            {
                File.Copy(f, Path.Combine(data, Path.GetFileName(f)));
            }
            if (Directory.Exists(Remote))
            {
                Directory.Delete(Remote, true);
            }
            DeleteStartupFiles();
            ProcessStartInfo info = new ProcessStartInfo("python3", string.Format("\"{0}\" --data \"{1}\" --sftp-root /srv/melvivex-sftp",
                Path.Combine(root, "stubs", "userserver", "userserver.py"), Path.GetDirectoryName(data)));
            info.UseShellExecute = false;
            _server = Process.Start(info);
            for (int i = 0; i < 100 && !Answers(); i++)
            {
                Thread.Sleep(100);
            }

            MelvivexMain.Instance.Edition = MelvivexMain.MelvivexEdition.School;
            // as frmLogin.btOK_Click sets them before a School login with the server reachable
            UserManager.Instance.LocalMode = false;
            UserManager.Instance.StandAloneMode = false;
            MelvivexMain.Instance.LevelManageMethod = MelvivexMain.LevelManagementMethodType.Sequential;
            MelvivexMain.Instance.UseCheckTeacher = true;
            MelvivexResource.Initialize(Path.Combine(TestFiles.BinFolder, "Skin"));
            TestFiles.WriteClientFile(Path.Combine(Program.LocalAppDataRoot, "client.enc"), Client);
            Assert.True(MelvivexClientManager.Instance.Read(Path.Combine(Program.LocalAppDataRoot, "client.enc")));
            Assert.True(MelvivexMain.Instance.Initialize());
        }

        /// <summary>The pupil's files the program keeps beside the exe (the test host's folder here).</summary>
        static void DeleteStartupFiles()
        {
            foreach (string f in new[] { "Max.dat", "Progress.dat", "PassedInfo.txt", "LocalSettings.txt", "LastLogin.txt", "LastLoginUser.txt" })
            {
                File.Delete(Path.Combine(Application.StartupPath, f));
            }
        }

        static bool Answers()
        {
            try
            {
                using (TcpClient c = new TcpClient("127.0.0.1", 80)) { return true; }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
            _server.Dispose();
            Log.Stop();
            DeleteStartupFiles();
            MelvivexMain.Instance.Edition = _edition;
        }

        static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        /// <summary>OK for message boxes and frmConfirm/frmIncorrect, the password typed into frmTeacherPassword.</summary>
        static DialogAnswerer SchoolAnswers(string password)
        {
            return new DialogAnswerer().Answer(DialogResult.OK)
                .Always<frmConfirm>(f => f.DialogResult = DialogResult.OK)
                .Always<frmIncorrect>(f => f.DialogResult = DialogResult.OK)
                .Always<frmTeacherPassword>(f =>
                {
                    DialogAnswerer.Field<TextBox>(f, "txtInput").Text = password;
                    DialogAnswerer.Click(f, "btOK");
                });
        }

        /// <summary>frmMain as after its login dialog returned OK.</summary>
        static frmMain MainAfterLogin(out List<ExListItem> items)
        {
            frmMain frm = new frmMain();
            Call(frm, "Init");
            Call(frm, "ProcAfterLogon");
            items = DialogAnswerer.Field<List<ExListItem>>(frm, "exItemList");
            return frm;
        }

        [Fact]
        public void LoginFetchesThePupilsFilesAndUnitList()
        {
            Assert.True(UserManager.Instance.Login("pupil1", "pass1"));

            string env = MelvivexMain.Instance.GetQumenvArchiveFileDir("pupil1");
            Assert.Equal(env, UserManager.Instance.UserEnvDir);
            Assert.True(File.Exists(Path.Combine(env, "LocalSettings.txt")));
            Assert.True(File.Exists(Path.Combine(Program.LocalAppDataRoot, "MasterQumenv_" + Client, "Work", "L1_00.sb2")));
            Assert.StartsWith("1,0,", File.ReadAllText(Path.Combine(Application.StartupPath, "LocalSettings.txt")));
            Assert.Equal(PersonType.Student, MelvivexMain.Instance.Student.PersonType);
            Assert.True(UserManager.Instance.CreateLockUser);
        }

        [Theory]
        [InlineData("pupil2", "pass2", UserManager.LoginErrorFactor.ExpiredUser, UserManager.CheckUserResult.Expired, true)]
        [InlineData("pupil1", "wrong", UserManager.LoginErrorFactor.None, UserManager.CheckUserResult.PasswordMismatch, true)]
        [InlineData("PUPIL1", "pass1", UserManager.LoginErrorFactor.None, UserManager.CheckUserResult.UserDoesNotExist, true)]
        [InlineData("nobody", "pass1", UserManager.LoginErrorFactor.ErrorFromServer, UserManager.CheckUserResult.CheckErrorAtServer, false)]
        public void LoginIsRefusedByTheUserServersAnswer(string id, string pass, UserManager.LoginErrorFactor factor, UserManager.CheckUserResult result, bool locked)
        {
            Assert.False(UserManager.Instance.Login(id, pass));
            Assert.Equal(factor, UserManager.Instance.ErrorFactor);
            Assert.Equal(result, UserManager.Instance.CheckResult);
            Assert.Equal(locked, UserManager.Instance.CreateLockUser);
            Assert.Equal(locked ? "" : "ユーザーが登録されていません", UserManager.Instance.ServerErrorMessage);
        }

        [Fact]
        public void LoginScreenRefusesWhenTheServerCannotBeReached()
        {
            string path = Path.Combine(Program.LocalAppDataRoot, "client.enc");
            File.WriteAllText(path, "<?xml version=\"1.0\"?>\n<clients><client id=\"" + Client + "\" name=\"x\" /></clients>\n");
            Assert.True(MelvivexClientManager.Instance.Read(path));
            using (DialogAnswerer answerer = SchoolAnswers(null))
            using (frmLogin frm = new frmLogin())
            {
                Call(frm, "btOK_Click", frm, EventArgs.Empty);
                Assert.Contains("現在インターネットに接続していません。\r\nインターネットに接続してからお使いください", answerer.Messages);
            }
        }

        [Theory]
        [InlineData("pupil1", true, false)]
        [InlineData("teacher1", true, true)]
        public void MainScreenShowsTheUnitsOfLevelOneWithOnlyTheStartableOpen(string id, bool first, bool rest)
        {
            Assert.True(UserManager.Instance.Login(id, "pupil1" == id ? "pass1" : "tpass1"));
            List<ExListItem> items;
            using (frmMain frm = MainAfterLogin(out items))
            {
                Assert.Equal(new[] { "000", "001", "002", "003" }, items.Take(4).Select(i => i.UnitNo));
                Assert.Equal(new[] { first, rest, rest, rest }, items.Take(4).Select(i => i.Startable));
                Assert.True(items[4].EmptyItem);
                Assert.False(DialogAnswerer.Field<Label>(frm, "lbTab4").Enabled);
            }
        }

        [Fact]
        public void PassingAUnitWithTheTeacherPasswordOpensTheNextOne()
        {
            Assert.True(UserManager.Instance.Login("pupil1", "pass1"));
            List<ExListItem> items;
            using (DialogAnswerer answerer = SchoolAnswers(Client))
            using (frmMain frm = MainAfterLogin(out items))
            {
                Call(frm, "PassedDoubleClick", items[0], EventArgs.Empty);

                Assert.True(items[0].Passed);
                Assert.True(items[1].Startable);
                Assert.False(items[2].Startable);
                Assert.Equal(14, DialogAnswerer.Field<ExProgressBar>(frm, "exProgressBar").Value);
                Assert.Contains("1,1", File.ReadAllText(MelvivexMain.Instance.GetMaxDatFilePath()));
                Assert.Contains(",TST0001,pupil1,1,0,100", File.ReadAllText(UserManager.Instance.GetPassedInfoFilePath("pupil1")));
            }
        }

        [Fact]
        public void LogoutUploadsThePupilsFilesAndTheNextLoginKeepsTheProgress()
        {
            Assert.True(UserManager.Instance.Login("pupil1", "pass1"));
            long seeded = new FileInfo(Path.Combine(Remote, "Qumenv_pupil1.zip")).Length;
            List<ExListItem> items;
            using (DialogAnswerer answerer = SchoolAnswers(Client))
            using (frmMain frm = MainAfterLogin(out items))
            {
                Call(frm, "PassedDoubleClick", items[0], EventArgs.Empty);
                Call(frm, "LogoutProc");
            }
            Assert.NotEqual(seeded, new FileInfo(Path.Combine(Remote, "Qumenv_pupil1.zip")).Length);
            Assert.False(Directory.Exists(MelvivexMain.Instance.GetQumenvArchiveFileDir("pupil1")));
            Assert.Equal(string.Empty, UserManager.Instance.LastLoginUser);

            // logout.php unlocked the user, so the server lets the pupil in again
            Assert.True(UserManager.Instance.Login("pupil1", "pass1"));
            using (frmMain frm = MainAfterLogin(out items))
            {
                Assert.True(items[0].Passed);
                Assert.True(items[1].Startable);
            }
        }

        [Fact]
        public void AnUnfinishedLogoutIsCompletedAtTheNextLogin()
        {
            Assert.True(UserManager.Instance.Login("pupil1", "pass1"));
            List<ExListItem> items;
            MainAfterLogin(out items).Dispose();
            // the program ended here without logging out
            UserManager.Instance.LoadLastLoginUser();
            Assert.Equal("pupil1", UserManager.Instance.LastLoginUser);
            Assert.True(UserManager.Instance.CheckLastLogin());

            UserManager.Instance.PastLogout();

            Assert.Equal(string.Empty, UserManager.Instance.LastLoginUser);
            Assert.Contains(",", File.ReadAllText(Path.Combine(Application.StartupPath, "LocalSettings.txt")));
            Assert.True(UserManager.Instance.Login("pupil1", "pass1"));
        }

        [Fact]
        public void TeachersDemoProgressMenuIsSavedForTheNextStart()
        {
            Assert.True(UserManager.Instance.Login("pupil1", "pass1"));
            List<ExListItem> items;
            object settings = typeof(frmMain).Assembly.GetType("Melvivex.Properties.Settings").GetProperty("Default").GetValue(null);
            using (frmMain frm = MainAfterLogin(out items))
            {
                Call(frm, "CreateMenuItems");   // as fmMain_Load does
                Call(frm, "mnuItem2On_Click", DialogAnswerer.Field<ToolStripMenuItem>(frm, "mnuItem2On"), EventArgs.Empty);
                Assert.True(MelvivexMain.Instance.DemoProgress);
                settings.GetType().GetMethod("Reload").Invoke(settings, null);
                Assert.True((bool)settings.GetType().GetProperty("DemoProgress").GetValue(settings));

                Call(frm, "mnuItem2Off_Click", DialogAnswerer.Field<ToolStripMenuItem>(frm, "mnuItem2Off"), EventArgs.Empty);
                settings.GetType().GetMethod("Reload").Invoke(settings, null);
                Assert.False((bool)settings.GetType().GetProperty("DemoProgress").GetValue(settings));
            }
        }

        [Fact]
        public void PurchasedContentIsUnpaidUntilBought()
        {
            Assert.False(PurchasedContentManager.Instance.Update("pupil1"));
            Assert.Empty(PurchasedContentManager.Instance.Contents);

            using (WebClient wc = new WebClient())
            {
                wc.Headers["Content-Type"] = "application/x-www-form-urlencoded";
                wc.UploadString("http://127.0.0.1/stub/purchase", "sch=" + Client + "&stu=pupil1&level=2&unit=5");
            }
            Assert.True(PurchasedContentManager.Instance.Update("pupil1"));
            Assert.True(PurchasedContentManager.Instance.Exists(2, 5));
            Assert.Equal(5, PurchasedContentManager.Instance.MaxUnitNo);
        }

        [Theory]
        // level management, unit management of levels 1-3, Max.dat, "level,unit,startable" checks, max startable of level 1
        [InlineData(2, "2,2,2", "1,2", "1,2,T;1,3,F;2,0,F", 2)]
        [InlineData(2, "2,2,2", "1,1|2,0", "1,3,T;2,0,T;2,1,F;3,0,F", int.MaxValue)]
        [InlineData(1, "1,1,1", "1,2", "1,2,T;1,1,F;1,3,F", 0)]
        [InlineData(3, "1,2,2", "1,1|2,1", "1,0,F;1,1,T;2,0,T;2,1,T;2,2,F", 0)]
        public void StartableUnitsFollowTheManagementMethods(int level_method, string unit_methods, string max_dat, string checks, int max_level1)
        {
            MelvivexMain.Instance.LevelManageMethod = (MelvivexMain.LevelManagementMethodType)level_method;
            MelvivexMain.Instance.UnitManageByLevel.Clear();
            MelvivexMain.Instance.UnitManageByLevel.AddRange(unit_methods.Split(',').Select(m => (MelvivexMain.UnitManagementMethodType)int.Parse(m)));
            File.WriteAllText(MelvivexMain.Instance.GetMaxDatFilePath(), max_dat.Replace("|", "\r\n") + "\r\n");

            Assert.True(MelvivexMain.Instance.RecreateStartableUnitNo("pupil1"));

            foreach (string[] c in checks.Split(';').Select(c => c.Split(',')))
            {
                Assert.True(c[2] == "T" == MelvivexMain.Instance.CheckStartableProgram(int.Parse(c[0]), int.Parse(c[1])), string.Join(",", c));
            }
            Assert.Equal(max_level1, MelvivexMain.Instance.GetMaxStartableProgram(1));
        }

        [Fact]
        public void PassAndUndoKeepTheStartableUnitAndTheProgressFile()
        {
            LocalStudentInfo student = new LocalStudentInfo("pupil1", "pass1", "", "");
            for (int unit = 0; unit < 3; unit++)
            {
                student.ThemeStatusList.Add(new ThemeStatus(1, unit));
            }
            MelvivexMain.Instance.CurrentLocalStudentInfo = student;
            MelvivexMain.Instance.UserId = "pupil1";
            Directory.CreateDirectory(MelvivexMain.Instance.GetQumenvArchiveFileDir("pupil1"));
            Assert.True(UserManager.Instance.LoadUserProgress());
            Assert.True(MelvivexMain.Instance.RecreateStartableUnitNo("pupil1"));
            string max = MelvivexMain.Instance.GetMaxDatFilePath();
            Assert.Equal("1,0", File.ReadAllText(max).Trim('\uFEFF', '\r', '\n'));

            // pass unit 0, pass unit 1, undo unit 1
            foreach (int[] step in new[] { new[] { 0, 100 }, new[] { 1, 100 }, new[] { 1, 0 } })
            {
                student.SetThemeStatus(1, step[0], step[1]);
                Assert.True(MelvivexMain.Instance.UpdateStartableProgram(1, step[0], step[1] == 100));
            }
            Assert.Equal("1,1", File.ReadAllText(max).Trim('\uFEFF', '\r', '\n'));
            Assert.Equal(100.0 / 3, student.CalcThemeProgress(), 3);

            Assert.True(UserManager.Instance.SaveUserProgress());
            student.SetThemeStatus(1, 0, 0);
            Assert.True(UserManager.Instance.LoadUserProgress());
            Assert.Equal(new[] { true, false, false }, student.ThemeStatusList.Select(t => t.Passed));
        }

        /// <summary>
        /// Passing a unit of a sequential level that the progress file does not list yet opens
        /// the level's next unit.
        /// </summary>
        [Fact]
        public void PassingTheFirstUnitOfANewLevelOpensItsNextUnit()
        {
            MelvivexMain.Instance.UnitManageByLevel.Clear();
            MelvivexMain.Instance.UnitManageByLevel.AddRange(new[] { MelvivexMain.UnitManagementMethodType.Sequential, MelvivexMain.UnitManagementMethodType.Sequential });
            LocalStudentInfo student = new LocalStudentInfo("pupil1", "pass1", "", "");
            student.ThemeStatusList.Add(new ThemeStatus(2, 0));
            student.SetThemeStatus(2, 0, 100);
            MelvivexMain.Instance.CurrentLocalStudentInfo = student;
            Directory.CreateDirectory(MelvivexMain.Instance.GetQumenvArchiveFileDir("pupil1"));
            File.WriteAllText(MelvivexMain.Instance.GetMaxDatFilePath(), "1,0\r\n");

            Assert.True(MelvivexMain.Instance.UpdateStartableProgram(2, 0, true));

            Assert.Equal("1,0\n2,1", File.ReadAllText(MelvivexMain.Instance.GetMaxDatFilePath()).Trim('\uFEFF', '\r', '\n').Replace("\r\n", "\n"));
        }

        /// <summary>
        /// A request the server cannot answer is an error, not an empty answer.
        /// </summary>
        [Fact]
        public void ServerRequestThatFailsIsAnError()
        {
            using (HttpUtility.SSLRequest request = new HttpUtility.SSLRequest())
            {
                Assert.ThrowsAny<System.Net.WebException>(() => request.Request("http://127.0.0.1/nothing.php", string.Empty));
            }
        }

        [Theory]
        [InlineData("p1,pw,名前,コース,,,教室,小4,2099/12/31,0,0,,,10.0.0.1,2024/04/01,2", PersonType.Facilitator, "2099/12/31")]
        [InlineData("p1,pw,名前,コース,,,教室,小4,2099/12/31,0,0,,,10.0.0.1,2024/04/01", PersonType.Student, "2099/12/31")]
        [InlineData("p1,pw,名前,コース,,,教室,小4,never,0,0,,,10.0.0.1,2024/04/01,x", PersonType.None, null)]
        public void LocalUsersFileGivesTheStudentsFields(string line, PersonType type, string expiry)
        {
            string path = Path.Combine(TestFiles.NewFolder(), "LocalUsers.txt");
            File.WriteAllText(path, "# comment\n" + line + "\n");

            Assert.True(UserManager.Instance.LoadUserSetting(path));

            LocalStudentInfo s = MelvivexMain.Instance.LocalStudentInfoList.Single();
            Assert.Equal(new[] { "p1", "pw", "名前", "コース", "教室", "小4", "10.0.0.1" },
                new[] { s.Id, s.Password, s.StudentName, s.CourseName, s.SchoolName, s.BirthYear, s.LoginIPAddress });
            Assert.Equal(type, s.PersonType);
            Assert.Equal(expiry == null ? DateTime.Now.Date.AddDays(-1) : DateTime.Parse(expiry), s.ExpirationDate.Date);
        }
    }
}
