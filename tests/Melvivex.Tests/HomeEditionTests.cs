using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonModels;
using Melvivex.Controls;
using Xunit;

namespace Melvivex.Tests
{
    /// <summary>
    /// The Home edition: login and logout, the main window's Me tab and its list.
    /// </summary>
    public class HomeEditionTests : IDisposable
    {
        // The program reads and writes these beside its exe (Application.StartupPath), which under
        // the test host is the host's folder: the shipped ones are put there for each test and the
        // folder is put back as it was afterwards.
        private static readonly string[] StartupFiles = { "LastLogin.txt", "LastLoginUser.txt", "LocalSettings.txt", "Me_Default.sb2" };
        private static string _data;
        private readonly Dictionary<string, byte[]> _saved = new Dictionary<string, byte[]>();
        private readonly string _folder;

        public HomeEditionTests()
        {
            _folder = TestFiles.NewFolder();
            MelvivexMain.Instance.Edition = MelvivexMain.MelvivexEdition.Home;
            // nobody logged in yet, as at the program's start (other test classes leave their user behind)
            MelvivexMain.Instance.UserId = string.Empty;
            MelvivexMain.Instance.CurrentLocalStudentInfo = null;
            if (_data == null)
            {
                // Program.LocalAppDataRoot (logs, LocalUsers.txt) for all these tests
                _data = TestFiles.NewFolder();
            }
            // other test classes move LocalAppDataRoot: set it, the log and the program up again
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _data);
            MelvivexMain.Instance.LogPath = string.Empty;
            Log.Start(MelvivexMain.Instance.LogPath);
            MelvivexResource.Initialize(Path.Combine(TestFiles.BinFolder, "Skin"));
            MelvivexMain.Instance.Initialize();
            ReadClientFile(true);
            ProjectFile.PathMe = Path.Combine(_folder, "MelvivexDatas");
            Directory.CreateDirectory(ProjectFile.PathMe);
            foreach (string name in StartupFiles)
            {
                string path = Path.Combine(Application.StartupPath, name);
                _saved[name] = File.Exists(path) ? File.ReadAllBytes(path) : null;
                File.Delete(path);
                if (File.Exists(Path.Combine(TestFiles.BinFolder, name)))
                {
                    File.Copy(Path.Combine(TestFiles.BinFolder, name), path);
                }
            }
        }

        public void Dispose()
        {
            if (MelvivexMain.Instance.UserId != string.Empty)
            {
                UserManager.Instance.LogOut();
            }
            foreach (KeyValuePair<string, byte[]> item in _saved)
            {
                string path = Path.Combine(Application.StartupPath, item.Key);
                File.Delete(path);
                if (item.Value != null)
                {
                    File.WriteAllBytes(path, item.Value);
                }
            }
            Directory.Delete(_folder, true);
        }

        // ------------------------------------------------------------------ jobs

        /// <summary>
        /// Login with the Home edition's local account: the identity check is answered OK and the
        /// main window shows the user and the Me tab alone, listing the user's projects.
        /// </summary>
        [Fact]
        public void LoginWithTheLocalAccountShowsTheMeTabAlone()
        {
            MakeProjects("robot");
            using (DialogAnswerer answers = LogInAnswers("local", "local"))
            using (frmMain main = new frmMain())
            {
                main.Show();

                Assert.True(answers.Done);
                Assert.True(main.Visible);
                Assert.Equal("local", Get<Label>(main, "lbName").Text);
                Assert.Equal("local", Get<Label>(main, "lbID").Text);
                Assert.False(Get<Label>(main, "lbTab1").Visible || Get<Label>(main, "lbTab2").Visible || Get<Label>(main, "lbTab3").Visible);
                Assert.True(Get<Label>(main, "lbTab4").Visible);
                Assert.Equal("robot", Rows(main)[0].Title);
            }
        }

        /// <summary>
        /// Cancel at the login asks for the switch-off and closes the program's main window.
        /// </summary>
        [Fact]
        public void CancelAtTheLoginAsksForTheSwitchOffAndCloses()
        {
            using (DialogAnswerer answers = new DialogAnswerer()
                .On<frmLogin>(f => Call(f, "btCancel_Click", f, EventArgs.Empty))
                .On<frmSwitchOff>(f => f.DialogResult = DialogResult.OK))
            using (frmMain main = new frmMain())
            {
                main.Show();

                Assert.True(answers.Done);
                Assert.True(main.IsDisposed);
            }
        }

