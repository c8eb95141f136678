using System;
using System.IO;
using System.Text;

namespace Melvivex
{
    /// <summary>
    /// アプリケーションログ。LogPath に日付ごとのファイル(yyyyMMdd.log)と、
    /// ログイン中はユーザー別のファイル(ユーザーID_yyyyMMdd.log)に書き出す。
    /// Stop からStart までの間(アーカイブ作業中)は書き出さない。
    /// </summary>
    public static class Log
    {
        private static readonly object _lock = new object();
        private static string _log_path = null;
        private static string _user_id = string.Empty;
        private static StreamWriter _writer = null;
        private static StreamWriter _user_writer = null;

        public static string UserId
        {
            set
            {
                lock (_lock)
                {
                    CloseUserLogFile();
                    _user_id = value ?? string.Empty;
                }
            }
        }

        public static void Start(string log_path)
        {
            lock (_lock)
            {
                Directory.CreateDirectory(log_path);
                _log_path = log_path;
            }
        }

        public static void Stop()
        {
            lock (_lock)
            {
                Close(ref _writer);
                Close(ref _user_writer);
                _log_path = null;
            }
        }

        public static void CloseUserLogFile()
        {
            lock (_lock)
            {
                Close(ref _user_writer);
            }
        }

        public static void Write(string line)
        {
            lock (_lock)
            {
                if (_log_path == null)
                {
                    return;
                }
                string date = DateTime.Now.ToString("yyyyMMdd");
                WriteTo(ref _writer, Path.Combine(_log_path, date + ".log"), line);
                if (_user_id != string.Empty)
                {
                    WriteTo(ref _user_writer, Path.Combine(_log_path, _user_id + "_" + date + ".log"), line);
                }
            }
        }

        private static void WriteTo(ref StreamWriter writer, string file_name, string line)
        {
            // 日付が変わったらファイルを切り替える
            if (writer != null && ((FileStream)writer.BaseStream).Name != Path.GetFullPath(file_name))
            {
                Close(ref writer);
            }
            if (writer == null)
            {
                writer = new StreamWriter(new FileStream(file_name, FileMode.Append, FileAccess.Write, FileShare.ReadWrite), Encoding.UTF8);
                writer.AutoFlush = true;
            }
            writer.WriteLine(line);
        }

        private static void Close(ref StreamWriter writer)
        {
            if (writer != null)
            {
                writer.Close();
                writer = null;
            }
        }
    }

    /// <summary>
    /// 操作ログ。MelvivexMain.OperationLogPath に日付ごとのファイルで記録する
    /// </summary>
    public static class OperationLog
    {
        /// <summary>
        /// path が空なら LocalLogRoot の下の "OperationLog" に記録する
        /// </summary>
        public static void Start(string path)
        {
            if (path == string.Empty)
            {
                path = Path.Combine(Program.LocalLogRoot, "OperationLog");
            }
            MelvivexMain.Instance.OperationLogPath = path;
            MelvivexMain.Instance.SystemStartTime = DateTime.Now;
            MelvivexMain.Instance.OutputOperationLog("S,\"Program started.\"");
        }

        public static void Stop()
        {
            if (MelvivexMain.Instance.OperationLogPath == string.Empty)
            {
                return;
            }
            MelvivexMain.Instance.SystemEndTime = DateTime.Now;
            MelvivexMain.Instance.OutputOperationLog("E,\"Program ended.\"");
            MelvivexMain.Instance.AnalyzeLogData(MelvivexMain.Instance.ReadOperationLogFile());
        }
    }
}
