using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace Melvivex.Tests
{
    /// <summary>
    /// Temporary folders and the small files the tests give the program.
    /// </summary>
    public static class TestFiles
    {
        public static string BinFolder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "melvivex-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// A plain (not encrypted) client file, as MelvivexClientManager.Read accepts it.
        /// </summary>
        public static void WriteClientFile(string path, string client_id)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<clients>\n" +
                "  <client id=\"" + client_id + "\" name=\"Test school\">\n" +
                "    <server type=\"QS\" host=\"127.0.0.1\" />\n    <server type=\"TL\" host=\"127.0.0.1\" />\n" +
                "  </client>\n</clients>\n");
        }

        /// <summary>
        /// Reads a file the program still holds open for writing.
        /// </summary>
        public static string ReadShared(string path)
        {
            if (!File.Exists(path))
            {
                return string.Empty;
            }
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    
        /// <summary>
        /// Starts the robot stand-in (stubs/robot/robot.py) with its serial link in folder and its
        /// log lines going to log, and waits until it is up. python3 may be a shim, so the
        /// interpreter itself is started and Kill ends the robot.
        /// </summary>
        public static Process StartRobot(string folder, string options, StringBuilder log)
        {
            ProcessStartInfo query = new ProcessStartInfo("python3", "-c \"import sys;print(sys.executable)\"");
            query.UseShellExecute = false;
            query.RedirectStandardOutput = true;
            string python;
            using (Process p = Process.Start(query))
            {
                python = p.StandardOutput.ReadToEnd().Trim();
                p.WaitForExit();
            }
            string script = Path.GetFullPath(Path.Combine(BinFolder, "../../../../../stubs/robot/robot.py"));
            ProcessStartInfo info = new ProcessStartInfo(python, "\"" + script + "\" --dir \"" + folder + "\" " + options);
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardError = true;
            info.StandardErrorEncoding = Encoding.UTF8;
            info.EnvironmentVariables["PYTHONIOENCODING"] = "utf-8";
            info.EnvironmentVariables.Remove("LD_PRELOAD");
            Process robot = Process.Start(info);
            robot.ErrorDataReceived += (s, e) => { lock (log) { log.AppendLine(e.Data); } };
            robot.BeginErrorReadLine();
            for (int i = 0; i < 100; i++)
            {
                lock (log)
                {
                    if (log.ToString().Contains("pid"))
                    {
                        break;
                    }
                }
                Thread.Sleep(50);
            }
            return robot;
        }
}
}
