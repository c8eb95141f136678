/*
 * Holds the current project's state in static fields and prepares a working copy of its base file.
 * Setting BaseName builds two .sb2 paths: the base file under PathDefault and the work file under
 * PathWork, so both directories must be assigned first. MakeWork copies the base file when no work
 * file exists. When a work file exists but differs in length or last write time, the user chooses
 * between keeping it and overwriting it from the base.
 */
using CommonModels;
using System;
using System.Windows.Forms;

namespace Melvivex {
    public static class ProjectFile {
        private static CourseInfo.UnitInfo _CurUnitInfo;
        public static CourseInfo.UnitInfo CurUnitInfo {
            get {
                return _CurUnitInfo;
            }
            set {
                _CurUnitInfo = value;
            }
        }
        private static DateTime _Start;
        public static DateTime Start {
            get {
                return _Start;
            }
            set {
                _Start = value;
            }
        }
        private static string _Title;
        public static string Title {
            get {
                return _Title;
            }
            set {
                _Title = value;
            }
        }
        private static string _PathDefault;    // パス初期値
        public static string PathDefault {
            get {
                return _PathDefault;
            }
            set {
                _PathDefault = value;
            }
        }
        private static string _PathWork;       // PathWork
        public static string PathWork {
            get {
                return _PathWork;
            }
            set {
                _PathWork = value;
            }
        }
        private static string _PathMe;       // PathMe
        public static string PathMe {
            get {
                return _PathMe;
            }
            set {
                _PathMe = value;
            }
        }
		private static string _PathAnswer;       // PathAnswer
		public static string PathAnswer {
			get {
				return _PathAnswer;
			}
			set {
				_PathAnswer = value;
			}
		}
        private static string _PathIcon;       // PathIcon
        public static string PathIcon {
            get {
                return _PathIcon;
            }
            set {
                _PathIcon = value;
            }
        }
        private static string _OrgBaseName;       // 当初のBaseName
        private static string _BaseName;       // 作成時のBaseName（読み込みたい作品名）
        public static string BaseName {
            get {
                return _BaseName;
            }
            set {
                // Setting goes through SetBaseName, which also resets WorkName and recomputes both
                // file paths; assigning WorkName later does not change the stored work file path.
                SetBaseName(value);
            }
        }
        private static string _UserId;       // UserId
        public static string UserId {
            get {
                return _UserId;
            }
            set {
                _UserId = value;
            }
        }
        private static string _WorkName;       // 編集名（保存する作品名）
        public static string WorkName {
            get {
                return _WorkName;
            }
            set {
                _WorkName = value;
            }
        }
        // ベース教材ファイルはBaseNameを使用し、作業ファイルはWorkNameを使用する

        private static string _BaseFile;
        private static string _WorkFile;
        /// <summary>
        /// Replaces or adds the sb2 extension and joins the result to PathDefault; for example,
        /// PathDefault C:\base and "lesson1" give C:\base\lesson1.sb2, and a null PathDefault makes
        /// Path.Combine throw.
        /// </summary>
        private static string MakeFullPathDefault(string fileName) {
            string fullPath = "";
            fullPath = fileName;
            fullPath = System.IO.Path.ChangeExtension(fullPath, "sb2");
            fullPath = System.IO.Path.Combine(_PathDefault, fullPath);
            return fullPath;
        }
        /// <summary>
        /// Works like MakeFullPathDefault but is rooted at PathWork, so "lesson1.txt" with PathWork
        /// C:\work gives C:\work\lesson1.sb2.
        /// </summary>
        private static string MakeFullPathWork(string fileName) {
            string fullPath = "";
            fullPath = fileName;
            fullPath = System.IO.Path.ChangeExtension(fullPath, "sb2");
            fullPath = System.IO.Path.Combine(_PathWork, fullPath);
            return fullPath;
        }
        private static void SetBaseName(string baseName) {
            _OrgBaseName = baseName;
            _BaseName = baseName;
            // The work name starts equal to the base name, so the work file has the base file's
            // name in the other directory.
            _WorkName = baseName;
            _BaseFile = MakeFullPathDefault(_BaseName);
            _WorkFile = MakeFullPathWork(_WorkName);
        }
        /// <summary>
        /// Returns true when a usable work file is in place; returns false when the user closes the
        /// dialog another way or a copy fails, in which case the exception is logged.
        /// </summary>
        public static bool MakeWork() {
            bool result = false;
            if (System.IO.File.Exists(_WorkFile)) {
                System.IO.FileInfo fiBase = new System.IO.FileInfo(_BaseFile);
                System.IO.FileInfo fiWork = new System.IO.FileInfo(_WorkFile);
                // Equal length and write time count as an untouched copy, which holds because each
                // copy below stamps the work file with the base file's time.
                if (fiBase.Length != fiWork.Length || fiBase.LastWriteTime != fiWork.LastWriteTime) {
                    string lastWriteTimeText = fiWork.LastWriteTime.ToString("yyyy年MM月dd日HH:mm");
                    using (frmSelProject frm = new frmSelProject()) {
                        frm.ProjectInfo = lastWriteTimeText;
                        frm.StartPosition = FormStartPosition.CenterParent;
                        // Yes keeps the existing work file with its edits; No discards it by
                        // copying the base file over it; any other result leaves result false.
                        DialogResult rc = frm.ShowDialog();
                        if (rc == DialogResult.Yes) {
                            result = true;
                        } else if (rc == DialogResult.No) {
                            try {
                                System.IO.File.Copy(_BaseFile, _WorkFile, true);
                                // FileInfo caches the attributes it read earlier, so both objects
                                // are reloaded after the copy before the base time is read.
                                fiBase.Refresh();
                                fiWork.Refresh();
                                fiWork.LastWriteTime = fiBase.LastWriteTime; // 元ファイルの更新日時を引き継ぐ
                                result = true;
                            } catch (Exception ex) {
                                Program.ExceptionLog("MakeWork", ex, "");
                            }
                        }
                    }
                } else {
                    result = true;
                }
            } else {
                try {
                    System.IO.File.Copy(_BaseFile, _WorkFile, true);
                    System.IO.FileInfo fiBase = new System.IO.FileInfo(_BaseFile);
                    System.IO.FileInfo fiWork = new System.IO.FileInfo(_WorkFile);
                    // Stamping the base file's time lets the next MakeWork call see the two files
                    // as equal and skip the dialog.
                    fiWork.LastWriteTime = fiBase.LastWriteTime; // 元ファイルの更新日時を引き継ぐ
                    result = true;
                } catch (Exception ex) {
                    Program.ExceptionLog("MakeWork", ex, "");
                }
            }
            return result;
        }
    }
}
