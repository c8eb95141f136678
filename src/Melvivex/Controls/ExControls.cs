using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Melvivex.Controls
{
    /// <summary>
    /// スキン画像のボタン。マウスが乗っている間は OverBackgroundImage を、
    /// それ以外は NormalBackgroundImage を背景に表示する
    /// </summary>
    public class ExButton : Button
    {
        private Image _normal_background_image;
        private Image _over_background_image;
        private bool _mouse_over = false;

        public Image NormalBackgroundImage
        {
            get { return _normal_background_image; }
            set { _normal_background_image = value; UpdateBackgroundImage(); }
        }

        public Image OverBackgroundImage
        {
            get { return _over_background_image; }
            set { _over_background_image = value; UpdateBackgroundImage(); }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _mouse_over = true;
            UpdateBackgroundImage();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _mouse_over = false;
            UpdateBackgroundImage();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// 操作ログ(OperationLog.Start 以降)にクリックを記録する
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (MelvivexMain.Instance.OperationLogPath != string.Empty)
            {
                MelvivexMain.Instance.LoggingClick(FindForm(), this, e);
            }
            base.OnClick(e);
        }

        private void UpdateBackgroundImage()
        {
            Image image = _mouse_over ? _over_background_image : _normal_background_image;
            if (image != null)
            {
                BackgroundImage = image;
            }
        }
    }

    /// <summary>
    /// スキン画像の上に置くラベル(透過背景・ちらつき防止)
    /// </summary>
    public class ExLabel : Label
    {
        public ExLabel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
        }
    }

    /// <summary>
    /// 枠・グラデーション・進捗率の文字を自前で描くプログレスバー。
    /// Mini は文字を描かない
    /// </summary>
    public class ExProgressBar : ProgressBar
    {
        public enum EnumBarType
        {
            Normal,
            Mini,
        }

        public EnumBarType BarType { get; set; }
        public Color CenterColor { get; set; }
        public Color FrameColor { get; set; }
        public Color TextColor { get; set; }
        public Font TextFont { get; set; }

        public ExProgressBar()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BarType = EnumBarType.Normal;
            CenterColor = Color.White;
            FrameColor = Color.Gray;
            TextColor = Color.Black;
            TextFont = Font;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle frame = new Rectangle(0, 0, Width - 1, Height - 1);
            e.Graphics.Clear(BackColor);
            int range = Maximum - Minimum;
            int width = (range <= 0) ? 0 : (int)((long)(Width - 2) * (Value - Minimum) / range);
            if (width > 0)
            {
                Rectangle bar = new Rectangle(1, 1, width, Height - 2);
                using (LinearGradientBrush brush = new LinearGradientBrush(bar, ForeColor, ForeColor, LinearGradientMode.Vertical))
                {
                    ColorBlend blend = new ColorBlend();
                    blend.Colors = new Color[] { ForeColor, CenterColor, ForeColor };
                    blend.Positions = new float[] { 0.0f, 0.5f, 1.0f };
                    brush.InterpolationColors = blend;
                    e.Graphics.FillRectangle(brush, bar);
                }
            }
            using (Pen pen = new Pen(FrameColor))
            {
                e.Graphics.DrawRectangle(pen, frame);
            }
            if (BarType == EnumBarType.Normal)
            {
                int percent = (range <= 0) ? 0 : (Value - Minimum) * 100 / range;
                TextRenderer.DrawText(e.Graphics, percent + "%", TextFont, frame, TextColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }
    }

    /// <summary>
    /// 数字(と先頭のマイナス)だけを入力できるテキストボックス
    /// </summary>
    public class NumericTextBox : TextBox
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar)
                && !(e.KeyChar == '-' && SelectionStart == 0 && !Text.Contains("-")))
            {
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }
    }
}
