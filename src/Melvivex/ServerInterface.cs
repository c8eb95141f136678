/*
 * Provides one shared object for the program's server traffic: HTTPS form requests through
 * HttpUtility.SSLRequest, plain HTTP posts through WebClient, SFTP upload and download through
 * SSH.NET, and opening URLs with the shell. Most request methods follow the same path: they build
 * a UTF-8 HttpParams set, send it through RequestSSL, then cut the payload out of the reply
 * between the first "<body>\n" and the last "<br />\n" and hand it back with a trailing newline.
 * Most methods report success as a bool, pass data out through a ref string, and log exceptions
 * through Program.ExceptionLog rather than throwing them. ArrangeTransFiles writes begin and end
 * marker files, naming them with GenerateTransFileName and filling them with GetTransFileContent,
 * and returns an ordered list of file names. The only state kept across calls is the lazily
 * created instance and the SFTP timeout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Net;
using Renci.SshNet;
using Renci.SshNet.Common;
using System.Diagnostics;

namespace Melvivex
{
   // Singleton
    public class ServerInterface : IDisposable
    {

        #region IDisposable Support
        /// <summary>
        /// Set by Dispose(bool), which checks it first, so the guarded block in Dispose(bool) can
        /// run at most once per instance.
        /// </summary>
        private bool disposedValue;
        #endregion
        #region [Singleton]

        /// <summary>
        /// Holds the one shared instance. It stays null until Instance is first read.
        /// </summary>
        private static ServerInterface _Instance = null;

        /// <summary>
        /// The guarded block is empty and the disposing argument is never read, so the only effect
        /// of this method is setting disposedValue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
            }

            disposedValue = true;
        }


        /// <summary>
        /// Forwards with disposing = true. _Instance is not cleared, so Instance still returns this
        /// same object after it has been disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        public static ServerInterface Instance
        {
            get
            {
                // The instance is created on first access and reused afterwards. Because the
                // constructor is protected, this getter is the only way outside code can obtain an
                // instance.
                if (_Instance == null) _Instance = new ServerInterface();

                return _Instance;
            }
        }
        #endregion
        #region None-Static method

        /// <summary>
        /// Connection timeout in seconds for both SFTP methods, applied as new TimeSpan(0, 0,
        /// _timeout_sec). The value 4 gives 00:00:04.
        /// </summary>
        protected int _timeout_sec = 4;

        protected ServerInterface()
        {
        }

        /// <summary>
        /// Delegates to the FileManager singleton, so the meaning of the result and of overwrite
        /// comes from that class. ArrangeTransFiles calls this with overwrite = true.
        /// </summary>
        public bool WriteFile(string path, string contents, bool overwrite = true)
        {
            return FileManager.Instance.WriteFile(path, contents, overwrite);
        }

        //メソッドの追加／リクエスト
        public bool RequestSSL(string url, HttpUtility.HttpParams http_params, ref string response)
        {
            string resonse_string = string.Empty;
            // Cleared before the try block so that on every failure path the caller receives an
            // empty string rather than a stale value.
            response = string.Empty;
            try
            {
                // The using block disposes the request object even when Request throws, and that
                // exception then reaches the catch below.
                using (HttpUtility.SSLRequest sslRequest = new HttpUtility.SSLRequest())
                {
                    // サーバーに送信して応答を受け取る
                    resonse_string = sslRequest.Request(url, http_params.GetParams());
                }
                // An empty reply counts as failure, so callers never receive true together with an
                // empty response from this method.
                if (resonse_string == string.Empty) return false;

                response = resonse_string;
            }
            catch (Exception ex)
            {
                // Any exception thrown while constructing, sending or disposing the request is
                // logged here and turned into false.
                Program.ExceptionLog("RequestSSL", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Connects with a password, ensures that dir exists, and replaces each listed local file
        /// on the server under its bare file name. It returns true only when every file in the list
        /// is sent.
        /// </summary>
        public bool UploadFiles(string server, int port, string user, string password, string dir, List<string> files)
        {
            bool ret = false;

            PasswordAuthenticationMethod auther = new PasswordAuthenticationMethod(user, password);
            using (SftpClient sftpCl = new SftpClient(new ConnectionInfo(server, port, user, auther)))
            {
                try
                {
                    // The timeout must be set before Connect, because it governs the connection
                    // attempt itself.
                    sftpCl.ConnectionInfo.Timeout = new TimeSpan(0, 0, _timeout_sec);
                    sftpCl.Connect();

                    if (sftpCl.Exists(dir) == false)
                    {
                        //ファイルがなければ作成
                        sftpCl.CreateDirectory(dir);
                    }
                    // After this call, relative names such as fi.Name resolve inside dir. This is
                    // why the existence check and the upload below pass only the file name.
                    sftpCl.ChangeDirectory(dir);

                    foreach (string f in files)
                    {
                        try
                        {
                            // FileInfo is used only to take the file name, so the local folder is
                            // dropped. For example, "C:\a\x.txt" is stored as "x.txt" in dir, and
                            // two local paths that end in the same name land on the same remote
                            // file.
                            FileInfo fi = new FileInfo(f);
                            // An existing remote file is deleted before the upload, so the new
                            // stream always goes to a fresh file.
                            if (sftpCl.Exists(fi.Name)) sftpCl.DeleteFile(fi.Name);

                            using (FileStream fs = File.OpenRead(f))
                            {
                                sftpCl.UploadFile(fs, fi.Name);
                            }
                        }
                        catch (SftpPermissionDeniedException sftpex)
                        {
                            // Rethrowing ends the loop. The outer handlers then log the error
                            // again and return false, so files after the failing one are not
                            // attempted, while files already sent stay on the server.
                            Program.ExceptionLog("UploadFiles(SftpPermissionDeniedException:ef)", sftpex);
                            throw sftpex;
                        }
                        catch (Exception ex)
                        {
                            Program.ExceptionLog("UploadFiles(Exception:ef)", ex);
                            throw ex;
                        }
                    }
                    // This is reached only when the loop finishes without an exception. An empty
                    // file list therefore yields true as soon as the connection and directory
                    // steps succeed.
                    ret = true;
                }
                catch (SshOperationTimeoutException wex)
                {
                    Program.ExceptionLog("UploadFiles(SshOperationTimeoutException)", wex);
                    ret = false;
                }
                catch (System.Net.Sockets.SocketException sockete)
                {
                    int errorCode = sockete.ErrorCode;
                    Program.ExceptionLog("UploadFiles(SocketException)", sockete);
                    ret = false;
                }
                catch (Exception ex)
                {
                    Program.ExceptionLog("UploadFiles(Exception)", ex);
                    ret = false;
                }
                finally
                {
                    // Errors raised while disconnecting are logged and swallowed so they cannot
                    // replace ret. The enclosing using block disposes the client again on exit.
                    try
                    {
                        sftpCl.Disconnect();
                        sftpCl.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Program.ExceptionLog("UploadFiles(Exception) in finally", ex);
                    }
                }
            }

            return ret;
        }
        //FTPサーバからクラウドファイルのダウンロード
        public bool DownloadFiles(string server, int port, string user, string password, string dir, List<string> files)
        {
            // Starts at false, so the method returns false when none of the listed files is found
            // on the server.
            bool ret = false;

            PasswordAuthenticationMethod auther = new PasswordAuthenticationMethod(user, password);
            using (SftpClient sftpCl = new SftpClient(new ConnectionInfo(server, port, user, auther)))
            {
                try
                {
                    sftpCl.ConnectionInfo.Timeout = new TimeSpan(0, 0, _timeout_sec);
                    sftpCl.Connect();

                    // The directory is created even when downloading. A missing remote dir
                    // therefore ends up empty, nothing is downloaded, and the result is false.
                    if (sftpCl.Exists(dir) == false)
                    {
                        //ファイルがなければ作成
                        sftpCl.CreateDirectory(dir);
                    }
                    sftpCl.ChangeDirectory(dir);

                    foreach (string f in files)
                    {
                        try
                        {
                            // Only the file name is looked up remotely, while the full path f is
                            // used as the local destination.
                            FileInfo fi = new FileInfo(f);
                            // A file that is missing on the server is skipped without logging and
                            // leaves ret unchanged.
                            if (sftpCl.Exists(fi.Name))
                            {
                                // File.Create creates or truncates the local file before the
                                // transfer starts, so a download that fails midway leaves a
                                // truncated local file behind.
                                using (FileStream fs = File.Create(f))
                                {
                                    sftpCl.DownloadFile(fi.Name, fs);
                                }
                                // ret is set per file, so the final result reflects the last
                                // listed file that was either found or failed. For example, [a
                                // downloads, b is missing, c throws] gives true, then no change,
                                // then false, so the result is false. [a throws, b downloads]
                                // gives true.
                                ret = true;
                            }
                        }
                        catch (SftpPermissionDeniedException sftpex)
                        {
                            // Unlike in UploadFiles, per-file errors are not rethrown here. The
                            // loop continues with the next file after the error is logged.
                            Program.ExceptionLog("DownloadFiles(SftpPermissionDeniedException:ef)", sftpex);
                            ret = false;
                        }
                        catch (Exception ex)
                        {
                            Program.ExceptionLog("DownloadFiles(Exception:ef)", ex);
                            ret = false;
                        }
                    }
                }
                catch (SshOperationTimeoutException wex)
                {
                    Program.ExceptionLog("DownloadFiles(SshOperationTimeoutException)", wex);
                    ret = false;
                }
                catch (System.Net.Sockets.SocketException sockete)
                {
                    int errorCode = sockete.ErrorCode;
                    Program.ExceptionLog("DownloadFiles(SocketException)", sockete);
                    ret = false;
                }
                catch (Exception ex)
                {
                    Program.ExceptionLog("DownloadFiles(Exception)", ex);
                    ret = false;
                }
                finally
                {
                    try
                    {
                        sftpCl.Disconnect();
                        sftpCl.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Program.ExceptionLog("DownloadFiles(Exception) in finally", ex);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Fills an FtpCmd with the host settings and the names of the files in a local folder,
        /// then has it write a transfer script and a command file into the startup directory.
        /// </summary>
        private void CreateFtpCommand(string server)
        {
            string curDir = Application.StartupPath;
            string fileroot = "..\\..\\FtpFiles";
            string ftpuser = "cammy";
            string ftppasswd = "FTP_PASSWORD";
            string remoteroot = "/ftpdir/";
            FtpCmd.FileTransferType ftpType = FtpCmd.FileTransferType.Put;

            FtpCmd ftp = new FtpCmd();

            //+++ コマンドファイル名
            string cmdFile = string.Empty;
            cmdFile = Path.Combine(curDir, "ftpcmd.bat");
            //+++ スクリプトファイル文字コード設定
            Encoding encode = Encoding.GetEncoding("shift_jis");
            //+++ 転送スクリプトファイル名
            string scriptFile = string.Empty;
            StringBuilder sb = new StringBuilder();
            scriptFile = "ftpcmd.txt";
            //+++ ホストの設定
            ftp.FtpServer = server;
            ftp.FtpUser = ftpuser;
            ftp.FtpPassword = ftppasswd;
            ftp.RemotePath = remoteroot;
            // The local folder is the startup path combined with a relative path two levels up, so
            // its location depends on where the executable runs from.
            ftp.LocalPath = Path.Combine(curDir, fileroot);

            DirectoryInfo dirinfo = new DirectoryInfo(ftp.LocalPath);
            // GetFiles returns only top-level files, and only their names are added. Subfolders
            // are not included, and paths are resolved against ftp.LocalPath.
            foreach (FileInfo fileinfo in dirinfo.GetFiles())
            {
                ftp.Files.Add(fileinfo.Name);
            }
            // 最初と最後にパス情報と時間のファイルを付ける。既にあるファイルだったら上書きされる。
            ftp.FirstFile = "FirstSend.txt";
            ftp.LastFile = "LastSend.txt";
            // The script is written before the command file, which receives the script's name in
            // the next call.
            ftp.CreateScriptFile(ftpType, scriptFile);
            ftp.CreateCommandFile(cmdFile, scriptFile);
        }


        //ユーザアカウントのロック解除
        public bool UnlockUser(string url, string user, string client, ref string response)
        {
            // Sends user and client to url and returns the raw reply. Unlike the methods below, it
            // does not parse the body.
            response = string.Empty;
            HttpUtility.HttpParams req_params = new HttpUtility.HttpParams(Encoding.UTF8);
            req_params.AddParam("user", user);
            req_params.AddParam("client", client);
            // The MAC address is sent only in the Home edition, so other editions send two
            // parameters instead of three.
            if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
                req_params.AddParam("macaddr", MelvivexMain.Instance.LastMacAddress);

            string resp_str = string.Empty;
            if (RequestSSL(url, req_params, ref resp_str) == false)
            {
                return false;
            }

            response = resp_str;
            return true;
        }

        //ユーザIDのチェック
        public bool CheckUser(string url, string user, string pass, string client, ref string response)
        {
            // Sends the credentials and client through RequestSSL, then extracts the payload of
            // the reply.
            try
            {
                response = string.Empty;
                HttpUtility.HttpParams req_params = new HttpUtility.HttpParams(Encoding.UTF8);
                req_params.AddParam("user", user);
                req_params.AddParam("password", pass);
                req_params.AddParam("client", client);
                if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
                    req_params.AddParam("macaddr", MelvivexMain.Instance.LastMacAddress);
                string resp_str = string.Empty;
                if (RequestSSL(url, req_params, ref resp_str) == false)
                {
                    return false;
                }

                //サーバの応答から開始キーの次の文字位置を取得
                string start_key = "<body>\n";
                //サーバの応答から終了キーの前の文字位置を取得
                string end_key = "<br />\n";

                // The payload begins right after the first start key. For example,
                // "<html><body>\nOK<br />\n</body>" has the key at index 6, and adding its length
                // of 7 gives 13, which leaves "OK<br />\n</body>".
                int start_idx = resp_str.IndexOf(start_key);
                if (start_idx < 0)
                {
                    Program.ErrorLog("CheckUser", "[ERROR] Not exists start key. (user={0})", user);
                    return false;
                }
                start_idx += start_key.Length;
                //取得できた文字位置でサーバの応答から文字列を取得


                string res_work = resp_str.Substring(start_idx);
                // This is empty when the reply ends exactly at the start key.
                if (res_work == string.Empty)
                {
                    Program.ErrorLog("CheckUser", "[ERROR] Not exists strings after start key. (user={0})", user);
                    return false;
                }
                // LastIndexOf is used, so a payload may itself contain "<br />\n". For example,
                // "a<br />\nb<br />\n" yields "a<br />\nb".
                int end_idx = res_work.LastIndexOf(end_key);
                if (end_idx < 0)
                {
                    Program.ErrorLog("CheckUser", "[ERROR] Not exists end key. (user={0})", user);
                    return false;
                }
                resp_str = res_work.Substring(0, end_idx);
                // A body of exactly "<body>\n<br />\n" gives an empty payload. It is logged as an
                // invalid user and reported as false.
                if (resp_str == string.Empty)
                {
                    Program.ErrorLog("CheckUser", "[ERROR] Invalid user!! (user={0})", user);
                    return false;
                }

                StringBuilder sb_resp = new StringBuilder();
                sb_resp.Append(resp_str);
                // The newline is appended so that the caller receives "OK\n" for the example
                // above.
                sb_resp.Append('\n');

                response = sb_resp.ToString();
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions, such as those from building the parameters or reading MelvivexMain,
                // are logged and fall through to return false.
                Program.ExceptionLog("CheckUser", ex);
            }
            return false;
        }
        //ユーザログアウト
        public bool LogoutUser(string url, string client, string user, ref string response)
        {
            // Uses the same parsing as CheckUser, but sends the parameter names client_id and
            // login_id instead of client and user.
            try
            {
                response = string.Empty;
                HttpUtility.HttpParams req_params = new HttpUtility.HttpParams(Encoding.UTF8);
                req_params.AddParam("client_id", client);
                req_params.AddParam("login_id", user);
                string resp_str = string.Empty;
                if (RequestSSL(url, req_params, ref resp_str) == false)
                {
                    // This is the only parsing method that logs a transport failure itself. The
                    // others rely on RequestSSL's own logging.
                    Program.ErrorLog("LogoutUser", "[ERROR] No response from server. (user={0})", user);
                    return false;
                }

                //サーバの応答から開始キーの次の文字位置を取得
                string start_key = "<body>\n";
                //サーバの応答から終了キーの前の文字位置を取得
                string end_key = "<br />\n";

                int start_idx = resp_str.IndexOf(start_key);
                if (start_idx < 0)
                {
                    Program.ErrorLog("LogoutUser", "[ERROR] Not exists start key. (user={0})", user);
                    return false;
                }
                start_idx += start_key.Length;
                //取得できた文字位置でサーバの応答から文字列を取得
                string res_work = resp_str.Substring(start_idx);
                if (res_work == string.Empty)
                {
                    Program.ErrorLog("LogoutUser", "[ERROR] Not exists strings after start key. (user={0})", user);
                    return false;
                }
                int end_idx = res_work.LastIndexOf(end_key);
                if (end_idx < 0)
                {
                    Program.ErrorLog("LogoutUser", "[ERROR] Not exists end key. (user={0})", user);
                    return false;
                }
                resp_str = res_work.Substring(0, end_idx);
                if (resp_str == string.Empty)
                {
                    Program.ErrorLog("LogoutUser", "[ERROR] Invalid user!! (user={0})", user);
                    return false;
                }

                StringBuilder sb_resp = new StringBuilder();
                sb_resp.Append(resp_str);
                sb_resp.Append('\n');

                response = sb_resp.ToString();
                return true;
            }
            catch (Exception ex)
            {
                Program.ExceptionLog("LogoutUser", ex);
            }
            return false;
        }


        //トランスファーファイルの作成
        public enum TransTiming
        {
            /// <summary>
            /// None has no prefix, so GenerateTransFileName returns false for it.
            /// </summary>
            None,
            Begin,
            End,
        };


        //  成否はbool型の戻り値で返す（trueが成功）
        public bool GenerateTransFileName(TransTiming timing, string id, string serial, ref string file_name)
        {
            // Builds a marker file name from the timing prefix, the id and the serial, joined with
            // underscores.
            string str_timing = string.Empty;
            StringBuilder sb = new StringBuilder();

            // Begin maps to "TXB" and End maps to "TXE". Any other value returns false and leaves
            // file_name untouched.
            if (timing == TransTiming.Begin)
            {
                str_timing = "TXB";
            }
            else if (timing == TransTiming.End)
            {
                str_timing = "TXE";
            }
            else
            {
                return false;
            }

            sb.Append(str_timing);
            sb.Append(id);
            sb.Append(serial);
            sb.Append(".txt");
            // For example, Begin with id "u1" and serial "S" gives "TXB_u1_S.txt". Only this
            // formatted string is returned through file_name.
            file_name = string.Format("{0}_{1}_{2}.{3}", str_timing, id, serial, "txt");
            return true;
        }


        /// <summary>
        /// Builds the text written into both marker files. It contains the id, then the timestamp
        /// in 24-hour time with milliseconds, then each path in the order given, with each entry on
        /// its own line ending in Environment.NewLine.
        /// </summary>
        public string GetTransFileContent(string id, DateTime timestamp, List<string> files)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(id);
            sb.AppendLine(timestamp.ToString("yyyy/MM/dd HH:mm:ss.fff"));
            foreach(string path in files)
            {
                sb.AppendLine(path);
            }

            return sb.ToString();
        }

        //  成否はbool型の戻り値で返す（trueが成功）
        public bool ArrangeTransFiles(string id, DateTime timestamp, string file_root_dir, List<string> files, ref List<string> send_file_list)
        {
            string file_content = string.Empty;
            string file_name_begin = string.Empty;
            string file_name_end = string.Empty;

            // The serial has a precision of one second. Two calls with the same id within the same
            // second produce the same names, and because WriteFile is called with overwrite =
            // true, the second call replaces the first call's files.
            string serial = timestamp.ToString("yyyyMMddHHmmss");
            //ファイル内容
            file_content = this.GetTransFileContent(id, timestamp, files); 

            //送信ファイルリストを初期化
            send_file_list.Clear();

            // send_file_list has already been cleared at this point, so every failure return
            // leaves the caller with an empty list. The list must not be null, because Clear is
            // called on it outside any try block.
            if (this.GenerateTransFileName(TransTiming.Begin, id, serial, ref file_name_begin) == false)
            {
                return false;
            }

            //BEGINファイル書き込み
            if (this.WriteFile(Path.Combine(file_root_dir, file_name_begin), file_content, true) == false)
            {
                return false;
            }

            // The end file is written only after the begin file was written successfully, and both
            // files receive identical content.
            if (this.GenerateTransFileName(TransTiming.End, id, serial, ref file_name_end) == false)
            {
                return false;
            }

            //ENDファイル書き込み
            if (this.WriteFile(Path.Combine(file_root_dir, file_name_end), file_content, true) == false)
            {
                return false;
            }

            //送信するファイルパスリストにBEGINとENDのファイル名はテンポラリから以外を使って格納する
            send_file_list.Add(file_name_begin);
            // The resulting order is the begin name, then the files exactly as passed in, then the
            // end name. For two files, the list has four entries.
            foreach (string file in files)
            {
                send_file_list.Add(file);
            }
            send_file_list.Add(file_name_end);

            return true;
        }

        //未読メールの確認
        public bool CheckNotice(string url, string user, string client, ref string response)
        {
            // Sends user and client through RequestSSL and extracts the payload between the first
            // "<body>\n" and the last "<br />\n", with the same rules as CheckUser.
            try
            {
                response = string.Empty;
                HttpUtility.HttpParams req_params = new HttpUtility.HttpParams(Encoding.UTF8);
                req_params.AddParam("user", user);
                req_params.AddParam("client", client);
                string resp_str = string.Empty;
                if (RequestSSL(url, req_params, ref resp_str) == false)
                {
                    return false;
                }

                //サーバの応答から開始キーの次の文字位置を取得
                string start_key = "<body>\n";
                //サーバの応答から終了キーの前の文字位置を取得
                string end_key = "<br />\n";

                int start_idx = resp_str.IndexOf(start_key);
                if (start_idx < 0)
                {
                    Program.ErrorLog("CheckNotice", "[ERROR] Not exists start key. (user={0})", user);
                    return false;
                }
                start_idx += start_key.Length;
                //取得できた文字位置でサーバの応答から文字列を取得


                string res_work = resp_str.Substring(start_idx);
                if (res_work == string.Empty)
                {
                    Program.ErrorLog("CheckUser", "[ERROR] Not exists strings after start key. (user={0})", user);
                    return false;
                }
                int end_idx = res_work.LastIndexOf(end_key);
                if (end_idx < 0)
                {
                    Program.ErrorLog("CheckNotice", "[ERROR] Not exists end key. (user={0})", user);
                    return false;
                }
                resp_str = res_work.Substring(0, end_idx);
                if (resp_str == string.Empty)
                {
                    Program.ErrorLog("CheckNotice", "[ERROR] Invalid user!! (user={0})", user);
                    return false;
                }

                StringBuilder sb_resp = new StringBuilder();
                sb_resp.Append(resp_str);
                sb_resp.Append('\n');

                response = sb_resp.ToString();
                return true;
            }
            catch (Exception ex)
            {
                Program.ExceptionLog("CheckNotice", ex);
            }
            return false;
        }

        //未読メールの取得
        public bool GetNotice(string url, string user, string client, ref string response)
        {
            // Sends the same two parameters as CheckNotice and parses the reply in the same way.
            // The only difference between the two is the url the caller passes.
            try
            {
                response = string.Empty;
                HttpUtility.HttpParams req_params = new HttpUtility.HttpParams(Encoding.UTF8);
                req_params.AddParam("user", user);
                req_params.AddParam("client", client);
                string resp_str = string.Empty;
                if (RequestSSL(url, req_params, ref resp_str) == false)
                {
                    return false;
                }

                //サーバの応答から開始キーの次の文字位置を取得
                string start_key = "<body>\n";
                //サーバの応答から終了キーの前の文字位置を取得
                string end_key = "<br />\n";

                int start_idx = resp_str.IndexOf(start_key);
                if (start_idx < 0)
                {
                    Program.ErrorLog("CheckNotice", "[ERROR] Not exists start key. (user={0})", user);
                    return false;
                }
                start_idx += start_key.Length;
                //取得できた文字位置でサーバの応答から文字列を取得


                string res_work = resp_str.Substring(start_idx);
                if (res_work == string.Empty)
                {
                    Program.ErrorLog("CheckUser", "[ERROR] Not exists strings after start key. (user={0})", user);
                    return false;
                }
                int end_idx = res_work.LastIndexOf(end_key);
                if (end_idx < 0)
                {
                    Program.ErrorLog("CheckNotice", "[ERROR] Not exists end key. (user={0})", user);
                    return false;
                }
                resp_str = res_work.Substring(0, end_idx);
                if (resp_str == string.Empty)
                {
                    Program.ErrorLog("CheckNotice", "[ERROR] Invalid user!! (user={0})", user);
                    return false;
                }

                StringBuilder sb_resp = new StringBuilder();
                sb_resp.Append(resp_str);
                sb_resp.Append('\n');

                response = sb_resp.ToString();
                return true;
            }
            catch (Exception ex)
            {
                Program.ExceptionLog("CheckNotice", ex);
            }
            return false;
        }

        //動作ロボットの初期動作完了のチェック
        public bool CheckRobotInitEnd(string url, string address, string cmd, string val, ref string response)
        {
            // Sends address, cmd and val, then parses the reply with the same start and end keys.
            // Errors are logged with the address instead of a user.
            try
            {
                response = string.Empty;
                HttpUtility.HttpParams req_params = new HttpUtility.HttpParams(Encoding.UTF8);
                req_params.AddParam("address", address);
                req_params.AddParam("cmd", cmd);
                req_params.AddParam("val", val);
                string resp_str = string.Empty;
                if (RequestSSL(url, req_params, ref resp_str) == false)
                {
                    return false;
                }

                //サーバの応答から開始キーの次の文字位置を取得
                string start_key = "<body>\n";
                //サーバの応答から終了キーの前の文字位置を取得
                string end_key = "<br />\n";

                int start_idx = resp_str.IndexOf(start_key);
                if (start_idx < 0)
                {
                    Program.ErrorLog("CheckRobotInitEnd", "[ERROR] Not exists start key. (address={0})", address);
                    return false;
                }
                start_idx += start_key.Length;
                //取得できた文字位置でサーバの応答から文字列を取得


                string res_work = resp_str.Substring(start_idx);
                if (res_work == string.Empty)
                {
                    Program.ErrorLog("CheckRobotInitEnd", "[ERROR] Not exists strings after start key. (address={0})", address);
                    return false;
                }
                int end_idx = res_work.LastIndexOf(end_key);
                if (end_idx < 0)
                {
                    Program.ErrorLog("CheckRobotInitEnd", "[ERROR] Not exists end key. (address={0})", address);
                    return false;
                }
                resp_str = res_work.Substring(0, end_idx);
                if (resp_str == string.Empty)
                {
                    Program.ErrorLog("CheckRobotInitEnd", "[ERROR] Invalid user!! (address={0})", address);
                    return false;
                }

                StringBuilder sb_resp = new StringBuilder();
                sb_resp.Append(resp_str);
                sb_resp.Append('\n');

                response = sb_resp.ToString();
                return true;
            }
            catch (Exception ex)
            {
                Program.ExceptionLog("CheckRobotInitEnd", ex);
            }
            return false;
        }

        //テキストファイルの取得
        public bool RequsetHTTP(string url, string post_data, ref string response)
        {
            // Posts post_data as a UTF-8 form body with WebClient and returns the reply as is,
            // without any body parsing.
            try
            {
                response = string.Empty;
                //要求に対する応答のＵＲＬメッセージを返す

                Encoding enc = System.Text.Encoding.UTF8;
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = enc;
                    wc.Headers["Content-Type"] = "application/x-www-form-urlencoded";

                    // UploadString sends a POST by default. WebClient raises a WebException for
                    // error status codes, and that exception ends up in the catch below as false.
                    string res_str = wc.UploadString(url, post_data);
                    response = res_str;
                }
                // Unlike RequestSSL, an empty reply still counts as success here.
                return true;
            }
            catch (Exception ex)
            {
                Program.ExceptionLog("RequsetHTTP", ex);
                return false;
            }
        }

        //ローカル設定ファイルの取得
        public bool DownloadLocalSettings(string url, string client, string user, ref string response)
        {
            // Posts an empty body to url through RequsetHTTP and passes the raw reply back. The
            // client and user arguments are not sent.
            try
            {
                //URLパラメータの生成
                string post_data = string.Empty;
                response = string.Empty;

                if (this.RequsetHTTP(url, post_data, ref response) == false)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Program.ExceptionLog("DownloadLocalSettings", ex);
            }
            return false;
        }




        #region エントリーユーザ（仮登録ユーザ）確認サーバ処理
        // FOR EntryUserSystem

        //仮登録ユーザチェック
        public bool CheckEntryUser(string url, string mac_addr, ref string response)
        {
            // Sends only the MAC address, then parses the reply with the same start and end keys
            // as the other checks.
            try
            {
                response = string.Empty;
                HttpUtility.HttpParams req_params = new HttpUtility.HttpParams(Encoding.UTF8);
                req_params.AddParam("macaddr", mac_addr);
                string resp_str = string.Empty;
                if (RequestSSL(url, req_params, ref resp_str) == false)
                {
                    return false;
                }

                //サーバの応答から開始キーの次の文字位置を取得
                string start_key = "<body>\n";
                //サーバの応答から終了キーの前の文字位置を取得
                string end_key = "<br />\n";

                int start_idx = resp_str.IndexOf(start_key);
                if (start_idx < 0)
                {
                    Program.ErrorLog("CheckEntryUser", "[ERROR] Not exists start key. (MAC Address={0})", mac_addr);
                    return false;
                }
                start_idx += start_key.Length;
                //取得できた文字位置でサーバの応答から文字列を取得


                string res_work = resp_str.Substring(start_idx);
                if (res_work == string.Empty)
                {
                    Program.ErrorLog("CheckEntryUser", "[ERROR] Not exists strings after start key. (MAC Address={0})", mac_addr);
                    return false;
                }
                int end_idx = res_work.LastIndexOf(end_key);
                if (end_idx < 0)
                {
                    Program.ErrorLog("CheckEntryUser", "[ERROR] Not exists end key. (MAC Address={0})", mac_addr);
                    return false;
                }
                resp_str = res_work.Substring(0, end_idx);
                if (resp_str == string.Empty)
                {
                    Program.ErrorLog("CheckEntryUser", "[ERROR] Invalid user!! (MAC Address={0})", mac_addr);
                    return false;
                }

                StringBuilder sb_resp = new StringBuilder();
                sb_resp.Append(resp_str);
                sb_resp.Append('\n');

                response = sb_resp.ToString();
                return true;
            }
            catch (Exception ex)
            {
                Program.ExceptionLog("CheckEntryUser", ex);
            }
            return false;
        }
        #endregion


        #region エントリーユーザ（仮登録ユーザ）確認サーバ用ブラウザ操作処理
        // FOR EntryUserSystem

        public bool Navigate(string url, Dictionary<string, string> post_params)
        {
            // Joins the entries of post_params into a key=value string, Base64-encodes it into a
            // single p query parameter, and opens the resulting URL through the shell.
            try
            {
                string post_data = string.Empty;


                // A null or empty dictionary leaves post_data empty, so the URL is opened
                // unchanged.
                if (post_params != null)
                {
                    // Pairs are joined in dictionary enumeration order, with keys and values
                    // inserted as given. For example, {cmd: a, macaddr: b} gives
                    // "cmd=a&macaddr=b".
                    foreach (string key in post_params.Keys)
                    {
                        string value = post_params[key];
                        if (post_data != String.Empty)
                        {
                            post_data += "&";
                        }

                        post_data += string.Format("{0}={1}", key, value);
                    }
                }

                string full_url = url;
                if (post_data != string.Empty)
                {
                    // ASCII encoding turns any non-ASCII character into '?' before the Base64
                    // step, so such characters do not survive the round trip.
                    string base64_p = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(post_data));
                    full_url += "?p=";
                    full_url += base64_p;
                }


                // The URL is handed to the shell, which opens it with the registered handler.
                // Returning true means only that Process.Start returned, not that the page loaded.
                Process.Start(full_url);
                return true;
            }
            catch (Exception ex)
            {
                Program.ExceptionLog("DownloadLocalSettings", ex);
            }
            return false;
        }

        /// <summary>
        /// Builds the two fixed parameters cmd and macaddr and passes them to Navigate, which opens
        /// the URL.
        /// </summary>
        public bool NavigateEntryUser(string url, string cmd, string mac_addr)
        {
            try
            {
                //URLパラメータの生成
                Dictionary<string, string> post_params = new Dictionary<string, string>();
                post_params["cmd"] = cmd;
                post_params["macaddr"] = mac_addr;

                if (this.Navigate(url, post_params) == false)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Program.ExceptionLog("DownloadLocalSettings", ex);
            }
            return false;
        }
        #endregion



        //購入履歴の取得
        public bool GetPurchacedList(string url, string client, string user, ref string response)
        {
            // Sends client and user both as parameters and in the query string, then parses the
            // reply like CheckUser. Errors in the parsing steps are logged under the CheckUser
            // label.
            try
            {
                HttpUtility.HttpParams req_params = new HttpUtility.HttpParams(Encoding.UTF8);
                req_params.AddParam("client", client);
                req_params.AddParam("user", user);
                // "?" is appended directly to url, so url is expected to have no query string of
                // its own. For example, url "X" with client "c" and user "u" becomes
                // "X?sch=c&stu=u".
                string target_url = url + string.Format("?sch={0}&stu={1}", client, user);
                response = string.Empty;
                string resp_str = string.Empty;
                if (RequestSSL(target_url, req_params, ref resp_str) == false)
                {
                    return false;
                }

                //サーバの応答から開始キーの次の文字位置を取得
                string start_key = "<body>\n";
                //サーバの応答から終了キーの前の文字位置を取得
                string end_key = "<br />\n";

                int start_idx = resp_str.IndexOf(start_key);
                if (start_idx < 0)
                {
                    Program.ErrorLog("CheckUser", "[ERROR] Not exists start key. (user={0})", user);
                    return false;
                }
                start_idx += start_key.Length;
                //取得できた文字位置でサーバの応答から文字列を取得


                string res_work = resp_str.Substring(start_idx);
                if (res_work == string.Empty)
                {
                    Program.ErrorLog("CheckUser", "[ERROR] Not exists strings after start key. (user={0})", user);
                    return false;
                }
                int end_idx = res_work.LastIndexOf(end_key);
                if (end_idx < 0)
                {
                    Program.ErrorLog("CheckUser", "[ERROR] Not exists end key. (user={0})", user);
                    return false;
                }
                resp_str = res_work.Substring(0, end_idx);
                if (resp_str == string.Empty)
                {
                    Program.ErrorLog("CheckUser", "[ERROR] Invalid user!! (user={0})", user);
                    return false;
                }

                StringBuilder sb_resp = new StringBuilder();
                sb_resp.Append(resp_str);
                sb_resp.Append('\n');

                response = sb_resp.ToString();
                return true;
            }
            catch (Exception ex)
            {
                Program.ExceptionLog("DownloadLocalSettings", ex);
            }
            return false;
        }
        #endregion

    }
}
