/*
 * Renders one row of a list: a unit number, a title, a two-line read-only subtitle, date and time
 * labels, a program button, a passed check mark and a hidden progress bar. The Me flag picks
 * between two layouts: an own-item row with a delete button and a slide button that toggles an add
 * mode (content hidden, a wide add button shown), or a row with subtitle and passed mark. Mouse
 * events from the children go to shared handlers that highlight the whole row and raise PClick,
 * while the buttons raise AddClick, DelClick and PassedDoubleClick. Set Me before FirstLine,
 * AddMode and EmptyItem, which check it, and set Data, FirstLine and UseProgress before Startable
 * or CurrentUnit, which read them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Melvivex.Controls
{
    /// <summary>[FOR WinMelvivex_QE] 機能学習プログラムリストの各項目コントロールです。</summary>
    public partial class ExListItem : UserControl
    {
        /// <summary>
        /// Read only inside SetStartable, where false keeps lbPassed hidden whatever the startable
        /// value; changing it has no visible effect until Startable or CurrentUnit is set again.
        /// </summary>
        private bool _use_progress = true;
        public bool UseProgress
        {
            get { return _use_progress; }
            set { _use_progress = value; }
        }

        /// <summary>新規作成・項目削減ボタンの押下時に発生ｓるイベントです。</summary>
        public delegate void AddClickHandler(object sender, EventArgs e);

        /// <summary>プログラム選択時に発生ｓるイベントです。</summary>
        public delegate void PassedClickHandler(object sender, EventArgs e);

        /// <summary>プログラム選択 (Double Click) 時に発生ｓるイベントです。</summary>
        public delegate void PassedDoubleClickHandler(object sender, EventArgs e);

        /// <summary>プログラム選択時に発生ｓるイベントです。</summary>
        public delegate void PClickHandler(object sender, EventArgs e);

        /// <summary>
        /// Delegate for DelClick, raised by the delete button that only the own-item layout shows.
        /// </summary>
        public delegate void DelClickHandler(object sender, EventArgs e);

        /// <summary>
        /// プログラムの上り終わりに設定する理想時間を指定します。
        /// </summary>
        public enum EnumLimitTime
        {
            /// <summary>15 分</summary>
            Time15 = 15,

            /// <summary>30 分</summary>
            Time30 = 30,

            /// <summary>45 分</summary>
            Time45 = 45,

            /// <summary>60 分</summary>
            Time60 = 60,

            /// <summary>90 分</summary>
            Time90 = 90,

            /// <summary>120 分</summary>
            Time120 = 120,

            /// <summary>180 分</summary>
            Time180 = 180,
        }

        /// <summary>
        /// InitializeComponent must run first so the child controls exist; then each button gets
        /// its images from the resource manager, the passed bitmaps are built before lbPassed uses
        /// one, and Init adjusts the layout last.
        /// </summary>
        public ExListItem()
        {
            InitializeComponent();
            btSlide.BackgroundImage = Resource.Manager.Instance.GetImage("icony1");
            btSlide.NormalBackgroundImage = Resource.Manager.Instance.GetImage("icony1");
            btSlide.OverBackgroundImage = Resource.Manager.Instance.GetImage("icony1");
            btAdd.BackgroundImage = Resource.Manager.Instance.GetImage("btn_newNormal");
            btAdd.NormalBackgroundImage = Resource.Manager.Instance.GetImage("btn_newNormal");
            btAdd.OverBackgroundImage = Resource.Manager.Instance.GetImage("btn_newOver");
            btUpload.BackgroundImage = Resource.Manager.Instance.GetImage("icon_up");
            btUpload.NormalBackgroundImage = Resource.Manager.Instance.GetImage("icon_up");
            btUpload.OverBackgroundImage = Resource.Manager.Instance.GetImage("icon_upOver");
            btProgram.BackgroundImage = Resource.Manager.Instance.GetImage("icon_p");
            btProgram.NormalBackgroundImage = Resource.Manager.Instance.GetImage("icon_p");
            btProgram.OverBackgroundImage = Resource.Manager.Instance.GetImage("icon_pOver");
            btDelete.BackgroundImage = Resource.Manager.Instance.GetImage("icon_del");
            btDelete.NormalBackgroundImage = Resource.Manager.Instance.GetImage("icon_del");
            btDelete.OverBackgroundImage = Resource.Manager.Instance.GetImage("icon_delOver");
            CreatePassedBitmaps();
            // Index 0 is the unchecked, normal image, following the order used in
            // CreatePassedBitmaps.
            lbPassed.BackgroundImage = _passed_bitmap[0];
            // Init shows lbPassed at (387,16), overriding the designer's hidden state, and hides
            // the progress bar the designer places at almost the same spot.
            Init();
        }

        //-- ユーザデータ
        private Object _Data;

        /// <summary>
        /// Besides storing the payload, a null Data makes SetStartable treat the row as a new item
        /// and hide the program button and the passed mark.
        /// </summary>
        public Object Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        //-- 自分自身であることを示す
        private bool _Me;

        public bool Me
        {
            get { return _Me; }
            set { SetMe(value); }
        }

        /// <summary>
        /// With true the title moves down to y=20 because the subtitle is hidden, delete is shown
        /// at x=388, and add and slide are hidden (FirstLine shows slide later); with false the
        /// title returns to y=13 above the subtitle and the passed mark is shown. _Me is stored
        /// last, and the setters that follow branch on it.
        /// </summary>
        private void SetMe(bool value)
        {
            if (value)
            {
                //-- 自分用アイテム
                lbTitle.Location = new Point(57, 20);
                txtSubTitle.Visible = false;
                lbPassed.Visible = false;
                btDelete.Location = new Point(388, 16);
                btDelete.Visible = true;
                btProgram.Location = new Point(345, 16);
                btAdd.Location = new Point(220, 16);
                btAdd.Visible = false;
                btSlide.Location = new Point(3, 3);
                // icony1 is the slide image outside add mode; SetAddMode swaps in icony2 on entry.
                btSlide.NormalBackgroundImage = Melvivex.Properties.Resources.icony1;
                btSlide.OverBackgroundImage = Melvivex.Properties.Resources.icony1;
                btSlide.Visible = false;
            }
            else
            {
                //-- 今日のプログラム用アイテム
                lbTitle.Location = new Point(57, 13);
                txtSubTitle.Visible = true;
                lbPassed.Visible = true;
                btDelete.Visible = false;
                btProgram.Location = new Point(345, 16);
                btAdd.Visible = false;
                btSlide.Visible = false;
            }
            _Me = value;
        }

        //-- 一つめの要素であることを示す
        private bool _FirstLine;

        public bool FirstLine
        {
            get { return _FirstLine; }
            set { SetFirstLine(value); }
        }

        /// <summary>
        /// When _Me is false this returns without storing, so FirstLine keeps its previous value.
        /// Among own items, only the one marked first shows the slide button that toggles add mode.
        /// </summary>
        private void SetFirstLine(bool value)
        {
            if (!_Me)
                return;

            //-- 一つめの要素
            if (value)
            {
                btSlide.Visible = true;
            }
            else
            {
                btSlide.Visible = false;
            }
            _FirstLine = value;
        }

        //-- 新規コントロールを表示している場合はtrue
        public bool _AddMode;

        /// <summary>
        /// These flags snapshot child visibility on entering add mode, so leaving it restores
        /// exactly what was visible before rather than a fixed layout.
        /// </summary>
        private bool _bUnit;

        private bool _bTitle;

        private bool _bSubTitle;

        private bool _bProgram;

        private bool _btDelete;

        private bool _bDate;

        private bool _bTime;

        public bool AddMode
        {
            get { return _AddMode; }
            set { SetAddMode(value); }
        }

        /// <summary>
        /// Ignored unless _Me, and a repeated value returns at once so the snapshot is not
        /// overwritten by the already hidden state. Example: entering with delete visible stores
        /// _btDelete = true and hides it; leaving shows it again.
        /// </summary>
        private void SetAddMode(bool value)
        {
            if (!_Me)
                return;

            if (value == _AddMode)
                return;

            if (value)
            {
                // The snapshot must come before the hiding below; in the other order every flag
                // would read false and nothing would reappear on exit.
                _bUnit = lbUnitNo.Visible;
                _bTitle = lbTitle.Visible;
                _bSubTitle = txtSubTitle.Visible;
                _bProgram = btProgram.Visible;
                _btDelete = btDelete.Visible;
                _bDate = lbDate.Visible;
                _bTime = lbTime.Visible;
                lbUnitNo.Visible = false;
                lbTitle.Visible = false;
                txtSubTitle.Visible = false;
                btProgram.Visible = false;
                lbDate.Visible = false;
                lbTime.Visible = false;
                btDelete.Visible = false;
                btAdd.Visible = true;
                btSlide.NormalBackgroundImage = Melvivex.Properties.Resources.icony2;
                btSlide.OverBackgroundImage = Melvivex.Properties.Resources.icony2;
            }
            else
            {
                lbUnitNo.Visible = _bUnit;
                lbTitle.Visible = _bTitle;
                txtSubTitle.Visible = _bSubTitle;
                btProgram.Visible = _bProgram;
                btDelete.Visible = _btDelete;
                lbDate.Visible = _bDate;
                lbTime.Visible = _bTime;
                btAdd.Visible = false;
                btSlide.NormalBackgroundImage = Melvivex.Properties.Resources.icony1;
                btSlide.OverBackgroundImage = Melvivex.Properties.Resources.icony1;
            }
            _AddMode = value;
        }

        //-- プログレスのセット
        public int Progress
        {
            get { return progressBar.Value; }
            set { SetProgress(value); }
        }

        /// <summary>
        /// Clamps into the bar's range before assigning; if the range were 0 to 100, 150 would
        /// become 100 and -5 would become 0. The getter reads the bar directly.
        /// </summary>
        private void SetProgress(int value)
        {
            if (value < progressBar.Minimum)
            {
                value = progressBar.Minimum;
            }
            if (value > progressBar.Maximum)
            {
                value = progressBar.Maximum;
            }
            progressBar.Value = value;

            Invalidate();
        }

        //-- プログラム終了 
        private bool _passed;
        /// <summary>
        /// Four images in a fixed order: unchecked normal, unchecked hover, checked normal, checked
        /// hover; UpdatePassed picks them by position.
        /// </summary>
        private List<Bitmap> _passed_bitmap;

        public bool Passed
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return _passed;
            }

            [System.Diagnostics.DebuggerHidden]
            set
            {
                _passed = value;

                UpdatePassed();
            }
        }

        /// <summary>
        /// Clearing first keeps the list at exactly four entries on a repeat call, so the indexes
        /// stay correct.
        /// </summary>
        private void CreatePassedBitmaps()
        {
            if (_passed_bitmap == null)
                _passed_bitmap = new List<Bitmap>();

            _passed_bitmap.Clear();

            _passed_bitmap.Add(Resource.Manager.Instance.GetImage("item_unchecked_nor"));
            _passed_bitmap.Add(Resource.Manager.Instance.GetImage("item_unchecked_over"));
            _passed_bitmap.Add(Resource.Manager.Instance.GetImage("item_checked_nor"));
            _passed_bitmap.Add(Resource.Manager.Instance.GetImage("item_checked_over"));
        }

        /// <summary>
        /// Checked maps to index 2 or 3 and unchecked to 0 or 1, the hover variant when over is
        /// true; Passed true with over false gives index 2.
        /// </summary>
        private void UpdatePassed(bool over = false)
        {
            if (Passed)
            {
                if (over)
                    lbPassed.Image = _passed_bitmap[3];
                else
                    lbPassed.Image = _passed_bitmap[2];
            }
            else
            {
                if (over)
                    lbPassed.Image = _passed_bitmap[1];
                else
                    lbPassed.Image = _passed_bitmap[0];
            }

            lbPassed.Invalidate();
        }

        /// <summary>
        /// CurrentUnit and Startable both run SetStartable with their new value but store it in
        /// separate fields, so the row shows whichever was set last.
        /// </summary>
        public bool CurrentUnit
        {
            get { return _current_unit; }
            set { _current_unit = value; SetStartable(value); }
        }

        //-- 選択可能時間帯であるか
        private bool _current_unit;

        private bool _startable;
        private int _SeqNo;
        private System.Drawing.Font _UnitNoFont;
        private bool _EmptyItem;

        public bool Startable
        {
            get { return _startable; }
            set { _startable = value; SetStartable(value); }
        }

        /// <summary>
        /// Recolors text black or light gray, resets the fonts to regular, then sets the program
        /// button and passed mark. With null Data both are hidden and the method returns. On the
        /// first line in add mode the program button stays hidden, since SetMe moved btAdd to x=220
        /// with a width of 202, which spans the button's x=345.
        /// </summary>
        private void SetStartable(bool val)
        {
            Color fore_color = val ? Color.Black : Color.LightGray;
            UpdateForeColor(fore_color);

            //-- フォントの情報
            FontStyle fontstyle = FontStyle.Regular;
            UpdateFontStyle(fontstyle);

            //-- UI更新
            if (this.Data == null)
            {
                //-- 新規アイテム
                btProgram.Visible = false;
                lbPassed.Visible = false;
                return;
            }

            //-- 合格マーク表示
            if (this.FirstLine)
            {
                if (this._AddMode)
                    btProgram.Visible = false;
                else
                    btProgram.Visible = val;
            }
            else
            {
                btProgram.Visible = val;
            }

            // The passed mark follows val only when UseProgress is set.
            if (this.UseProgress)
            {
                lbPassed.Visible = val;
            }
            else
            {
                lbPassed.Visible = false;
            }
        }

        /// <summary>
        /// The row's own ForeColor is set first and copied to five children; Item_MouseEnter saves
        /// this.ForeColor, so that is the value restored on leave.
        /// </summary>
        private void UpdateForeColor(Color col)
        {
            this.ForeColor = col;
            lbTitle.ForeColor = this.ForeColor;
            txtSubTitle.ForeColor = this.ForeColor;
            lbUnitNo.ForeColor = this.ForeColor;
            lbDate.ForeColor = this.ForeColor;
            lbTime.ForeColor = this.ForeColor;
        }

        /// <summary>
        /// Builds new Font objects from the current ones with the given style; only title, subtitle
        /// and unit number are restyled, and date and time keep their font.
        /// </summary>
        private void UpdateFontStyle(FontStyle font_style)
        {
            lbTitle.Font = new Font(lbTitle.Font, font_style);
            txtSubTitle.Font = new Font(txtSubTitle.Font, font_style);
            lbUnitNo.Font = new Font(lbUnitNo.Font, font_style);
        }

        /// <summary>このユニットに設定されているソート用の (左または上からの) 連番を取得または設定します。</summary>
        public int SeqNo
        {
            get { return _SeqNo; }
            set { _SeqNo = value; }
        }

        //-- 単元番号
        public String UnitNo
        {
            get { return lbUnitNo.Text; }
            set { lbUnitNo.Text = value; }
        }

        //-- 単元番号フォント
        public Font UnitNoFont
        {
            get { return _UnitNoFont; }
            set { SetUnitNoFont(value); }
        }

        /// <summary>
        /// A null font is ignored, leaving label and stored font unchanged; the getter returns null
        /// until a non-null font is set.
        /// </summary>
        private void SetUnitNoFont(Font value)
        {
            if (value == null)
                return;
            _UnitNoFont = value;
            lbUnitNo.Font = value;
        }

        //-- 単元名称
        public String Title
        {
            get { return lbTitle.Text; }
            set { lbTitle.Text = value; }
        }

        //-- 単元内容
        public String SubTitle
        {
            get { return txtSubTitle.Text; }
            set { txtSubTitle.Text = value; }
        }

        //-- 配信日
        public String UploadDate
        {
            get { return lbDate.Text; }
            set { lbDate.Text = value; }
        }

        //-- 配信時間
        public String UploadTime
        {
            get { return lbTime.Text; }
            set { lbTime.Text = value; }
        }

        //-- 空のアイテム
        public bool EmptyItem
        {
            get { return _EmptyItem; }
            set { SetEmptyItem(value); }
        }

        /// <summary>
        /// Shows or hides the content children together, always hides picTime, and toggles the
        /// delete button for own items or the passed mark for others. Date and time are shown for
        /// own items and hidden otherwise, whatever the value.
        /// </summary>
        private void SetEmptyItem(bool value)
        {
            lbUnitNo.Visible = !value;
            lbTitle.Visible = !value;
            txtSubTitle.Visible = !value;
            btProgram.Visible = !value;
            picTime.Visible = false;
            if (!_Me)
            {
                lbPassed.Visible = !value;
            }
            else
            {
                btDelete.Visible = !value;
            }

            if (!_Me)
            {
                //-- 今日のプログラム
                lbDate.Visible = false;
                lbTime.Visible = false;
            }
            else
            {
                lbDate.Visible = true;
                lbTime.Visible = true;
            }

            _EmptyItem = value;
            //-- 新規作成・項目削減モード中の場合は解除する
            if ((_Me) && (_AddMode))
            {
                // Flipping the field before calling SetAddMode(true) defeats its same-value check,
                // so add mode is applied again: the visibility just set is snapshotted and hidden
                // again.
                bool ba = _AddMode;
                _AddMode = !_AddMode;
                this.SetAddMode(ba);
            }
        }

        #region Private メンバ変数

        /// <summary>
        /// Colors saved on mouse enter and restored on leave; they stay ButtonFace only until the
        /// first enter.
        /// </summary>
        private Color _backup_fw_color = SystemColors.ButtonFace;

        private Color _backup_bk_color = SystemColors.ButtonFace;

        //-- マウスがコントロール内に進入しているかどうか
        private bool _mouse_in;

        #endregion Private メンバ変数

        /// <summary>
        /// Win32 call used to remove the text caret from the read-only subtitle box.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool HideCaret(IntPtr hWnd);

        private void Init()
        {
            this.DoubleBuffered = true;
            lbPassed.Location = new Point(387, 16);
            lbPassed.Visible = true;
            progressBar.Visible = false;
        }

        public event PClickHandler PClick;

        private void btProgram_Click(object sender, EventArgs e)
        {
            Item_Click(sender, e);
        }

        public event AddClickHandler AddClick;

        private void btAdd_Click(object sender, EventArgs e)
        {
            if (AddClick != null)
                AddClick(this, e);
        }

        private void ReDraw(Graphics g)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            ReDraw(e.Graphics);
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Forwards a child's MouseDown to the row's OnMouseDown so the control raises its own
        /// MouseDown event; the coordinates stay relative to the child that was pressed.
        /// </summary>
        private void lbUnitNo_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        /// <summary>
        /// Shared by the row's and most children's double clicks, and by btProgram's click and
        /// double click. Own items in add mode ignore it; otherwise PClick is raised with the row,
        /// not the child, as sender.
        /// </summary>
        private void Item_Click(object sender, EventArgs e)
        {
            //-- 自分用エリアで新規作成・項目削減モードの時は動作しない
            if (_Me && _AddMode)
                return;

            if (PClick != null)
                PClick(this, e);
        }

        /// <summary>
        /// The borderless subtitle box follows the row color. While hovered, a color set from
        /// outside becomes the backup restored on leave; Item_MouseEnter sets _mouse_in only after
        /// applying its highlight, so the highlight itself is never saved here.
        /// </summary>
        private void ExListItem_BackColorChanged(object sender, EventArgs e)
        {
            txtSubTitle.BackColor = this.BackColor;

            if (_mouse_in)
            {
                _backup_bk_color = this.BackColor;
            }
        }

        /// <summary>
        /// Entering the read-only subtitle box hides its caret and moves focus to the title label.
        /// </summary>
        private void txtSubTitle_Enter(object sender, EventArgs e)
        {
            HideCaret(((TextBox)sender).Handle);
            lbTitle.Focus();
        }

        /// <summary>
        /// Calls base.OnMouseDown directly, skipping this class's override, which itself only calls
        /// the base.
        /// </summary>
        private void txtSubTitle_MouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Empty rows get no highlight. _mouse_in stops a second enter without a leave in between
        /// from saving the highlight colors as backups. Text turns (100,100,100) for startable rows
        /// or (100,100,255) otherwise, and the background turns light yellow.
        /// </summary>
        private void Item_MouseEnter(object sender, EventArgs e)
        {
            if (this.EmptyItem)
                return;

            if (!_mouse_in)
            {
                _backup_fw_color = this.ForeColor;
                _backup_bk_color = this.BackColor;
                if (this.Startable)
                {
                    UpdateForeColor(Color.FromArgb(100, 100, 100));
                }
                else
                {
                    UpdateForeColor(Color.FromArgb(100, 100, 255));
                }
                BackColor = Color.FromArgb(255, 255, 203);
                _mouse_in = true;
            }
        }

        /// <summary>
        /// Restores the saved colors even when no enter came before, in which case the initial
        /// ButtonFace backups are applied.
        /// </summary>
        private void Item_MouseLeave(object sender, EventArgs e)
        {
            if (this.EmptyItem)
                return;

            UpdateForeColor(_backup_fw_color);
            this.BackColor = _backup_bk_color;
            _mouse_in = false;
        }

        /// <summary>
        /// Toggles add mode; SetAddMode does nothing unless the row is an own item.
        /// </summary>
        private void btSlide_Click(object sender, EventArgs e)
        {
            SetAddMode(!_AddMode);
        }

        public event DelClickHandler DelClick;

        private void btDelete_Click(object sender, EventArgs e)
        {
            DelClick(this, e);
        }

        private void lbPassed_Click(object sender, EventArgs e)
        {
        }

        public event PassedDoubleClickHandler PassedDoubleClick;

        /// <summary>
        /// Raises PassedDoubleClick with the row as sender, then repaints the progress bar and the
        /// passed mark.
        /// </summary>
        private void lbPassed_DoubleClick(object sender, EventArgs e)
        {
            if (PassedDoubleClick != null)
                PassedDoubleClick(this, e);

            progressBar.Invalidate();
            lbPassed.Invalidate();
        }
    }
}
