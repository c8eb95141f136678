namespace Melvivex
{
	/// <summary>
	/// 想定問題試験識別子
	/// </summary>
	public class StartableInfo
	{
		/// <summary>
		/// 試験LEVEL
		/// </summary>
		public int Level
		{
			get
			{
				return _level;
			}
			// Only this class and subclasses can change Level after construction.
			protected set
			{
				_level = value;
			}
		}
		/// <summary>
		/// 試験単元
		/// </summary>
		public int UnitNo
		{
			get
			{
				return _unit_no;
			}
			protected set
			{
				_unit_no = value;
			}
		}
		/// <summary>
		/// 試験LEVEL
		/// </summary>
		private int _level = -1;
		/// <summary>
		///試験単元
		/// </summary>
		private int _unit_no = -1;
		/// <summary>
		/// Fields start at -1, but the constructor always overwrites both with the given values.
		/// </summary>
		public StartableInfo(int level, int unitno)
		{
			Level = level;
			UnitNo = unitno;
		}
	}
}
