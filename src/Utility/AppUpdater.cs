/*
 * Drives a self-update across two runs of the application. In the first run, UpdateProgramProc
 * reads a version CSV from CheckURL and compares its version with that of TargetExe in the startup
 * folder. If the server is newer, it downloads the file to TempPath and moves it into the startup
 * folder, unpacking it into LocalPath when it is a zip. It then copies ProductName.exe to
 * UpdateExe and starts that copy. In the second run, started as UpdateExe, it copies the files in
 * LocalPath over the startup folder and starts TargetExe again.
 */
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

		/// <summary>
		/// Version rows from the last check, keyed by their first CSV column; created on first
		/// access through VerInfoItem.
		/// </summary>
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

		/// <summary>
		/// Copies every file under base_folder into target_folder, keeping the subfolder layout.
		/// Each file it would overwrite is deleted first, since DirectoryCopy throws on existing
		/// files. Only when target_exe_name then exists in target_folder does it empty base_folder,
		/// report the new version and start the exe.
		/// </summary>
		protected void UpdateAndRestart(string target_exe_name, string base_folder, string target_folder)
		{
			string targetExePath = Path.Combine(target_folder, target_exe_name);
			DirectoryInfo directoryInfo = new DirectoryInfo(base_folder);
			FileInfo[] files = directoryInfo.GetFiles("*", SearchOption.AllDirectories);
			foreach (FileInfo fileInfo in files)
			{
				// Files of subfolders keep their relative path, as DirectoryCopy copies them there.
				string targetFilePath = Path.Combine(target_folder, fileInfo.FullName.Substring(directoryInfo.FullName.Length).TrimStart(Path.DirectorySeparatorChar));
				if (File.Exists(targetFilePath))
				{
					File.Delete(targetFilePath);
				}
			}
			FileUtil.DirectoryCopy(base_folder, target_folder, true);
			if (File.Exists(targetExePath))
			{
				// false keeps base_folder itself and removes only its contents.
				FileUtil.DeleteDirectory(base_folder, false);
				Updater.UpdateManager updateManager = new Updater.UpdateManager();
				// Reads TargetExe in the startup folder, which is target_folder when
				// UpdateProgramProc makes the call, so this is the newly copied file.
				string version = updateManager.GetVersion(Path.Combine(Application.StartupPath, TargetExe));
				string message = "PCソフト を Ver." + version + " に\r\nバージョンアップしました";
				Program.ShowMessageBox(null, message, "情報", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				ProgramUtility.StartProgram(targetExePath);
			}
		}

		/// <summary>
		/// Returns true after the updater-run branch or after the updater copy has been started.
		/// Returns false when the server version is missing, is not newer than the local one, or
		/// the download fails.
		/// </summary>
		public bool UpdateProgramProc()
		{
			string currentExeName = ProgramUtility.GetCurrentExeName();
			string updateExePath = Path.Combine(Application.StartupPath, UpdateExe);
			// Running as the updater copy: ProductName.exe in the startup folder is deleted, then
			// the files prepared in LocalPath replace the installed ones.
			if (currentExeName == _update_exe)
			{
				File.Delete(Path.Combine(Application.StartupPath, Application.ProductName + EXT_EXE));
				UpdateAndRestart(TargetExe, LocalPath, Application.StartupPath);
				return true;
			}
			Updater.UpdateManager updateManager = new Updater.UpdateManager();
			string versionCsv = updateManager.Check(_check_url);
			CSVReader csvReader = new CSVReader();
			csvReader.SetElements(versionCsv);
			VerInfoItem.Clear();
			string key = string.Empty;
			if (0 < csvReader.Elements.Count && 1 < csvReader.Elements[0].Count)
			{
				key = csvReader.Elements[0][0];
				if (!VerInfoItem.ContainsKey(key))
				{
					VerInfoItem.Add(key, new VerInfo(key));
					VerInfoItem[key].Version = csvReader.Elements[0][1];
					if (2 < csvReader.Elements[0].Count)
					{
						VerInfoItem[key].DownloadPath = csvReader.Elements[0][2];
					}
				}
			}
			if (1 < csvReader.Elements.Count && 1 < csvReader.Elements[1].Count)
			{
				key = csvReader.Elements[1][0];
				if (!VerInfoItem.ContainsKey(key))
				{
					VerInfoItem.Add(key, new VerInfo(key));
					VerInfoItem[key].Version = csvReader.Elements[1][1];
					if (2 < csvReader.Elements[1].Count)
					{
						VerInfoItem[key].DownloadPath = csvReader.Elements[1][2];
					}
				}
			}
			string serverVersion = string.Empty;
			// Only the first row sets the server version, and its third column is appended to the
			// stored DownloadURL to form the download address.
			if (0 < csvReader.Elements.Count)
			{
				if (1 < csvReader.Elements[0].Count)
				{
					serverVersion = csvReader.Elements[0][1];
				}
				if (2 < csvReader.Elements[0].Count)
				{
					_download_url += csvReader.Elements[0][2];
				}
			}
			// An empty version means the request failed or returned no usable first row; the host
			// of the "QS" client-server info is logged.
			if (serverVersion == string.Empty)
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
			// Updates only when CheckVersion reports the server version as newer.
			if (!updateManager.CheckVersion(version, serverVersion))
			{
				return false;
			}
			if (OnStartDownload != null)
			{
				OnStartDownload();
				// DoEvents lets UI changes made by the callback be processed before the blocking
				// download starts.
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
			// The downloaded file is moved into the startup folder under the temporary file name,
			// not under TargetExe.
			local.Path = Application.StartupPath;
			local.Name = tmp.Name;
			updateManager.Update(local, tmp);
			// A zip is unpacked into LocalPath and then deleted; the second run copies LocalPath
			// into the startup folder.
			if (Path.GetExtension(local.FullPath).ToLower() == EXT_ZIP)
			{
				ZipFileWrapper.Extract(LocalPath, local.FullPath);
				FileUtil.Delete(local.FullPath);
			}
			// The started copy finds GetCurrentExeName equal to UpdateExe, so it takes the
			// replacement branch at the start of this method.
			FileUtil.Copy(Path.Combine(Application.StartupPath, Application.ProductName + EXT_EXE), updateExePath);
			ProgramUtility.StartProgram(updateExePath);
			return true;
		}
	}
}