        /// <summary>
        /// Adding a Me project copies the template under the typed name and lists it (the project
        /// is then opened, which without a robot ends in a message); deleting it after the
        /// confirmation removes the file and the row.
        /// </summary>
        [Fact]
        public void AddAProjectThenDeleteIt()
        {
            using (frmMain main = LoggedInMain())
            {
                ExListItem first = Rows(main)[0];
                using (DialogAnswerer answers = new DialogAnswerer()
                    .On<frmInputBox>(f => { f.Comment = "robot"; f.DialogResult = DialogResult.OK; })
                    .Message(DialogResult.OK))
                {
                    Call(main, "AddClick", first, EventArgs.Empty);
                    Assert.True(answers.Done);
                }
                Assert.True(File.Exists(Path.Combine(ProjectFile.PathMe, "robot.sb2")));
                Assert.Equal("robot", first.Title);

                using (DialogAnswerer answers = new DialogAnswerer().Message(DialogResult.Yes))
                {
                    Call(main, "DelClick", first, EventArgs.Empty);
                    Assert.Equal(new[] { "robot を削除しますか？" }, answers.Messages);
                }
                Assert.False(File.Exists(Path.Combine(ProjectFile.PathMe, "robot.sb2")));
                Assert.Null(first.Data);
                Assert.True(first.AddMode);
            }
        }

        /// <summary>
        /// Logout saves the session to LastLogin.txt and opens the login again; the next login shows
        /// that session as the previous login.
        /// </summary>
        [Fact]
        public void LogoutThenLoginShowsThePreviousLogin()
        {
            using (frmMain main = LoggedInMain())
            {
                DateTime login = MelvivexMain.Instance.Student.NowLogin;
                // a session of at least a second: login and logout are kept to the second, and a
                // logout in the login's own second reads back as no previous session
                System.Threading.Thread.Sleep(1000);
                using (DialogAnswerer answers = LogInAnswers("local", "local"))
                {
                    Call(main, "btLogout_Click", main, EventArgs.Empty);
                    Assert.True(answers.Done);
                }

                Assert.True(main.Visible);
                Label previous = Get<Label>(main, "lbBefLogin");
                Assert.True(previous.Visible);
                Assert.StartsWith(login.ToString("yyyy.M.d HH:mm") + "-", previous.Text);
            }
        }

        /// <summary>
        /// The pass mark's double click is not usable in the Home edition and says so.
        /// </summary>
        [Fact]
        public void PassMarkWarnsItIsNotUsableInTheHomeEdition()
        {
            using (frmMain main = LoggedInMain())
            using (DialogAnswerer answers = new DialogAnswerer().Message(DialogResult.OK))
            {
                Call(main, "PassedDoubleClick", Rows(main)[0], EventArgs.Empty);

                Assert.Equal(new[] { "この機能は個人版では使えません" }, answers.Messages);
            }
        }

        // ------------------------------------------------------------------ rules underneath

        /// <summary>
        /// Each refusal at the login dialog shows the code's own message, and the dialog stays.
        /// </summary>
        [Theory]
        [InlineData("", "local", "USER ID を入力してください")]
        [InlineData("local", "", "PASS CODE を入力してください")]
        [InlineData("nobody", "local", null)]
        [InlineData("local", "wrong", null)]
        public void LoginRefusalsShowTheirMessage(string user_id, string password, string message)
        {
            bool incorrect = false;
            DialogAnswerer answers = new DialogAnswerer().On<frmLogin>(f => LogIn(f, user_id, password));
            if (message != null)
            {
                answers.Message(DialogResult.OK);
            }
            else
            {
                answers.On<frmIncorrect>(f => { incorrect = true; f.DialogResult = DialogResult.OK; });
            }
            answers.On<frmLogin>(f => f.Close());
            using (answers)
            using (frmLogin login = new frmLogin())
            {
                DialogResult result = login.ShowDialog();

                Assert.True(answers.Done);
                Assert.NotEqual(DialogResult.OK, result);
                Assert.Equal(message == null ? new string[0] : new[] { message }, answers.Messages);
                Assert.Equal(message == null, incorrect);
                Assert.Equal(string.Empty, MelvivexMain.Instance.UserId);
            }
        }

        /// <summary>
        /// Answering the identity check otherwise logs out and shows the login dialog again.
        /// </summary>
        [Fact]
        public void DenyingTheIdentityLogsOutAndReturnsToTheLogin()
        {
            bool shown_again = false;
            using (DialogAnswerer answers = new DialogAnswerer()
                .On<frmLogin>(f => LogIn(f, "local", "local"))
                .On<frmConfirm>(f => f.DialogResult = DialogResult.Cancel)
                .On<frmLogin>(f => { shown_again = true; f.Close(); }))
            using (frmLogin login = new frmLogin())
            {
                login.ShowDialog();

                Assert.True(answers.Done);
                Assert.True(shown_again);
                Assert.Equal(string.Empty, MelvivexMain.Instance.UserId);
                Assert.Null(MelvivexMain.Instance.CurrentLocalStudentInfo);
            }
        }

