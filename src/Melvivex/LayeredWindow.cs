/*
 * Turns a form into a Win32 layered window. SetCreateParams adds the layered extended style to the
 * creation parameters. UpdateFormDisplay selects a copy of the image into a memory DC and calls
 * UpdateLayeredWindow at the form's current position, blending per-pixel alpha with a constant
 * opacity. SetupTransparentWindow sizes the form to the image and then calls UpdateFormDisplay.
 * UpdateLayeredWindow only acts on a window that already has the layered style.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace Melvivex
{
	/// <summary>
	/// 透過ウィンドウ化するための関数を集めたクラス
	/// </summary>
	public static class LayeredWindow
	{
		#region "定数"

		/// <summary>
		///  ウィンドウの不透明度 （0: 完全に透明 ～ 255: 不透明）
		/// </summary>
		private const byte ALPHA_MAX = 255;

		#endregion

		#region "関数"

		/// <summary>
		/// FormのCreateParamsを設定する
		/// </summary>
		/// <param name="param"></param>
		public static bool SetCreateParams(ref CreateParams param)
		{
			// CreateParams is a class, so a null reference is possible and is reported with false.
			if (param == null)
				return false;

			//透過ウィンドウを作成するようにする。
			param.ExStyle |= 0x00080000;
			//透過しているウィンドウ上に描かれるウィンドウは、透過が有効にならないため
			//透過しているウィンドウ上に、透過中のウィンドウをおいた場合は重ね合う部分の透過を解除する
			if ((param.ExStyle & Win32.WS_EX_TRANSPARENT) != 0)
				param.ExStyle &= ~Win32.WS_EX_TRANSPARENT;

			return true;
		}

		/// <summary>
		/// 描画更新
		/// </summary>
		/// <param name="fm"></param>
		/// <param name="backgroundImage"></param>
		/// <param name="alpha"></param>
		/// <returns></returns>
		public static bool UpdateFormDisplay(Form fm, System.Drawing.Image backgroundImage, byte alpha = ALPHA_MAX)
		{
			// flg stays false if anything throws, because the exception is caught and dropped.
			bool flg = false;
			Bitmap memWakuBitmap = null;

			//ウィンドウのハンドルから、画面のデバイスコンテキストを取得する
			IntPtr screenDc = Win32.GetDC(System.IntPtr.Zero);

			//スクリーンと互換性のあるメモリデバイスコンテキストを作成する
			IntPtr memDc = Win32.CreateCompatibleDC(screenDc);
			IntPtr hBitmap = IntPtr.Zero;
			IntPtr oldBitmap = IntPtr.Zero;

			//ビットマップの作成
			try
			{
				// The image is copied into a new Bitmap so that the HBITMAP comes from an object
				// this method owns and disposes.
				memWakuBitmap = new Bitmap(backgroundImage);

				//アルファチャンネル付きのビットマップのハンドルを取得する
				hBitmap = memWakuBitmap.GetHbitmap(Color.FromArgb(0));

				//メモリデバイスコンテキストにビットマップを選択する
				oldBitmap = Win32.SelectObject(memDc, hBitmap);

				//ビットマップのサイズを取得する
				Size size = memWakuBitmap.Size;

				//位置は常に0,0、転送元DCからコピーするときの開始位置
				Point pointZero = new Point(0, 0);

				//ウィンドウの左上座標を取得
				Point pointSource = new Point(fm.Left, fm.Top);

				//ビットマップのアルファ値と指定の不透明度で合成するように指定する
				Win32.BLENDFUNCTION blend = new Win32.BLENDFUNCTION();
				blend.BlendOp = Win32.AC_SRC_OVER;
				blend.BlendFlags = Win32.AC_SRC_BITS;
				blend.SourceConstantAlpha = alpha;
				// AC_SRC_ALPHA uses each pixel's alpha, and SourceConstantAlpha scales the whole
				// window on top of that. For example, 128 halves every pixel's opacity.
				blend.AlphaFormat = Win32.AC_SRC_ALPHA;

				//ウィンドウの位置、大きさ、不透明度を指定して、層状ウィンドウを更新する
				Win32.UpdateLayeredWindow(fm.Handle, screenDc, ref pointSource, ref size, memDc, ref pointZero, 0, ref blend, Win32.ULW_ALPHA);
				// The return value of UpdateLayeredWindow is not checked, so true only means no
				// exception was thrown.
				flg = true;
			}
			catch (Exception)
			{
			}
			finally
			{
				//「こころのオブジェクト」を解放して、独占していたメモリを開放可能な状態に
				if (memWakuBitmap != null)
					memWakuBitmap.Dispose();
				Win32.ReleaseDC(IntPtr.Zero, screenDc);
				if (hBitmap != IntPtr.Zero)
				{
					// The previous bitmap is selected back into memDc before hBitmap is deleted,
					// because a bitmap still selected into a DC cannot be deleted.
					Win32.SelectObject(memDc, oldBitmap);
					Win32.DeleteObject(hBitmap);
				}
				Win32.DeleteDC(memDc);
			}

			return flg;
		}

		/// <summary>
		///  フォームの設定をします
		/// </summary>
		/// <param name="fm"></param>
		/// <param name="image"></param>
		/// <param name="alpha"></param>
		public static bool SetupTransparentWindow(Form fm, System.Drawing.Image image, byte alpha = ALPHA_MAX)
		{
			if (fm == null)
				return false;

			if (image == null)
				return false;

			// The client size follows the image, and UpdateLayeredWindow then sizes the window
			// from the bitmap copy.
			fm.ClientSize = new Size(image.Width, image.Height);

			fm.BackgroundImage = image;

			//描画情報をもったビットマップからレイヤードウィンドウを作る
			return UpdateFormDisplay(fm, fm.BackgroundImage, alpha);
		}

		#endregion
	}
}
