/*
 * Checks, downloads and installs a newer build of a module. Check fetches a version text by HTTP
 * GET, and CheckVersion compares a local version string with a server one. Download copies a file
 * from the server into a temporary location and blocks until the asynchronous WebClient transfer
 * ends. Update moves that temporary file over the local one. Download shares RespWait and
 * downloadSucceeded with the completion handler, and AppUpdater calls the methods in that order.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Utility;

namespace Updater
{
	public class UpdateManager
	{
		/// <summary>
		/// Signalled by the completion handler, so that Download can wait on the asynchronous
		/// transfer as if it were a blocking call; null between downloads.
		/// </summary>
		private AutoResetEvent RespWait;
		private bool downloadSucceeded;
		private System.Net.WebClient downloadClient;
		/// <summary>
		/// Returns the file version resource of the file at module_path, or null when the file does
		/// not exist.
		/// </summary>
		public string GetVersion(string module_path)
		{
			FileVersionInfo fileVersionInfo = null;
			if (File.Exists(module_path))
			{
				fileVersionInfo = FileVersionInfo.GetVersionInfo(module_path);
			}
			if (fileVersionInfo == null)
			{
				return null;
			}
			return fileVersionInfo.FileVersion;
		}

		/// <summary>
		/// True only when VersionCheck.Check returns NewerB, with local as the first and server as
		/// the second version; any other result gives false.
		/// </summary>
		public bool CheckVersion(string local_version, string server_version)
		{
			VersionCheck versionCheck = new VersionCheck(new VersionData(local_version), new VersionData(server_version));
			if (versionCheck.Check() == Utility.VersionCheck.CheckResult.NewerB)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the whole response body as text. Any exception, including an HTTP error status
		/// thrown by GetResponse, is written to the console and an empty string is returned.
		/// </summary>
		public string Check(string url)
		{
			StringBuilder stringBuilder = new StringBuilder();
			try
			{
				HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
				httpWebRequest.Method = "GET";
				using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
				using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
				{
					stringBuilder.Append(streamReader.ReadToEnd());
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			return stringBuilder.ToString();
		}

		private void downloadClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
		}

		private void downloadClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			if (e.Cancelled)
			{
				Console.WriteLine("キャンセルされました。");
			}
			else if (e.Error != null)
			{
				Console.WriteLine("エラー:{0}", e.Error.Message);
			}
			else
			{
				Console.WriteLine("ダウンロードが完了しました。");
			}
			// Set before the event is signalled, so Download reads the final value after it wakes.
			downloadSucceeded = !e.Cancelled && e.Error == null;
			// RespWait is null once Download has timed out and disposed it, so a late completion
			// only records the flag.
			if (RespWait != null)
			{
				RespWait.Set();
			}
		}

		public bool Download(ModuleInfo server, ModuleInfo tmp)
		{
			string fullPath = tmp.FullPath;
			FileInfo fileInfo = new FileInfo(fullPath);
			// The temporary file's folder is created and any old temporary file is deleted, so the
			// download starts with an empty target.
			if (!Directory.Exists(fileInfo.Directory.FullName))
			{
				Directory.CreateDirectory(fileInfo.Directory.FullName);
			}
			if (File.Exists(fullPath))
			{
				File.Delete(fullPath);
			}
			Uri address = new Uri(server.Path);
			// The client is made once per manager and then reused; handlers are attached only when
			// it is created, so they are never added twice.
			if (downloadClient == null)
			{
				downloadClient = new System.Net.WebClient();
				downloadClient.DownloadProgressChanged += downloadClient_DownloadProgressChanged;
				downloadClient.DownloadFileCompleted += downloadClient_DownloadFileCompleted;
			}
			// The event is disposed after each download, so every download gets a new one.
			RespWait = new AutoResetEvent(false);
			downloadSucceeded = false;
			// Waits up to two minutes (120000 ms); on timeout the event is disposed and false is
			// returned.
			int millisecondsTimeout = 120000;
			downloadClient.DownloadFileAsync(address, fullPath);
			if (!RespWait.WaitOne(millisecondsTimeout))
			{
				if (RespWait != null)
				{
					RespWait.Dispose();
					RespWait = null;
				}
				return false;
			}
			if (RespWait != null)
			{
				RespWait.Dispose();
				RespWait = null;
			}
			return downloadSucceeded;
		}

		/// <summary>
		/// Replaces the local file with the temporary one by deleting, then moving. When the
		/// temporary file is missing nothing changes; the result is true in every case, so failures
		/// show up only as exceptions from the file calls.
		/// </summary>
		public bool Update(ModuleInfo local, ModuleInfo tmp)
		{
			string tmpPath = tmp.FullPath;
			string localPath = local.FullPath;
			if (File.Exists(tmpPath))
			{
				if (File.Exists(localPath))
				{
					File.Delete(localPath);
				}
				File.Move(tmpPath, localPath);
			}
			return true;
		}
	}
}
