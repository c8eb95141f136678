using System.IO;
using System.Text;
using Xunit;

namespace Melvivex.Tests
{
    public class FtpCmdTests
    {
        private static FtpCmd NewFtpCmd()
        {
            FtpCmd ftp = new FtpCmd();
            ftp.FtpServer = "127.0.0.1";
            ftp.FtpUser = "user";
            ftp.FtpPassword = "pass";
            ftp.LocalPath = @"C:\Melvivex\data";
            ftp.RemotePath = "/upload";
            ftp.FirstFile = "first.txt";
            ftp.LastFile = "last.txt";
            ftp.Files.Add("a.sb2");
            ftp.Files.Add("b.sb2");
            return ftp;
        }

        private static string Read(string path)
        {
            return File.ReadAllText(path, Encoding.GetEncoding("shift_jis"));
        }

        /// <summary>
        /// The batch file runs the FTP client on the script (its path quoted, as it may hold a
        /// space), and the script logs in, changes folders and puts the files, first and last
        /// file around the others.
        /// </summary>
        [Fact]
        public void BatchAndPutScriptHoldTheTransferLines()
        {
            string folder = TestFiles.NewFolder();
            string cmd_file = Path.Combine(folder, "ftp.cmd");
            string script_file = Path.Combine(folder, "ftp script.txt");
            FtpCmd ftp = NewFtpCmd();

            Assert.True(ftp.CreateCommandFile(cmd_file, script_file));
            Assert.True(ftp.CreateScriptFile(FtpCmd.FileTransferType.Put, script_file));

            Assert.Equal("@echo off\nftp -s:\"" + script_file + "\"\n", Read(cmd_file).Replace("\r\n", "\n"));
            Assert.Equal(new[] { "open 127.0.0.1", "user", "pass", "", @"lcd C:\Melvivex\data", "cd /upload", "",
                "put first.txt", "put a.sb2", "put b.sb2", "put last.txt", "", "bye", "" },
                Read(script_file).Replace("\r\n", "\n").Split('\n'));
        }

        [Theory]
        [InlineData(FtpCmd.FileTransferType.Get, "get first.txt|get a.sb2|get b.sb2|get last.txt")]
        [InlineData(FtpCmd.FileTransferType.Delete, "delete a.sb2|delete b.sb2")]
        [InlineData(FtpCmd.FileTransferType.None, null)]
        [InlineData((FtpCmd.FileTransferType)9, null)]
        public void ScriptCommandsFollowTheTransferType(FtpCmd.FileTransferType type, string commands)
        {
            string script_file = Path.Combine(TestFiles.NewFolder(), "ftp.txt");
            File.WriteAllText(script_file, "old");

            bool written = NewFtpCmd().CreateScriptFile(type, script_file);

            Assert.Equal(commands != null, written);
            string text = Read(script_file).Replace("\r\n", "\n");
            Assert.Equal(commands == null ? "old" : "cd /upload\n\n" + commands.Replace('|', '\n') + "\n\nbye\n",
                commands == null ? text : text.Substring(text.IndexOf("cd /upload")));
        }
    }
}
