namespace Melvivex
{
	/// <summary>
	/// versutil.csvというversionの一時データを他のclassにで使用するデータ構造
	/// </summary>
	public class VerInfo
	{
		//キー
		private string _key = string.Empty;

		/// <summary>
		/// keyを保持するプロパティ
		/// </summary>
		public string Key
		{
			get { return _key; }
			// Only the constructor or a subclass can set Key.
			protected set { _key = value; }
		}

		//バージョン
		private string _version = string.Empty;

		/// <summary>
		/// Versionを保持するプロパティ
		/// </summary>
		public string Version
		{
			get { return _version; }
			set { _version = value; }
		}

		//ダウンロードパス
		private string _download_path = string.Empty;

		/// <summary>
		/// ダウンロードパスを保持するプロパティ
		/// </summary>
		public string DownloadPath
		{
			get { return _download_path; }
			set { _download_path = value; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="key"></param>
		public VerInfo(string key)
		{
			// The key is stored unchecked and may be null.
			Key = key;
			// Version and DownloadPath start empty rather than null.
			_version = string.Empty;
			_download_path = string.Empty;
		}
	}
}
