/*
 * A borderless, top-most strip with 60% opacity that covers the primary screen's working-area
 * width at the top-left corner. A left click on the strip with Shift held turns its manager off,
 * and any other click shows a message box instead. Clicks on the small panel are replayed as a
 * left button press and release on the main window of the Scratch process. Each time the form
 * becomes visible it turns its manager back on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
namespace Utility
{
	public class frmTransparent : Form
	{
		public TransparentManager Manager
		{
			get{ return _manager;} set{ _manager = value;}
		}

		#region Win32 API

		public const int WM_LBUTTONDOWN = 0x201;
		public const int WM_LBUTTONUP = 0x202;
		public const int MK_LBUTTON = 0x1;

		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
		#endregion
		public frmTransparent()
		{
			InitializeComponent();
			ShowInTaskbar=false;
			// This runs after InitializeComponent, so it overrides the designer's 571x63 client
			// size with the screen's working-area width and a height of 51.
			Size=new Size(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width, 51);

		}
		private void frmTransparent_Load(Object sender, System.EventArgs e)
		{
			this.TopMost=true;
			AllowTransparency=true;
			Opacity=0.6;

			//ウインドウのサイズ、座標を決定する
			Location=new Point(0, 0);


		}
		protected void  frmTransparent_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The conditions are checked in order and stop at the first false one, so the Manager
			// null check comes last. A click with Shift held on a form that has no Manager still
			// falls through to the message box.
			if ((Melvivex.InputState.Check()) && (Melvivex.InputState.CheckMouseButtonState(Melvivex.InputState.MouseButtonState.Left)) && (Melvivex.InputState.CheckModifierKeysState(Melvivex.InputState.ModifierKeyState.Shift)) && (!object.ReferenceEquals(Manager, null))) {
				Manager.Enabled=false;
			} else {
				Melvivex.Program.ShowMessageBox(this, "画面右下のミニクムから操作してね。", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
		protected void  frmTransparent_VisibleChanged(object sender, System.EventArgs e)
		{
			if (Visible && !object.ReferenceEquals(Manager, null)) {
				// Setting Enabled to true calls Start again on the manager. Start shows this form,
				// which is already visible, and checks the foreground again.
				Manager.Enabled=true;
			}
		}
		protected void  pnlWindowCover_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//透過フォームコントロールの座標
			int x=pnlWindowCover.Left + e.X;
			// Converts the click point to form coordinates, then moves y up by 22 pixels before it
			// is sent.
			int y=pnlWindowCover.Top + e.Y - 20 - 2;

			//透過フォームをクリックして、透明カバーの下にあるものをさがす。
			uint lParam=0;
			// Packs y into the high 16 bits and x into the low 16 bits, the Win32 mouse-message
			// layout. For example, x=100 and y=5 give 0x00050064.
			lParam=(uint) ((y<<16) | x);
			IntPtr hWnd=Melvivex.Scratch.ScratchProc.MainWindowHandle;
			// The press carries the left button flag and the release carries 0, so the target
			// window receives one complete click at the same point.
			SendMessage(hWnd, WM_LBUTTONDOWN, MK_LBUTTON, lParam);
			SendMessage(hWnd, WM_LBUTTONUP, 0, lParam);
		}

		#region Windows フォーム デザイナで生成されたコード 
		protected override void  Dispose(bool disposing)
		{
			if (disposing && !object.ReferenceEquals(components, null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		//'注意: 以下のプロシージャは, Windows フォーム デザイナで必要なものです。
		//'Windows フォーム デザイナを使用して変更してください。  
		//'コード エディタは使わないでください。
		protected System.Windows.Forms.Panel pnlWindowCover;
		private System.ComponentModel.IContainer components;
		private void  InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTransparent));
			this.pnlWindowCover = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			//
			//pnlWindowCover
			//
			this.pnlWindowCover.BackColor = System.Drawing.Color.Aqua;
			this.pnlWindowCover.BackgroundImage = ((System.Drawing.Image) (resources.GetObject("pnlWindowCover.BackgroundImage")));
			this.pnlWindowCover.Location = new System.Drawing.Point(91, 27);
			this.pnlWindowCover.Name = "pnlWindowCover";
			this.pnlWindowCover.Size = new System.Drawing.Size(21, 20);
			this.pnlWindowCover.TabIndex = 0;
			this.pnlWindowCover.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlWindowCover_MouseDown);
			//
			//frmTransparent
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(571, 63);
			this.Controls.Add(this.pnlWindowCover);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmTransparent";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "frmTransparent";
			this.Load += new System.EventHandler(this.frmTransparent_Load);
			this.VisibleChanged += new System.EventHandler(this.frmTransparent_VisibleChanged);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmTransparent_MouseDown);
			this.ResumeLayout(false);
		}
		#endregion

		private TransparentManager _manager;
	}
}
