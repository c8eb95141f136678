using Melvivex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Utility
{
	public class AppUpdater
	{
		public delegate void StartDownloadDelegate();

		public delegate void EndDownloadDelegate();

		public const string EXT_EXE = ".exe";

		public const string EXT_ZIP = ".zip";

		private string _temp_name = string.Empty;

		private string _target_name = string.Empty;

		private string _update_exe = string.Empty;

		private string _local_path = string.Empty;

		private string _temp_path = string.Empty;

		private string _check_url = string.Empty;

		private string _download_url = string.Empty;

		private Dictionary<string, VerInfo> _ver_info;

		private StartDownloadDelegate _on_start_download;

		private EndDownloadDelegate _on_end_download;

		public string TempFileName
		{
			get
			{
				return _temp_name;
			}
			set
			{
				_temp_name = value;
			}
		}

		public string TargetExe
		{
			get
			{
				return _target_name;
			}
			set
			{
				_target_name = value;
			}
		}

		public string UpdateExe
		{
			get
			{
				return _update_exe;
			}
			set
			{
				_update_exe = value;
			}
		}

		public string LocalPath
		{
			get
			{
				return _local_path;
			}
			set
			{
				_local_path = value;
			}
		}

		public string TempPath
		{
			get
			{
				return _temp_path;
			}
			set
			{
				_temp_path = value;
			}
		}

		public string CheckURL
		{
			get
			{
				return _check_url;
			}
			set
			{
				_check_url = value;
			}
		}

		public string DownloadURL
		{
			get
			{
				return _download_url;
			}
			set
			{
				_download_url = value;
			}
		}

		public Dictionary<string, VerInfo> VerInfoItem
		{
			get
			{
				if (_ver_info == null)
				{
					_ver_info = new Dictionary<string, VerInfo>();
				}
				return _ver_info;
			}
		}

		public StartDownloadDelegate OnStartDownload
		{
			get
			{
				return _on_start_download;
			}
			set
			{
				_on_start_download = value;
			}
		}

		public EndDownloadDelegate OnEndDownload
		{
			get
			{
				return _on_end_download;
			}
			set
			{
				_on_end_download = value;
			}
		}

		protected void UpdateAndRestart(string target_exe_name, string base_folder, string target_folder)
		{
			string text = Path.Combine(target_folder, target_exe_name);
			DirectoryInfo directoryInfo = new DirectoryInfo(base_folder);
			FileInfo[] files = directoryInfo.GetFiles("*", SearchOption.AllDirectories);
			foreach (FileInfo fileInfo in files)
			{
				// Files of subfolders keep their relative path, as DirectoryCopy copies them there.
				string path2 = Path.Combine(target_folder, fileInfo.FullName.Substring(directoryInfo.FullName.Length).TrimStart(Path.DirectorySeparatorChar));
				if (File.Exists(path2))
				{
					File.Delete(path2);
				}
			}
			FileUtil.DirectoryCopy(base_folder, target_folder, true);
			if (File.Exists(text))
			{
				FileUtil.DeleteDirectory(base_folder, false);
				Updater.UpdateManager updateManager = new Updater.UpdateManager();
				string version = updateManager.GetVersion(Path.Combine(Application.StartupPath, TargetExe));
				string message = string.Empty;
				message = "PCソフト を Ver." + version + " に\r\nバージョンアップしました";
				Program.ShowMessageBox(null, message, "情報", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				ProgramUtility.StartProgram(text);
			}
		}

		public bool UpdateProgramProc()
		{
			string currentExeName = ProgramUtility.GetCurrentExeName();
			string path = Path.Combine(Application.StartupPath, UpdateExe);
			if (currentExeName == _update_exe)
			{
				File.Delete(Path.Combine(Application.StartupPath, Application.ProductName + ".exe"));
				string startupPath = Application.StartupPath;
				UpdateAndRestart(TargetExe, LocalPath, startupPath);
				return true;
			}
			Updater.UpdateManager updateManager = new Updater.UpdateManager();
			string text = updateManager.Check(_check_url);
			CSVReader cSVReader = new CSVReader();
			cSVReader.SetElements(text);
			VerInfoItem.Clear();
			string text2 = string.Empty;
			if (0 < cSVReader.Elements.Count && 1 < cSVReader.Elements[0].Count)
			{
				text2 = cSVReader.Elements[0][0];
				if (!VerInfoItem.ContainsKey(text2))
				{
					VerInfoItem.Add(text2, new VerInfo(text2));
					VerInfoItem[text2].Version = cSVReader.Elements[0][1];
					if (2 < cSVReader.Elements[0].Count)
					{
						VerInfoItem[text2].DownloadPath = cSVReader.Elements[0][2];
					}
				}
			}
			if (1 < cSVReader.Elements.Count && 1 < cSVReader.Elements[1].Count)
			{
				text2 = cSVReader.Elements[1][0];
				if (!VerInfoItem.ContainsKey(text2))
				{
					VerInfoItem.Add(text2, new VerInfo(text2));
					VerInfoItem[text2].Version = cSVReader.Elements[1][1];
					if (2 < cSVReader.Elements[1].Count)
					{
						VerInfoItem[text2].DownloadPath = cSVReader.Elements[1][2];
					}
				}
			}
			string text3 = string.Empty;
			if (0 < cSVReader.Elements.Count)
			{
				if (1 < cSVReader.Elements[0].Count)
				{
					text3 = cSVReader.Elements[0][1];
				}
				if (2 < cSVReader.Elements[0].Count)
				{
					_download_url += cSVReader.Elements[0][2];
				}
			}
			if (text3 == string.Empty)
			{
				string clientServerInfoHost = MelvivexClientManager.Instance.GetClientServerInfoHost("QS");
				Program.ErrorLog("UpdateProgramProc", "Can not get server version information({0}).", new object[] { clientServerInfoHost });
				return false;
			}
			Updater.ModuleInfo local = new Updater.ModuleInfo(TargetExe);
			local.Path = LocalPath;
			Updater.ModuleInfo server = new Updater.ModuleInfo(TargetExe);
			server.Path = _download_url;
			Updater.ModuleInfo tmp = new Updater.ModuleInfo(TempFileName);
			tmp.Path = TempPath;
			string version = updateManager.GetVersion(Path.Combine(Application.StartupPath, TargetExe));
			if (!updateManager.CheckVersion(version, text3))
			{
				return false;
			}
			if (OnStartDownload != null)
			{
				OnStartDownload();
				Application.DoEvents();
			}
			Console.WriteLine("サーバーが新しいのでダウンロード、更新してから起動");
			if (!updateManager.Download(server, tmp))
			{
				if (OnEndDownload != null)
				{
					OnEndDownload();
					Application.DoEvents();
				}
				Console.WriteLine("サーバーからのダウンロードができなかったので通常の起動");
				return false;
			}
			if (OnEndDownload != null)
			{
				OnEndDownload();
				Application.DoEvents();
			}
			local.Path = Application.StartupPath;
			local.Name = tmp.Name;
			updateManager.Update(local, tmp);
			if (Path.GetExtension(local.FullPath).ToLower() == ".zip")
			{
				ZipFileWrapper.Extract(LocalPath, local.FullPath);
				FileUtil.Delete(local.FullPath);
			}
			FileUtil.Copy(Path.Combine(Application.StartupPath, Application.ProductName + ".exe"), path);
			ProgramUtility.StartProgram(path);
			return true;
		}
	}
}
