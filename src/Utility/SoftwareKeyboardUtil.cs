/*
 * Shows and hides the Windows touch keyboard through one shared instance. Open starts the keyboard
 * program from a fixed path. Close looks up the keyboard's main window by its class name and sends
 * it a system close command, which hides the keyboard.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;

namespace Utility
{
	public class SoftwareKeyboardUtil
	{
		const int WM_SYSCOMMAND = 274;
		const int SC_CLOSE = 61536;

		static SoftwareKeyboardUtil _instance;
		public static SoftwareKeyboardUtil Instance
		{
			get
			{
				if (object.ReferenceEquals(_instance, null)) {
					_instance = new SoftwareKeyboardUtil();
				}
				return _instance;
			}
		}
		#region "API"
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		private static extern IntPtr FindWindow(string class_name, string window_name);
		[DllImport("user32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern int SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
		#endregion

		private const string _software_keybord_exe = @"C:\program files\common files\microsoft shared\ink\tabtip.exe";
		protected SoftwareKeyboardUtil()
		{
		}

		public void Open()
		{
			// Each call starts a new process, with no check for a keyboard that is already
			// running.
			Process.Start(_software_keybord_exe);
		}
		public void Close()
		{
			// キーボードを非表示にする
			IntPtr hwnd = FindWindow("IPTip_Main_Window", "");
			// If the keyboard window is not found, Close does nothing.
			if (hwnd != IntPtr.Zero) {
				SendMessage(hwnd, WM_SYSCOMMAND, SC_CLOSE, 0);
			}
		}

	}
}
