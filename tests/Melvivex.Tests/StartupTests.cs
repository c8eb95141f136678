using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Melvivex.Tests
{
    public class StartupTests
    {
        /// <summary>
        /// The program, started as a user starts it, reads its skin and client file, starts the
        /// operation log and opens the login dialog (logged by the dialog's Load handler), which
        /// deletes log files last written more than 90 days ago.
        /// </summary>
        [Fact]
        public void ProgramStartsAndOpensTheLoginDialog()
        {
            string home = TestFiles.NewFolder();
            string data = Path.Combine(home, ".local", "share", "Melvivex");
            TestFiles.WriteClientFile(Path.Combine(data, "client.enc"), "HOME----0001");
            string old = Path.Combine(data, "Log", "20000101.log");
            Directory.CreateDirectory(Path.GetDirectoryName(old));
            File.WriteAllText(old, "old");
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-91));

            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(TestFiles.BinFolder, "Melvivex.exe") + "\"");
            info.UseShellExecute = false;
            info.WorkingDirectory = home;
            info.EnvironmentVariables["HOME"] = home;
            info.EnvironmentVariables.Remove("XDG_DATA_HOME");
            using (Process process = Process.Start(info))
            {
                string log = Path.Combine(data, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log");
                string text = string.Empty;
                for (int i = 0; i < 600 && (!text.Contains("frmLogin: fmLogin_Load") || File.Exists(old)); i++)
                {
                    Thread.Sleep(100);
                    text = TestFiles.ReadShared(log);
                }
                process.Kill();
                process.WaitForExit();
                Assert.Contains("Main: Program started. Edition=Home", text);
                Assert.Contains("frmLogin: fmLogin_Load", text);
                Assert.False(File.Exists(old));
                string operation_log = File.ReadAllText(Path.Combine(data, "OperationLog", DateTime.Now.ToString("yyyyMMdd") + ".txt"));
                Assert.Contains("S,\"Program started.\"", operation_log);
            }
        }
    }
}
