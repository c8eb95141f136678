using System;
using System.Net.NetworkInformation;
using System.Threading;
using System.Management;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Collections.Generic;
using CommonModels;
using Utility;
using Renci.SshNet;


namespace Melvivex
{
	public class UserManager
	{
		public enum LoginErrorFactor
		{
			None,
			NoError,
			InvalidUserId,
			InvalidPassword,
			NotFoundUser,
			ExpiredUser,
			NotFoundAllUserInformation,
			ErrorFromServer,
		}

		public  static string		PHPUserScriptDir			= "usr";
		public  static string		PHPUserScriptDirHome		= "usr_p";

		private LoginErrorFactor	_error_factor				= LoginErrorFactor.None;			public LoginErrorFactor ErrorFactor  { get { return _error_factor; }  set { _error_factor = value; } }
		public  bool				_local_mode					= false;							public bool LocalMode  { get { return _local_mode; }  set { _local_mode = value; } }
		public  bool				_standalone_mode			= false;							public bool StandAloneMode { get { return _standalone_mode; }  set { _standalone_mode = value; } }
		public  string				_standalone_id				= string.Empty;						public string StandAloneId { get { return _standalone_id; }  set { _standalone_id = value; } }
		public  string				_standalone_pass			= string.Empty;						public string StandAlonePass { get { return _standalone_pass; }  set { _standalone_pass = value; } }

		private static UserManager	_Instance					= null;
		public  static UserManager	Instance
		{
			get
			{
				if (_Instance == null)
					_Instance = new UserManager();
				return _Instance;
			}
		}

		public  enum CheckUserResult
		{
			None,
			Pass,
			CheckError,
			CheckErrorAtServer,
			UserDoesNotExist = 10,
			PasswordMismatch = 11,
			Expired = 12,
			UserNotAvailable = 13,
		}

		private bool _create_lock_user = false;
		public bool CreateLockUser
		{
			get { return _create_lock_user; }
			set { _create_lock_user = value; }
		}

		private CheckUserResult DownloadUserInfo(string setting_file, string url, string id, string pass, string client)
		{
			string response = string.Empty;
			CreateLockUser = false;
			if (!ServerInterface.Instance.CheckUser(url, id, pass, client, ref response))
				return CheckUserResult.CheckError;

			response = response.Replace("<br />", "");
			response = response.Replace("<br/>", "");

			string message		= string.Empty;

			string[] lines = response.Split('\n');
			if (lines[0].ToUpper() == "OK")
			{
				response = lines[1];
				if (3 < lines.Length && lines[2].ToLower() == "createlock")
					CreateLockUser = true;
			}
			else
			{
				foreach (string m in lines)
				{
					if (message != string.Empty)
						message += " ";
					message += m;
				}
				Program.ErrorLog("DownloadUserInfo", "レスポンスNG({0})", message);
				ServerErrorMessage = lines[1];
				return CheckUserResult.CheckErrorAtServer;
			}

			string[] split = response.Split(',');
			if (split[0] != id)
				return CheckUserResult.UserDoesNotExist;
			if (split[1] != pass)
				return CheckUserResult.PasswordMismatch;
			DateTime dt = DateTime.Now;
			DateTime today = dt.Subtract(new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second + 1));

			DateTime parsed;
			if (!DateTime.TryParse(split[8], out parsed))
				parsed = DateTime.Now + new System.TimeSpan(-1, 0, 0, 0);	// 1日前

			if (parsed < today)
				return CheckUserResult.Expired;
			using (var sw = new StreamWriter(setting_file, false, Encoding.UTF8))
			{
				sw.WriteLine(response);
				sw.Close();
			}
			return CheckUserResult.Pass;
		}

		private CheckUserResult		_check_result				= CheckUserResult.None;				public CheckUserResult CheckResult  { get { return _check_result; }  protected set { _check_result = value; } }
		private string				_server_error_message		= string.Empty;						public string ServerErrorMessage  { get { return _server_error_message; }  protected set { _server_error_message = value; } }

		protected bool GenerateLocalUserSettingFile(string url, string client_id, string id, string password)
		{
			string file_path	= string.Empty;
			file_path			= GetLocalUsersFilePath();

			ServerErrorMessage  = string.Empty;
			CheckUserResult ret = CheckUserResult.None;
			bool file_exists	= File.Exists(file_path);
			if (file_exists)
				return true;
			if (!file_exists)
			{
				ret = DownloadUserInfo(file_path, url, id, password, client_id);
				CheckResult = ret;
				if (ret != CheckUserResult.Pass)
				{
					if (ret == CheckUserResult.CheckErrorAtServer)
						ErrorFactor = LoginErrorFactor.ErrorFromServer;
					else if (ret == CheckUserResult.Expired)
						ErrorFactor = LoginErrorFactor.ExpiredUser;
					return false;
				}
			}
			return true;
		}

		protected bool ConnectableToInternet()
		{
			bool ret			= false;
			string host			= MelvivexClientManager.Instance.GetClientServerInfoHost("QS");
			if (host == string.Empty)
			{
				Program.InfoLog("ConnectableToInternet", "ホストが設定されていません");
				return false;
			}
			InternetConnectionChecker client = new InternetConnectionChecker(host);
			if (client.CheckPingAsyc())
			{
				while (!client.PingAsyncEventEnd)
				{
					Thread.Sleep(100);
					Application.DoEvents();
				}
				if (client.PingReplyStatus == IPStatus.Success)
				{
					Program.InfoLog("ConnectableToInternet", "Connectable");
					ret = true;
				}
				else
				{
					Program.InfoLog("", "Local mode({0} Status:{1})", "Can not found host", client.PingReplyStatus.ToString());
				}
			}
			return ret;
		}

		public void DeleteDirectory(string targetDirectoryPath)  
		{  
			if (!Directory.Exists(targetDirectoryPath))  
			{  
				return;  
			}  
			string[] filePaths = Directory.GetFiles(targetDirectoryPath);  
			foreach (string filePath in filePaths)  
			{  
				File.SetAttributes(filePath, FileAttributes.Normal);  
				File.Delete(filePath);  
			}  
			string[] directoryPaths = Directory.GetDirectories(targetDirectoryPath);  
			foreach (string directoryPath in directoryPaths)  
			{  
				DeleteDirectory(directoryPath);
			}  
			Directory.Delete(targetDirectoryPath, false);
		}

		/// <summary>
		/// ユーザーを未使用にする(QUMCUMクライアント管理DB上で)
		/// </summary>
		public bool UnlockUser(string id, string client)
		{
			string response		= string.Empty;
			string host			= MelvivexClientManager.Instance.GetClientServerInfoHost("QS");
			if (host == string.Empty)
			{
				Program.InfoLog("UnlockUser", "ホストが設定されていません");
				return false;
			}
			string url			= string.Empty;
			if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
				url				= string.Format("http://{0}/{1}/unlockuser.php", host, PHPUserScriptDir);
			else
				url				= string.Format("https://{0}/{1}/unlockuser_p.php", host, PHPUserScriptDirHome);
			ServerInterface.Instance.UnlockUser(url, id, client, ref response);
			return true;
		}

		private bool _locked_server = false;
		public bool LockedServer
		{
			get { return _locked_server; }
			set { _locked_server = value; }
		}

		private string _user_env_dir = string.Empty;
		public string UserEnvDir
		{
			get { return _user_env_dir; }
			set { _user_env_dir = value; }
		}

