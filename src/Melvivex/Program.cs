/*
 * Runs the application as a single instance: it copies stored settings into the shared
 * MelvivexMain instance, starts the log, then loads the skin, the client file and the main object
 * before showing a splash and the main form. Each startup step that reports failure returns early,
 * and the finally block still writes the end line and stops the log. All logging helpers go
 * through one formatter that adds time, level and method. The message box helpers write the text
 * to the log before showing it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Melvivex
{
    /// <summary>
    /// アプリケーションのエントリポイントと、ログ・メッセージ表示の共通処理
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// ユーザーのローカルアプリケーションデータフォルダ
        /// </summary>
        public static string LocalAppDataRoot
        {
            // Built on every read from the current user's LocalApplicationData folder; Run creates
            // it before the log starts.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Melvivex"); }
        }

        /// <summary>
        /// ログの出力先の親フォルダ(MelvivexMain.LogPath はこの下の"Log")
        /// </summary>
        public static string LocalLogRoot
        {
            get { return LocalAppDataRoot; }
        }

        /// <summary>
        /// アプリケーションのメイン エントリ ポイント
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The name is assigned before the check. When CheckDuplicate returns true the body is
            // skipped, so no window opens and Release is not called.
            ProcessDuplicateChecker.MutexName = "Melvivex";
            if (!ProcessDuplicateChecker.CheckDuplicate())
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // Run catches exceptions raised inside its try block, so in that case Release is
                // still reached.
                Run();
                //アプリリリース時の終了の最後に必ずRelaseメソッド呼び出して終了させる
                ProcessDuplicateChecker.Release();
            }
        }

        private static void Run()
        {
            Properties.Settings settings = Properties.Settings.Default;
            // Stored settings are numbers cast to the enum types. A value outside the enum is kept
            // as it is, because the cast does not check the range.
            MelvivexMain.Instance.Edition = (MelvivexMain.MelvivexEdition)settings.Edition;
            MelvivexMain.Instance.LevelManageMethod = (MelvivexMain.LevelManagementMethodType)settings.LevelManageMethod;
            MelvivexMain.Instance.DemoProgress = settings.DemoProgress;
            MelvivexMain.Instance.UseCheckTeacher = settings.UseCheckTeacher;
            MelvivexMain.Instance.UseCheckGrammar = settings.UseCheckGrammar;
            MelvivexMain.Instance.LocalHelp = settings.LocalHelp;
            // The help path in settings is relative to the executable folder. Path.Combine returns
            // settings.LocalHelpPath unchanged when it is already rooted.
            MelvivexMain.Instance.LocalHelpPath = Path.Combine(Application.StartupPath, settings.LocalHelpPath);

            // The folder must exist before the client file is read from it. CreateDirectory does
            // nothing when the folder already exists.
            Directory.CreateDirectory(LocalAppDataRoot);
            Log.Start(MelvivexMain.Instance.LogPath);
            InfoLog("Main", "Program started. Edition={0}", MelvivexMain.Instance.Edition);
            try
            {
                // Each step below returns on failure, and the finally block still logs the end and
                // stops the log.
                if (!MelvivexResource.Initialize(Path.Combine(Application.StartupPath, "Skin")))
                {
                    ErrorLog("Main", "スキンの読み込みに失敗しました");
                    return;
                }
                if (!MelvivexClientManager.Instance.Read(Path.Combine(LocalAppDataRoot, "client.enc")))
                {
                    // Shown with a null owner because no form exists yet. ShowWarning also writes
                    // the text as an ERROR line.
                    ShowWarning(null, "顧客情報ファイルが読み込めませんでした。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                if (!MelvivexMain.Instance.Initialize())
                {
                    ErrorLog("Main", "初期化に失敗しました");
                    return;
                }
                frmSplash.ShowSplash(MelvivexClientManager.Instance.ClientName);
                Application.Run(new frmMain());
                // Runs only after the main form closes normally; an exception from Application.Run
                // goes to the catch instead.
                MelvivexMain.Instance.Dispose();
            }
            catch (Exception ex)
            {
                ExceptionLog("Main", ex);
            }
            finally
            {
                InfoLog("Main", "Program ended.");
                Log.Stop();
            }
        }

        #region ログ
        private static void WriteLog(string level, string method, string format, object[] args)
        {
            // Without args the format is written unchanged, so braces in a plain message need no
            // escaping. The levels are padded to five characters, giving lines such as "yyyy/MM/dd
            // HH:mm:ss.fff [INFO ] Main: Program ended.".
            string message = (args == null || args.Length == 0) ? format : string.Format(format, args);
            Log.Write(string.Format("{0} [{1}] {2}: {3}", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"), level, method, message));
        }

        public static void InfoLog(string method, string format, params object[] args)
        {
            WriteLog("INFO ", method, format, args);
        }

        public static void ErrorLog(string method, string format, params object[] args)
        {
            WriteLog("ERROR", method, format, args);
        }

        public static void DebugLog(string method, string format, params object[] args)
        {
            WriteLog("DEBUG", method, format, args);
        }

        public static void ExceptionLog(string method, Exception ex, string message = "")
        {
            // Passing ex as an argument writes ex.ToString(), which includes the type, message and
            // stack trace. With the default empty message the text starts with a space.
            WriteLog("EXCEP", method, "{0} {1}", new object[] { message, ex });
        }

        /// <summary>
        /// 想定内の例外(ポートが開けない等)。スタックトレースは残さない
        /// </summary>
        public static void ExceptionLogDummy(string method, Exception ex, string message = "")
        {
            // Writes only the exception type name and message, at DEBUG level, so no stack trace
            // enters the log.
            WriteLog("DEBUG", method, "{0} {1}: {2}", new object[] { message, ex.GetType().Name, ex.Message });
        }

        /// <summary>
        /// 呼び出し元のイベントハンドラ名を記録する
        /// </summary>
        public static void FuncLog(Form form, bool start)
        {
            // StackFrame(1) is the method that called FuncLog, for example a click handler. The
            // form's Name fills the method slot of the log line.
            string caller = new StackFrame(1).GetMethod().Name;
            WriteLog("FUNC ", form.Name, "{0} {1}", new object[] { caller, start ? "start" : "end" });
        }
        #endregion

        public static void SetTitleWithVersion(Form form, string title)
        {
            // ProductVersion comes from the assembly version attributes. For example, the title
            // "Settings" gives "Settings - Melvivex Ver.x.y.z.w".
            form.Text = string.Format("{0} - Melvivex Ver.{1}", title, Application.ProductVersion);
        }

        #region メッセージ
        public static DialogResult ShowMessageBox(Form owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // CR becomes a space and LF is dropped, so a CRLF break turns into one space and the
            // message stays on one log line. The text must not be null.
            InfoLog("ShowMessageBox", "\"{0}\"", text.Replace("\r", " ").Replace("\n", ""));
            return frmMsgBox.Show(owner, text, caption, buttons, icon);
        }

        public static DialogResult ShowWarning(Form owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Same as ShowMessageBox, except that the text is logged at ERROR level.
            ErrorLog("ShowWarning", "\"{0}\"", text.Replace("\r", " ").Replace("\n", ""));
            return frmMsgBox.Show(owner, text, caption, buttons, icon);
        }

        /// <summary>
        /// 先生を呼ぶ(電池交換など)メッセージ
        /// </summary>
        public static DialogResult ShowTeacherCall(Form owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Also logged at ERROR level, so teacher-call messages stand out in the log.
            ErrorLog("ShowTeacherCall", "\"{0}\"", text.Replace("\r", " ").Replace("\n", ""));
            return frmMsgBox.Show(owner, text, caption, buttons, icon);
        }
        #endregion
    }
}
