/*
 * Two plain data holders. ListObject carries display text, a value string, an integer and any
 * object, and it shows its Display text in lists through ToString. ThemeStatus records a theme's
 * level, unit number, 0-100 progress and whether it was passed.
 */
using System;
using System.Windows.Forms;

namespace Melvivex {
	/// <summary>
	/// SerialPortでのListがobjectでしか表示できないので代わりのオブジェクト
	/// </summary>
	public class ListObject{
		private string _Display;
		private string _Value;
		private int _IValue;
		private object _Obj;
		public string Display{
			get{return _Display;}
			set{_Display= value;}
		}
		public string Value{
			get{return _Value;}
			set{_Value= value;}
		}
		public int IValue{
			get{return _IValue;}
			set{_IValue= value;}
		}
		public object Obj{
			get{return _Obj;}
			set{_Obj= value;}
		}
		/// <summary>
		/// IValue and Obj are not set here, so they stay 0 and null until the caller assigns them.
		/// </summary>
		public ListObject(string display="", string value="") {
			this.Display = display;
			this.Value = value;
		}
		/// <summary>
		/// List controls render an item through ToString, so Display is the visible text and Value
		/// stays hidden.
		/// </summary>
		public override string ToString(){
			return this.Display;
		}
	}
	/// <summary>
	/// テーマの進捗状況
	/// </summary>
	public class ThemeStatus{
		/// <summary>
	/// レベル
	/// </summary>
	public int Level { get; set; }
		/// <summary>
	/// ユニットNo
	/// </summary>
	public int UnitNo { get; set; }
		/// <summary>
	/// 0-100のパーセンテージ
	/// </summary>
	public int Progress { get; set; }
		/// <summary>
	/// クリアの有無
	/// </summary>
	public bool Passed { get; set; }
		/// <summary>
	/// 引数なしの初期化
	/// </summary>
	public ThemeStatus() {
			// -1 marks level and unit as not yet assigned, unlike the two-argument constructor
			// below.
			this.Level = -1;
			this.UnitNo = -1;
			this.Progress = 0;
			this.Passed = false;
		}
		/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="level">レベル</param>
	/// <param name="unit_no">ユニットNo</param>
	public ThemeStatus(int level, int unit_no) {
			this.Level = level;
			this.UnitNo = unit_no;
			this.Progress = 0;
			this.Passed = false;
		}
	}
}
