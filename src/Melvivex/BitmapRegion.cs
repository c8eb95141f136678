/*
 * Shapes a form or button to a bitmap by building a GraphicsPath of one-pixel-high rectangles, one
 * for each run of non-transparent pixels, and setting it as the control's Region so that only
 * those pixels are drawn and clicked. The pixel at (0,0) supplies the transparent colour. Forms
 * use a LockBits scan that also treats alpha 0 as transparent. Buttons use a GetPixel scan that
 * compares colour only. Both scans walk each row left to right, extend a run up to the next
 * transparent pixel, and then resume after it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Melvivex
{
	/// <summary>
	/// ビットマップの透過した部了をリージョンエリア外とする
	/// </summary>
	public static class BitmapRegion
	{
		/// <summary>
		/// 透過イメージ画像からコントロールへのセット
		/// </summary>
		/// <param name="control"></param>
		/// <param name="bitmap"></param>
		public static void CreateControlRegion(Control control, Bitmap bitmap)
		{
			if (control == null || bitmap == null)
				return;

			// The control is sized to the bitmap first, so the region built from bitmap
			// coordinates lines up with the control's client area.
			control.Width = bitmap.Width;
			control.Height = bitmap.Height;

			//コントロールがフォーム型ならば
			if (control is Form)
			{
				Form frm = (Form)control;

				frm.ClientSize = new Size(bitmap.Width, bitmap.Height);
				frm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
				frm.Cursor = System.Windows.Forms.Cursors.Hand;
				frm.BackgroundImage = bitmap;
				// Forms take the LockBits path; buttons below use the slower GetPixel path.
				// The region copies the path, which is then released.
				using (GraphicsPath gp = CalcControlGraphicsPathFast(bitmap))
				{
					frm.Region = new System.Drawing.Region(gp);
				}
			}
			//コントロールがボタンの場合
			else if (control is Button)
			{
				Button btn = (Button)control;

				btn.Text = "";
				btn.Cursor = System.Windows.Forms.Cursors.Hand;
				btn.BackgroundImage = bitmap;
				using (GraphicsPath gp = CalcControlGraphicsPath(bitmap))
				{
					btn.Region = new System.Drawing.Region(gp);
				}
			}
		}

		private static GraphicsPath CalcControlGraphicsPath(Bitmap bitmap)
		{
			// Whatever colour sits at the top-left pixel becomes the transparent key for the whole
			// image.
			return CalcControlGraphicsPath(bitmap, bitmap.GetPixel(0, 0));
		}

		private static GraphicsPath CalcControlGraphicsPath(Bitmap bitmap, Color colorTransparent)
		{
			GraphicsPath gp = new GraphicsPath();

			int x = 0;

			for (int y = 0; y < bitmap.Height; y++)
			{
				x = 0;

				for (int l = 0; l < bitmap.Width; l++)
				{
					//透過以外が現れた
					if (bitmap.GetPixel(l, y) != colorTransparent)
					{
						x = l;
						int r = l;
						for (r = x; r < bitmap.Width; r++)
						{
							//透過領域を見つけた
							if (bitmap.GetPixel(r, y) == colorTransparent)
								break;
						}
						//点の部分が見つけた透過がないか、領域外の場合もあるので
						//リージョン計算する
						gp.AddRectangle(new Rectangle(x, y, r - x, 1));
						// Setting l to r makes the outer l++ skip the transparent pixel that ended
						// the run. For example, the row T O O T O gives rectangles (1,y,2,1) and
						// (4,y,1,1).
						l = r;
					}
				}
			}

			return gp;
		}

		private static GraphicsPath CalcControlGraphicsPathFast(Bitmap bitmap)
		{
			return CalcControlGraphicsPathFast(bitmap, bitmap.GetPixel(0, 0));
		}

		private unsafe static GraphicsPath CalcControlGraphicsPathFast(Bitmap bitmap, Color colorTransparent)
		{
			GraphicsPath gp = new GraphicsPath();

			//ロックビット
			BitmapData bp = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
											ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			int height = bitmap.Height;
			int stride = bp.Stride;
			// The bits are locked as 32bpp ARGB, so each pixel is 4 bytes and stride/4 is the
			// number of pixels per row. amari is the number of leftover bytes skipped at the end
			// of each row.
			int width4 = stride / 4;
			int amari = stride % 4;

			//先頭ピクセルのアドレスを取得
			byte* ptr = (byte*)bp.Scan0;
			Color c;
			int x = 0;

			for (int y = 0; y < height; y++)
			{
				x = 0;
				for (int l = 0; l < width4; l++)
				{
					// In memory the bytes run B,G,R,A, so the indices are reversed to build the
					// ARGB colour.
					c = Color.FromArgb(ptr[3], ptr[2], ptr[1], ptr[0]);
					if (c != colorTransparent && c.A != 0)
					{
						x = l;
						int r = l;
						for (r = x; r < width4; r++)
						{
							//透過領域を見つけた
							c = Color.FromArgb(ptr[3], ptr[2], ptr[1], ptr[0]);
							// The pointer moves inside the run loop. After a break it already
							// points past transparent pixel r, which keeps it in step with the
							// outer l++ that follows l = r.
							ptr = ptr + 4;
							if (c == colorTransparent || c.A == 0)
								break;
						}
						//点の部分が見つけた透過がないか、領域外の場合もあるので
						//リージョン計算する
						gp.AddRectangle(new Rectangle(x, y, r - x, 1));
						l = r;
					}
					else
					{
						ptr = ptr + 4;
					}
				}
				//余っている場合の調整
				ptr = ptr + amari;
			}

			//アンロック
			bitmap.UnlockBits(bp);

			return gp;
		}
	}
}
