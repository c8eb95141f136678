using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Melvivex
{
    /// <summary>
    /// Scratch 2 オフラインエディタのプロセスを起動・監視・終了する
    /// </summary>
    public static class Scratch
    {
        public const string ExeName = "Scratch 2.exe";
        // Adobe AIR の更新中に表示されるウィンドウ
        private const string AdobeAIRInstallerTitle = "Adobe AIR Setup";
        // 緑の旗の位置(Scratch 2 のウィンドウ左上から)
        private const int GreenFlagX = 404;
        private const int GreenFlagY = 84;
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;
        private const int SW_SHOWMAXIMIZED = 3;
        private const uint WM_LBUTTONDOWN = 0x201;
        private const uint WM_LBUTTONUP = 0x202;
        private const uint MK_LBUTTON = 0x1;

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow(string class_name, string window_name);

        private static Process _scratch_proc = null;

        public static Process ScratchProc
        {
            get { return _scratch_proc; }
        }

        /// <summary>
        /// Adobe AIR の更新中ならそのウィンドウ、なければ IntPtr.Zero
        /// </summary>
        public static IntPtr AdobeAIRInstallerHandle
        {
            get { return FindWindow(null, AdobeAIRInstallerTitle); }
        }

        /// <summary>
        /// Scratch 2 の実行ファイル(Program Files (x86)\Scratch 2\Scratch 2.exe)
        /// </summary>
        public static string ExePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Scratch 2", ExeName); }
        }

        /// <summary>
        /// Scratch 2 が(誰が起動したものでも)動いているか
        /// </summary>
        public static bool CheckExists()
        {
            return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(ExeName)).Length > 0;
        }

        /// <summary>
        /// プロジェクトファイル(project_path の project_name.sb2)を開いて Scratch 2 を起動する
        /// </summary>
        public static bool Start(string project_path, string project_name, bool special_mode)
        {
            string project_file = Path.Combine(project_path, Path.ChangeExtension(project_name, "sb2"));
            Program.InfoLog("Scratch.Start", "exe=\"{0}\" project=\"{1}\" special_mode={2}", ExePath, project_file, special_mode);
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(ExePath, "\"" + project_file + "\"");
                info.UseShellExecute = false;
                info.WorkingDirectory = project_path;
                _scratch_proc = Process.Start(info);
            }
            catch (Exception ex)
            {
                Program.ExceptionLog("Scratch.Start", ex);
                _scratch_proc = null;
            }
            return _scratch_proc != null;
        }

        /// <summary>
        /// 起動した Scratch が wait_ms 以内に終了したら(起動していなければ) true
        /// </summary>
        public static bool IsExited(int wait_ms)
        {
            if (_scratch_proc == null)
            {
                return true;
            }
            return _scratch_proc.WaitForExit(wait_ms);
        }

        public static void DispNormal()
        {
            ChangeWindowState(FormWindowState.Normal);
        }

        public static void DispMaximum()
        {
            ChangeWindowState(FormWindowState.Maximized);
        }

        public static void ChangeWindowState(FormWindowState state)
        {
            IntPtr hwnd = MainWindowHandle();
            if (hwnd == IntPtr.Zero)
            {
                return;
            }
            int cmd = SW_SHOWNORMAL;
            if (state == FormWindowState.Maximized)
            {
                cmd = SW_SHOWMAXIMIZED;
            }
            else if (state == FormWindowState.Minimized)
            {
                cmd = SW_SHOWMINIMIZED;
            }
            ShowWindow(hwnd, cmd);
            if (state != FormWindowState.Minimized)
            {
                SetForegroundWindow(hwnd);
            }
        }

        /// <summary>
        /// 保存せずに終了させる
        /// </summary>
        public static bool Stop()
        {
            if (_scratch_proc == null || _scratch_proc.HasExited)
            {
                return true;
            }
            try
            {
                _scratch_proc.Kill();
                return _scratch_proc.WaitForExit(5000);
            }
            catch (Exception ex)
            {
                Program.ExceptionLog("Scratch.Stop", ex);
                return false;
            }
        }

        /// <summary>
        /// 保存して閉じるよう Scratch に求め、終了したら true
        /// </summary>
        public static bool SaveAndStop()
        {
            if (_scratch_proc == null || _scratch_proc.HasExited)
            {
                return true;
            }
            _scratch_proc.CloseMainWindow();
            return _scratch_proc.WaitForExit(1000);
        }

        /// <summary>
        /// 動いている Scratch が(利用者の操作で)すべて終了するまで待つ
        /// </summary>
        public static bool WaitQuit()
        {
            while (CheckExists())
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// 終了したプロセスの情報を破棄する
        /// </summary>
        public static void CloseHandle()
        {
            if (_scratch_proc != null)
            {
                _scratch_proc.Close();
                _scratch_proc = null;
            }
        }

        /// <summary>
        /// 緑の旗をクリックする
        /// </summary>
        public static void PushGreenFlag()
        {
            IntPtr hwnd = MainWindowHandle();
            if (hwnd == IntPtr.Zero)
            {
                Program.InfoLog("PushGreenFlag", "Scratch のウィンドウがありません");
                return;
            }
            uint lparam = (uint)((GreenFlagY << 16) | GreenFlagX);
            PostMessage(hwnd, WM_LBUTTONDOWN, MK_LBUTTON, lparam);
            PostMessage(hwnd, WM_LBUTTONUP, 0, lparam);
        }

        private static IntPtr MainWindowHandle()
        {
            if (_scratch_proc == null || _scratch_proc.HasExited)
            {
                return IntPtr.Zero;
            }
            _scratch_proc.Refresh();
            return _scratch_proc.MainWindowHandle;
        }
    }
}
