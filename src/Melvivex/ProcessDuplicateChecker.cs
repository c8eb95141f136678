using System.Threading;

namespace Melvivex
{
	/// <summary>
	/// プロセスの二重起動チェック
	/// 
	/// 使用方法 :
	/// 
	/// static void Main()
	/// {
	///   if(!ProcessDuplicateChecker.CheckDuplicate())
	///   {
	///     Application.Run(new MainForm());
	///     //アプリリリース時の終了の最後に必ずRelaseメソッド呼び出して終了させる
	///     ProcessDuplicateChecker.Release();
	///   }
	/// }
	/// </summary>
	public static class ProcessDuplicateChecker
	{
		//二重起動チェック用のミューテックス名
		public static string MutexName = string.Empty;

		//ミューテックス
		private static Mutex _mutex = null;

		//ハンドルフラグ
		private static bool _has_handle = false;

		/// <summary>
		/// プロセスの二重起動チェック
		/// </summary>
		/// <returns>true : 二重起動, false : 二重起動ではない</returns>
		public static bool CheckDuplicate()
		{
			//ミューテックス名出ない場合はここで抜ける
			if (MutexName == string.Empty)
				return false;

			//ミューテックスを取得
			// A named mutex is shared across processes, so a second copy opens the same object; it
			// is created unowned, so ownership comes only from WaitOne.
			Mutex mutex = new Mutex(false, MutexName);
			// Kept even when not owned, so Release still closes the handle.
			_mutex = mutex;

			//ハンドル形どったか
			try
			{
				// A zero timeout never blocks; it returns false at once while another process
				// holds the mutex.
				_has_handle = mutex.WaitOne(0, false);
			}
			catch (AbandonedMutexException)
			{
				//Relase前に閉じた場合
				//ハンドルを取得できた
				_has_handle = true;
			}

			//ハンドル取れなかったので二重起動
			if (_has_handle == false)
				return true;

			//ハンドル取れたので一重起動
			return false;
		}

		/// <summary>
		/// アプリリリース時の終了の最後に呼び出す
		/// </summary>
		public static void Release()
		{
			//取得できていないので処理なし
			if (_mutex == null)
				return;

			//ハンドル取得できてる場合はリリース
			if (_has_handle)
				_mutex.ReleaseMutex();

			//取得当初のミューテックスを破棄
			_mutex.Close();
			// Clearing it makes a repeated Release call do nothing.
			_mutex = null;
		}
	}
}
