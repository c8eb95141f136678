/*
 * A borderless, 60% opaque strip across the top of the primary screen that stays on top and
 * forwards left clicks to another window. A click with x at most 600 shows a message instead. A
 * shift-left-click with InputState.Check true sets Manager.Enabled to false.
 */
using static Melvivex.Scratch;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Utility
{
	public class frmTransparentTyping : frmTransparent
	{
		private System.ComponentModel.IContainer components;

		public frmTransparentTyping()
		{
			InitializeComponent();
			ShowInTaskbar = false;
			// Full working-area width, 51 pixels high.
			base.Size = new System.Drawing.Size(Screen.PrimaryScreen.WorkingArea.Width, 51);
		}

		private void frmTransparentTyping_Load(object sender, EventArgs e)
		{
			pnlWindowCover.Visible = false;
			TopMost = true;
			AllowTransparency = true;
			Opacity = 0.6;
			Location = new System.Drawing.Point(0, 0);
		}

		~frmTransparentTyping()
		{
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Control_MouseDown(this, e);
		}

		private void Control_MouseDown(object sender, MouseEventArgs e)
		{
			int x = base.Left + e.X;
			int y = base.Top + e.Y;
			if (Melvivex.InputState.Check() && Melvivex.InputState.CheckMouseButtonState(Melvivex.InputState.MouseButtonState.Left) && Melvivex.InputState.CheckModifierKeysState(Melvivex.InputState.ModifierKeyState.Shift) && Manager != null)
			{
				Manager.Enabled = false;
				return;
			}
			if (x <= 600)
			{
				Melvivex.Program.ShowMessageBox(this, "画面右下のミニクムから操作してね。", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			uint lParam = 0u;
			// The point is packed with y in the high 16 bits and x in the low 16; x 700 and y 20
			// give 20 × 65536 + 700 = 1311420.
			lParam = (uint)((y << 16) | x);
			IntPtr mainWindowHandle = ScratchProc.MainWindowHandle;
			// A button-down and button-up pair is sent synchronously to the window at
			// MainWindowHandle, so it sees one click at that point.
			SendMessage(mainWindowHandle, WM_LBUTTONDOWN, MK_LBUTTON, lParam);
			SendMessage(mainWindowHandle, WM_LBUTTONUP, 0u, lParam);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(frmTransparent));
			SuspendLayout();
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(571, 63);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			base.Name = "frmTransparent";
			ShowInTaskbar = false;
			base.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			Text = "frmTransparent";
			base.Load += new System.EventHandler(frmTransparentTyping_Load);
			base.MouseDown += new System.Windows.Forms.MouseEventHandler(Control_MouseDown);
			ResumeLayout(false);
		}
	}
}
