namespace Updater
{
	/// <summary>
	/// 更新するモジュール(ファイル)の置き場所と名前
	/// </summary>
	public class ModuleInfo
	{
		public ModuleInfo(string name)
		{
			Name = name;
			Path = string.Empty;
		}

		/// <summary>
		/// フォルダ(サーバー側はダウンロードURL)
		/// </summary>
		public string Path { get; set; }

		public string Name { get; set; }

		public string FullPath
		{
			get { return System.IO.Path.Combine(Path, Name); }
		}
	}
}
