/*
 * Shows the typing course's units for one star level at a time and starts a Scratch project for
 * the unit the user clicks. On load, the six fixed list rows are wired up and tab 1 is clicked in
 * code. A tab click filters MelvivexTyping.Instance.Course.UnitList by Level into _listUnit,
 * resets the scroll bar, and ReDrawList maps a six-unit window starting at _TopIndex onto the
 * rows. Clicking a row goes through ProgramClick to StartProject. StartProject checks Scratch,
 * connects to the robot, opens the assist window, launches Scratch and hides this form. When
 * Scratch exits, Scratch_Exited adds the session time to the unit, shuts the session down and
 * shows the form again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Melvivex.Controls;

namespace Melvivex
{
    public class frmTypingMain : Form
    {
        /// <summary>
        /// Labels that UpdateTabDisplay resets to grey before highlighting the clicked one. InitTab
        /// puts only lbTab1 in it.
        /// </summary>
        List<Label> lbList;
        /// <summary>
        /// The six row controls in on-screen order (lItem1 at the top). ReDrawList indexes entries
        /// 0 to 5, so the list must hold exactly six.
        /// </summary>
        private List<ExListItem> exItemList = null;

        /// <summary>
        /// Units of the current level in course order. It is created in Load and refilled in place
        /// by RecreateUnitList, so the list methods need Load to have run first.
        /// </summary>
        List<CommonModels.CourseInfo.UnitInfo> _listUnit = null;

        /// <summary>
        /// Position in _listUnit of the unit drawn in the first row. It is taken straight from the
        /// scroll bar's Value.
        /// </summary>
        private int _TopIndex = 0;
        /// <summary>
        /// Position in _listUnit (not a row number) of the highlighted unit, or -1 for none.
        /// Because it is a list position, the highlight stays on the same unit while scrolling.
        /// </summary>
        private int _SelectIndex = -1;

        /// <summary>
        /// True while UpdateScrollBarRange changes the scroll bar, so lItemScroll_ValueChanged
        /// neither moves _TopIndex nor redraws partway through.
        /// </summary>
        private bool _stopScroll = false;
        /// <summary>
        /// Set by ConnectAndInit when the user chose to continue in demo mode without a connection.
        /// StartProject passes it to the assist window.
        /// </summary>
        private bool _no_com = false;
        /// <summary>
        /// Star level (1 to 3) now listed. It stays -1 until the first tab click, so that first
        /// click always builds the list.
        /// </summary>
        private int _current_tab = -1;
        private frmAssist _fmAssist = null;

        private System.ComponentModel.IContainer components = null;

        public frmTypingMain()
        {
            InitializeComponent();

            // Each image below is set in two steps: a sub key is recorded for the control's
            // property, then Resource.Manager.Instance.GetImage reads the image back by that
            // control and property name.
            MelvivexResource.AddForm(this);

            MelvivexResource.SetControlImageKey(this, null, "frame_type");

            // 戻る前画面に戻る
            MelvivexResource.SetControlImageSubKey(this, btnClose, "BackgroundImage", "typing_back_nor");
            MelvivexResource.SetControlImageSubKey(this, btnClose, "NormalBackgroundImage", "typing_back_nor");
            MelvivexResource.SetControlImageSubKey(this, btnClose, "OverBackgroundImage", "typing_back_over");
            btnClose.BackgroundImage = Resource.Manager.Instance.GetImage(this, btnClose, "BackgroundImage");
            btnClose.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btnClose, "NormalBackgroundImage");
            btnClose.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btnClose, "OverBackgroundImage");

            // タブのイメージを付ける
            MelvivexResource.SetControlImageSubKey(this, picTab2, "Image", "tab_typing_title");
            picTab2.Image = Resource.Manager.Instance.GetImage(this, picTab2, "Image");

            // 画像
            MelvivexResource.SetControlImageSubKey(this, pctTypingImage, "Image", "typing_image");
            pctTypingImage.Image = Resource.Manager.Instance.GetImage(this, pctTypingImage, "Image");

            // 画面バック
            this.BackgroundImage = Resource.Manager.Instance.GetImage(this, null);

        }

        private void frmTypingMain_Load(object sender, EventArgs e)
        {
            Program.SetTitleWithVersion(this, "タイピング タイトル画面");
            // InitTab has to run before the simulated tab click below, because it sets the Tags
            // that lbTab1_Click parses; without a Tag the click returns at once.
            InitTab();

            lbName.Text = MelvivexMain.Instance.Student.StudentName;
            lbID.Text = MelvivexMain.Instance.Student.Id;

            this._listUnit = new List<CommonModels.CourseInfo.UnitInfo>();

            this.exItemList = new List<ExListItem>();
            this.exItemList.Add(this.lItem1);
            this.exItemList.Add(this.lItem2);
            this.exItemList.Add(this.lItem3);
            this.exItemList.Add(this.lItem4);
            this.exItemList.Add(this.lItem5);
            this.exItemList.Add(this.lItem6);

            // Each row gets two handlers. PClick starts that unit through ProgramClick, and
            // MouseDown selects and highlights it.
            foreach (ExListItem item in this.exItemList)
            {
                item.PClick += new ExListItem.PClickHandler(this.ProgramClick);
                item.MouseDown += new MouseEventHandler(lItem1_MouseDown);
            }

            // _current_tab is still -1 here, so this call builds the level 1 list, sets the scroll
            // range and draws the rows.
            lbTab1_Click(lbTab1, null);

            // The wheel is handled at form level. Form_MouseWheel ignores it unless the cursor is
            // over one of the rows.
            this.MouseWheel += new MouseEventHandler(this.Form_MouseWheel);
        }

        private void frmTypingMain_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible)
            {
                return;
            }
        }

        private void frmTypingMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Reached both from btnClose_Click and from any other way the form closes, so the main
            // form is shown whenever this one closes.
            MelvivexMain.Instance.MainForm.Show();
        }

        /// <summary>
        /// F5 re-runs the MelvivexTyping setup and then repeats the click on the current tab. While
        /// no tab has been chosen (_current_tab is -1), only the setup runs.
        /// </summary>
        private void frmTypingMain_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
            {
                Program.FuncLog(this, true);
                MelvivexTyping.Instance.Setup();
                Label lb = null;
                switch (this._current_tab)
                {
                    case 1:
                        lb = this.lbTab1;
                        break;
                    case 2:
                        lb = this.lbTab2;
                        break;
                    case 3:
                        lb = this.lbTab3;
                        break;
                }
                if (lb != null)
                {
                    // The tab stays the same, so the click alone would keep the old list.
                    RecreateUnitList(this._current_tab);
                    lbTab1_Click(lb, null);
                }
            }
        }

        #region Button Action

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Close raises FormClosed, whose handler also shows the main form.
            Close();

            MelvivexMain.Instance.MainForm.Show();
        }

        private void lItemScroll_ValueChanged(object sender, EventArgs e)
        {
            if (this._stopScroll)
            {
                return;
            }
            // The scroll bar's Value is used directly as the first list position. With Maximum =
            // count - 1 and LargeChange 6, the highest Value the user can reach is count - 6. For
            // example, 10 units give Maximum 9, Value up to 4, and rows showing positions 4 to 9.
            VScrollBar vs = (VScrollBar)sender;
            this._TopIndex = vs.Value;
            ReDrawList();
        }

        private void Form_MouseWheel(object sender, MouseEventArgs e)
        {
            // カーソルが ExListのエリアにあるか調べる
            bool cursorInList = false;
            // PointToClient turns the screen cursor position into each row's own coordinates, so
            // Contains tests it against that row's area.
            foreach (ExListItem tmpItem in exItemList)
            {
                if (tmpItem.ClientRectangle.Contains(tmpItem.PointToClient(System.Windows.Forms.Cursor.Position)))
                {
                    cursorInList = true;
                    break;
                }
            }
            if (!cursorInList)
            {
                return;
            }

            // Each wheel event moves the list by one unit, whatever the size of Delta. Changing
            // Value raises lItemScroll_ValueChanged, which redraws.
            if (e.Delta < 0)
            {
                // This stops when Value reaches Maximum - 5, the same limit the scroll bar itself
                // allows. With 10 units (Maximum 9), increments happen while Value is 3 or less,
                // so it ends at 4.
                if (lItemScroll.Value + lItemScroll.LargeChange <= lItemScroll.Maximum)
                {
                    lItemScroll.Value += 1;
                }
            }
            else
            {
                if (lItemScroll.Value > lItemScroll.Minimum)
                {
                    lItemScroll.Value -= 1;
                }
            }
        }

        private void lItem1_MouseDown(object sender, MouseEventArgs e)
        {
            Program.FuncLog(this, true);
            ExListItem item = (ExListItem)sender;

            // SeqNo is the list position ReDrawList gave this row. A click on an empty row (Data
            // null) clears the selection.
            if (item.Data != null)
            {
                this._SelectIndex = item.SeqNo;
            }
            else
            {
                this._SelectIndex = -1;
            }

            ReDrawList();
        }
        /// <summary>
        /// Handles clicks on all three tab labels (wired in InitializeComponent), and is also
        /// called directly by Load and the F5 handler. sender must be a Label whose Tag holds a
        /// number.
        /// </summary>
        private void lbTab1_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);

            if (sender == null)
            {
                return;
            }

            string tag = (string)((Label)sender).Tag;
            if (tag == null)
            {
                return;
            }

            int tab_index = int.Parse(tag);
            // This compares with the previous tab, so it has to come before _current_tab is
            // updated. Clicking the tab already shown skips the rebuild and only returns the list
            // to the top with no selection.
            if (tab_index != _current_tab)
            {
                RecreateUnitList(tab_index);
            }

            _current_tab = tab_index;

            this.UpdateTabDisplay(sender, this._current_tab);

            Program.InfoLog("lbTab1_Click", "_current_tab={0}", _current_tab);

            UpdateListUnit(_current_tab);
        }

        #endregion

        #region Init and Common
        /// <summary>
        /// picTab is hidden and picTab2 takes its size and position, so the title image sits where
        /// the tab strip was. All three tab labels start hidden.
        /// </summary>
        private void InitTab()
        {
            this.picTab.BackgroundImage = Resource.Manager.Instance.GetImage("type_tab1_t");
            this.lbTab1.Tag = "1";
            this.lbTab2.Tag = "2";
            this.lbTab3.Tag = "3";

            this.picTab.Visible = false;
            this.picTab2.Size = this.picTab.Size;
            this.picTab2.Location = this.picTab.Location;

            this.lbTab1.Visible = false;
            this.lbTab2.Visible = false;
            this.lbTab3.Visible = false;

            this.lbList = new List<Label>();

            this.lbList.Add(lbTab1);
        }

        private void UpdateTabDisplay(object sender, int tab_index)
        {

            Label tmpLb = (Label)sender;
            if (tmpLb == null)
            {
                return;
            }
            if (tmpLb.Tag == null)
            {
                return;
            }

            // Only labels in lbList are reset to grey (204); the clicked label becomes near-white
            // (249). A tab index other than 1 to 3 leaves picTab's image as it was.
            foreach (Label lb in this.lbList)
            {
                lb.BackColor = Color.FromArgb(204, 204, 204);
            }
            tmpLb.BackColor = Color.FromArgb(249, 249, 249);

            switch (tab_index)
            {
                case 1:
                    this.picTab.BackgroundImage = Resource.Manager.Instance.GetImage("type_tab1_t");
                    return;
                case 2:
                    this.picTab.BackgroundImage = Resource.Manager.Instance.GetImage("type_tab2_t");
                    return;
                case 3:
                    this.picTab.BackgroundImage = Resource.Manager.Instance.GetImage("type_tab3_t");
                    return;
                default:
                    return;
            }
        }

        private void UpdateScrollBarRange()
        {
            // Value is set to 0 here while _stopScroll is true, so _TopIndex is not touched.
            // Callers reset it themselves, as UpdateListUnit does.
            this._stopScroll = true;

            this.lItemScroll.Minimum = 0;
            // An empty list gives Maximum 0 rather than -1. LargeChange 6 matches the six rows,
            // which limits how far the thumb can go.
            if (this._listUnit.Count > 0)
            {
                this.lItemScroll.Maximum = this._listUnit.Count - 1;
            }
            else
            {
                this.lItemScroll.Maximum = 0;
            }
            this.lItemScroll.Value = 0;
            this.lItemScroll.LargeChange = 6;

            this._stopScroll = false;
        }

        private void UpdateListUnit(int index)
        {
            // Returns to the top of the list with nothing selected. Used after a tab click and
            // after Scratch exits.
            this._TopIndex = 0;
            this._SelectIndex = -1;
            this.lItemScroll.Value = 0;

            ReDrawList();
        }

        /// <summary>
        /// スクロールを考慮して更新済みの unitInfo を元に描画を行う
        /// </summary>
        private void ReDrawList()
        {
            // Fills every row each time, so stale content from a previous scroll position or level
            // is replaced.
            for (int i = 0; i < 6; i++)
            {
                bool exists = false;

                this.exItemList[i].AddMode = false;
                this.exItemList[i].Me = false;

                // 配列外のデータ参照を抑止
                int listIndex = this._TopIndex + i;
                // Rows past the end of the list become empty. For example, with 3 units and
                // _TopIndex 0, rows 0 to 2 hold units 0 to 2 and rows 3 to 5 are empty.
                if (listIndex < this._listUnit.Count)
                {
                    this.exItemList[i].SeqNo = listIndex;
                    this.exItemList[i].Data = this._listUnit[listIndex];

                    // The unit number is shown as three digits, so UnitNo 7 is shown as "007".
                    this.exItemList[i].UnitNo = string.Format("{0:D3}", _listUnit[listIndex].UnitNo);
                    this.exItemList[i].Title = _listUnit[listIndex].Title;
                    this.exItemList[i].SubTitle = _listUnit[listIndex].SubTitle;
                    this.exItemList[i].Passed = false;
                    this.exItemList[i].EmptyItem = false;
                }
                else
                {
                    // Only Data, EmptyItem, Title and SubTitle are cleared. SeqNo, UnitNo,
                    // CurrentUnit and Startable keep whatever the row held before.
                    this.exItemList[i].Data = null;
                    this.exItemList[i].EmptyItem = true;
                    this.exItemList[i].Title = string.Empty;
                    this.exItemList[i].SubTitle = string.Empty;
                }

                // CurrentUnit and Startable are only ever set to true here, for rows that hold a
                // unit.
                if (this.exItemList[i].Data != null)
                {
                    exists = true;
                    this.exItemList[i].CurrentUnit = true;
                    this.exItemList[i].Startable = exists;
                }


                if (listIndex == _SelectIndex)
                {
                    this.exItemList[i].BackColor = Color.FromArgb(255, 255, 203);
                }
                else
                {
                    // Stripes are chosen by list position, not row number, so a unit keeps its
                    // colour while scrolling. Position 3 is white and position 4 is light grey.
                    if ((listIndex & 0x0001) == 1)
                    {
                        this.exItemList[i].BackColor = Color.FromArgb(255, 255, 255);
                    }
                    else
                    {
                        this.exItemList[i].BackColor = Color.FromArgb(249, 249, 249);
                    }
                }

                this.exItemList[i].Invalidate();
            }
        }

        private void RecreateUnitList(int index)
        {
            // Filters by unit Level equal to the tab number and keeps the course order. It does
            // not change _TopIndex or _SelectIndex; callers follow it with UpdateListUnit.
            this._listUnit.Clear();

            foreach (CommonModels.CourseInfo.UnitInfo u in MelvivexTyping.Instance.Course.UnitList)
            {
                if (u.Level == index)
                {
                    this._listUnit.Add(u);
                }
            }

            UpdateScrollBarRange();
        }

        #endregion

        #region Controls

        private bool CmdSelectPort()
        {
            // If the port is already open, this returns true without showing the dialog.
            if (!MelvivexMain.Instance.Arduino.IsOpen())
            {
                // Before the user picks a port, the connection is torn down with DisconnectEx.
                DisconnectAndTerm(true);

                using (frmSearchCom fm = new frmSearchCom())
                {
                    if (fm.ShowDialog() == DialogResult.OK)
                    {
                        // Uses the serial type, port and baud rate chosen in the dialog. A failed
                        // connect disconnects again and returns false, and cancelling the dialog
                        // also returns false.
                        if (MelvivexMain.Instance.Arduino.Connect(fm.SerialType, fm.ComPort, fm.Baudrate, 3) == false)
                        {
                            DisconnectAndTerm();
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void DisconnectAndTerm(bool ex = false)
        {
            // With ex set, DisconnectEx is called even if the port is not open. Otherwise
            // Disconnect runs only when the port is open. The 50 ms pause happens in every case.
            if (ex)
            {
                MelvivexMain.Instance.Arduino.DisconnectEx();
            }
            else if (MelvivexMain.Instance.Arduino.IsOpen())
            {
                MelvivexMain.Instance.Arduino.Disconnect();
            }

            System.Threading.Thread.Sleep(50);
        }

        /// <summary>
        /// シリアルポートを開き、ロボットの情報およびファームウェアの
        /// バージョンをチェック、取得する
        /// </summary>
        /// <param name="bInit"></param>
        /// <returns></returns>
        private bool ConnectAndInit(bool bInit = true)
        {
            bool bRet = false;
            // Cleared on each call, so a demo-mode choice from an earlier attempt does not carry
            // over.
            this._no_com = false;

            // While Scratch is running, no connection is attempted and the call returns false.
            if (Scratch.CheckExists())
            {
                Program.ShowMessageBox(this, "スクラッチが起動しています。\r\n一度スクラッチを終了してください。", "かくにん", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            if (!MelvivexMain.Instance.Arduino.IsOpen())
            {
                bRet = CmdSelectPort();
            }
            else
            {
                bRet = true;
            }

            if (!bRet)
            {
                if (bInit)
                {
                    // Only demo mode can go on without a connection: answering Yes falls through
                    // and sets _no_com. In every other edition the message is shown and false is
                    // returned; school and other editions differ only in wording.
                    if (MelvivexMain.Instance.DemoMode)
                    {
                        if (Program.ShowMessageBox(this, "クムクムと通信できませんでした。\r\n電池があるか確認してください。つづけますか？", "かくにん", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
                        {
                            Program.ShowTeacherCall(this, "クムクムと通信できませんでした。\r\n先生を呼んでね。", "かくにん", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                        else
                        {
                            Program.ShowTeacherCall(this, "クムクムと通信できませんでした。\r\n電池があるか確認してね", "かくにん", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                    }

                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("つうしんきとPCがつながっているか");
                    sb.AppendLine("ロボットの電源が入っているか");
                    sb.AppendLine("電池が残っているか確認してください");

                    Program.ShowMessageBox(this, sb.ToString(), "かくにん", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                this._no_com = true;
            }


            // When connected, the robot info, firmware version, motor power limit and battery are
            // queried before CheckAndWarning. Success then depends on the user pressing OK in
            // frmRobotStart. In the no-connection case the robot queries and the start dialog are
            // skipped.
            if (bInit)
            {
                bRet = false;
                if (!this._no_com)
                {
                    MelvivexMain.Instance.GetRobotInfo();

                    MelvivexMain.Instance.FirmwareVersionCheck(null);

                    MelvivexMain.Instance.GetMotorPowerLimit();

                    MelvivexMain.Instance.CheckButtery();

                    if (!MelvivexMain.Instance.CheckAndWarning(this))
                    {
                        bRet = false;
                    }
                    else 
                    {

                        using (frmRobotStart fm = new frmRobotStart())
                        {
                            fm.OwnerName = this.Name;
                            fm.StartPosition = FormStartPosition.CenterScreen;

                            if (fm.ShowDialog(this) == DialogResult.OK)
                            {
                                bRet = true;
                            }
                        }
                    }
                }
                else
                {
                    bRet = true;
                }
            }

            // On failure the form is made visible again, so the user is back on the list.
            if (!bRet)
            {
                this.Visible = true;
            }


            return (bRet);
        }

        #endregion

        #region Start Scratch and Project

        public frmAssist Assist
        {
            get { return this._fmAssist; }
            protected set { this._fmAssist = value; }
        }

        /// <summary>
        /// Raised with null sender and arguments at the end of Scratch_Exited. DispAssist
        /// subscribes the assist window to it.
        /// </summary>
        public event ScratchExitedEventHandler OnScratchExited;
        public delegate void ScratchExitedEventHandler(object sender, EventArgs e);

        private delegate void ExitedDelegate();
        private ExitedDelegate _on_scratch_exit = null;
        private ExitedDelegate OnScratchExit
        {
            get { return this._on_scratch_exit; }
            set { this._on_scratch_exit = value; }
        }

        /// <summary>
        /// Runs when the Scratch process exits, using the handler passed to StartScratch.
        /// StartProject also calls it directly with null arguments. The handler is removed from the
        /// process first.
        /// </summary>
        public void Scratch_Exited(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            if (Scratch.ScratchProc != null)
            {
                Scratch.ScratchProc.Exited -= new EventHandler(Scratch_Exited);
            }

            MelvivexMain.Instance.StopSockServer();

            if (MelvivexMain.Instance.Arduino.IsOpen())
            {
                CommReceiveEventArgs r_args;
                // The "#131\r" command is sent only while the port is open, with a 1000 ms
                // timeout. Any reply is not used here.
                MelvivexMain.Instance.ArduinoSend("#131\r", 1000, out r_args, true, false);
            }

            MelvivexMain.Instance.CurrentCourse = null;

            // Only this session's length is added to Span, cut to whole seconds. For example,
            // Start at 10:00:00 and exit at 10:05:30.7 adds 330.
            ProjectFile.CurUnitInfo.End = DateTime.Now;
            TimeSpan ts = ProjectFile.CurUnitInfo.End.Subtract(ProjectFile.Start);
            ProjectFile.CurUnitInfo.Span += (int)ts.TotalSeconds;

            Program.InfoLog("StartProject", "スクラッチを終了");


            // The times are copied into the matching unit of MelvivexMain.Instance.Course, matched
            // by Level and UnitNo. Only the first match is updated.
            foreach (CommonModels.CourseInfo.UnitInfo u in MelvivexMain.Instance.Course.UnitList)
            {
                if (u.Level == ProjectFile.CurUnitInfo.Level && u.UnitNo == ProjectFile.CurUnitInfo.UnitNo)
                {
                    u.Start = ProjectFile.CurUnitInfo.Start;
                    u.End = ProjectFile.CurUnitInfo.End;
                    u.Span = ProjectFile.CurUnitInfo.Span;
                    break;
                }
            }

            // Closing Scratch and raising OnScratchExited come after the times are stored. Then
            // the list is reset and the form is shown and activated.
            MelvivexMain.Instance.CloseScratch();

            if (OnScratchExited != null)
            {
                OnScratchExited(null, null);
            }

            UpdateListUnit(this._current_tab);

            this.Visible = true;

            this.Activate();
            this.BringToFront();
        }

        private void DispAssist(bool no_com = false)
        {
            // HideAssist detaches the previous assist's handlers before a new window is created.
            HideAssist();

            this.Assist = new frmAssist();
            // HideAssist removes both of these subscriptions. Removal works with new delegate
            // instances because delegates compare equal by target and method.
            OnScratchExited += new ScratchExitedEventHandler(this.Assist.ScratchExited);
            MelvivexMain.Instance.OnDrawEye += new MelvivexMain.DrawEyeDelegate(Assist.DrawEye);
            Assist.NoCom = no_com;
            Assist.fmMainInstance = null;
            Assist.SerialType = MelvivexMain.Instance.Arduino.SerialType;

            Assist.Show();
        }

        private void HideAssist()
        {
            if (this.Assist != null)
            {
                // EndTransparentManager runs even when no assist window exists, which undoes
                // StartTransparentManager from StartProject.
                MelvivexMain.Instance.OnDrawEye -= new MelvivexMain.DrawEyeDelegate(this.Assist.DrawEye);
                OnScratchExited -= new ScratchExitedEventHandler(this.Assist.ScratchExited);
                this.Assist = null;
            }

            MelvivexTyping.Instance.EndTransparentManager();
        }

        private bool CheckStartScratch(string project_path)
        {
            // CheckScratch records its result in ErrorScratch, which the branches below read.
            MelvivexMain.Instance.CheckScratch(project_path, null);

            // When Scratch is already running, its window is restored and TopMost is lifted while
            // this waits for Scratch to quit. TopMost is then set again and true is returned, so
            // the start goes ahead. The other three errors return false, and any other result
            // returns true.
            if (MelvivexMain.Instance.ErrorScratch == MelvivexMain.ERROR_SCRATCH.ALREADY_START)
            {
                Program.ShowMessageBox(this, "スクラッチがすでに起動してるよ。\rいったん終わらせてね", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                MelvivexMain.Instance.ScratchChangeWindowState(FormWindowState.Normal);
                this.TopMost = false;
                MelvivexMain.Instance.WaitQuitScratch();
                this.TopMost = true;
            }
            else if (MelvivexMain.Instance.ErrorScratch == MelvivexMain.ERROR_SCRATCH.NOT_FIND_PROJECT)
            {
                Program.ShowMessageBox(this, "スクラッチのファイルがないぞ。\rもう一度インストールだ", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            else if (MelvivexMain.Instance.ErrorScratch == MelvivexMain.ERROR_SCRATCH.UPDATING_ADOBE_AIR)
            {
                Program.ShowMessageBox(this, "スクラッチが起動できないぞ。\rAdobe AIRの処理が終わってから起動しよう", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            else if (MelvivexMain.Instance.ErrorScratch == MelvivexMain.ERROR_SCRATCH.START_SCRATCH)
            {
                Program.ShowMessageBox(this, "スクラッチが起動できないぞ。\rもう一度インストールだ", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            return true;
        }

        private bool StartProject(CommonModels.CourseInfo.UnitInfo data)
        {
            bool bRet = false;

            // CurUnitInfo is set before the SB2File check, so it changes even when the unit has no
            // project file and false is returned.
            ProjectFile.CurUnitInfo = data;
            if (data.SB2File == null)
            {
                return bRet;
            }

            FileInfo fi = new FileInfo(data.SB2File);
            // Only the file name of SB2File is kept, placed under the startup folder's "typing"
            // directory. For example, "x\a.sb2" becomes "<startup>\typing\a.sb2".
            ProjectFile.BaseName = Path.Combine(Application.StartupPath, "typing", fi.Name);
            ProjectFile.Title = data.Title;
            MelvivexMain.Instance.CurrentCourse = data;

            string workName = ProjectFile.WorkName;
            MelvivexMain.Instance.ScratchProjectPath = Path.Combine(Application.StartupPath, "typing");

            if (!CheckStartScratch(workName))
            {
                return false;
            }

            if (!ConnectAndInit(true))
            {
                return false;
            }

            // Scratch is checked again after ConnectAndInit, which can show several modal dialogs,
            // so the state is current right before launch.
            if (!CheckStartScratch(workName))
            {
                return false;
            }

            // The assist window is opened before Scratch starts, and the else branch closes it
            // down again if the start fails.
            DispAssist(this._no_com);
            MelvivexTyping.Instance.StartTransparentManager();

            if (MelvivexMain.Instance.StartScratch(workName, new EventHandler(Scratch_Exited), this))
            {
                MruFileHelper.ForceWriteLastMruDirectory("Scratch 2.exe", ProjectFile.PathWork);
                MelvivexMain.Instance.StartSockServer();

                DateTime now = DateTime.Now;
                // A unit's Start and Span are set only on its first session (Start still
                // DateTime.MinValue). ProjectFile.Start is set for every session and marks where
                // Scratch_Exited begins measuring.
                if (ProjectFile.CurUnitInfo.Start == DateTime.MinValue)
                {
                    ProjectFile.CurUnitInfo.Start = now;
                    ProjectFile.CurUnitInfo.Span = 0;
                }
                ProjectFile.Start = now;

                Program.InfoLog("StartProject", "スクラッチを開始");

                this.Visible = false;
                bRet = true;

                // The form is hidden while Scratch runs. Scratch_Exited shows it again.
                Scratch.PushGreenFlag();
                Scratch.DispMaximum();
            }
            else
            {
                HideAssist();

                if (MelvivexMain.Instance.ErrorScratch == MelvivexMain.ERROR_SCRATCH.ALREADY_START)
                {
                    Program.ShowMessageBox(this, "スクラッチがすでに起動してるよ。\rいったん終わらせてね", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if (MelvivexMain.Instance.ErrorScratch == MelvivexMain.ERROR_SCRATCH.NOT_FIND_PROJECT)
                {
                    Program.ShowMessageBox(this, "スクラッチのファイルがないぞ。\rもう一度インストールだ", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if (MelvivexMain.Instance.ErrorScratch == MelvivexMain.ERROR_SCRATCH.UPDATING_ADOBE_AIR)
                {
                    Program.ShowMessageBox(this, "スクラッチが起動できないぞ。\rAdobe AIRの処理が終わってから起動しよう", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if (MelvivexMain.Instance.ErrorScratch == MelvivexMain.ERROR_SCRATCH.START_SCRATCH)
                {
                    Program.ShowMessageBox(this, "スクラッチが起動できないぞ。\rスクラッチが単独で起動できるか確認してみよう", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if (!Scratch.CheckExists())
                {
                    // No session ran, so none of its time is added to the unit.
                    ProjectFile.Start = DateTime.Now;
                    Scratch_Exited(null, null);
                }
            }

            return bRet;
        }

        #endregion

        private void ProgramClick(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            // Handles PClick from the rows. Empty rows have null Data and start nothing, and
            // StartProject's result is not used here.
            ExListItem item = (ExListItem)sender;
            if (item.Data != null)
            {
                CommonModels.CourseInfo.UnitInfo unitData = (CommonModels.CourseInfo.UnitInfo)item.Data;
                if (unitData != null)
                {

                    StartProject(unitData);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The titles, numbers and dates set on the rows here are sample values that ReDrawList
        /// overwrites. All three tab labels share the lbTab1_Click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.picTab = new System.Windows.Forms.PictureBox();
            this.lItemScroll = new System.Windows.Forms.VScrollBar();
            this.lbTab3 = new System.Windows.Forms.Label();
            this.lbTab2 = new System.Windows.Forms.Label();
            this.lbTab1 = new System.Windows.Forms.Label();
            this.lbID = new System.Windows.Forms.Label();
            this.lbName = new System.Windows.Forms.Label();
            this.pctTypingImage = new System.Windows.Forms.PictureBox();
            this.picTab2 = new System.Windows.Forms.PictureBox();
            this.lItem6 = new Melvivex.Controls.ExListItem();
            this.lItem5 = new Melvivex.Controls.ExListItem();
            this.lItem4 = new Melvivex.Controls.ExListItem();
            this.lItem3 = new Melvivex.Controls.ExListItem();
            this.lItem1 = new Melvivex.Controls.ExListItem();
            this.lItem2 = new Melvivex.Controls.ExListItem();
            this.btnClose = new Melvivex.Controls.ExButton();
            ((System.ComponentModel.ISupportInitialize)(this.picTab)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctTypingImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTab2)).BeginInit();
            this.SuspendLayout();
            // 
            // picTab
            // 
            this.picTab.Location = new System.Drawing.Point(306, 16);
            this.picTab.Name = "picTab";
            this.picTab.Size = new System.Drawing.Size(435, 34);
            this.picTab.TabIndex = 39;
            this.picTab.TabStop = false;
            // 
            // lItemScroll
            // 
            this.lItemScroll.LargeChange = 6;
            this.lItemScroll.Location = new System.Drawing.Point(741, 50);
            this.lItemScroll.Maximum = 11;
            this.lItemScroll.Name = "lItemScroll";
            this.lItemScroll.Size = new System.Drawing.Size(21, 419);
            this.lItemScroll.TabIndex = 44;
            this.lItemScroll.ValueChanged += new System.EventHandler(this.lItemScroll_ValueChanged);
            // 
            // lbTab3
            // 
            this.lbTab3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.lbTab3.Font = new System.Drawing.Font("メイリオ", 14F);
            this.lbTab3.ForeColor = System.Drawing.Color.Black;
            this.lbTab3.Location = new System.Drawing.Point(521, 19);
            this.lbTab3.Name = "lbTab3";
            this.lbTab3.Size = new System.Drawing.Size(81, 26);
            this.lbTab3.TabIndex = 47;
            this.lbTab3.Text = "★★★";
            this.lbTab3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbTab3.Click += new System.EventHandler(this.lbTab1_Click);
            // 
            // lbTab2
            // 
            this.lbTab2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.lbTab2.Font = new System.Drawing.Font("メイリオ", 14F);
            this.lbTab2.ForeColor = System.Drawing.Color.Black;
            this.lbTab2.Location = new System.Drawing.Point(420, 19);
            this.lbTab2.Name = "lbTab2";
            this.lbTab2.Size = new System.Drawing.Size(81, 26);
            this.lbTab2.TabIndex = 46;
            this.lbTab2.Text = "★★";
            this.lbTab2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbTab2.Click += new System.EventHandler(this.lbTab1_Click);
            // 
            // lbTab1
            // 
            this.lbTab1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.lbTab1.Font = new System.Drawing.Font("メイリオ", 14F);
            this.lbTab1.ForeColor = System.Drawing.Color.Black;
            this.lbTab1.Location = new System.Drawing.Point(320, 19);
            this.lbTab1.Name = "lbTab1";
            this.lbTab1.Size = new System.Drawing.Size(81, 26);
            this.lbTab1.TabIndex = 45;
            this.lbTab1.Text = "★";
            this.lbTab1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbTab1.Click += new System.EventHandler(this.lbTab1_Click);
            // 
            // lbID
            // 
            this.lbID.AutoSize = true;
            this.lbID.BackColor = System.Drawing.Color.Transparent;
            this.lbID.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbID.ForeColor = System.Drawing.Color.Black;
            this.lbID.Location = new System.Drawing.Point(100, 156);
            this.lbID.Name = "lbID";
            this.lbID.Size = new System.Drawing.Size(60, 20);
            this.lbID.TabIndex = 49;
            this.lbID.Text = "IDIDID";
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.BackColor = System.Drawing.Color.Transparent;
            this.lbName.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbName.ForeColor = System.Drawing.Color.Black;
            this.lbName.Location = new System.Drawing.Point(100, 128);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(152, 20);
            this.lbName.TabIndex = 48;
            this.lbName.Text = "TARO SAMPLE";
            // 
            // pctTypingImage
            // 
            this.pctTypingImage.BackColor = System.Drawing.Color.Transparent;
            this.pctTypingImage.Location = new System.Drawing.Point(28, 223);
            this.pctTypingImage.Name = "pctTypingImage";
            this.pctTypingImage.Size = new System.Drawing.Size(245, 165);
            this.pctTypingImage.TabIndex = 50;
            this.pctTypingImage.TabStop = false;
            // 
            // picTab2
            // 
            this.picTab2.BackColor = System.Drawing.Color.LawnGreen;
            this.picTab2.Location = new System.Drawing.Point(407, 8);
            this.picTab2.Name = "picTab2";
            this.picTab2.Size = new System.Drawing.Size(433, 34);
            this.picTab2.TabIndex = 51;
            this.picTab2.TabStop = false;
            // 
            // lItem6
            // 
            this.lItem6.AddMode = false;
            this.lItem6.BackColor = System.Drawing.Color.White;
            this.lItem6.CurrentUnit = false;
            this.lItem6.Data = null;
            this.lItem6.EmptyItem = false;
            this.lItem6.FirstLine = false;
            this.lItem6.ForeColor = System.Drawing.Color.LightGray;
            this.lItem6.Location = new System.Drawing.Point(307, 398);
            this.lItem6.Me = false;
            this.lItem6.Name = "lItem6";
            this.lItem6.Passed = false;
            this.lItem6.Progress = 0;
            this.lItem6.SeqNo = 0;
            this.lItem6.Size = new System.Drawing.Size(432, 69);
            this.lItem6.Startable = false;
            this.lItem6.SubTitle = "ほえええええ";
            this.lItem6.TabIndex = 43;
            this.lItem6.Title = "タイトル名称なはは";
            this.lItem6.UnitNo = "002";
            this.lItem6.UnitNoFont = null;
            this.lItem6.UploadDate = "2017.12.18";
            this.lItem6.UploadTime = "342min";
            this.lItem6.UseProgress = true;
            // 
            // lItem5
            // 
            this.lItem5.AddMode = false;
            this.lItem5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.lItem5.CurrentUnit = false;
            this.lItem5.Data = null;
            this.lItem5.EmptyItem = false;
            this.lItem5.FirstLine = false;
            this.lItem5.ForeColor = System.Drawing.Color.LightGray;
            this.lItem5.Location = new System.Drawing.Point(307, 328);
            this.lItem5.Me = false;
            this.lItem5.Name = "lItem5";
            this.lItem5.Passed = false;
            this.lItem5.Progress = 0;
            this.lItem5.SeqNo = 0;
            this.lItem5.Size = new System.Drawing.Size(432, 69);
            this.lItem5.Startable = false;
            this.lItem5.SubTitle = "説明文章あ～だのこ～だのそうだのそう";
            this.lItem5.TabIndex = 42;
            this.lItem5.Title = "タイトル名称12345678";
            this.lItem5.UnitNo = "001";
            this.lItem5.UnitNoFont = null;
            this.lItem5.UploadDate = "2017.12.18";
            this.lItem5.UploadTime = "342min";
            this.lItem5.UseProgress = true;
            // 
            // lItem4
            // 
            this.lItem4.AddMode = false;
            this.lItem4.BackColor = System.Drawing.Color.White;
            this.lItem4.CurrentUnit = false;
            this.lItem4.Data = null;
            this.lItem4.EmptyItem = false;
            this.lItem4.FirstLine = false;
            this.lItem4.ForeColor = System.Drawing.Color.LightGray;
            this.lItem4.Location = new System.Drawing.Point(307, 258);
            this.lItem4.Me = false;
            this.lItem4.Name = "lItem4";
            this.lItem4.Passed = false;
            this.lItem4.Progress = 0;
            this.lItem4.SeqNo = 0;
            this.lItem4.Size = new System.Drawing.Size(432, 69);
            this.lItem4.Startable = false;
            this.lItem4.SubTitle = "ほえええええ";
            this.lItem4.TabIndex = 41;
            this.lItem4.Title = "タイトル名称なはは";
            this.lItem4.UnitNo = "002";
            this.lItem4.UnitNoFont = null;
            this.lItem4.UploadDate = "2017.12.18";
            this.lItem4.UploadTime = "342min";
            this.lItem4.UseProgress = true;
            // 
            // lItem3
            // 
            this.lItem3.AddMode = false;
            this.lItem3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.lItem3.CurrentUnit = false;
            this.lItem3.Data = null;
            this.lItem3.EmptyItem = false;
            this.lItem3.FirstLine = false;
            this.lItem3.ForeColor = System.Drawing.Color.LightGray;
            this.lItem3.Location = new System.Drawing.Point(307, 188);
            this.lItem3.Me = false;
            this.lItem3.Name = "lItem3";
            this.lItem3.Passed = false;
            this.lItem3.Progress = 0;
            this.lItem3.SeqNo = 0;
            this.lItem3.Size = new System.Drawing.Size(432, 69);
            this.lItem3.Startable = false;
            this.lItem3.SubTitle = "説明文章あ～だのこ～だのそうだのそう";
            this.lItem3.TabIndex = 40;
            this.lItem3.Title = "タイトル名称12345678";
            this.lItem3.UnitNo = "001";
            this.lItem3.UnitNoFont = null;
            this.lItem3.UploadDate = "2017.12.18";
            this.lItem3.UploadTime = "342min";
            this.lItem3.UseProgress = true;
            // 
            // lItem1
            // 
            this.lItem1.AddMode = false;
            this.lItem1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.lItem1.CurrentUnit = false;
            this.lItem1.Data = null;
            this.lItem1.EmptyItem = false;
            this.lItem1.FirstLine = false;
            this.lItem1.ForeColor = System.Drawing.Color.LightGray;
            this.lItem1.Location = new System.Drawing.Point(307, 48);
            this.lItem1.Me = false;
            this.lItem1.Name = "lItem1";
            this.lItem1.Passed = false;
            this.lItem1.Progress = 0;
            this.lItem1.SeqNo = 0;
            this.lItem1.Size = new System.Drawing.Size(432, 69);
            this.lItem1.Startable = false;
            this.lItem1.SubTitle = "説明文章あ～だのこ～だのそうだのそう";
            this.lItem1.TabIndex = 38;
            this.lItem1.Title = "タイトル名称12345678";
            this.lItem1.UnitNo = "001";
            this.lItem1.UnitNoFont = null;
            this.lItem1.UploadDate = "2017.12.18";
            this.lItem1.UploadTime = "342min";
            this.lItem1.UseProgress = true;
            // 
            // lItem2
            // 
            this.lItem2.AddMode = false;
            this.lItem2.BackColor = System.Drawing.Color.White;
            this.lItem2.CurrentUnit = false;
            this.lItem2.Data = null;
            this.lItem2.EmptyItem = false;
            this.lItem2.FirstLine = false;
            this.lItem2.ForeColor = System.Drawing.Color.LightGray;
            this.lItem2.Location = new System.Drawing.Point(307, 118);
            this.lItem2.Me = false;
            this.lItem2.Name = "lItem2";
            this.lItem2.Passed = false;
            this.lItem2.Progress = 0;
            this.lItem2.SeqNo = 0;
            this.lItem2.Size = new System.Drawing.Size(432, 69);
            this.lItem2.Startable = false;
            this.lItem2.SubTitle = "ほえええええ";
            this.lItem2.TabIndex = 37;
            this.lItem2.Title = "タイトル名称なはは";
            this.lItem2.UnitNo = "002";
            this.lItem2.UnitNoFont = null;
            this.lItem2.UploadDate = "2017.12.18";
            this.lItem2.UploadTime = "342min";
            this.lItem2.UseProgress = true;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnClose.Location = new System.Drawing.Point(23, 408);
            this.btnClose.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnClose.Name = "btnClose";
            this.btnClose.NormalBackgroundImage = null;
            this.btnClose.OverBackgroundImage = null;
            this.btnClose.Size = new System.Drawing.Size(110, 26);
            this.btnClose.TabIndex = 19;
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmTypingMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(779, 482);
            this.ControlBox = false;
            this.Controls.Add(this.picTab2);
            this.Controls.Add(this.pctTypingImage);
            this.Controls.Add(this.lbID);
            this.Controls.Add(this.lbName);
            this.Controls.Add(this.lbTab3);
            this.Controls.Add(this.lbTab2);
            this.Controls.Add(this.lbTab1);
            this.Controls.Add(this.lItemScroll);
            this.Controls.Add(this.lItem6);
            this.Controls.Add(this.lItem5);
            this.Controls.Add(this.lItem4);
            this.Controls.Add(this.lItem3);
            this.Controls.Add(this.picTab);
            this.Controls.Add(this.lItem1);
            this.Controls.Add(this.lItem2);
            this.Controls.Add(this.btnClose);
            this.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTypingMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmTypingMain";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmTypingMain_FormClosed);
            this.Load += new System.EventHandler(this.frmTypingMain_Load);
            this.VisibleChanged += new System.EventHandler(this.frmTypingMain_VisibleChanged);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmTypingMain_KeyUp);
            ((System.ComponentModel.ISupportInitialize)(this.picTab)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctTypingImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTab2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The rows are 70 pixels apart vertically, from lItem1 at y 48 to lItem6 at y 398, which
        /// is the order Load adds them to exItemList.
        /// </summary>
        private ExListItem lItem6;
        private ExListItem lItem5;
        private ExListItem lItem4;
        private ExListItem lItem3;
        private PictureBox picTab;
        private ExButton btnClose;
        private ExListItem lItem1;
        private ExListItem lItem2;
        private VScrollBar lItemScroll;
        private Label lbTab3;
        private Label lbTab2;
        private Label lbTab1;
        private Label lbID;
        private Label lbName;
        private PictureBox pctTypingImage;
        private PictureBox picTab2;
    }
}
