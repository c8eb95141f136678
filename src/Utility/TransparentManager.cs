/*
 * Keeps a semi-transparent overlay form on screen only while a watched window is in the
 * foreground. Start first chooses a form: frmTransparentTyping for StageFull and frmTransparent
 * otherwise. It then shows the form, links the form back to this manager and registers
 * OnForegroundWindow as the Interlock callback before asking Interlock to check the foreground.
 * Results from that check come back as a bool through OnForegroundWindow, or through OnHookProc
 * for activation messages, and reach TransparentFormShow, which shows or hides the form. Stop
 * closes the form and drops it, so the next Start builds a new one. The Enabled setter calls Start
 * or Stop.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Utility
{
	public class TransparentManager: IDisposable
	{
		public const int WM_LBUTTONDOWN = 0x201;
		public const int WM_LBUTTONUP = 0x202;
		public const int MK_LBUTTON = 0x1;
		static public int GWL_STYLE = -16;

		#region Win32 API
		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
		[DllImport("user32.dll")]
		public static extern IntPtr FindWindowEx(IntPtr hWnd, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);
		[DllImport("user32", EntryPoint="GetWindowLong")]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);
		[DllImport("user32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
		[DllImport("user32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		public static extern int GetWindowTextLength(IntPtr hWnd);

		[DllImport("user32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

		[DllImport("user32.dll")]
		private static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);
		#endregion
		/// <summary>
		/// The constructor replaces this instance, so the object that is finally used is the one
		/// created there.
		/// </summary>
		private Interlock _interlock=new Interlock();
		public FormType Type
		{
			get{ return _type;} set{ _type = value;}
		}

		public enum FormType
		{
			None,
			Normal,
			StageFull
		}



		/// <summary>
		/// Setting true runs Start again even when the manager is already enabled, so the form is
		/// shown and the foreground is checked each time. Setting false closes the form.
		/// </summary>
		public bool Enabled
		{
			get{ return _enabled;} set{
				if (value) {
					Start(Type);
				}
				else {
					Stop();
				}
				_enabled = value;}
		}
		public string TargetName
		{
			get{ return _interlock.TargetName;} set{ _interlock.TargetName = value;}
		}
		public Interlock.ForegroundDelegate OnForeground
		{
			get{ return _interlock.OnForeground;} set{ _interlock.OnForeground = value;}
		}

		public TransparentManager()
		{
			_interlock=new Interlock();
		}
		~TransparentManager()
		{
			Dispose(false);
		}
		void IDisposable.Dispose()
		{
			Dispose(true);
		}
		public void Dispose()
		{
			Dispose(true);
		}
		/// <summary>
		/// Each call runs Stop, unhooks and clears the hook if there is one, and drops the
		/// Interlock. The `_disposed` flag makes any later call do nothing.
		/// </summary>
		private void  Dispose(bool disposing)
		{
			if (!_disposed) {
				Stop();

				if (_hoocker !=null) {
					_hoocker.Unhook();
					_hoocker=null;
				}

				if (_interlock !=null) {
					_interlock=null;
				}
			}
			_disposed=true;
		}
		public bool Start(FormType form_type)
		{
			Type=form_type;
			OnForeground=new Interlock.ForegroundDelegate(OnForegroundWindow);
			if (object.ReferenceEquals(_form, null)) {
				if (Type == FormType.StageFull) {
					_form=new frmTransparentTyping();
				}
				else {
					_form=new frmTransparent();
				}
			}
			// The form is shown before Manager is assigned. A newly created form therefore raises
			// VisibleChanged while its Manager is still null, and does not call back into Enabled.
			_form.Show();
			_enabled = true;
			_form.Manager=this;

			// The callback registered above sends the result of this check to TransparentFormShow.
			_interlock.CheckForeground();
			return true;
		}
		public void Stop()
		{
			if (!object.ReferenceEquals(_form, null)) {
				_form.Close();
				_form=null;
			}
		}
		public void CheckForeground()
		{
			// `_enabled` starts as true, so this check also runs before any Start. In that case
			// TransparentFormShow returns early because there is no form yet.
			if (!Enabled) {
				return;
			}
			_interlock.CheckForeground();
		}
		protected void  OnForegroundWindow(bool is_foreground)
		{
			TransparentFormShow(is_foreground);
		}
		/// <summary>
		/// Despite the name, this returns the id of the thread that owns the main window of the
		/// first process with that name that has one. It returns IntPtr.Zero when there is no such
		/// process or none of them has a main window.
		/// </summary>
		public IntPtr GetThreadIdByName(string name)
		{
			IntPtr threadId = IntPtr.Zero;
			Process[] proc_names = Process.GetProcessesByName(name);
			if (proc_names.Length == 0) return threadId;
			foreach ( Process proc in proc_names) {
				if (proc.MainWindowHandle == IntPtr.Zero) {
					continue;
				}
				threadId = (IntPtr)GetWindowThreadProcessId(proc.MainWindowHandle, IntPtr.Zero);
				break;
			}
			return threadId;
		}

		private void  OnHookProc(int nCode, IntPtr wParam, IntPtr lParam)
		{
			// Negative hook codes are passed over without reading lParam.
			if (!(nCode < 0)) {
				CWPSTRUCT msg = (CWPSTRUCT)(Marshal.PtrToStructure(lParam, typeof(CWPSTRUCT)));
				// For WM_ACTIVATE, a wParam of 0 means the window is being deactivated, so the
				// form is hidden. Any other value shows it.
				if (msg.message == HookMethods.WM_ACTIVATE) {
					//WM_ACTIVATE
					if ((int) msg.wParam == 0) {
						TransparentFormShow(false);
					}
					else {
						int lprocname = ((int) msg.lParam);
						int hwnd = ((int) msg.lParam);
						TransparentFormShow(true);
					}
				}
			}
		}
		public void TransparentFormShow(bool is_show)
		{
			// Calls after Stop (no form) or from a thread other than the form's are ignored.
			if (object.ReferenceEquals(_form, null) || _form.InvokeRequired) {
				return;
			}
			if (is_show) {
				// The form is shown only when it is hidden. `_enabled` is set to true directly
				// here, without running Start. Hiding the form leaves `_enabled` unchanged.
				if (!object.ReferenceEquals(_form, null) && !_form.Visible) {
					//位置決めは、無効、場所を固定する
					this._enabled = true;
					_form.Show();
				}
			}
			else {
				//透過フォームを非表示にする
				_form.Hide();
			}
		}

		private bool _disposed;
		private HookMethods _hoocker;

		private frmTransparent _form;
		private FormType _type;
		private bool _enabled = true;
	}
}
