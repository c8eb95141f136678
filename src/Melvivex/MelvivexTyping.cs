/*
 * Holds the typing course state as a lazily created singleton. The first Instance access builds a
 * CourseInfo and points RootPath at the program's startup folder and TypingRootPath at its typing
 * subfolder. Setup copies the current student's course name and fills the unit list from
 * TypingSettings.txt, mapping each unit to a file under the user's environment folder.
 * UpdateTypingEnv replaces the typing folder with a freshly downloaded typing.zip, fetched from
 * the host of the client manager's QS entry. Disposing clears the singleton, so the next Instance
 * access starts fresh.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Forms;
using System.Web;
using System.Management;

using System.IO.Compression;
using Microsoft.Win32;

using Utility;
using CommonModels;

namespace Melvivex
{
    public class MelvivexTyping : System.IDisposable
    {
        /// <summary>
        /// Set to null by Destroy, so the next Instance access builds and initialises a new object.
        /// </summary>
        private static MelvivexTyping _Instance;

        /// <summary>
        /// Guards Dispose so Destroy runs at most once per object, whether it is reached from
        /// Dispose or from the finalizer.
        /// </summary>
        private bool _disposed = false;

        private CourseInfo _CourseInfo;

        private TransparentManager _manager;

        /// <summary>
        /// Instance property.
        /// </summary>
        public static MelvivexTyping Instance
        {
            get
            {
                // Initialize runs right after construction, so Course is set and the paths point
                // at the startup folder for any object reached through Instance.
                if (_Instance == null)
                {
                    _Instance = new MelvivexTyping();
                    _Instance.Initialize();
                }
                return _Instance;
            }
        }

        private string _root_path = string.Empty;
        private string _typing_root_path = string.Empty;

        /// <summary>
        /// Constructor.
        /// </summary>
        protected MelvivexTyping()
        {
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~MelvivexTyping()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Excute when finished to use it.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Releases resources used by this instance.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged
        /// resources.</param>
        protected void Dispose(bool disposing)
        {
            // The disposing flag is not consulted. Both the finalizer and Dispose lead to Destroy,
            // and _disposed limits it to one call per object.
            if (!this._disposed)
            {
                this.Destroy();
                this._disposed = true;
            }
        }

        public string RootPath
        {
            get
            {
                return _root_path;
            }
            set
            {
                _root_path = value;
            }
        }

        public string TypingRootPath
        {
            get
            {
                return _typing_root_path;
            }
            set
            {
                _typing_root_path = value;
            }
        }

        /// <summary>
        /// TypingRootPath is always derived from the root, so a root X gives X\typing. Setting
        /// RootPath alone leaves TypingRootPath unchanged.
        /// </summary>
        public void SetPath(string root_path)
        {
            this.RootPath = root_path;
            this.TypingRootPath = Path.Combine(this.RootPath, "typing");
        }

        public bool Initialize()
        {
            this.Course = new CourseInfo();

            this.SetPath(System.Windows.Forms.Application.StartupPath);

            return true;
        }

        /// <summary>
        /// Destroys this instance.
        /// </summary>
        public void Destroy()
        {
            _Instance = null;
        }

        /// <summary>
        /// Course property.
        /// </summary>
        public CourseInfo Course
        {
            get { return _CourseInfo; }
            set { _CourseInfo = value; }
        }

        /// <summary>
        /// Returns false only when the settings file is missing. Malformed lines are skipped, and
        /// units whose environment file does not exist are logged but kept, so a true result can
        /// still come with a short or incomplete list.
        /// </summary>
        public bool LoadUnitList(string setting_filepath)
        {
            // This clears the shared instance's list, which is the one filled below, so a missing
            // settings file leaves that list empty.
            Instance.Course.UnitList.Clear();

            // タイピング設定ファイル(TypingSettings.txt)の存在チェック
            if (!File.Exists(setting_filepath))
            {
                Program.ErrorLog("LoadUnitList", "Not exists typing setting file(\"{0}\")", setting_filepath);
                return false;
            }

            // The environment folder depends on the current UserId, so unit files resolve under
            // that user's folder.
            string env_path = string.Empty;

            // 迅夢環境フォルダのフルパスを取得する
            env_path = MelvivexMain.Instance.GetQumenvArchiveFileDir(MelvivexMain.Instance.UserId);

            // 設定ファイルからユニット一覧リストを取得する
            string setting_data = string.Empty;
            // The whole file is read as UTF-8 and the reader is closed before any parsing.
            using (System.IO.StreamReader reader = new StreamReader(setting_filepath, Encoding.UTF8))
            {
                setting_data = reader.ReadToEnd();
            }

            // "\r\n"の部分を"\n"にして行ごとに分割する
            string[] setting_lines = setting_data.Replace("\r", "").Split('\n');
            foreach (string line in setting_lines)
            {
                int val = 0;
                CourseInfo.UnitInfo unit = null;
                unit = new CourseInfo.UnitInfo();
                string[] item_list = line.Split(',');
                if (item_list.Length >= 5
                    && int.TryParse(item_list[0], out val) == true     // 1つ目の要素（level）
                    )
                {
                    unit.Level = val;
                    if (int.TryParse(item_list[1], out val) == true    // 2つ目の要素（unit_no）
                        )
                    {
                        unit.UnitNo = val;
                        unit.Title = item_list[2];
                        unit.SubTitle = item_list[3];
                        string qumenv_path = string.Empty;
                        qumenv_path = Path.Combine(env_path, "typing", item_list[4]);
                        unit.SB2File = qumenv_path;
                        Instance.Course.UnitList.Add(unit);
                    }
                }
            }

            // 迅夢環境ファイルの存在チェック
            bool ret = false;
            // Missing environment files are only logged: they neither remove the unit from the
            // list nor change the value this method returns.
            foreach (CourseInfo.UnitInfo unit in Instance.Course.UnitList)
            {
                if (!string.IsNullOrEmpty(unit.SB2File) && File.Exists(unit.SB2File) == false)
                {
                    ret = true;
                    Program.ErrorLog("LoadUnitList", "SB2File not exists at typing(file:\"{0}\")", unit.SB2File);
                }
            }

            // ソート順に並び替えする
            Instance.Course.UnitList.Sort((a, b) => a.UnitNo - b.UnitNo);

            // The list was sorted by UnitNo just above. List.Sort is not stable, so units that
            // share a unit number may come out in any order.
            return true;
        }

        /// <summary>
        /// セットアップ処理
        /// </summary>
        public bool Setup()
        {
            // タイピングユニット情報を取得する
            Instance.Course.CourseName = Melvivex.MelvivexMain.Instance.CurrentLocalStudentInfo.CourseName;

            // タイピング設定ファイルを取得する
            string setting_file = Path.Combine(TypingRootPath, "TypingSettings.txt");

            // ユニット情報の一覧を取得する
            if (LoadUnitList(setting_file) != true)
            {
                // Setup fails only when TypingSettings.txt is absent from TypingRootPath, and by
                // then the course name has already been replaced.
                return false;
            }

            return true;
        }

        /// <summary>
        /// The manager is created on first access with the Scratch 2 process as its target, so the
        /// null checks in the start and end methods always pass.
        /// </summary>
        public TransparentManager TransparentManager
        {
            get
            {
                if (_manager == null)
                {
                    _manager = new TransparentManager();
                    _manager.TargetName = "Scratch 2.exe";
                }
                return _manager;
            }
        }

        /// <summary>
        /// Starting uses the StageFull form type. Ending only sets Enabled to false and keeps the
        /// same object for later reuse.
        /// </summary>
        public void StartTransparentManager()
        {
            if (TransparentManager != null)
                TransparentManager.Start(TransparentManager.FormType.StageFull);
        }

        public void EndTransparentManager()
        {
            if (TransparentManager != null)
                TransparentManager.Enabled = false;
        }

        /// <summary>
        /// アーカイブファイルのダウンロード
        /// </summary>
        /// <param name="archive_file"></param>
        protected bool DownloadArchiveFile(string archive_file)
        {
            // インターネットに接続されているかどうかチェックする
            if (MelvivexMain.Instance.ConnectableToInternet() != true)
                return false;

            string user = "";
            string pass = "";
            string remote_dir = "";
            int port_no = 0;
            user = "sftp-user";
            pass = "<sftp-password>";
            // The host comes from the "QS" server entry of the client file. It is an empty string
            // if MelvivexClientManager.Read has not loaded that entry.
            string server_name = MelvivexClientManager.Instance.GetClientServerInfoHost("QS");
            // Connects on port 22 to the remote folder /ftpdir/qumenv/typing/, passing the
            // received path as the only file in the list.
            port_no = 22;
            remote_dir = string.Format("/ftpdir/{0}/{1}/", "qumenv", "typing");
            List<string> files = new List<string>() { archive_file };

            // Success depends on DownloadFiles alone, and the method does not check that the file
            // now exists locally.
            if (ServerInterface.Instance.DownloadFiles(server_name, port_no, user, pass, remote_dir, files) != true)
                return false;
            return true;
        }

        /// <summary>
        /// The Home edition returns true at once and leaves the typing folder untouched. In other
        /// editions, true means the archive was downloaded, extracted and then deleted.
        /// </summary>
        public bool UpdateTypingEnv()
        {
            if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
                return true;    // ホーム版は対象外（Wimaxダウンロードを使用するため除外する）

            string archive_file = string.Empty;
            string binary_file = string.Empty;

            archive_file = "typing.zip";

            // 迅夢環境フォルダのフルパスを取得する
            binary_file = System.IO.Path.Combine(RootPath, archive_file);

            // 迅夢環境ファイルを事前に削除しておく
            if (System.IO.File.Exists(binary_file) == true)
                System.IO.File.Delete(binary_file);

            // 迅夢環境ファイルをダウンロードする
            if (DownloadArchiveFile(binary_file) != true) return false;

            // ダウンロードした迅夢環境ファイルを解凍する
            if (Directory.Exists(TypingRootPath))
                Utility.FileUtil.DeleteDirectory(TypingRootPath, true);
            // The old typing folder is removed only after the download succeeded, so a failed
            // download leaves the previous environment in place. A failed extraction (already
            // logged) fails the update.
            try
            {
                // The archive is extracted into RootPath, not TypingRootPath, so the typing folder
                // exists again only if the archive itself contains it. If extraction fails, the
                // old folder is already gone and typing.zip stays on disk.
                Utility.ZipFileWrapper.Extract(RootPath, binary_file);
            }
            catch (Exception)
            {
                return false;
            }

            // ダウンロードした迅夢環境ファイルを削除する
            if (System.IO.File.Exists(binary_file) == true)
                System.IO.File.Delete(binary_file);

            return true;
        }
    }
}