		public bool Login(string id, string password)
		{
			ErrorFactor				= LoginErrorFactor.None;
			LockedServer			= false;
			UserEnvDir				= string.Empty;
			if (string.IsNullOrEmpty(id))
			{
				ErrorFactor			= LoginErrorFactor.InvalidUserId;
				return false;
			}
			if (string.IsNullOrEmpty(password))
			{
				ErrorFactor			= LoginErrorFactor.InvalidPassword;
				return false;
			}
			bool check_locked_server= false;
			string host				= string.Empty;
			string client			= string.Empty;
			string userfilepath		= GetLocalUsersFilePath();

			client = MelvivexClientManager.Instance.ClientId;
			if (client == string.Empty && MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
			{
				ErrorFactor			= LoginErrorFactor.InvalidUserId;
				return false;
			}
			host					= MelvivexClientManager.Instance.GetClientServerInfoHost("QS");
			if (host != string.Empty)
			{
				check_locked_server = true;
				if (ConnectableToInternet())
				{
					Program.InfoLog("", "Online mode");
					check_locked_server = false;
				}
			}
			else
			{
				Program.InfoLog("", "Local mode({0})", "No set host");
				check_locked_server = true;
			}
			bool is_local			= File.Exists(Path.Combine(Application.StartupPath, "local.dat"));
			if (is_local)
			{
				Program.InfoLog("", "Local mode({0})", "local.dat");
				check_locked_server = true;
			}
			MelvivexMain.Instance.LocalMode = check_locked_server;
			LocalMode				= MelvivexMain.Instance.LocalMode;


			string url				= string.Empty;

			if (!LocalMode && !StandAloneMode)
			{
				if (File.Exists(userfilepath))
					File.Delete(userfilepath);
				url					= string.Empty;
				if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
					url				= string.Format("http://{0}/{1}/checkuser.php", host, PHPUserScriptDir);
				else
					url				= string.Format("https://{0}/{1}/checkuser_p.php", host, PHPUserScriptDirHome);
				if (!GenerateLocalUserSettingFile(url, client, id, password))
					return false;
				LockedServer = true;
				if (!LoadUserSetting(userfilepath))
				{
					Program.ErrorLog("Login", "ユーザーの情報が取得できなかった(サーバーに接続できなかったかユーザー設定ファイルがない)");
					ErrorFactor = LoginErrorFactor.NotFoundAllUserInformation;
					return false;
				}
			}
			else
			{
				// スタンドアローン
				LocalStudentInfo lsi	= new LocalStudentInfo();
				lsi.Id					= StandAloneId;
				lsi.Password			= StandAlonePass;
				lsi.StudentName			= StandAloneId;
				lsi.CourseName			= "";
				if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
					lsi.SchoolName			= "デモ塾";
				else
					lsi.SchoolName			= StandAloneId;
				string birth_year		= StandAloneId;
				if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
					birth_year			= "小3";
				else
					birth_year			= StandAloneId;
				lsi.BirthYear			= birth_year;
				DateTime	parsed		= new DateTime();
				string		tmp			= "9999/12/31";
				if (!DateTime.TryParse(tmp, out parsed))
					parsed				= DateTime.Now + new System.TimeSpan(-1, 0, 0, 0);  // 1日前
				lsi.ExpirationDate		= parsed;
				tmp						= "1";
				lsi.AgreementType		= tmp;
				tmp						= "0";
				lsi.NoticeExists		= tmp;
				MelvivexMain.Instance.LocalStudentInfoList.Add(lsi);
			}
			foreach (LocalStudentInfo m in MelvivexMain.Instance.LocalStudentInfoList)
			{
				if (m.Id == id)
				{
					if (m.Password == password)
					{
						MelvivexMain.Instance.CurrentLocalStudentInfo = m;
						break;
					}
					else
					{
						ErrorFactor = LoginErrorFactor.InvalidPassword;
						return false;
					}
				}
			}
			if (MelvivexMain.Instance.CurrentLocalStudentInfo == null)
			{
				Program.ErrorLog("Login", "ユーザー \"{0}\" の情報が見つからなかった", id);
				ErrorFactor = LoginErrorFactor.NotFoundUser;
				return false;
			}
			DateTime dt				= DateTime.Now;
			DateTime today			= dt.Subtract(new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second + 1));
			if (MelvivexMain.Instance.CurrentLocalStudentInfo.ExpirationDate < today)
			{
				Program.ErrorLog("Login", "ユーザー \"{0}\" の有効期限切れです( {1} < {2} )", id, MelvivexMain.Instance.CurrentLocalStudentInfo.ExpirationDate.ToString("yyyy/MM/dd"), today);
				ErrorFactor			= LoginErrorFactor.ExpiredUser; 
				return false;
			}
			MelvivexMain.Instance.UserId								= id;
			MelvivexMain.Instance.Password							= password;
			MelvivexMain.Instance.Student.Id							= MelvivexMain.Instance.CurrentLocalStudentInfo.Id;
			MelvivexMain.Instance.Student.StudentName					= MelvivexMain.Instance.CurrentLocalStudentInfo.StudentName;
			MelvivexMain.Instance.Student.SchoolName					= MelvivexMain.Instance.CurrentLocalStudentInfo.SchoolName;
			MelvivexMain.Instance.Student.BirthYear					= MelvivexMain.Instance.CurrentLocalStudentInfo.BirthYear;
			MelvivexMain.Instance.Student.AgreementType				= MelvivexMain.Instance.CurrentLocalStudentInfo.AgreementType;
			MelvivexMain.Instance.Student.NoticeExists				= MelvivexMain.Instance.CurrentLocalStudentInfo.NoticeExists;
			MelvivexMain.Instance.Student.LoginIPAddress				= MelvivexMain.Instance.CurrentLocalStudentInfo.LoginIPAddress;
			MelvivexMain.Instance.Course.CourseName					= MelvivexMain.Instance.CurrentLocalStudentInfo.CourseName;
			MelvivexMain.Instance.Student.PersonType					= MelvivexMain.Instance.CurrentLocalStudentInfo.PersonType;


			bool is_agreement1		= false;
			is_agreement1			= (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home && MelvivexMain.Instance.CurrentLocalStudentInfo.AgreementType == "1");

			bool is_agreement2		= false;
			is_agreement2			= (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home && MelvivexMain.Instance.CurrentLocalStudentInfo.AgreementType == "2");

			// ユーザーアーカイブファイルの解凍
			string user_id			= MelvivexMain.Instance.UserId;
			string root_path		= MelvivexMain.Instance.GetQumenvArchiveFileDir(user_id);
			string archive_file		= MelvivexMain.Instance.GetQumenvArchiveFileName(user_id);
			string archive_file_master = MelvivexMain.Instance.GetQumenvArchiveMasterFileName(client);
			FileInfo file			= null;
			if ((MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School || is_agreement2) && !LocalMode)
			{
				string username		= "";
				string password1	= "";
				int port			= 0;
				username			= "sftp-user";
				password1			= "<SFTP_PASSWORD>";
				host				= MelvivexClientManager.Instance.GetClientServerInfoHost("QS");
				port				= 22;
				client				= MelvivexClientManager.Instance.ClientId;

				string remote_path	= "";
				if (is_agreement2)
					remote_path		= string.Format("/ftpdir/{0}/{1}/", "qumenv", "personal");
				else
					remote_path		= string.Format("/ftpdir/{0}/{1}/", "qumenv", client);
				List<string>list	= new List<string>();

				list.Add(archive_file);
				if (!MelvivexMain.Instance.CheckOldSystem())
					list.Add(archive_file_master);
				ServerInterface.Instance.DownloadFiles(host, port, username, password1, remote_path, list);
			}
			if (File.Exists(archive_file))
			{
				string msg = string.Empty;
				Log.Stop();
				try
				{
					int retry = 0;
					long before = 0;
					file = new System.IO.FileInfo(archive_file);
					long length;
					while (true)
					{
						length = file.Length;
						if (before == length)
						{
							retry++;
							if (10 < retry)
								break;
						}
						Application.DoEvents();
						Thread.Sleep(100);
						before = length;
					}
					if (!Directory.Exists(root_path))
						Directory.CreateDirectory(root_path);

					ExtractUserEnvironment(root_path, archive_file);

					string dir = file.FullName.Substring(0, file.FullName.IndexOf(file.Extension));
					if (Directory.Exists(dir))
					{
						UserEnvDir = dir;
					}

					if (!MelvivexMain.Instance.CheckOldSystem())
					{
						file = new System.IO.FileInfo(archive_file_master);
						string dir_name = file.FullName.Substring(0, file.FullName.IndexOf(file.Extension));
						if (Directory.Exists(dir_name))
						{
							try
							{
								DeleteDirectory(dir_name);
							}
							catch (Exception ex)
							{
								msg = ex.Message;
								ErrorFactor = LoginErrorFactor.NotFoundAllUserInformation;
							}
						}
						if (!Directory.Exists(dir_name))
							Directory.CreateDirectory(dir_name);
						ExtractUserEnvironment(dir_name, archive_file_master);
					}
				}
				catch (Exception ex)
				{
					msg = ex.Message;
					ErrorFactor = LoginErrorFactor.NotFoundAllUserInformation;
				}
				finally
				{
					Log.Start(MelvivexMain.Instance.LogPath);
				}
				if (msg != string.Empty)
				{
					Program.ErrorLog("Login", msg);
					Program.ErrorLog("Login", "ユーザー \"{0}\" の関連ファイルが見つかりませんでした", MelvivexMain.Instance.UserId);
					return false;
				}
				if ((MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School || is_agreement2) && !MelvivexMain.Instance.CheckOldSystem() && this.ConnectableToInternet())
					this.DownloadLocalSettings(user_id);
			}
			else if (!is_agreement1)
			{
				if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School && StandAloneMode)
				{
					// not error
				}
				else
				{
					Program.ErrorLog("Login", "ユーザー \"{0}\" の関連ファイルが見つかりませんでした", MelvivexMain.Instance.UserId);
					return false;
				}
			}
			LastLoginUser = MelvivexMain.Instance.UserId;
			Program.InfoLog("Login", "ログインしました");
			ErrorFactor				= LoginErrorFactor.NoError;
			return true;
		}

		protected bool DeleteAllFiles(string path, string name)
		{
			bool is_directory	= false;
			string target_path	= Path.Combine(path, name);
			if (File.Exists(target_path))
				is_directory	= false;
			else if (Directory.Exists(target_path))
				is_directory	= true;
			else
				return false;
			if (is_directory)
			{
				DirectoryInfo info	= new DirectoryInfo(target_path);
				foreach (FileInfo item in info.GetFiles())
				{
					item.Attributes = FileAttributes.Normal;
					File.Delete(item.FullName);
				}
			}
			else
			{
				FileInfo info		= new FileInfo(target_path);
				info.Attributes		= FileAttributes.Normal;
				File.Delete(target_path);
			}
			return true;
		}

		public bool DownloadLocalSettings(string user_id)
		{
			string client		= MelvivexClientManager.Instance.ClientId;
			string host			= MelvivexClientManager.Instance.GetClientServerInfoHost("TL");
			if (host == string.Empty)
			{
				Program.InfoLog("DownloadLocalSettings", "ホストが設定されていません");
				return false;
			}
			string url			= string.Empty;
			url					= string.Format("http://{0}/{1}/{2}/LocalSettings.txt", host, "software/school/qumenv", client);
			string response		= string.Empty;
			if (!ServerInterface.Instance.DownloadLocalSettings(url, client, user_id, ref response))
				return false;
			string path			= Path.Combine(Application.StartupPath, "LocalSettings.txt");
			FileInfo info		= new FileInfo(path);
			if (File.Exists(path))
				info.Attributes		= FileAttributes.Normal;
			using (StreamWriter sw = new StreamWriter(path))
			{
				sw.Write(response);
				sw.Close();
				sw.Dispose();
			}
			return true;
		}

		protected bool SyncUserFiles(string user_id, List<string> target_list, string archive_file_master, bool is_login)
		{
			bool ret			= false;

			FileInfo file		= new System.IO.FileInfo(archive_file_master);
			string root_path	= MelvivexMain.Instance.GetQumenvArchiveFileDir(user_id);

			string qumenv_master= file.FullName.Substring(0, file.FullName.IndexOf(file.Extension));

			Log.Stop();
			foreach (string m in target_list)
			{
				file			= new System.IO.FileInfo(m);
				if (m.ToUpper() == "PROGRESS.DAT" || m.ToUpper() == "MAX.DAT" ||
					m.ToUpper() == "LASTLOGIN.TXT" || m.ToUpper() == "PASSEDINFO.TXT")
				{
					string from		= Path.Combine(root_path, m);
					string to		= Path.Combine(Application.StartupPath, m);
					if (is_login)
					{
						if (File.Exists(to))
							File.Delete(to);
						if (File.Exists(from))
							File.Copy(from, to);
					}
					else
					{
						if (File.Exists(from))
							File.Delete(from);
						if (File.Exists(to))
						{
							File.Copy(to, from);
							if (File.Exists(from))
								File.Delete(to);
						}
					}
					continue;
				}
				else if (m.ToUpper() == "LOCALSETTINGS.TXT")
				{
					string from		= Path.Combine(root_path, m);
					string to		= Path.Combine(Application.StartupPath, m);
					if (is_login)
					{
						if (File.Exists(to))
							File.Delete(to);
						if (File.Exists(from))
							File.Copy(from, to);
					}
					else
					{
						if (File.Exists(from))
							File.Delete(from);
						if (File.Exists(to))
						{
							File.Copy(to, from);
							if (File.Exists(from))
								File.Delete(to);
						}
					}
					continue;
				}
				if (!File.Exists(file.FullName))
				{
					DirectoryInfo info = new System.IO.DirectoryInfo(Path.Combine(root_path, m));
					if (Directory.Exists(info.FullName))
					{
						if (m == "Answer" || m == "Work")
						{
							// サーバーに作品がなかった場合の為
							if (0 < MelvivexMain.Instance.Course.UnitList.Count)
							{
								foreach (CourseInfo.UnitInfo u in MelvivexMain.Instance.Course.UnitList)
								{
									if (!string.IsNullOrEmpty(u.SB2File))
									{
										FileInfo sb2_file			= new FileInfo(u.SB2File);
										if (!sb2_file.Name.Contains("EMPTY.sb2"))
										{
											string user_local_dir	= Path.Combine(root_path, info.Name);
											if (!File.Exists(Path.Combine(user_local_dir, sb2_file.Name)))
											{
												Program.ErrorLog("LogOut", "SB2File not exists(file:\"{0}\")", sb2_file.Name);
												if (File.Exists(Path.Combine(user_local_dir, sb2_file.Name)))
													File.Copy(Path.Combine(user_local_dir, sb2_file.Name), Path.Combine(info.FullName, sb2_file.Name));
											}
										}
									}
								}
							}
							if (info.GetFiles().Length == 0)
								ret		= true;
						}
						else if (m.ToUpper() == "LOG")
						{
							string from	= string.Empty;
							string to	= string.Empty;
							string f	= Path.Combine(root_path, m);
							string t	= Path.Combine(Program.LocalLogRoot, m);
							if (is_login)
							{
								from	= f;
								to		= t;
							}
							else
							{
								from	= t;
								to		= f;
							}
							info		= new DirectoryInfo(from);
							foreach (FileInfo item in info.GetFiles())
							{
								string item_from	= Path.Combine(from, item.Name);
								string item_to		= Path.Combine(to, item.Name);
								if (File.Exists(item_to))
									File.Delete(item_to);
								if (File.Exists(item_from))
									File.Copy(item_from, item_to);
							}
						}
					}
					else
					{
						if (!MelvivexMain.Instance.CheckOldSystem())
						{
							// プロジェクト数が違う羽も同期出来る様にから作成
							Directory.CreateDirectory(info.FullName);
							DirectoryInfo info1	= new System.IO.DirectoryInfo(Path.Combine(qumenv_master, info.Name));
							if (Directory.Exists(info1.FullName))
							{
								foreach (FileInfo sub_item in info1.GetFiles())
								{
									File.Copy(sub_item.FullName, Path.Combine(info.FullName, sub_item.Name));
								}
							}
						}
					}
				}
			}
			Log.Start(MelvivexMain.Instance.LogPath);
			MelvivexMain.Instance.RecreateStartableUnitNo(user_id);
			if (!ret)
				return true;
			return false;
		}

		protected List<string> GetTargetList()
		{
			bool is_agreement1 = false;
			is_agreement1 = (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home && MelvivexMain.Instance.CurrentLocalStudentInfo.AgreementType == "1");

			bool is_agreement2 = false;
			is_agreement2 = (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home && MelvivexMain.Instance.CurrentLocalStudentInfo.AgreementType == "2");

			List<string> list	= new List<string>();
			if (is_agreement2 || is_agreement1)
			{
				list.Add("Log");
				list.Add("LocalSettings.txt");
				list.Add("LastLogin.txt");
				list.Add("PassedInfo.txt");
			}
			else
			{
				list.Add("Answer");
				list.Add("Work");
				list.Add("Log");
				list.Add("LocalSettings.txt");
				list.Add("Max.dat");
				list.Add("Progress.dat");

				list.Add("LastLogin.txt");
				list.Add("PassedInfo.txt");
			}
			return list;
		}

		public void LogOut(bool is_past = false)
		{
			if (MelvivexMain.Instance.UserId == string.Empty)
				return;


			if (!is_past)
			{
				// save progress
				SaveUserProgress();

				string pair_serial		= string.Empty;
				pair_serial = MelvivexMain.Instance.GetPairedSerialNo();
				SaveLastLogin(MelvivexMain.Instance.UserId, MelvivexMain.Instance.Student.NowLogin, DateTime.Now, pair_serial, MelvivexMain.Instance.Student.LoginIPAddress);

				if (!File.Exists(Path.Combine(Application.StartupPath, "LocalSettings.txt")))
				{
					bool old_system			= MelvivexMain.Instance.CheckOldSystem();
					if (!old_system)
						DownloadLocalSettings(MelvivexMain.Instance.UserId);
				}
			}
			else
			{
				bool old_system			= MelvivexMain.Instance.CheckOldSystem();
				if (!old_system)
					DownloadLocalSettings(MelvivexMain.Instance.UserId);	// 終了日時を適切にするために
			}


			// ローカルユーザー設定削除
			if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
			{
				// CheckUserで入った時の。
				string path				= GetLocalUsersFilePath();
				if (File.Exists(path))
					File.Delete(path);
			}


			Program.InfoLog("LogOut", "ログアウトしました");
			Log.CloseUserLogFile();
			bool is_agreement1		= false;
			if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
				is_agreement1		= (MelvivexMain.Instance.CurrentLocalStudentInfo.AgreementType == "1");

			bool is_agreement2		= false;
			is_agreement2			= (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home && MelvivexMain.Instance.CurrentLocalStudentInfo.AgreementType == "2");

			if ((MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School || is_agreement2))
			{
				Thread.Sleep(100);
				string user_id			= MelvivexMain.Instance.UserId;
				string root_path		= MelvivexMain.Instance.GetQumenvArchiveFileDir(user_id);
				string archive_file		= MelvivexMain.Instance.GetQumenvArchiveFileName(user_id);
				string archive_file_master = MelvivexMain.Instance.GetQumenvArchiveMasterFileName(MelvivexClientManager.Instance.ClientId);
				List<string> target_list= GetTargetList();
				bool is_sync_exists		= false;
				if (is_past)
				{
					FileInfo file		= new System.IO.FileInfo(archive_file);
					if (!Directory.Exists(file.FullName.Substring(0, file.FullName.IndexOf(file.Extension))))
					{
						is_sync_exists = true;
					}
				}
				else if (!SyncUserFiles(user_id, target_list, archive_file_master, false))
				{
					is_sync_exists = true;
				}
				if (!is_sync_exists || MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
				{
					if (File.Exists(archive_file))
					{
						FileInfo sfile	= new System.IO.FileInfo(archive_file);
						sfile.Attributes = FileAttributes.Normal;
						File.Delete(archive_file);
					}
					ArchiveUserEnvironment(root_path, archive_file, target_list);
					bool another_file_delete_error = false;
					Log.Stop();
					foreach (string item in target_list)
					{
						try
						{
							DeleteAllFiles(root_path, item);
						}
						catch (Exception ex)
						{
							another_file_delete_error = true;
							Log.Start(MelvivexMain.Instance.LogPath);
							Program.ExceptionLog("LogOut", ex, "");
						}
					}
					if (!another_file_delete_error)
					{
						Log.Start(MelvivexMain.Instance.LogPath);
					}
				}

				// ネット接続環境が無い場合に、アップロードを行わない様にする
				if (!LocalMode)
				{
					if (is_past)
					{
						if (File.Exists(archive_file))
							is_sync_exists	= false;
					}
					if (!is_sync_exists)
					{
						string client		= MelvivexClientManager.Instance.ClientId;
						string host			= MelvivexClientManager.Instance.GetClientServerInfoHost("QS");
						if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School || is_agreement2)
						{
							if (!this.ConnectableToInternet())
							{
								Program.ErrorLog("", "ユーザー関連ファイルがアップロード出来ませんでした");
								Program.ErrorLog("", "(ユーザー:{0})", user_id);
								FileInfo file		= new System.IO.FileInfo(archive_file);
								string dir			= file.FullName.Substring(0, file.FullName.IndexOf(file.Extension));
								try
								{
									DeleteDirectory(dir);
								}
								catch (Exception ex)
								{
									Program.ExceptionLog("LogOut", ex, "");
								}
							}
							else
							{
								string	username		= "";
								string	password		= "";
								string	remote_path		= "";
								int		port			= 0;
								username			= "sftp-user";
								password			= "<SFTP_PASSWORD>";
								port				= 22;

								if (is_agreement2)
									remote_path		= string.Format("/ftpdir/{0}/{1}/", "qumenv", "personal");
								else
									remote_path		= string.Format("/ftpdir/{0}/{1}/", "qumenv", client);
								List<string>list	= new List<string>();
								list.Add(archive_file);
								if (ServerInterface.Instance.UploadFiles(host, port, username, password, remote_path, list))
								{
									FileInfo file	= new System.IO.FileInfo(archive_file);
									string dir		= file.FullName.Substring(0, file.FullName.IndexOf(file.Extension));
									try
									{
										DeleteDirectory(dir);
									}
									catch (Exception ex)
									{
										Program.ExceptionLog("LogOut", ex, "");
									}
									if (File.Exists(archive_file))
										File.Delete(archive_file);
								}
								string client_id	= string.Empty;
								client_id			= MelvivexClientManager.Instance.ClientId;				// 2016/09/09 ユーザーのログアウト時にMACアドレスが別の端末でクライアントが起動されていると
																											// UPDATE文のクルエリがエラーとなるのを防ぐ	
								host				= MelvivexClientManager.Instance.GetClientServerInfoHost("QS");
								string url			= string.Empty;
								url					= string.Format("http://{0}/{1}/logout.php", host, PHPUserScriptDir);
								string response		= string.Empty;

								ServerInterface.Instance.LogoutUser(url, client_id, user_id, ref response);
								Console.WriteLine(response);
								MelvivexMain.Instance.Course.Level = 1;
								LastLoginUser		= string.Empty;
							}
							FileInfo info			= new System.IO.FileInfo(archive_file_master);
							string dir1				= info.FullName.Substring(0, info.FullName.IndexOf(info.Extension));
							if (Directory.Exists(dir1))
							{
								// 2015/04/20 削除出来ない
								try
								{
									DeleteDirectory(dir1);
								}
								catch (Exception ex)
								{
									Program.ExceptionLog("LogOut", ex, "");
								}
							}
							if (File.Exists(archive_file_master))
								File.Delete(archive_file_master);

							// ローカルユーザー設定削除
							string path				= GetLocalUsersFilePath();
							if (File.Exists(path))
								File.Delete(path);
						}
					}
				}
				else
				{
					LastLoginUser		= string.Empty;
				}
			}
			else
				LastLoginUser			= string.Empty;
			MelvivexMain.Instance.Course.Level = 1;
			MelvivexMain.Instance.UserId								= string.Empty;
			MelvivexMain.Instance.Password							= string.Empty;
			MelvivexMain.Instance.Course.UnitList.Clear();
			MelvivexMain.Instance.LastMacAddress						= string.Empty;
			MelvivexMain.Instance.CurrentLocalStudentInfo				= null;
		}

		protected string GetLocalSettingFilePath()
		{
			string			path				= string.Empty;
			if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
			{
				path				= Path.Combine(MelvivexMain.Instance.GetQumenvArchiveFileDir(MelvivexMain.Instance.UserId), "LocalSettings.txt");
			}
			else
			{
				path				= Path.Combine(Application.StartupPath, "LocalSettings.txt");
			}
			return path;
		}

		public bool CheckLocalMode()
		{
			return LocalMode;
		}

		public bool LoadLocalSetting()
		{
			bool ret			= false;
			string path			= GetLocalSettingFilePath();
			if (File.Exists(path))
			{
				if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
				{
					string user_local_path = string.Empty;
					string dir = MelvivexMain.Instance.GetQumenvArchiveFileDir(MelvivexMain.Instance.CurrentLocalStudentInfo.Id);
					FileInfo info		= new FileInfo(path);
					user_local_path		= Path.Combine(dir, info.Name);
					if (user_local_path != path)
						FileUtil.Copy(user_local_path, path);
				}
				ret = LocalLoadUnitList(path);

				if (ret)
				{
					bool is_sync_complete = false;
					List<string> list			= GetTargetList();
					string archive_file_master	= MelvivexMain.Instance.GetQumenvArchiveMasterFileName(MelvivexClientManager.Instance.ClientId);
					if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
						is_sync_complete = SyncUserFiles(MelvivexMain.Instance.UserId, list, archive_file_master, true);
					if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School && is_sync_complete)
					{
						if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School && !MelvivexMain.Instance.CheckOldSystem())
						{
							// サーバーから再取得する
							if (this.ConnectableToInternet())
							{
                                if (DownloadLocalSettings(MelvivexMain.Instance.UserId))
                                {
                                    string retry_path = string.Empty;
                                    FileInfo info = new FileInfo(path);
                                    retry_path = Path.Combine(Application.StartupPath, info.Name);
                                    ret = LocalLoadUnitList(retry_path);
                                }
							}
						}
					}
				}
				else
				{
					Program.ErrorLog("LoadLocalSetting", "Read error local setting file(\"{0}\")", path);
				}
			}
			else
			{
				Program.ErrorLog("LoadLocalSetting", "Not exists local setting file(\"{0}\")", path);
			}
			return ret;
		}

		protected bool LocalLoadUnitList(string setting_filepath)
		{
			string root_path		= string.Empty;
			MelvivexMain.Instance.Course.Level = 1;
			MelvivexMain.Instance.Course.UnitList.Clear();
			string response			= string.Empty;
			if (!File.Exists(setting_filepath))
			{
				Program.ErrorLog("LocalLoadUnitList", "Not exists local setting file(\"{0}\")", setting_filepath);
				return false;
			}
			using (StreamReader sr	= new StreamReader(setting_filepath, Encoding.UTF8))
			{
				response			= sr.ReadToEnd();
			}
			string[] split			= response.Replace("\r", "").Split('\n');
			foreach (string m in split)
			{
				int i				= 0;
				string[] a			= m.Split(',');
				CourseInfo.UnitInfo unitInfo	= null;
				unitInfo			= new CourseInfo.UnitInfo();
				if (1 <= a.Length)
				{
					if (!int.TryParse(a[0], out i))
						continue;
					unitInfo.Level	= i;
				}
				if (2 <= a.Length)
				{
					if (!int.TryParse(a[1], out i))
						continue;
					unitInfo.UnitNo	= i;
				}
				if (3 <= a.Length)
				{
					unitInfo.Title	= a[2];
				}
				if (4 <= a.Length)
				{
					unitInfo.SubTitle = a[3];
				}
				if (5 <= a.Length)
				{
					string pp		= string.Empty;
					pp				= MelvivexMain.Instance.GetQumenvArchiveFileDir(MelvivexMain.Instance.UserId);
					pp				= Path.Combine(pp, "Work");
					unitInfo.SB2File	= Path.Combine(pp, a[4]);
				}
				if (6 <= a.Length)
				{
					unitInfo.HelpUrl= a[5];
				}
				if (7 <= a.Length)
				{
					unitInfo.TextUrl= a[6];
				}
				if (a.Length < 6)
				{
					Program.ErrorLog("LocalLoadUnitList", "Not supported format local setting file(\"{0}\")", m);
				}
				else
					MelvivexMain.Instance.Course.UnitList.Add(unitInfo);
			}
			MelvivexMain.Instance.Course.UnitList.Sort(delegate(CourseInfo.UnitInfo x, CourseInfo.UnitInfo y) {return x.UnitNo - y.UnitNo;});
			if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
			{
				bool warning = false;
				foreach (CourseInfo.UnitInfo u in MelvivexMain.Instance.Course.UnitList)
				{
					if (!string.IsNullOrEmpty(u.SB2File)) 
					{
						FileInfo sb2_file		= new FileInfo(u.SB2File);
						if (!sb2_file.Name.Contains("EMPTY.sb2"))
						{
							string tmp				= string.Empty;
							tmp						= MelvivexMain.Instance.GetQumenvArchiveFileDir(MelvivexMain.Instance.UserId);
							string path1			= Path.Combine(tmp, "Answer", sb2_file.Name);
							if (!File.Exists(u.SB2File))
							{
								warning				= true;
								Program.ErrorLog("LocalLoadUnitList", "SB2File not exists at Work(file:\"{0}\")", sb2_file.Name);
							}
							if (!File.Exists(path1))
							{
								warning				= true;
								Program.ErrorLog("LocalLoadUnitList", "SB2File not exists at Answer(file:\"{0}\")", sb2_file.Name);
							}
						}
					}
				}
			}

			LoadMeList();
			return true;
		}

		public void LoadMeList()
		{
			int i				= 0;
			string root_path	= string.Empty;
			if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
				return;
			for (i = MelvivexMain.Instance.Course.UnitList.Count - 1; 0 <= i; i--)
			{
				if (MelvivexMain.Instance.Course.UnitList[i].Level == 9)
				{
					MelvivexMain.Instance.Course.UnitList.RemoveAt(i);
				}
			}
			root_path			= ProjectFile.PathMe;
			if (!Directory.Exists(root_path))
				Directory.CreateDirectory(root_path);
			DirectoryInfo info	= new DirectoryInfo(root_path);
			FileInfo[] list		= info.GetFiles("*.sb2", SearchOption.TopDirectoryOnly);
			Array.Sort(list, delegate(FileInfo f1, FileInfo f2) {return f1.Name.CompareTo(f2.Name);});
			i = 1;
			foreach (FileInfo m in list)
			{
				CourseInfo.UnitInfo unit= new CourseInfo.UnitInfo();
				unit.Level				= 9;
				unit.HelpUrl			= "";
				unit.IconFile			= "";
				unit.LimitTime			= 0;
				unit.PassPoint			= 0;
				unit.SB2File			= m.FullName;
				unit.SubTitle			= "";
				unit.Title				= m.Name;
				unit.UnitNo				= i;
				unit.End				= m.LastWriteTime;
				MelvivexMain.Instance.Course.UnitList.Add(unit);
				i++;
			}
		}

		protected string GetLocalUsersFilePath()
		{
			return Path.Combine(Program.LocalAppDataRoot, "LocalUsers.txt");
		}
		
		public bool LoadUserSetting(string setting_filepath)
		{
			bool ret			= false;
			ret					= LocalLoadUserList(setting_filepath);
			return ret;
		}

		protected bool LocalLoadUserList(string setting_filepath)
		{
			string root_path		= string.Empty;
			MelvivexMain.Instance.Course.Level = 1;
			MelvivexMain.Instance.CurrentLocalStudentInfo		= null;
			MelvivexMain.Instance.LocalStudentInfoList.Clear();
			if (!File.Exists(setting_filepath))
			{
				return false;
			}
			string response			= string.Empty;
			using (StreamReader sr	= new StreamReader(setting_filepath, Encoding.UTF8))
			{
				response			= sr.ReadToEnd();
			}
			string[] split			= response.Replace("\r", "").Split('\n');
			foreach (string m in split)
			{
				string date			= string.Empty;
				DateTime parsed;
				LocalStudentInfo student= null;
				student				= new LocalStudentInfo();
				string[] s			= m.Split(',');
				if (0 < s[0].Length)
				{
					switch (s[0][0])
					{
					case '#':
						continue;
					case '/':
						continue;
					}
					if (1 <= s.Length)
					{
						student.Id	= s[0];
						if (2 <= s.Length)
						{
							student.Password = s[1];
							if (3 <= s.Length)
							{
								student.StudentName = s[2];
							}
							if (4 <= s.Length)
							{
								student.CourseName = s[3];
							}
							if (7 <= s.Length)
							{
								student.SchoolName = s[6];
							}
							if (8 <= s.Length)
							{
								string birth_year = string.Empty;
								birth_year = s[7];
								student.BirthYear = birth_year;
							}
							if (9 <= s.Length)
							{
								date = s[8];
								if (!DateTime.TryParse(date, out parsed))
									parsed = DateTime.Now + new System.TimeSpan(-1, 0, 0, 0);	// 1日前
								student.ExpirationDate = parsed;
							}
							else
							{
								parsed = DateTime.Now + new System.TimeSpan(-1, 0, 0, 0);  // 1日前
								student.ExpirationDate = parsed;
							}
							if (10 <= s.Length)
							{
								date = s[9];
								student.AgreementType = date;
							}
							else
							{
								student.AgreementType = string.Empty;
							}
							if (11 <= s.Length)
							{
								date = s[10];
								student.NoticeExists = date;
							}
							else
							{
								student.NoticeExists = string.Empty;
							}
							if (14 <= s.Length)
							{
								date = s[13];
								student.LoginIPAddress = date;
							}
							else
							{
								student.LoginIPAddress = string.Empty;
							}
							if (15 <= s.Length)
							{
								date = s[14];
								if (!DateTime.TryParse(date, out parsed))
									parsed = DateTime.Now + new System.TimeSpan(1, 0, 0, 0);	// 1日後
								student.ClassStartDate = parsed;
							}
							else
							{
								parsed					= DateTime.Now + new System.TimeSpan(1, 0, 0, 0);  // 1日後
								student.ClassStartDate	= parsed;
							}
							if (16 <= s.Length)
							{
								int i = 0;
								date = s[15];
								if (!int.TryParse(date, out i))
									i = 0;
								student.PersonType = (PersonType)i;
							}
							else
							{
								student.PersonType = PersonType.Student;
							}
							MelvivexMain.Instance.LocalStudentInfoList.Add(student);
						}
					}
				}
			}
			return true;
		}

		public string GetProgressDatFilePath()
		{
			return Path.Combine(Application.StartupPath, "Progress.dat");
		}

		public string GetPassedInfoFilePath(string user)
		{
			return Path.Combine(Application.StartupPath, string.Format("PassedInfo.txt", user));
		}
		
		public bool LoadUserProgress()
		{
			if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
			{
				int level_count	= 3;
				int unit_count	= 50;
				int i			= 0;
				int n			= 0;
				int j			= 0;
				string path		= GetProgressDatFilePath();
				string user		= MelvivexMain.Instance.UserId;
				// なければ作る
				if (!File.Exists(path))
				{
					using (StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8))
					{
						for (i = 1; i <= level_count; i++)
						{
							StringBuilder sb = new StringBuilder();
							for (n = 1; n <= unit_count; n++)
							{
								string comma = string.Empty;
								if (n != 1)
									sb.Append(",");
								sb.Append("0");
							}
							sw.WriteLine("{0},{1},{2}", i, user, sb.ToString());
						}
						sw.Close();
					}
				}
				string response = string.Empty;
				using (StreamReader sr = new StreamReader(path, Encoding.GetEncoding("Shift_JIS")))
				{
					response = sr.ReadToEnd();
					sr.Close();
				}
				string[] split	= response.Replace("\r", "").Split('\n');
				List<int> user_levels = new List<int>();
				foreach (string m in split)
				{
					try
					{
						if (m.Length <= 0)
							continue;
						if (m[0] == '#' || m[0] == ';')
							continue;
						string[] s = m.Split(',');
						if (s.Length == 0)
							continue;
						if (1 <= s.Length)
						{
							if (!int.TryParse(s[0], out j))
								continue;
						}
						if (2 <= s.Length)
						{
							if (s[1] != user)
								continue;
						}
						user_levels.Add(j);
					}
					catch (Exception ex)
					{
						Program.ExceptionLog("LoadUserProgress", ex, "");
					}
				}
				string append = string.Empty;
				for (i = 1; i <= level_count; i++)
				{
					if (!user_levels.Contains(i))
					{
						StringBuilder sb = new StringBuilder();
						for (n = 0; n <= unit_count; n++)
						{
							string comma = string.Empty;
							if (n != 1)
								sb.Append(",");
							sb.Append("0");
						}
						append			+= string.Format("{0},{1},{2}\n", i, user, sb.ToString());
					}
				}
				response				+= append;
				split					= response.Replace("\r", "").Split('\n');
				foreach (string m in split)
				{
					try
					{
						if (m.Length <= 0)
							continue;
						if (m[0] == '#' || m[0] == ';')
							continue;
						string[] s	= m.Split(',');
						if (s.Length == 0)
							continue;
						if (1 <= s.Length)
						{
							if (!int.TryParse(s[0], out j))
								continue;
						}
						if (2 <= s.Length)
						{
							if (s[1] != user)
								continue;
						}
						i			= j;
						n			= 0;
						LocalStudentInfo lsi = MelvivexMain.Instance.CurrentLocalStudentInfo;
						for (int k = 2; k < s.Length; k++)
						{
							try
							{
								if (k < s.Length)
								{
									if (s[k] != string.Empty)
									{
										if (int.TryParse(s[k], out j))
										{
											int v = j;
											if (lsi != null)
												lsi.SetThemeStatus(i, n, v);
										}
									}
								}
							}
							catch (Exception ex)
							{
								Program.ExceptionLog("LoadUserProgress", ex, "");
							}
							n++;
						}
					}
					catch (Exception ex)
					{
						Program.ExceptionLog("LoadUserProgress", ex, "");
					}
				}
			}
			return true;
		}

		public bool SaveUserProgress()
		{
			if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
			{
				int level_count		= 3;
				int unit_count		= 50;
				string user			= MelvivexMain.Instance.UserId;
				string path			= GetProgressDatFilePath();
				// 2015/07/12 引き継ぐデータを取得
				List<string> list	= new List<string>();
				string response		= string.Empty;
				try
				{
					if (File.Exists(path))
					{
						using (StreamReader sr = new StreamReader(path, Encoding.GetEncoding("Shift_JIS")))
						{
							response = sr.ReadToEnd();
							sr.Close();
						}

						int i		= 0;
						int j		= 0;
						string[] split = response.Replace("\r", "").Split('\n');
						foreach (string m in split)
						{
							try
							{
								j++;
								if (m.Length <= 0)
									continue;
								if (m[0] == '#' || m[0] == ';')
								{
									list.Add(m);
									continue;
								}
								string[] s = m.Split(',');
								if (s.Length == 0)
									continue;
								if (1 <= s.Length)
								{
									if (!int.TryParse(s[0], out i))
									{
										list.Add(m);
										continue;
									}
								}
								if (2 <= s.Length)
								{
									if (s[1] != user)
									{
										list.Add(m);
										continue;
									}
								}
							}
							catch (Exception ex)
							{
								Program.ExceptionLog("SaveUserProgress", ex, "");
							}
						}
					}
				}
				catch (Exception ex)
				{
					Program.ExceptionLog("SaveUserProgress", ex, "");
				}
				for (int i = 1; i <= level_count; i++)
				{
					StringBuilder sb = new StringBuilder();
					sb.Append(i.ToString());
					sb.Append(string.Format(",{0},", user));
					for (int j = 0; j <= unit_count; j++)
					{
						int v = 0;	// not stop
						ThemeStatus ts = MelvivexMain.Instance.CurrentLocalStudentInfo.GetThemeStatus(i, j);
						if (ts != null)
						{
							if (ts.Passed)
								v = 100;
							else
								v = 0;
						}
						string comma = string.Empty;
						if (j != 0)
							sb.Append(",");
						sb.Append(v.ToString());
					}
					list.Add(sb.ToString());
				}
				FileInfo info			= new System.IO.FileInfo(path);
				info.Attributes			= FileAttributes.Normal;
				using (StreamWriter sw	= new StreamWriter(path, false, Encoding.UTF8))
				{
					StringBuilder sb	= new StringBuilder();
					foreach (string m in list)
					{
						sb.AppendLine(m);
					}
					sw.WriteLine(sb.ToString());
					sw.Close();
				}
				// 2015/06/05 端末のQumenv.Progress.datもすぐに更新する
				string path2 = Path.Combine(MelvivexMain.Instance.GetQumenvArchiveFileDir(user), "Progress.dat");
				if (File.Exists(path2))
					File.Delete(path2);
				File.Copy(path, path2);
			}
			return true;
		}

		public bool LoadLastLogin(string user_id, ref DateTime last_login, ref DateTime last_logout)
		{
			bool ret				= false;
			string path				= string.Empty;
			last_login				= DateTime.Now;
			last_logout				= last_login;
			path					= Path.Combine(Application.StartupPath, "LastLogin.txt");
			try
			{
				if (!File.Exists(path))
				{
					using (StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8))
					{
						StringBuilder sb = new StringBuilder();
						sw.WriteLine(sb.ToString());
						sw.Close();
					}
				}
				string response = string.Empty;
				using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
				{
					response = sr.ReadToEnd();
					sr.Close();
				}
				int i					= 0;
				string[] split			= response.Replace("\r", "").Split('\n');
				string last_user		= string.Empty;
				List<string> user_list	= new List<string>();
				foreach (string m in split)
				{
					try
					{
						i++;
						if (m.Length <= 0)
							continue;
						if (m[0] == '#' || m[0] == ';')
							continue;
						string[] s = m.Split(',');
						if (s.Length == 0)
							continue;
						if (1 <= s.Length)
						{
							if (s[0] == user_id)
								user_list.Add(m);
						}
					}
					catch (Exception ex)
					{
						Program.ExceptionLog("LoadLastLogin", ex, "");
					}
				}
				DateTime recent_dt	= new DateTime();	// 最終ログイン日時
				foreach (string m in user_list)
				{
					string[] s			= m.Split(',');
					DateTime login;
					if (2 <= s.Length)
					{
						if (DateTime.TryParse(s[1], out login))
						{
							if (recent_dt < login)
							{
								last_user	= m;
								recent_dt	= login;
							}
						}
					}
				}
				if (last_user != string.Empty)
				{
					string[] s		= last_user.Split(',');
					DateTime login;
					DateTime logout;
					if (2 <= s.Length && DateTime.TryParse(s[1], out login))
					{
						last_login	= login;
					}
					if (3 <= s.Length && DateTime.TryParse(s[2], out logout))
					{
						last_logout	= logout;
					}
				}
				ret			= true;
			}
			catch (Exception ex)
			{
				Program.ExceptionLog("LoadLastLogin", ex, "");
			}
			return ret;
		}

		private ulong _minutes_count = 0;
		public ulong MinuteCount
		{
			get { return _minutes_count; }
			set { _minutes_count = value; }
		}

		public bool SaveLastLogin(string user_id, DateTime login, DateTime logout, string macaddress, string ipaddress)
		{
			string response = string.Empty;
			string path				= string.Empty;
			List<string> list		= new List<string>();
			path					= Path.Combine(Application.StartupPath, "LastLogin.txt");
			try
			{
				if (File.Exists(path))
				{
					using (StreamReader sr = new StreamReader(path, Encoding.GetEncoding("Shift_JIS")))
					{
						response = sr.ReadToEnd();
						sr.Close();
					}

					int i = 0;
					string[] split = response.Replace("\r", "").Split('\n');
					foreach (string m in split)
					{
						try
						{
							i++;
							if (m.Length <= 0)
								continue;
							if (m[0] == '#' || m[0] == ';')
							{
								list.Add(m);
								continue;
							}
							string[] s = m.Split(',');
							if (s.Length == 0)
								continue;
							if (1 <= s.Length)
							{
								if (s[0] != user_id)
								{
									list.Add(m);
									continue;
								}
								else
								{
									if (s[1] != login.ToString("yyyy/MM/dd HH:mm:ss"))
									{
										list.Add(m);
										continue;
									}
								}
							}
						}
						catch (Exception ex)
						{
							Program.ExceptionLog("SaveUserProgress", ex, "");
						}
					}
				}
			}
			catch (Exception ex)
			{
				Program.ExceptionLog("SaveUserProgress", ex, "");
			}

			StringBuilder		sb					= new StringBuilder();
			sb.Append(string.Format("{0}", user_id));
			sb.Append(",");
				if (login < logout)
				{
					sb.Append(login.ToString("yyyy/MM/dd HH:mm:ss"));
					sb.Append(",");
					sb.Append(logout.ToString("yyyy/MM/dd HH:mm:ss"));
					sb.Append(",");
				}
				else
				{
					sb.Append(login.ToString("yyyy/MM/dd HH:mm:ss"));
					sb.Append(",");
					DateTime dt = login;
					dt += new TimeSpan(0, (int)MinuteCount, 0);
					sb.Append(dt.ToString("yyyy/MM/dd HH:mm:ss"));
					sb.Append(",");
				}
			sb.Append(string.Format("{0},{1}", macaddress, ipaddress));
			list.Add(sb.ToString());

			if (File.Exists(path))
			{
				FileInfo info			= new System.IO.FileInfo(path);
				info.Attributes		= FileAttributes.Normal;
			}

			// ファイルに書き込みを行う
			using (StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8))
			{
				StringBuilder sb2 = new StringBuilder();
				foreach (string m in list)
				{
					string item = m;
					item.Replace("\n", "");
					sb2.AppendLine(item);
				}
				sw.WriteLine(sb2.ToString());
				sw.Close();
			}
			return true;
		}

		public LocalStudentInfo CheckUser(string id, string password)
		{
			LocalStudentInfo ret = null;
			ErrorFactor				= LoginErrorFactor.None;
			if (string.IsNullOrEmpty(id))
			{
				ErrorFactor			= LoginErrorFactor.InvalidUserId;
				return ret;
			}
			if (string.IsNullOrEmpty(password))
			{
				ErrorFactor			= LoginErrorFactor.InvalidPassword;
				return ret;
			}
			string client		= MelvivexClientManager.Instance.ClientId;
			if (client == string.Empty && MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
			{
				ErrorFactor		= LoginErrorFactor.InvalidUserId;
				return ret;
			}
			bool check_locked_server= false;
			string host			= string.Empty;
			host				= MelvivexClientManager.Instance.GetClientServerInfoHost("QS");
			if (host == string.Empty)
			{
				Program.InfoLog("CheckUser", "ホストが設定されていません");
				return ret;
			}
			string userfilepath	= GetLocalUsersFilePath();
			if (host != string.Empty)
			{
				check_locked_server = true;
				if (ConnectableToInternet())
				{
					Program.InfoLog("", "Online mode");
					check_locked_server = false;
				}
			}
			else
			{
				Program.InfoLog("", "Local mode({0})", "No set host");
				check_locked_server = true;
			}
			bool is_local		= File.Exists(Path.Combine(Application.StartupPath, "local.dat"));
			if (is_local)
			{
				Program.InfoLog("", "Local mode({0})", "local.dat");
				check_locked_server = true;
			}
			MelvivexMain.Instance.LocalMode = check_locked_server;
			LocalMode			= MelvivexMain.Instance.LocalMode;


			string url			= string.Empty;
			if (!LocalMode)
			{
				if (File.Exists(userfilepath))
					File.Delete(userfilepath);
				url				= string.Empty;
				if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
					url			= string.Format("http://{0}/{1}/checkuseronly.php", host, PHPUserScriptDir);
				else
					url			= string.Format("https://{0}/{1}/checkuseronly_p.php", host, PHPUserScriptDirHome);
				if (!GenerateLocalUserSettingFile(url, client, id, password))
					return ret;
			}
			if (!LoadUserSetting(userfilepath))
			{
				Program.ErrorLog("CheckUser", "ユーザーの情報が取得できなかった(サーバーに接続できなかったかユーザー設定ファイルがない)");
				ErrorFactor = LoginErrorFactor.NotFoundAllUserInformation;
				return ret;
			}
			if (File.Exists(userfilepath))
				File.Delete(userfilepath);
			foreach	(LocalStudentInfo m in MelvivexMain.Instance.LocalStudentInfoList)
			{
				if (m.Id == id)
				{
					if (m.Password == password)
					{
						ret = m;
						MelvivexMain.Instance.CurrentLocalStudentInfo = m;
						break;
					}
					else
					{
						ErrorFactor = LoginErrorFactor.InvalidPassword;
						return ret;
					}
				}
			}
			if (ret == null)
			{
				Program.ErrorLog("CheckUser", "ユーザー \"{0}\" の情報が見つからなかった", id);
				ErrorFactor = LoginErrorFactor.NotFoundUser;
				return ret;
			}
			DateTime dt			= DateTime.Now;
			DateTime today		= dt.Subtract(new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second + 1));
			if (ret.ExpirationDate < today)
			{
				Program.ErrorLog("CheckUser", "ユーザー \"{0}\" の有効期限切れです( {1} < {2} )", id, ret.ExpirationDate.ToString("yyyy/MM/dd"), today);
				ErrorFactor = LoginErrorFactor.ExpiredUser;
				return null;
			}
			Program.InfoLog("CheckUser", "チェックが終わりました 結果={0}", ret != null);
			ErrorFactor = LoginErrorFactor.NoError;
			return ret;
		}

		/// <summary>
		/// ログイン時間を確認
		/// </summary>
		public bool CheckLastLogin()
		{
			bool ret				= false;
			if (MelvivexMain.Instance.Edition != MelvivexMain.MelvivexEdition.School)
				return false;
			string path				= string.Empty;
			path					= Path.Combine(Application.StartupPath, "LastLogin.txt");
			if (File.Exists(path) || LastLoginUser != string.Empty)
			{
				ret = true;
			}
			return ret;
		}

		public bool PastLogout()
		{
			if (LastLoginUser != string.Empty)
			{
				MelvivexMain.Instance.UserId = LastLoginUser;
				LogOut(true);
				System.Threading.Thread.Sleep(2000);
				MelvivexMain.Instance.UserId = string.Empty;
			}
			return true;
		}

		private string _last_login_user = string.Empty;
		public string LastLoginUser
		{
			get { return _last_login_user; }
			set
			{
				_last_login_user = value;
				UpdateLastLoginUser();
			}
		}

		public void UpdateLastLoginUser()
		{
			string path				= Path.Combine(Application.StartupPath, "LastLoginUser.txt");
			FileInfo info			= new System.IO.FileInfo(path);
			if (File.Exists(path))
				info.Attributes		= FileAttributes.Normal;
			using (StreamWriter sw	= new StreamWriter(path, false, Encoding.UTF8))
			{
				sw.WriteLine(LastLoginUser);
				sw.Close();
			}
		}

		public void LoadLastLoginUser()
		{
			string user				= string.Empty;
			string path				= Path.Combine(Application.StartupPath, "LastLoginUser.txt");
			if (File.Exists(path))
			{
				using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
				{
					user				= sr.ReadToEnd();
				}
				user = user.Replace(Environment.NewLine, "");
			}
			LastLoginUser			= user;
		}

		public enum ArchiveFileType : uint
		{
			None				= 0,
			NormalZip			= 1,
			PasswordZip			= 2,
		}

		private ArchiveFileType	_user_archive_type			= ArchiveFileType.PasswordZip;		public ArchiveFileType UserArchiveType {  get { return _user_archive_type; }  set { _user_archive_type = value; } }
		private string _archive_password					= "<ARCHIVE_PASSWORD>";
		public bool ExtractUserEnvironment(string directory, string archive_file)
		{
			try
			{
				if (UserArchiveType == ArchiveFileType.PasswordZip)
				{
                    if (!Utility.DotNetZipWrap.ExtractWithPassword(archive_file, directory, this._archive_password))
                    {
                        Utility.ZipFileWrapper.Extract(directory, archive_file);
                    }
					System.Threading.Thread.Sleep(1000);
				}
				else
				{
					Utility.ZipFileWrapper.Extract(directory, archive_file);
				}
			}
			catch (Exception ex)
			{
				Program.ExceptionLog("ExtructUserEnvironment", ex, "");
				return false;
			}
			return true;
		}

		public bool ArchiveUserEnvironment(string directory, string archive_file, List<string> target_list)
		{
			try
			{
				if (UserArchiveType == ArchiveFileType.PasswordZip)
				{
					for (int i = 0; i < target_list.Count; i++)
					{
						target_list[i]		= Path.Combine(directory, target_list[i]);
					}
					Utility.DotNetZipWrap.ArchiveWithPassword(archive_file, directory, target_list, this._archive_password);
					// 2015/04/10 ファイル書き込み終了チェック
					ulong remain			= 50;
					while (0 < remain)
					{
						Application.DoEvents();
						Thread.Sleep(100);
						if (File.Exists(archive_file))
							break;
						remain--;
					}
					if (remain <= 0 && !File.Exists(archive_file))
					{
						return false;
					}
					Thread.Sleep(500);
				}
				else
				{
					Utility.ZipFileWrapper.ArchiveFiles(directory, archive_file, target_list);
				}
			}
			catch (Exception ex)
			{
				Program.ExceptionLog("ArchiveUserEnvironment", ex, "");
				return false;
			}
			return true;
		}

		public bool SetProjectPath(string root_path)
		{
			ProjectFile.PathAnswer		= Path.Combine(root_path, "Answer");
			ProjectFile.PathWork		= Path.Combine(root_path, "Work");
			ProjectFile.PathMe			= Path.Combine(root_path, "Me");
			return true;
		}

		/// <summary>
		/// パス成績ファイル保存
		/// </summary>
		public bool SavePassedInfo(string user, int level, int unit_no, int progress, string allowed)
		{
			DateTime dt = DateTime.Now;
			string retval = string.Empty;

			string timestamp = dt.ToString("yyyy/MM/dd HH:mm:ss.fff");
			if (string.IsNullOrEmpty(allowed))
				allowed = "none";
			retval = string.Format("{0},{1},{2},{3},{4},{5}", new object[]
				{
					timestamp,
					allowed,
					user,
					level,
					unit_no,
					progress
				});
			Program.InfoLog("SavePassedInfo", "{0}", retval);
			if (MelvivexMain.Instance.Edition != MelvivexMain.MelvivexEdition.School)
				return true;
			string path_localpass				= GetPassedInfoFilePath(user);
			try
			{
				if (!File.Exists(path_localpass))
				{
					using (FileStream fs = File.Create(path_localpass))
					{
						fs.Close();
						fs.Dispose();
					}
				}
				FileInfo info		= new System.IO.FileInfo(path_localpass);
				info.Attributes = FileAttributes.Normal;
				using (StreamWriter sw = new StreamWriter(path_localpass, true, Encoding.UTF8))
				{
					sw.WriteLine(retval);
					sw.Close();
				}

				// 端末に置いて置く
				string path_userenv				= System.IO.Path.Combine(MelvivexMain.Instance.GetQumenvArchiveFileDir(user), "PassedInfo.txt");
				if (File.Exists(path_userenv))
					File.Delete(path_userenv);
				File.Copy(path_localpass, path_userenv);
			}
			catch (Exception ex)
			{
				Program.ExceptionLog("SavePassedInfo", ex, "");
				return false;
			}
			return true;
		}
	}
}
