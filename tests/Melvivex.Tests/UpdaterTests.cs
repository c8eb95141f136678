using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Utility;
using Xunit;

namespace Melvivex.Tests
{
    public class UpdaterTests
    {
        /// <summary>
        /// A folder served over HTTP on loopback by python3's http.server, stopped on Dispose.
        /// </summary>
        private sealed class HttpFolder : IDisposable
        {
            private readonly Process _process;
            public string Url { get; private set; }

            public HttpFolder(string folder)
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                ProcessStartInfo info = new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory \"" + folder + "\"");
                info.UseShellExecute = false;
                info.RedirectStandardError = true;
                info.RedirectStandardOutput = true;
                _process = Process.Start(info);
                _process.BeginErrorReadLine();
                _process.BeginOutputReadLine();
                Url = "http://127.0.0.1:" + port + "/";
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        using (new TcpClient("127.0.0.1", port))
                        {
                            return;
                        }
                    }
                    catch (SocketException)
                    {
                        Thread.Sleep(100);
                    }
                }
            }

            public void Dispose()
            {
                _process.Kill();
                _process.WaitForExit();
                _process.Dispose();
            }
        }

        /// <summary>
        /// The update list on the server names a newer version than the local module
        /// (Melvivex.exe's 1.0.0.0): AppUpdater downloads the module to its temp folder and puts
        /// it in the place of the old one.
        /// </summary>
        [Fact]
        public void NewerModuleOnTheServerReplacesTheOldOne()
        {
            string app = TestFiles.NewFolder();
            string site = TestFiles.NewFolder();
            File.Copy(Path.Combine(TestFiles.BinFolder, "Melvivex.exe"), Path.Combine(app, "Module.exe"));
            File.WriteAllText(Path.Combine(site, "list.csv"), "Module.exe,1.0.0.1,Module.exe\r\n");
            File.WriteAllText(Path.Combine(site, "Module.exe"), "module 1.0.0.1");

            string output;
            using (HttpFolder server = new HttpFolder(site))
            {
                output = CallerProgram.Run(app,
                    "Utility.AppUpdater updater = new Utility.AppUpdater();" +
                    "updater.TargetExe = \"Module.exe\"; updater.UpdateExe = \"CallerUpdate.exe\";" +
                    "updater.TempFileName = \"Module.exe\"; updater.TempPath = \"" + Path.Combine(app, "temp") + "\";" +
                    "updater.LocalPath = \"" + app + "\";" +
                    "updater.CheckURL = \"" + server.Url + "list.csv\"; updater.DownloadURL = \"" + server.Url + "\";" +
                    "System.Console.Write(updater.UpdateProgramProc());");
            }
            Assert.EndsWith("True", output);
            Assert.Equal("module 1.0.0.1", File.ReadAllText(Path.Combine(app, "Module.exe")));
            Assert.False(File.Exists(Path.Combine(app, "temp", "Module.exe")));
        }

        /// <summary>
        /// One manager downloads more than once, and a download the server fails is no success.
        /// </summary>
        [Fact]
        public void DownloadsAgainAndReportsAFailedDownload()
        {
            string site = TestFiles.NewFolder();
            File.WriteAllText(Path.Combine(site, "Module.exe"), "module 1.0.0.1");
            Updater.UpdateManager manager = new Updater.UpdateManager();
            Updater.ModuleInfo tmp = new Updater.ModuleInfo("Module.exe");
            tmp.Path = TestFiles.NewFolder();
            using (HttpFolder server = new HttpFolder(site))
            {
                Updater.ModuleInfo found = new Updater.ModuleInfo("Module.exe");
                found.Path = server.Url + "Module.exe";
                Updater.ModuleInfo missing = new Updater.ModuleInfo("Module.exe");
                missing.Path = server.Url + "Missing.exe";
                Assert.True(manager.Download(found, tmp));
                Assert.Equal("module 1.0.0.1", File.ReadAllText(tmp.FullPath));
                Assert.False(manager.Download(missing, tmp));
            }
        }

        /// <summary>
        /// Run as the update program, the updater copies the downloaded folder over the program's,
        /// files of subfolders that are there already included.
        /// </summary>
        [Fact]
        public void UpdateProgramReplacesFilesOfSubfolders()
        {
            string app = TestFiles.NewFolder();
            string update = Path.Combine(app, "update");
            Directory.CreateDirectory(Path.Combine(app, "sub"));
            Directory.CreateDirectory(Path.Combine(update, "sub"));
            File.WriteAllText(Path.Combine(app, "sub", "data.txt"), "old");
            File.WriteAllText(Path.Combine(update, "sub", "data.txt"), "new");

            string output = CallerProgram.Run(app,
                "Utility.AppUpdater updater = new Utility.AppUpdater();" +
                "updater.TargetExe = \"Module.exe\"; updater.UpdateExe = \"caller.exe\";" +
                "updater.LocalPath = \"" + update + "\";" +
                "System.Console.Write(updater.UpdateProgramProc());");
            Assert.EndsWith("True", output);
            Assert.Equal("new", File.ReadAllText(Path.Combine(app, "sub", "data.txt")));
        }

        [Theory]
        [InlineData("1.0.0.0", "1.0.0.1", VersionCheck.CheckResult.NewerB)]
        [InlineData("1.2.3.4", "1.10.0.0", VersionCheck.CheckResult.NewerB)]
        [InlineData("2.0.0.0", "1.9.9.9", VersionCheck.CheckResult.NewerA)]
        [InlineData("1.2", "1.2.0", VersionCheck.CheckResult.NewerB)]
        [InlineData("1.2.12b", "1.2.12a", VersionCheck.CheckResult.NewerA)]
        [InlineData("1.2.12", "1.2.12a", VersionCheck.CheckResult.NewerB)]
        [InlineData("1.2.3b", "1.2.3.1", VersionCheck.CheckResult.NewerA)]
        [InlineData("1.0.0.0", "1.0.0.0", VersionCheck.CheckResult.Same)]
        [InlineData("", "0.0.0.1", VersionCheck.CheckResult.NewerB)]
        public void VersionCheckComparesPartByPart(string a, string b, VersionCheck.CheckResult result)
        {
            Assert.Equal(result, new VersionCheck(a, b).Check());
            Assert.Equal(result == VersionCheck.CheckResult.NewerB, new Updater.UpdateManager().CheckVersion(a, b));
        }

        [Fact]
        public void VersionCheckWithoutVersionsIsSame()
        {
            Assert.Equal(VersionCheck.CheckResult.Same, new VersionCheck().Check());
        }
    }
}
