using System;

namespace Melvivex
{
	/// <summary>
	/// テーマデータ
	/// </summary>
	class ThemeItem
	{
		public int UnitNo
		{
			set;
			get;
		}
		public string Title
		{
			set;
			get;
		}
		public string SubTitle
		{
			set;
			get;
		}
	}
	/// <summary>
	/// リモートへ設定する外部コマンド用構造
	/// </summary>
	class DirectCmdObject
	{
		//コマンドの終端
		public const string CR = "\r";
		//外部コマンドの固有番号
		public int Code;
		//タイトル
		public string Title;
		//外部コマンドデータ文字列
		public string[] Command;
		//その他整数データ
		public int IValue;
		//コンストラクタ
		public DirectCmdObject()
		{
			// A new command has code 0, an empty title and a null Command array, so readers must
			// check Command for null.
			Code = 0x00;
			Title = "";
			Command = null;
			IValue = 0;
		}
	}
}
