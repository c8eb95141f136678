using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Melvivex.Tests
{
    /// <summary>
    /// Issue 9: the help window, the application log and the operation log.
    /// </summary>
    public class HelpAndLogTests : IDisposable
    {
        private readonly string _folder = TestFiles.NewFolder();
        private readonly string _log;

        public HelpAndLogTests()
        {
            MelvivexResource.Initialize(Path.Combine(TestFiles.BinFolder, "Skin"));
            Log.Start(Path.Combine(_folder, "Log"));
            _log = Path.Combine(_folder, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log");
        }

        public void Dispose()
        {
            MelvivexMain.Instance.CloseHelpForm();
            if (MelvivexMain.Instance.HelpForm != null)
            {
                MelvivexMain.Instance.HelpForm.Dispose();
                MelvivexMain.Instance.HelpForm = null;
            }
            // empty: LogPath is worked out again from Program.LocalLogRoot
            MelvivexMain.Instance.LogPath = string.Empty;
            MelvivexMain.Instance.Edition = MelvivexMain.MelvivexEdition.Home;
            MelvivexMain.Instance.LocalHelp = false;
            MelvivexMain.Instance.CurrentCourse = null;
            MelvivexMain.Instance.OperationLogPath = string.Empty;
            MelvivexMain.Instance.UserId = string.Empty;
            Log.Stop();
        }

        private frmAssistConfirm ShowAssistMenu(Form owner)
        {
            frmAssistConfirm menu = new frmAssistConfirm();
            owner.Show();
            menu.Owner = owner;
            menu.Show();
            return menu;
        }

        private static Controls.ExButton MovieButton(frmAssistConfirm menu)
        {
            return (Controls.ExButton)menu.Controls.Find("exButton1", true)[0];
        }

        /// <summary>
        /// The assistant menu's video button opens the unit's help from the local help folder, or
        /// says the help file is missing when the hidden browser reports an error.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HelpFromAssistMenuShowsPageOrNotFoundMessage(bool page_exists)
        {
            string help = Path.Combine(_folder, "Help");
            Directory.CreateDirectory(Path.Combine(help, "unit"));
            if (page_exists)
            {
                File.WriteAllText(Path.Combine(help, "unit", "page 1.html"), "<html></html>");
            }
            MelvivexMain.Instance.Edition = MelvivexMain.MelvivexEdition.School;
            MelvivexMain.Instance.LocalHelp = true;
            MelvivexMain.Instance.LocalHelpPath = help;
            MelvivexMain.Instance.CurrentCourse = new CommonModels.CourseInfo.UnitInfo();
            MelvivexMain.Instance.CurrentCourse.HelpUrl = "http://help.invalid/unit/page 1.html";

            using (Form owner = new Form())
            using (new DialogAnswerer().Answer())
            {
                MovieButton(ShowAssistMenu(owner)).PerformClick();
            }

            string log = TestFiles.ReadShared(_log);
            Assert.Equal(page_exists, MelvivexMain.Instance.HelpForm.Visible);
            Assert.Equal(!page_exists, log.Contains("ShowMessageBox: \"ヘルプファイルが見つかりませんでした\""));
            MelvivexMain.Instance.CloseHelpForm();
            Assert.Equal(page_exists, MelvivexMain.Instance.HelpForm == null);
        }

        /// <summary>
        /// With LocalHelp the help URL's host is replaced by LocalHelpPath (a URL without host is
        /// put under it), and the page is opened from there.
        /// </summary>
        [Theory]
        [InlineData("http://help.invalid/a/b.html", "a/b.html")]
        [InlineData("https://help.invalid/b.html", "b.html")]
        [InlineData("a/b.html", "a/b.html")]
        public void LocalHelpUrlBecomesFileUnderLocalHelpPath(string url, string file)
        {
            string help = Path.Combine(_folder, "ヘルプ");
            string path = Path.Combine(help, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "<html></html>");
            MelvivexMain.Instance.LocalHelp = true;
            MelvivexMain.Instance.LocalHelpPath = help;

            MelvivexMain.Instance.ShowHelpForm(url);

            Assert.True(MelvivexMain.Instance.HelpForm.Visible);
        }

        /// <summary>
        /// The program's lines go to the day's log file and, for a logged-in user, to the user's
        /// file too; between Log.Stop and Log.Start nothing is written.
        /// </summary>
        [Fact]
        public void LogWritesDayAndUserFilesUntilStopped()
        {
            MelvivexMain.Instance.UserId = "u1";
            Program.InfoLog("Test", "logged in {0}", 1);
            Program.ExceptionLog("Test", new InvalidOperationException("boom"));
            Log.CloseUserLogFile();
            Log.Stop();
            Program.InfoLog("Test", "while stopped");
            Log.Start(Path.Combine(_folder, "Log"));

            string user_log = TestFiles.ReadShared(Path.Combine(_folder, "Log", "u1_" + DateTime.Now.ToString("yyyyMMdd") + ".log"));
            string log = TestFiles.ReadShared(_log);
            Assert.Contains("[INFO ] Test: logged in 1", user_log);
            Assert.Contains("[EXCEP] Test:  System.InvalidOperationException: boom", log);
            Assert.DoesNotContain("while stopped", log);
        }

        /// <summary>
        /// The login screen's maintenance deletes log files last written more than 90 days ago.
        /// </summary>
        [Theory]
        [InlineData(89, true)]
        [InlineData(91, false)]
        public void MaintenanceKeepsLogsFor90Days(int days, bool kept)
        {
            MelvivexMain.Instance.LogPath = Path.Combine(_folder, "Log");
            string old = Path.Combine(_folder, "Log", "old.log");
            File.WriteAllText(old, "x");
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-days));

            MelvivexMain.Instance.MaintenanceLogFile();

            Assert.Equal(kept, File.Exists(old));
        }

        /// <summary>
        /// The operation log holds the start line, a line for each click on the program's buttons
        /// and the end line; at the end the day's counts go to the application log.
        /// </summary>
        [Fact]
        public void OperationLogRecordsStartClicksEndAndCounts()
        {
            string path = Path.Combine(_folder, "OperationLog");
            MelvivexMain.Instance.Edition = MelvivexMain.MelvivexEdition.School;
            OperationLog.Start(path);
            using (Form owner = new Form())
            using (frmAssistConfirm menu = ShowAssistMenu(owner))
            {
                MovieButton(menu).PerformClick();
            }
            OperationLog.Stop();

            string text = File.ReadAllText(Path.Combine(path, DateTime.Now.ToString("yyyyMMdd") + ".txt"));
            Assert.Matches("^[0-9:.]+: S,\"Program started.\"\n[0-9:.]+: C,0,0,\"MelvivexPc\",\"frmAssistConfirm\",\"\"\n[0-9:.]+: E,\"Program ended.\"\n$", text.Replace("\r\n", "\n"));
            Assert.Contains("総マウスクリック回数=1 当プログラム(MelvivexPc)操作回数=1 Scratch操作回数=0", TestFiles.ReadShared(_log));
        }

        /// <summary>
        /// AnalyzeLogData counts starts, clicks, this program's clicks and Scratch's clicks, one
        /// line at a time whatever the line ends.
        /// </summary>
        [Theory]
        [InlineData("\r\n")]
        [InlineData("\n")]
        public void AnalyzeLogDataCountsStartsAndClicks(string newline)
        {
            string data = string.Join(newline, new string[] {
                "10:00:00.000: S,\"Program started.\"",
                "10:00:01.000: C,0,0,\"MelvivexPc\",\"frmMain\",\"\"",
                "10:00:02.000: C,0,0,\"Scratch 2\",\"\",\"\"",
                "10:00:03.000: C,0,0,\"MelvivexPc\",\"frmLogin\",\"OK\"",
                "10:00:04.000: E,\"Program ended.\"",
                "11:00:00.000: S,\"Program started.\"",
                "" });

            MelvivexMain.Instance.AnalyzeLogData(data);

            Assert.Contains("プログラム起動回数=2 総マウスクリック回数=3 当プログラム(MelvivexPc)操作回数=2 Scratch操作回数=1", TestFiles.ReadShared(_log));
        }
    }
}
