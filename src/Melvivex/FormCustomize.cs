/*
 * Static helpers for placing forms. One embeds a form as a borderless, non-top-level child that
 * fills a control's client area. One centres a form on the primary screen's working area. One
 * loads an image file as the background of a borderless form and hands it to LayeredWindow for
 * per-pixel transparency.
 */
using System.Windows;
using System.Drawing;
using System.Windows.Forms;

namespace Melvivex
{
	/// <summary>
	/// Form表示関連のマネジメントを行う
	/// </summary>
	public static class FormCustomize
	{
		/// <summary>
		/// メッセージの座標を保持する
		/// </summary>
		public static Point MsgPos = new Point();

		/// <summary>
		/// 指定したformを指定したコントロールに子フォームとして表示させる
		/// </summary>
		/// <param name="owner_control"></param>
		/// <param name="frm"></param>
		public static void EmbeddedForm(Control owner_control, Form frm)
		{
			if (owner_control == null)
				return;

			if (frm == null)
				return;

			//Formのスタイルをフレーム非表示にする
			frm.FormBorderStyle = FormBorderStyle.None;

			//子フォームのサイズを表示領域を一杯に広げる
			frm.Size = new Size(owner_control.ClientSize.Width, owner_control.ClientSize.Height);

			//自身を子フォームとして表示させる為に、親フォームとしての設定を解除する
			frm.TopLevel = false;

			//親フォーム内に、Formを子フォームとして表示
			owner_control.Controls.Add(frm);

			//子フォームを表示しておく
			frm.Show();

			//親にあるほうに表示させる
			frm.BringToFront();
		}

		/// <summary>
		/// ウインドウを表示した時に、ウインドウを中央に表示する
		/// (ApplitionMenu表示時等で使用している)
		/// </summary>
		/// <param name="frm"></param>
		public static void SetFormPosition(Form frm)
		{
			// プライマリ・スクリーンの作業領域（タスクバーを除いた領域）を取得する。
			int desktopWidth = Screen.PrimaryScreen.WorkingArea.Width;
			int desktopHeight = Screen.PrimaryScreen.WorkingArea.Height;

			//位置を取得
			int x = desktopWidth / 2 - frm.Width / 2;
			// Integer division is used. For example, a 1920x1040 working area and a 400x300 form
			// give (760, 370), measured from screen (0,0) rather than from the working area's own
			// origin.
			int y = desktopHeight / 2 - frm.Height / 2;

			//位置をウィンドウ位置に設定する
			frm.Location = new Point(x, y);
		}

		/// <summary>
		/// 透過フォームの設定
		/// </summary>
		/// <param name="path"></param>
		public static void SetupTransparentForm(Form fm, string path, Color transparentKey, byte alpha = 255, bool bmpTransparent = true)
		{
			// A missing file returns without touching the form.
			if (!System.IO.File.Exists(path))
				return;

			//透過したい画像を読み込む
			Bitmap bmp = new Bitmap(path);
			Size size = new Size(bmp.Width, bmp.Height);

			// MakeTransparent turns the pixels of the bitmap's default transparent colour to alpha
			// 0 before the image reaches the layered window.
			if (bmpTransparent)
				bmp.MakeTransparent();

			//TransparentKeyを政界側で使用している透過色と同色に設定
			fm.TransparencyKey = transparentKey;
			//ウィンドウの背景画像を設定
			fm.BackgroundImage = bmp;
			//ウィンドウ背景の画像を配置を通常レイアウトに設定
			fm.BackgroundImageLayout = ImageLayout.None;
			//ウインドウ表示を非表示設定
			fm.FormBorderStyle = FormBorderStyle.None;
			//フォームの設定
			LayeredWindow.SetupTransparentWindow(fm, bmp, alpha);
		}
	}
}