        /// <summary>
        /// Without a server (no host in the client file) Login takes the standalone branch: the
        /// Home edition's local account logs in; another id is not found, another pass code refused.
        /// </summary>
        [Theory]
        [InlineData("local", "local", true, UserManager.LoginErrorFactor.NoError)]
        [InlineData("nobody", "local", false, UserManager.LoginErrorFactor.NotFoundUser)]
        [InlineData("local", "wrong", false, UserManager.LoginErrorFactor.InvalidPassword)]
        public void LoginStandaloneBranch(string user_id, string password, bool success, UserManager.LoginErrorFactor factor)
        {
            ReadClientFile(false);
            UserManager.Instance.StandAloneId = "local";
            UserManager.Instance.StandAlonePass = "local";
            UserManager.Instance.StandAloneMode = user_id == "local" && password == "local";

            Assert.Equal(success, UserManager.Instance.Login(user_id, password));
            Assert.Equal(factor, UserManager.Instance.ErrorFactor);
            Assert.Equal(success ? "local" : string.Empty, MelvivexMain.Instance.UserId);
            if (success)
            {
                Assert.Equal("local", MelvivexMain.Instance.Student.StudentName);
            }
        }

        /// <summary>
        /// LocalSettings.txt: lines with fewer than six fields or a bad level or unit number are
        /// skipped, units are sorted by number, and the Me projects follow as level 9, by name.
        /// </summary>
        [Fact]
        public void LocalSettingsAreParsedAndTheMeProjectsFollow()
        {
            File.WriteAllText(Path.Combine(Application.StartupPath, "LocalSettings.txt"),
                "# level,unit_no,title,subtitle,sb2_file,help_url,text_url\r\n" +
                "1,3,Third,c,u3.sb2,h3\r\n" +
                "1,1,First,a,u1.sb2,h1,t1\r\n" +
                "1,2,Short,b,u2.sb2\r\n" +
                "1,x,BadNumber,d,u4.sb2,h4\r\n" +
                "y,4,BadLevel,e,u5.sb2,h5\r\n");
            MakeProjects("b", "a");
            File.WriteAllText(Path.Combine(ProjectFile.PathMe, "note.txt"), "not a project");
            UserManager.Instance.StandAloneId = "local";
            UserManager.Instance.StandAlonePass = "local";
            UserManager.Instance.StandAloneMode = true;
            Assert.True(UserManager.Instance.Login("local", "local"));

            Assert.True(UserManager.Instance.LoadLocalSetting());

            List<CourseInfo.UnitInfo> units = MelvivexMain.Instance.Course.UnitList;
            Assert.Equal(new[] { "First", "Third", "a.sb2", "b.sb2" }, units.Select(u => u.Title));
            Assert.Equal(new[] { 1, 1, 9, 9 }, units.Select(u => u.Level));
            Assert.Equal(new[] { 1, 3, 1, 2 }, units.Select(u => u.UnitNo));
            Assert.Equal("t1", units[0].TextUrl);
            Assert.Equal(Path.Combine(ProjectFile.PathMe, "a.sb2"), units[2].SB2File);
        }

        /// <summary>
        /// LastLogin.txt keeps one line a session (saving the same login again replaces it), and the
        /// previous login is the user's latest; a user without one gets login equal to logout.
        /// </summary>
        [Fact]
        public void LastLoginIsSavedAndTheLatestSessionLoaded()
        {
            DateTime first = new DateTime(2024, 5, 10, 14, 0, 0);
            DateTime second = new DateTime(2024, 5, 11, 9, 0, 0);
            UserManager.Instance.SaveLastLogin("local", first, first.AddMinutes(90), "", "");
            UserManager.Instance.SaveLastLogin("local", second, second.AddMinutes(1), "", "");
            UserManager.Instance.SaveLastLogin("local", second, second.AddMinutes(30), "", "");
            UserManager.Instance.SaveLastLogin("other", second.AddDays(1), second.AddDays(1).AddHours(1), "", "");

            DateTime login = DateTime.MinValue;
            DateTime logout = DateTime.MinValue;
            Assert.True(UserManager.Instance.LoadLastLogin("local", ref login, ref logout));
            Assert.Equal(second, login);
            Assert.Equal(second.AddMinutes(30), logout);
            Assert.Equal(3, File.ReadAllLines(Path.Combine(Application.StartupPath, "LastLogin.txt")).Count(l => l != string.Empty));

            UserManager.Instance.LoadLastLogin("nobody", ref login, ref logout);
            Assert.Equal(login, logout);
        }

        /// <summary>
        /// The list scrolls one row a wheel step while the pointer is over it, never past the
        /// last full page (8 projects: top row 0 to 2); the scroll bar moves the rows the same way.
        /// </summary>
        [Theory]
        [InlineData(0, -120, true, 1)]
        [InlineData(2, -120, true, 2)]
        [InlineData(1, 120, true, 0)]
        [InlineData(0, -120, false, 0)]
        public void MouseWheelScrollsTheList(int top, int delta, bool over_list, int expected_top)
        {
            MakeProjects("p1", "p2", "p3", "p4", "p5", "p6", "p7", "p8");
            using (frmMain main = LoggedInMain())
            {
                ScrollBar scroll = Get<ScrollBar>(main, "lItemScroll");
                scroll.Value = top;
                Assert.Equal("p" + (top + 1), Rows(main)[0].Title);
                Control target = over_list ? (Control)Rows(main)[2] : Get<Label>(main, "lbName");
                Cursor.Position = target.PointToScreen(new Point(target.Width / 2, target.Height / 2));

                Call(main, "Form_MouseWheel", main, new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta));

                Assert.Equal(expected_top, scroll.Value);
                Assert.Equal("p" + (expected_top + 1), Rows(main)[0].Title);
            }
        }

        /// <summary>
        /// Pressing a row selects its project (highlighted); pressing an empty row clears it.
        /// </summary>
        [Fact]
        public void PressingARowSelectsIt()
        {
            MakeProjects("p1", "p2");
            using (frmMain main = LoggedInMain())
            {
                List<ExListItem> rows = Rows(main);
                MouseEventArgs press = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);

                Call(main, "lItem1_MouseDown", rows[1], press);
                Assert.Equal(Color.FromArgb(255, 255, 203), rows[1].BackColor);
                Assert.NotEqual(Color.FromArgb(255, 255, 203), rows[0].BackColor);

                Call(main, "lItem1_MouseDown", rows[4], press);
                Assert.NotEqual(Color.FromArgb(255, 255, 203), rows[1].BackColor);
            }
        }

        /// <summary>
        /// Adding under an existing name asks before overwriting; Cancel leaves the project as it was.
        /// </summary>
        [Fact]
        public void AddingAnExistingNameAsksBeforeOverwriting()
        {
            MakeProjects("robot");
            string path = Path.Combine(ProjectFile.PathMe, "robot.sb2");
            File.WriteAllText(path, "mine");
            using (frmMain main = LoggedInMain())
            using (DialogAnswerer answers = new DialogAnswerer()
                .On<frmInputBox>(f => { f.Comment = "robot"; f.DialogResult = DialogResult.OK; })
                .Message(DialogResult.Cancel))
            {
                Call(main, "AddClick", Rows(main)[0], EventArgs.Empty);

                Assert.Equal(new[] { "すでにファイルが存在します。\r上書きしてもいいですか？" }, answers.Messages);
                Assert.Equal("mine", File.ReadAllText(path));
            }
        }

        // ------------------------------------------------------------------ helpers

        private void ReadClientFile(bool with_host)
        {
            string path = Path.Combine(_folder, "client.enc");
            TestFiles.WriteClientFile(path, "HOME----0001");
            if (!with_host)
            {
                File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<clients>\n  <client id=\"HOME----0001\" name=\"Test\" />\n</clients>\n");
            }
            MelvivexClientManager.Instance.Read(path);
        }

        private void MakeProjects(params string[] names)
        {
            foreach (string name in names)
            {
                File.Copy(Path.Combine(TestFiles.BinFolder, "Me_Default.sb2"), Path.Combine(ProjectFile.PathMe, name + ".sb2"));
            }
        }

        /// <summary>The main window after the local account has logged in, as the program starts it.</summary>
        private static frmMain LoggedInMain()
        {
            frmMain main = new frmMain();
            using (DialogAnswerer answers = LogInAnswers("local", "local"))
            {
                main.Show();
                Assert.True(answers.Done);
            }
            return main;
        }

        private static DialogAnswerer LogInAnswers(string user_id, string password)
        {
            return new DialogAnswerer()
                .On<frmLogin>(f => LogIn(f, user_id, password))
                .On<frmConfirm>(f => f.DialogResult = DialogResult.OK);
        }

        /// <summary>Types the user id and pass code and presses OK.</summary>
        private static void LogIn(frmLogin login, string user_id, string password)
        {
            Get<TextBox>(login, "edUserId").Text = user_id;
            Get<MaskedTextBox>(login, "edPassword").Text = password;
            Call(login, "btOK_Click", login, EventArgs.Empty);
        }

        private static List<ExListItem> Rows(frmMain main)
        {
            return Get<List<ExListItem>>(main, "exItemList");
        }

        private static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private static void Call(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }
    }
}
