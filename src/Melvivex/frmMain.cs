/*
 * Main menu form for a logged-in student. After login it shows the student's details, a clock and
 * the elapsed session time. It lists the course's units for the chosen level tab, or the student's
 * own "Me" files, in six reused list-item controls driven by a scroll bar. Clicking a unit
 * connects the serial robot, opens the unit's Scratch project and hides the form until Scratch
 * exits. The tab handlers share four pieces of state: _listUnit (the units for the current tab),
 * _TopIndex (first visible unit), _SelectIndex and _current_tab. UpdateListUnit rebuilds that
 * state and ReDrawList or ReDrawListMe paints it. Load must call Init before LoginProc, because
 * ProcAfterLogon clicks a tab, and the tab handler reads lbList, exItemList and _listUnit.
 */
using System;
using System.Collections.Generic;
using CommonModels;
using System.IO;
using System.Drawing;
using static CommonModels.CourseInfo;
using System.Windows.Forms;
using Melvivex.Properties;
using Melvivex.Controls;

namespace Melvivex
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Helper window shown while Scratch runs. DispAssist creates it and HideAssist
        /// unsubscribes, closes and disposes it, leaving this null.
        /// </summary>
        private frmAssist _fmAssist;
        /// <summary>
        /// Null whenever no assist window exists, so every caller below checks for null and usually
        /// for Visible before using it.
        /// </summary>
        public frmAssist Assist
        {
            get { return this._fmAssist; }
            protected set { this._fmAssist = value; }
        }

        /// <summary>
        /// Set from outside through the public setter. This form clears it in the constructor and
        /// otherwise only reads it, in ExecCheckButtery.
        /// </summary>
        private frmRobotStart _robot_start;
        public frmRobotStart RobotStart { set { this._robot_start = value; } get { return this._robot_start; } }

        private Color _listCol1;
        private Color _listCol2;
        /// <summary>
        /// The four tab labels in tab-number order; lbColChange relies on list position n matching
        /// tab number n.
        /// </summary>
        private List<Label> lbList;
        /// <summary>
        /// lItem1 to lItem6, top row first. Row i shows _listUnit[_TopIndex + i], so the list
        /// always has exactly six entries.
        /// </summary>
        private List<ExListItem> exItemList;
        /// <summary>
        /// Units shown for the current tab, rebuilt by UpdateListUnit, DelClick and AddClick;
        /// indexes into it are the SeqNo values of the rows.
        /// </summary>
        private List<UnitInfo> _listUnit;
        /// <summary>
        /// Index in _listUnit of the unit drawn in the top row; follows the scroll bar value.
        /// </summary>
        private int _TopIndex;
        /// <summary>
        /// Index in _listUnit of the highlighted unit, or -1 for no selection.
        /// </summary>
        private int _SelectIndex;
        /// <summary>
        /// Tab number 1 to 4 once a tab has been clicked, -1 before. UpdateProgress hides the bar
        /// outside 1..3, and ReDrawList switches to the Me layout for 4.
        /// </summary>
        private int _current_tab = -1;
        /// <summary>
        /// Raised while UpdateListUnit rewrites the scroll bar's range and value, so
        /// lItemScroll_ValueChanged does not redraw from half-updated state.
        /// </summary>
        private bool _stopScroll = false;
        private bool _answer_mode = false;
        /// <summary>
        /// When true, StartProject opens the project from the answer folder instead of the work
        /// folder. The setter is protected, so other classes can only read it.
        /// </summary>
        public bool AnswerMode { protected set { this._answer_mode = value; } get { return this._answer_mode; } }
        /// <summary>
        /// Time of the last minute update made by the timer. It starts as the default DateTime,
        /// whose minute is 0, so the first tick fires a minute update unless the clock minute is
        /// also 0.
        /// </summary>
        DateTime _last_poll;
        /// <summary>
        /// Set by ConnectAndInit when the user chooses to go on without the robot; DispAssist
        /// passes it to the assist window.
        /// </summary>
        bool _no_com = false;

        public frmMain()
        {
            // Child controls must exist before the resource keys below can refer to them.
            InitializeComponent();

            // Each button gets the same three image slots: a background, a normal image and a
            // hover image. Each GetImage call uses the form, control and property name that were
            // just registered for it.
            MelvivexResource.AddForm(this);
            String skinkey = String.Empty;
            skinkey = "frame";
            MelvivexResource.SetControlImageKey(this, null, skinkey);
            MelvivexResource.SetControlImageSubKey(this, btLogout, "BackgroundImage", "logout_nor");
            MelvivexResource.SetControlImageSubKey(this, btLogout, "NormalBackgroundImage", "logout_nor");
            MelvivexResource.SetControlImageSubKey(this, btLogout, "OverBackgroundImage", "logout_ocer");
            btLogout.BackgroundImage = Resource.Manager.Instance.GetImage(this, btLogout, "BackgroundImage");
            btLogout.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btLogout, "NormalBackgroundImage");
            btLogout.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btLogout, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btSetting, "BackgroundImage", "icon_setNormal");
            MelvivexResource.SetControlImageSubKey(this, btSetting, "NormalBackgroundImage", "icon_setNormal");
            MelvivexResource.SetControlImageSubKey(this, btSetting, "OverBackgroundImage", "icon_setOver");
            btSetting.BackgroundImage = Resource.Manager.Instance.GetImage(this, btSetting, "BackgroundImage");
            btSetting.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btSetting, "NormalBackgroundImage");
            btSetting.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btSetting, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btnTyping, "BackgroundImage", "icon_keyNormal");
            MelvivexResource.SetControlImageSubKey(this, btnTyping, "NormalBackgroundImage", "icon_keyNormal");
            MelvivexResource.SetControlImageSubKey(this, btnTyping, "OverBackgroundImage", "icon_keyOver");
            btnTyping.BackgroundImage = Resource.Manager.Instance.GetImage(this, btnTyping, "BackgroundImage");
            btnTyping.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btnTyping, "NormalBackgroundImage");
            btnTyping.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btnTyping, "OverBackgroundImage");

            // Background loaded from the "frame" key set above with a null control. fmMain_Load
            // later sizes the client area from this image, so it has to be non-null by then.
            this.BackgroundImage = Resource.Manager.Instance.GetImage(this, null);
            // Starts with no robot-start window, so ExecCheckButtery skips it until another class
            // sets one.
            RobotStart = null;
        }

        /// <summary>
        /// リストする項目を初期化
        /// </summary>
        private void InitItemList()
        {
            // Every row raises the same handlers, which find the clicked row through sender and
            // read its Data and SeqNo.
            exItemList = new List<ExListItem>();
            exItemList.Add(lItem1);
            exItemList.Add(lItem2);
            exItemList.Add(lItem3);
            exItemList.Add(lItem4);
            exItemList.Add(lItem5);
            exItemList.Add(lItem6);
            foreach(ExListItem itm in exItemList)
            {
                itm.PClick += new ExListItem.PClickHandler(ProgramClick);
                itm.MouseDown  += new MouseEventHandler(lItem1_MouseDown);
                itm.DelClick += new ExListItem.DelClickHandler(DelClick);
                itm.PassedDoubleClick += new ExListItem.PassedDoubleClickHandler(PassedDoubleClick);
                itm.AddClick += new ExListItem.AddClickHandler(AddClick);
            }
        }

        /// <summary>
        /// 各タブを初期化
        /// </summary>
        private void InitTab()
        {
            // Tags hold the tab numbers as strings. lbTab1_Click parses them with int.Parse, so
            // each tab label needs a numeric Tag.
            lbTab1.Tag = "1";
            lbTab2.Tag = "2";
            lbTab3.Tag = "3";
            lbTab4.Tag = "4";
            lbList = new List<Label>();
            lbList.Add(lbTab1);
            lbList.Add(lbTab2);
            lbList.Add(lbTab3);
            lbList.Add(lbTab4);
        }
        
        /// <summary>
        /// Form初期化
        /// </summary>
        private void Init()
        {
            // Fixed colours kept on the form; the row colours in ReDrawList are set inline
            // instead.
            _listCol1 = Color.FromArgb(51, 51, 153);
            _listCol2 = Color.FromArgb(51, 102, 255);
            // Lists are built before login, because ProcAfterLogon simulates a tab click that
            // needs them.
            InitItemList();
            InitTab();
            
            // Starts empty; UpdateListUnit clears and refills it for each tab.
            _listUnit = new List<CommonModels.CourseInfo.UnitInfo>();
            _stopScroll = false;
            // Wheel events go to the form, and Form_MouseWheel ignores them unless the pointer is
            // over one of the six rows.
            this.MouseWheel += new MouseEventHandler(Form_MouseWheel);

            MelvivexTyping.Instance.UpdateTypingEnv();
        }

        /// <summary>
        /// Replaces any existing assist window. HideAssist runs first so only one window is ever
        /// subscribed to OnDrawEye. NoCom, the back reference and the serial type are all set
        /// before Show.
        /// </summary>
        private void DispAssist(bool no_com = false)
        {
            HideAssist();
            this.Assist = new frmAssist();
            MelvivexMain.Instance.OnDrawEye += Assist.DrawEye;
            this.Assist.NoCom = no_com;
            this.Assist.fmMainInstance = this;
            this.Assist.SerialType = MelvivexMain.Instance.Arduino.SerialType;
            this.Assist.Show();
        }

        /// <summary>
        /// Unsubscribes DrawEye before closing and disposing, so the shared event no longer calls
        /// into a disposed form. The transparency manager is disabled whether or not an assist
        /// window existed.
        /// </summary>
        private void HideAssist()
        {
            if(null != Assist)
            {
                MelvivexMain.Instance.OnDrawEye -= Assist.DrawEye;
                if (null != Assist)
                {
                    Assist.Close();
                }
                if (null != Assist)
                {
                    Assist.Dispose();
                }
                Assist = null;
            }
            if (null != MelvivexMain.Instance.TransparentManager)
            {
                MelvivexMain.Instance.TransparentManager.Enabled = false;
            }
        }

        /// <summary>
        /// Returns true at once if the port is already open. Otherwise it does a forced disconnect
        /// and lets the user pick a serial type, port and baud rate. Cancelling the dialog returns
        /// false, and a failed Connect runs a normal disconnect before returning false.
        /// </summary>
        private bool CmdSelectPort()
        {
            if (!MelvivexMain.Instance.Arduino.IsOpen())
            {
                DisconnectAndTerm(true);
                frmSearchCom frm = new frmSearchCom();
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    if (!MelvivexMain.Instance.Arduino.Connect(frm.SerialType, frm.ComPort, frm.Baudrate, 3))
                    {
                        DisconnectAndTerm(false);
                        return false;
                    }
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// ログイン
        /// </summary>
        /// <returns>true:OK false:ng</returns>
        private bool LoginProc()
        {
            // The dialog is disposed by the using block. Only a non-OK result returns false, and
            // both callers then close the main form.
            using (frmLogin frm = new frmLogin())
            {
                frm.StartPosition = FormStartPosition.CenterScreen;
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    // Labels and the list are filled before the form becomes visible, so stale
                    // values are never shown.
                    ProcAfterLogon();
                    this.Visible = true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fills the form from the logged-in student and course. It restores local settings and
        /// progress, selects the tab that fits the edition and runs a first minute update.
        /// </summary>
        private void ProcAfterLogon()
        {
            Program.SetTitleWithVersion(this, "メインタイトル画面");
            ProjectFile.UserId = MelvivexMain.Instance.UserId;
            this.lbName.Text = MelvivexMain.Instance.Student.StudentName;
            this.lbID.Text = MelvivexMain.Instance.Student.Id;
            this.lbCourse.Text = MelvivexMain.Instance.Course.CourseName;
            // Session start time; OnChangeMinute measures elapsed time from it and saves it with
            // each minute's last-login record.
            MelvivexMain.Instance.Student.NowLogin = DateTime.Now;
            DateTime last_login;
            DateTime last_logout;
            last_login = new DateTime();
            last_logout = new DateTime();
            // Both values start as the default DateTime and are filled through ref by
            // LoadLastLogin.
            UserManager.Instance.LoadLastLogin(MelvivexMain.Instance.UserId, ref last_login, ref last_logout);
            MelvivexMain.Instance.Student.PrevLogin = last_login;
            MelvivexMain.Instance.Student.PrevLogout = last_logout;
            // When the two stored times are equal, including when both are still at their default,
            // the previous-login label is hidden.
            if (last_login == last_logout)
            {
                this.lbBefLogin.Visible = false;
            }
            else
            {
                this.lbBefLogin.Visible = true;
            }
            // If local settings fail to load, the settings are downloaded unless CheckOldSystem
            // returns true, with a 200 ms pause before it. The settings are then loaded again
            // after another pause, and the result of that second load is not checked.
            if (!UserManager.Instance.LoadLocalSetting())
            {
                if (!MelvivexMain.Instance.CheckOldSystem())
                {
                    System.Threading.Thread.Sleep(200);
                    UserManager.Instance.DownloadLocalSettings(MelvivexMain.Instance.UserId);
                }
                System.Threading.Thread.Sleep(200);
                UserManager.Instance.LoadLocalSetting();
            }
            if (MelvivexMain.MelvivexEdition.School == MelvivexMain.Instance.Edition)
            {
                PurchasedContentManager.Instance.Update(MelvivexMain.Instance.UserId);
            }
            LocalStudentInfo info = MelvivexMain.Instance.CurrentLocalStudentInfo;
            if (null != info)
            {
                // One fresh status per unit in the course, keyed by level and unit number. The
                // list is rebuilt before LoadUserProgress runs.
                info.ThemeStatusList.Clear();
                foreach(UnitInfo unit in MelvivexMain.Instance.Course.UnitList)
                {
                    int level = unit.Level;
                    int unit_no = unit.UnitNo;
                    ThemeStatus stat = new ThemeStatus(level, unit_no);
                    info.ThemeStatusList.Add(stat);
                }
            }
            UserManager.Instance.LoadUserProgress();
            // Course levels 1 to 3 map to one to three stars; any other level leaves the label's
            // existing text.
            switch (MelvivexMain.Instance.Course.Level)
            {
                case 1:
                    this.lbLevel.Text = "★";
                    break;
                case 2:
                    this.lbLevel.Text = "★★";
                    break;
                case 3:
                    this.lbLevel.Text = "★★★";
                    break;
            }
            // The SqlDateTime minimum is read as "no previous login" and gives an empty label.
            if(MelvivexMain.Instance.Student.PrevLogin == System.Data.SqlTypes.SqlDateTime.MinValue.Value)
            {
                this.lbBefLogin.Text = "";
            }
            else { 
                // Produces "year.month.day hours:minutes-hours:minutes", with month and day not
                // zero-padded and 24-hour times.
                this.lbBefLogin.Text = MelvivexMain.Instance.Student.PrevLogin.ToString("yyyy.M.d HH:mm") + "-" + MelvivexMain.Instance.Student.PrevLogout.ToString("HH:mm");
            }
            // NowLogin was set just above, so this is close to zero. OnChangeMinute at the end of
            // the method rewrites the label in its "(min)"-only form.
            TimeSpan logintime = DateTime.Now - MelvivexMain.Instance.Student.NowLogin;
            this.lbTotalTime.Text = string.Format("{0}(hr) {1}(min)", logintime.Hours, logintime.Minutes);
            this.lbLoginTime.Text = MelvivexMain.Instance.Student.NowLogin.ToString("HH:mm  ～");
            // Home edition shows only tab 4, the Me list. _current_tab is preset to 4 before the
            // simulated click.
            if(MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
            {
                lbTab1.Visible = false;
                lbTab2.Visible = false;
                lbTab3.Visible = false;
                lbTab4.Visible = true;
                _current_tab = 4;
                lbTab1_Click(lbTab4, new EventArgs());
            }
            else
            {
                // Other editions start on tab 1; the label is passed as sender so its Tag selects
                // the tab.
                lbTab1_Click(lbTab1, new EventArgs());
            }
            // School edition keeps tab 4 visible but disabled.
            if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
            {
                lbTab4.Enabled = false;
            }
            // Resets the minute counter and updates the clock and elapsed time at once instead of
            // waiting for the timer. That update also raises MinuteCount to 1 and saves the
            // last-login record when a student and user id exist.
            UserManager.Instance.MinuteCount = 0;
            OnChangeMinute();
        }

        /// <summary>
        /// Turns answer mode off and shows a progress window owned by this form. It then
        /// disconnects the robot, hides the form and logs the user out.
        /// </summary>
        private void LogoutProc()
        {
            frmProgress frm = null;
            try
            {
                ChangeAnswerMode(false);
                frm = new frmProgress();
                frm.Owner = this;
                frm.Show(this);

                DisconnectAndTerm();
                this.Visible = false;
                // Lets pending window messages run so the progress window paints and the hide
                // takes effect before LogOut is called.
                Application.DoEvents();
                UserManager.Instance.LogOut();
                frm.Close();
                // Nulled after closing so the finally block does not close the window a second
                // time.
                frm = null;
            }
            catch(System.Exception ex)
            {
                // Exceptions are logged and not rethrown; btLogout_Click goes on to the login
                // dialog either way.
                Program.ExceptionLog("LogoutProc", ex);
            }
            finally
            {
                if (null != frm)
                {
                    frm.Close();
                    frm = null;
                }
                // Runs even after an exception. A second call after a successful disconnect does
                // nothing, because the port is no longer open.
                DisconnectAndTerm();
            }
        }

        /// <summary>
        /// Form起動時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fmMain_Load(object sender, EventArgs e)
        {
            // Load sequence: register as the main form, size to the background, build the lists
            // and menus, hook the robot callbacks, log in, then start the clock timer. A failed
            // login closes the form before the timer starts.
            Program.FuncLog(this, true);
            
            Program.SetTitleWithVersion(this, "メインタイトル画面");
            // Cleared again in frmMain_FormClosing.
            MelvivexMain.Instance.MainForm = this;

            // Makes the label an invisible hotspot over the top-left of the form. A Shift-click on
            // it runs lblHidden_Click to toggle answer mode.
            lblHidden.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // 背景画像調整
            this.ClientSize = new Size(this.BackgroundImage.Width, this.BackgroundImage.Height);
            // Must come before LoginProc; see the overview.
            Init();
            if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
            {
                CreateMenuItems();
            }
            else
            {
                CreateMenuItems();
            }
            exProgressBar.Value = 0;
            this.lblBattery.Text = string.Empty;
            if(MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
            {
                btnTyping.Visible = false;
            }
            // Plain assignment replaces whatever callbacks were set before, so this form is the
            // only receiver of connect and disconnect notices.
            MelvivexMain.Instance.Arduino.OnConnected = OnConnectArduino;
            MelvivexMain.Instance.Arduino.OnDisconnected = OnDisconnectArduino;
            if (!this.LoginProc())
            {
                this.Close();
                return;
            }
            // フォーム起動ごとに実行するログイン後の処理
            MelvivexMain.Instance.LoggedInProc(this);

            // One-second ticks; timerMain_Tick itself decides when a minute has passed.
            timerMain.Interval = 1000;
            timerMain.Start();
        }

        /// <summary>
        /// 接続とイニシャルチェック
        /// </summary>
        /// <returns></returns>
        private bool ConnectAndInit(bool bInit = true)
        {
            // Returns true when work may go on. With bInit it runs the robot checks and the
            // robot-start dialog, which can fail, or it skips them in demo no-robot mode. Without
            // bInit, a connected port is enough. A running Scratch always aborts with a message.
            bool bRV = false;
            this._no_com = false;
            if (Scratch.CheckExists())
            {
                Program.ShowMessageBox(this, "スクラッチが起動しています。\r\n一度スクラッチを終了してください。", "かくにん", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            // An open port counts as connected. Otherwise CmdSelectPort asks for a port and
            // connects.
            if (!MelvivexMain.Instance.Arduino.IsOpen())
            {
                bRV = this.CmdSelectPort();
            }
            else
            {
                bRV = true;  // 接続済み
            }
            if (!bRV)
            {
                if (bInit)
                {
                    // In demo mode the user may continue without the robot. Answering Yes falls
                    // through to set _no_com, and the method then returns true with no robot
                    // checks.
                    if (MelvivexMain.Instance.DemoMode)
                    {
                        if (Program.ShowMessageBox(this, "クムクムと通信できませんでした。\r\n電池があるか確認してください。つづけますか？", "かくにん", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
                        {
                            return false;
                        }
                        else
                        {
                            bRV = false;
                        }
                    }
                    else
                    {
                        // Outside demo mode a failed connection always ends the call, with wording
                        // chosen by edition.
                        if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
                        {
                            Program.ShowTeacherCall(this, "クムクムと通信できませんでした。\r\n先生を呼んでね。", "かくにん", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            Program.ShowTeacherCall(this, "クムクムと通信できませんでした。\r\n電池があるか確認してね", "かくにん", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        return false;
                    }
                }
                else
                {
                    // bInit false is the settings-button path; it shows a checklist and returns
                    // false.
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.AppendLine("つうしんきとPCがつながっているか");
                    sb.AppendLine("ロボットの電源が入っているか");
                    sb.AppendLine("電池が残っているか確認してください");
                    Program.ShowMessageBox(this, sb.ToString(), "かくにん", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                this._no_com = true;
            }
            if (bInit)
            {
                bRV = false;
                if (!_no_com)
                {
                    // Robot information, firmware, motor power limit and battery are all queried
                    // before CheckAndWarning decides whether the robot can be used.
                    MelvivexMain.Instance.GetRobotInfo();
                    MelvivexMain.Instance.FirmwareVersionCheck(null);
                    MelvivexMain.Instance.GetMotorPowerLimit();
                    MelvivexMain.Instance.CheckButtery();
                    if (!MelvivexMain.Instance.CheckAndWarning(this))
                    {
                        bRV = false;
                    }
                    else
                    {
                        // The robot-start dialog is modal and owned by this form; only an OK
                        // result makes the call succeed.
                        using (frmRobotStart frm = new frmRobotStart())
                        {
                            frm.OwnerName = this.Name;
                            frm.StartPosition = FormStartPosition.CenterScreen;
                            DialogResult dlgrt = frm.ShowDialog(this);
                            if (dlgrt == DialogResult.OK)
                            {
                                bRV = true;
                            }
                        }
                    }
                }
                else
                {
                    bRV = true; // ないならないで続ける
                }
            }
            // Failures that reach this point make the form visible again; the early returns above
            // leave visibility as it was.
            if (!bRV)
            {
                this.Visible = true;
            }
            return bRV;
        }

        /// <summary>
        /// With ex true, DisconnectEx is called even when the port is closed. Otherwise Disconnect
        /// runs only on an open port. Both paths then pause 50 ms.
        /// </summary>
        private void DisconnectAndTerm(bool ex = false)
        {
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
        /// ログアウトクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btLogout_Click(object sender, EventArgs e)
        {
            // Logs out and shows the login dialog again without closing the form. A cancelled
            // login closes the form, and a successful one runs the post-login steps again. The
            // clock timer keeps running throughout.
            Program.FuncLog(this, true);
            this.LogoutProc();
            this.lblBattery.Text = string.Empty;
            if (!this.LoginProc())
            {
                this.Close();
                return;
            }
            MelvivexMain.Instance.LoggedInProc(this);
        }
        

        /// <summary>
        /// scratchの起動（スクラッチの起動にあたって接続などがあるかもしれない！）
        /// </summary>
        /// <param name="data">起動するプロジェクト名</param>
        /// <returns>成功したらtrue</returns>
        private bool StartProject(UnitInfo data)
        {
            // Returns true once Scratch has started with the unit's working copy. In every failure
            // case it returns false after any message has been shown.
            bool bRV = false;
            // A locked unit stops here, except in the school edition when the user is a
            // facilitator, who may open any unit.
            if (!MelvivexMain.Instance.CheckStartableProgram(data.Level, data.UnitNo))
            {
                if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
                {
                    if (MelvivexMain.Instance.CurrentLocalStudentInfo.PersonType != PersonType.Facilitator)
                    {
                        return bRV;
                    }
                }
                else
                {
                    return bRV;
                }
            }
            Program.InfoLog("StartProject", "Level={0} UnitNo={1} Title=\"{2}\"", data.Level, data.UnitNo, data.Title);

            // 起動するファイルを決定
            ProjectFile.CurUnitInfo = data;
            if (this.AnswerMode)
            {
                FileInfo info = new FileInfo(data.SB2File);
                ProjectFile.BaseName = Path.Combine(ProjectFile.PathAnswer, info.Name);
            }
            else
            {
                ProjectFile.BaseName = data.SB2File;
            }
            ProjectFile.Title = data.Title;
            MelvivexMain.Instance.CurrentCourse = data;
            // Read only after BaseName and Title have been assigned above.
            string scratch_sb2 = ProjectFile.WorkName;
            string scratch_path = String.Empty;
            if (this.AnswerMode)
            {
                scratch_path = ProjectFile.PathAnswer;
            }
            else
            {
                scratch_path = ProjectFile.PathWork;
            }

            MelvivexMain.Instance.ScratchProjectPath = scratch_path;
            // First Scratch check, before the work file is made. If Scratch is already running,
            // the user is told, the Scratch window is restored and TopMost is dropped while the
            // code waits for Scratch to quit, then the launch continues. The other errors end the
            // launch.
            MelvivexMain.Instance.CheckScratch(scratch_sb2);
            if (MelvivexMain.ERROR_SCRATCH.ALREADY_START == MelvivexMain.Instance.ErrorScratch)
            {
                Program.ShowMessageBox(this, "スクラッチがすでに起動してるよ。\rいったん終わらせてね", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                MelvivexMain.Instance.ScratchChangeWindowState(FormWindowState.Normal);
                this.TopMost = false;
                MelvivexMain.Instance.WaitQuitScratch();
                this.TopMost = true;
            }
            else if (MelvivexMain.ERROR_SCRATCH.NOT_FIND_PROJECT == MelvivexMain.Instance.ErrorScratch)
            {
                Program.ShowMessageBox(this, "スクラッチのファイルがないぞ。\rもう一度インストールだ", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            else if (MelvivexMain.ERROR_SCRATCH.UPDATING_ADOBE_AIR == MelvivexMain.Instance.ErrorScratch)
            {
                Program.ShowMessageBox(this, "スクラッチが起動できないぞ。\rAdobe AIRの処理が終わってから起動しよう", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            else if (MelvivexMain.ERROR_SCRATCH.START_SCRATCH == MelvivexMain.Instance.ErrorScratch)
            {
                Program.ShowMessageBox(this, "スクラッチが起動できないぞ。\rもう一度インストールだ", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            // 作業用ファイルの準備
            if (!ProjectFile.MakeWork())
            {
                return false;
            }
            // Runs the full robot checks. A failure has already shown its message and made the
            // form visible.
            if (!this.ConnectAndInit())
            {
                return false;
            }
            // Checked again because the connect dialogs give the user time to start Scratch
            // themselves. In that case the form is shown and the code waits for Scratch to quit
            // again.
            MelvivexMain.Instance.CheckScratch(scratch_sb2);
            if (MelvivexMain.ERROR_SCRATCH.ALREADY_START == MelvivexMain.Instance.ErrorScratch)
            {
                this.Visible = true;
                Program.ShowMessageBox(this, "スクラッチがすでに起動してるよ。\rいったん終わらせてね", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                MelvivexMain.Instance.ScratchChangeWindowState(FormWindowState.Normal);
                MelvivexMain.Instance.WaitQuitScratch();
            }
            // スクラッチ起動
            this.DispAssist(this._no_com);
            // Scratch_Exited is passed as the exit callback and runs the end-of-session steps.
            if (MelvivexMain.Instance.StartScratch(scratch_sb2, new EventHandler(Scratch_Exited), this))
            {
                // スクラッチの保存先ディレクトリを設定
                MruFileHelper.ForceWriteLastMruDirectory("Scratch 2.exe", ProjectFile.PathWork);
                // The socket server runs only while Scratch does; Scratch_Exited stops it.
                MelvivexMain.Instance.StartSockServer();
                // 起動時刻保存
                DateTime now = DateTime.Now;
                // The unit's first start time is set only once, while it is still
                // DateTime.MinValue, and Span is reset to 0 at that moment. Later launches keep
                // that start, and Scratch_Exited adds each session's length to Span.
                if (ProjectFile.CurUnitInfo.Start == System.DateTime.MinValue)
                {
                    ProjectFile.CurUnitInfo.Start = now;
                    ProjectFile.CurUnitInfo.Span = 0;
                }
                // Start of this session only; Scratch_Exited measures the session from it.
                ProjectFile.Start = now;
                Program.InfoLog("StartProject", "スクラッチを開始");
                // The menu stays hidden while Scratch runs and reappears in Scratch_Exited.
                this.Visible = false;
                bRV = true;
            }
            else
            {
                // エラー
                this.HideAssist();
                // The messages match the first check's, except START_SCRATCH here suggests
                // starting Scratch alone rather than reinstalling.
                if (MelvivexMain.ERROR_SCRATCH.ALREADY_START == MelvivexMain.Instance.ErrorScratch)
                {
                    Program.ShowMessageBox(this, "スクラッチがすでに起動してるよ。\rいったん終わらせてね", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if (MelvivexMain.ERROR_SCRATCH.NOT_FIND_PROJECT == MelvivexMain.Instance.ErrorScratch)
                {
                    Program.ShowMessageBox(this, "スクラッチのファイルがないぞ。\rもう一度インストールだ", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if(MelvivexMain.ERROR_SCRATCH.UPDATING_ADOBE_AIR == MelvivexMain.Instance.ErrorScratch)
                {
                    Program.ShowMessageBox(this, "スクラッチが起動できないぞ。\rAdobe AIRの処理が終わってから起動しよう", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if (MelvivexMain.ERROR_SCRATCH.START_SCRATCH == MelvivexMain.Instance.ErrorScratch)
                {
                    Program.ShowMessageBox(this, "スクラッチが起動できないぞ。\rスクラッチが単独で起動できるか確認してみよう", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if (!Scratch.CheckExists())
                {
                    // When no known error code is set and Scratch is not running, the exit handler
                    // is run directly so the form and link return to their after-exit state. No
                    // session ran, so none of its time is added to the unit.
                    ProjectFile.Start = DateTime.Now;
                    this.Scratch_Exited(null, null);
                }
            }
            return bRV;
        }

        /// <summary>
        /// スクラッチが終了した際の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Scratch_Exited(object sender, EventArgs e)
        {
            // Handles both the Scratch process exit event and direct calls with null arguments. It
            // shuts down the session, adds the session's length to the unit, then rebuilds the
            // current tab and shows the form.
            Program.FuncLog(this, true);
            // Detaches this handler from the process's Exited event when a process object exists.
            if (null != Scratch.ScratchProc)
            {
                Scratch.ScratchProc.Exited -= new System.EventHandler(Scratch_Exited);
            }
            // ソケット通信をオフにする
            MelvivexMain.Instance.StopSockServer();
            
            // モータの電源をオフにする
            CommReceiveEventArgs evt;
            if (MelvivexMain.Instance.Arduino.IsOpen())
            {
                // A fixed command is sent only when the port is open; the reply in evt is not
                // used.
                MelvivexMain.Instance.ArduinoSend("#131\r", 1000, out evt, true, false);
            }
            MelvivexMain.Instance.CurrentCourse = null;

            // 終了時刻を記録する
            ProjectFile.CurUnitInfo.End = DateTime.Now;
            // Seconds are truncated by the cast. For example, a session that starts at 10:00:00
            // and ends at 10:25:30.8 adds 1530 to Span.
            TimeSpan span = ProjectFile.CurUnitInfo.End.Subtract(ProjectFile.Start);
            ProjectFile.CurUnitInfo.Span += (int)span.TotalSeconds;
            Program.InfoLog("StartProject", "スクラッチを終了");

            // The times are copied onto the matching entry in the course's unit list, matched by
            // level and unit number; only the first match is updated.
            foreach(UnitInfo unit in MelvivexMain.Instance.Course.UnitList)
            {
                if(unit.Level == ProjectFile.CurUnitInfo.Level && unit.UnitNo == ProjectFile.CurUnitInfo.UnitNo)
                {
                    unit.Start = ProjectFile.CurUnitInfo.Start;
                    unit.End = ProjectFile.CurUnitInfo.End;
                    unit.Span = ProjectFile.CurUnitInfo.Span;
                    break;
                }
            }
            MelvivexMain.Instance.CloseScratch();
            if (null != Assist)
            {
                // The eyes are drawn off before the assist window is released.
                Assist.DrawEye(false);
            }
            HideAssist();
            // Settings and the current tab's list are reloaded so the list shows the state left
            // after the Scratch session.
            UserManager.Instance.LoadLocalSetting();
            UpdateListUnit(_current_tab);
            this.Visible = true;
            Activate();
            this.BringToFront();
        }

        /// <summary>
        /// 定期ポーリング処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerMain_Tick(object sender, EventArgs e)
        {
            // The timer is stopped while this tick works and restarted after, so the next second
            // is counted from the end of the work.
            timerMain.Enabled = false;
            // 分が変わったらイベント
            if (this._last_poll.Minute != DateTime.Now.Minute)
            {
                // 現在日時を更新する
                OnChangeMinute();
                this._last_poll = DateTime.Now;
            }
            // The battery is refreshed every second, not only on minute changes.
            this.ExecCheckButtery();

            timerMain.Enabled = true;
        }

		/// <summary>
		/// Runs once a minute from the timer and once right after login. It updates the clock and
		/// the elapsed-time label, saves the last-login record and passes the minute event on.
		/// </summary>
		private void OnChangeMinute()
        {
            string nowtime = DateTime.Now.ToString("HH:mm");

            // The label is written only when the text differs, which avoids a repaint on ticks
            // that do not change it.
            if (lbNowTime.Text != nowtime)
            {
                lbNowTime.Text = nowtime;
            }

            // 経過時間を取得する
            TimeSpan logintime;
            // Normal case: elapsed time is measured from the session start.
            if (DateTime.Now > MelvivexMain.Instance.Student.NowLogin)
            {
                logintime = DateTime.Now - MelvivexMain.Instance.Student.NowLogin;
            }
            else
            {
                // なぜだかログイン時間が将来になる場合があるので、その場合は分カウントで計算を行う
                logintime = new TimeSpan(0, (int)UserManager.Instance.MinuteCount, 0);
            }

			// Hours are shown only from one hour up. For example, 65 minutes gives "1(hr) 5(min)"
			// and 45 minutes gives "45(min)".
			if (0 < logintime.Hours){
		        this.lbTotalTime.Text = String.Format( "{0}(hr) {1}(min)", logintime.Hours, logintime.Minutes);
	        }else{
		        this.lbTotalTime.Text = String.Format( "{0}(min)", logintime.Minutes);
            }

			// Counting and saving need both a student record and a non-empty user id. Each saved
			// record uses the session start as login time and the current time as logout time.
			if ( (MelvivexMain.Instance.CurrentLocalStudentInfo != null)  && (MelvivexMain.Instance.UserId != string.Empty)){
	            UserManager.Instance.MinuteCount++;
	            string mac_address = String.Empty;
	            mac_address =  MelvivexMain.Instance.LastMacAddress;  // macアドレスを保存する
	            UserManager.Instance.SaveLastLogin(MelvivexMain.Instance.UserId, MelvivexMain.Instance.Student.NowLogin,
	            	DateTime.Now, mac_address, MelvivexMain.Instance.Student.LoginIPAddress);
			}

            MelvivexMain.Instance.OnChangeMinute();

            // A visible assist window gets the minute event. Otherwise a visible menu runs a
            // battery check, and when neither is visible nothing more happens.
            if (null != Assist && Assist.Visible)
            {
                Assist.OnChangeMinute();
            }
            else if (this.Visible)
            {
                MelvivexMain.Instance.CheckButtery();
            }
        }
        public delegate void UpdateBattaryDelegate(string rate);
        public UpdateBattaryDelegate UpdateBattery
        { get; set; }
        /// <summary>
        /// Can be called from any thread: off the UI thread it re-enters itself through Invoke. It
        /// returns without doing anything once the form has a DialogResult or is disposed. The text
        /// reads like "75 %", or "--- %" when no level is known.
        /// </summary>
        public void OnUpdateBattery(string rate)
        {
            if (this.InvokeRequired)
            {
                if (this.DialogResult != System.Windows.Forms.DialogResult.None)
                {
                    return;
                }
                if (this.IsDisposed)
                {
                    return;
                }
                this.Invoke(new UpdateBattaryDelegate(this.OnUpdateBattery), new object[] { rate });
                return;
            }
            this.lblBattery.Text = rate + " %";
            this.lblBattery.Update();
        }

        private void UpdateButtery()
        {
            // The defaults mean a closed port, or a negative rate from the robot, shows "---".
            string rate = "---";
            int battery = -1;
            if (MelvivexMain.Instance.Arduino.IsOpen())
            {
                battery = MelvivexMain.Instance.GetMotorPowerLevelRate();
            }
            if (0 <= battery)
            {
                rate = battery.ToString();
            }

            OnUpdateBattery(rate);
        }

        /// <summary>
        /// Each visible window gets its own battery check. Several can run on one tick if the
        /// assist window, the robot-start window and this form are all visible.
        /// </summary>
        public void ExecCheckButtery()
        {
            if (null != Assist && Assist.Visible)
            {
                Assist.ExecCheckButtery();
            }
            if (null != RobotStart && RobotStart.Visible)
            {
                RobotStart.ExecCheckButtery();
            }
            if (this.Visible)
            {
                this.UpdateButtery();
            }
        }

        /// <summary>
        /// どのタブが選択されているかを反転を使ってわかるようにする
        /// </summary>
        /// <param name="sel"></param>
        private void lbColChange(int sel)
        {
            // Counts 1 to 4 along lbList. For example, sel 2 makes the second label light (249)
            // and the rest grey (204). A value outside 1..4 greys all four tabs.
            int i = 1;
            foreach(Label item in lbList)
            {
                if(sel == i)
                {
                    item.BackColor = Color.FromArgb(249, 249, 249);
                }
                else
                {
                    item.BackColor = Color.FromArgb(204, 204, 204);
                }
                i++;
            }
        }

        private void UpdateListUnit(int index)
        {
            this.lbColChange(index);
            // The school edition points the project paths at the user's environment folder before
            // any tab is loaded.
            if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
            {
                string root_path = Program.LocalAppDataRoot;
                root_path = UserManager.Instance.UserEnvDir;
                UserManager.Instance.SetProjectPath(root_path);
            }
            switch (index)
            {
                // Tabs 1 to 3 keep only the course units whose Level equals the tab number.
                case 1:
                    picTab.BackgroundImage = Resource.Manager.Instance.GetImage("tab1_t");
                    _listUnit.Clear();
                    foreach(UnitInfo info in MelvivexMain.Instance.Course.UnitList)
                    {
                        if(info.Level == index)
                        {
                            _listUnit.Add(info);
                        }
                    }
                    break;
                case 2:
                    picTab.BackgroundImage = Resource.Manager.Instance.GetImage("tab2_t");
                    _listUnit.Clear();
                    foreach (UnitInfo info in MelvivexMain.Instance.Course.UnitList)
                    {
                        if (info.Level == index)
                        {
                            _listUnit.Add(info);
                        }
                    }
                    break;
                case 3:
                    picTab.BackgroundImage = Resource.Manager.Instance.GetImage("tab3_t");
                    _listUnit.Clear();
                    foreach (UnitInfo info in MelvivexMain.Instance.Course.UnitList)
                    {
                        if (info.Level == index)
                        {
                            _listUnit.Add(info);
                        }
                    }
                    break;
                // Tab 4 reloads the Me list, keeps level-9 units and points PathWork at the Me
                // folder, so later launches and templates use it. Any other index leaves _listUnit
                // unchanged but still resets the scroll state.
                case 4:
                    if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
                    {
                        picTab.BackgroundImage = Resource.Manager.Instance.GetImage("tabMe_t");
                    }
                    else
                    {
                        picTab.BackgroundImage = Resource.Manager.Instance.GetImage("tab4_t");
                    }
                    UserManager.Instance.LoadMeList();
                    _listUnit.Clear();
                    foreach (UnitInfo info in MelvivexMain.Instance.Course.UnitList)
                    {
                        if (info.Level == 9)
                        {
                            _listUnit.Add(info);
                        }
                    }
                    ProjectFile.PathWork = ProjectFile.PathMe;
                    break;
            }
            // Selection and scroll position reset on every rebuild. _stopScroll keeps the
            // ValueChanged event raised by these assignments from redrawing early; ReDrawList runs
            // once at the end.
            _TopIndex = 0;
            _SelectIndex = -1;
            _stopScroll = true;
            lItemScroll.Minimum = 0;
            if (_listUnit.Count > 0)
            {
                // With LargeChange 6, the highest value the scroll bar lets the user reach is
                // Maximum - 5. For example, 10 units give Maximum 9, values up to 4, and a last
                // page of rows 4 to 9. Fewer than six units leave the bar at 0.
                lItemScroll.Maximum = _listUnit.Count - 1;
            }
            else
            {
                lItemScroll.Maximum = 0;
            }
            lItemScroll.Value = 0;
            lItemScroll.LargeChange = 6;
            _stopScroll = false;
            // For sequentially managed level tabs, the code finds the position i of the unit with
            // the highest startable number. If i is past the first page (i > 5), that unit is
            // selected and the list is scrolled so it is the bottom row. For example, i = 8 sets
            // Value 3, so rows 3 to 8 are shown. Otherwise the list stays at the top with no
            // selection.
            if (1 <= index && index <= 3)
            {
                MelvivexMain.UnitManagementMethodType type = MelvivexMain.Instance.GetUnitManagementMethodType(index);
                if (type == MelvivexMain.UnitManagementMethodType.Sequential)
                {
                    int i = 0;
                    int no = MelvivexMain.Instance.GetMaxStartableProgram(index);
                    foreach (UnitInfo info in _listUnit)
                    {
                        if (info.UnitNo == no)
                        {
                            if (5 < i)
                            {
                                _SelectIndex = i;
                                // _stopScroll is already false, so this assignment raises
                                // ValueChanged, which sets _TopIndex to i - 5 and redraws.
                                lItemScroll.Value = _SelectIndex - 5;
                                break;
                            }
                        }
                        i++;
                    }
                }
            }
            ReDrawList();
        }

        /// <summary>
        /// タブが選択された際にタブに対応するインデックスを計算しリストを更新する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbTab1_Click(object sender, EventArgs e)
        {
            // Shared by all four tab labels, and called in code with a label as sender. The tab
            // number comes from the sender's Tag.
            Program.FuncLog(this, true);
            Label lb = (Label)sender;
            int index = int.Parse((string)lb.Tag);
            // Set before UpdateListUnit, because ReDrawList and UpdateProgress read _current_tab
            // to choose the layout and the progress bar.
            _current_tab = index;
            Program.InfoLog("lbTab1_Click", "_current_tab={0}", _current_tab);
            this.UpdateListUnit(index);
            this.UpdateProgress();
        }

        /// <summary>
        /// リストを再描画
        /// </summary>
        private void ReDrawList()
        {
            // Tab 4 uses the Me layout. An empty Me list turns the first row into an add button,
            // and its AddClick creates a new file.
            if(4 == this._current_tab)
            {
                this.ReDrawListMe();
                // リストがなければ追加モードにする
                if(this._listUnit.Count <= 0)
                {
                    exItemList[0].AddMode = true;
                }
            }
            else
            {
                // Without a student record, nothing is redrawn.
                LocalStudentInfo info = MelvivexMain.Instance.CurrentLocalStudentInfo;
                if (null == info)
                {
                    return;
                }
                // Row i shows unit _TopIndex + i. For example, _TopIndex 3 shows units 3 to 8, and
                // rows past the end of the list become empty items.
                for (int i = 0; i < 6; i++)
                {
                    int lev = 0;
                    int unit = 0;
                    bool isStartable = false;
                    exItemList[i].AddMode = false;
                    exItemList[i].Me = false;
                    int seqno = _TopIndex + i;   // リストインデックスを作成

                    // 存在するか?
                    ThemeStatus tstat = null;
                    bool bPassed = false;
                    if (seqno < _listUnit.Count)
                    {
                        // Passed comes from the student's status for that level and unit; a unit
                        // without a status shows as not passed.
                        tstat = info.GetThemeStatus(_listUnit[seqno].Level, _listUnit[seqno].UnitNo);
                        if (tstat != null)
                        {
                            bPassed = tstat.Passed;
                        }
                        exItemList[i].SeqNo = seqno;
                        exItemList[i].Data = _listUnit[seqno];
                        // The unit number is padded to three digits, so unit 7 shows as "007".
                        exItemList[i].UnitNo = String.Format("{0:D3}", _listUnit[seqno].UnitNo);
                        exItemList[i].Title = _listUnit[seqno].Title;
                        exItemList[i].SubTitle = _listUnit[seqno].SubTitle;
                        exItemList[i].Passed = bPassed;
                        exItemList[i].EmptyItem = false;
                    }
                    else
                    {
                        // 存在しないアイテム
                        exItemList[i].Data = null;
                        exItemList[i].EmptyItem = true;
                        exItemList[i].Title = String.Empty;
                        exItemList[i].SubTitle = String.Empty;
                    }
                    // 進捗状況表示制御
                    exItemList[i].UseProgress = (4 > this._current_tab) ? true : false;

                    // 今の単元か判別する
                    bool curunig = false;
                    if (exItemList[i].Data != null)
                    {
                        lev = ((UnitInfo)exItemList[i].Data).Level;
                        unit = ((UnitInfo)exItemList[i].Data).UnitNo;
                        // The current unit is the one whose number equals the highest startable
                        // unit for its level.
                        curunig = (MelvivexMain.Instance.GetMaxStartableProgram(lev) == unit) ? true : false;
                        // The school edition asks CheckStartableProgram, and a facilitator
                        // overrides this so every unit is startable and shown as passed. Other
                        // editions make every filled row startable.
                        if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
                        {
                            isStartable = MelvivexMain.Instance.CheckStartableProgram(lev, unit);
                            if (MelvivexMain.Instance.CurrentLocalStudentInfo.PersonType == PersonType.Facilitator)
                            {
                                // ファシリテータの場合は、常にスタート可、プログレスは不問。
                                isStartable = true;
                                exItemList[i].Passed = true;
                            }
                        }
                        else
                        {
                            isStartable = true;
                        }
                        exItemList[i].CurrentUnit = curunig;
                        exItemList[i].Startable = isStartable;
                    }
                    else
                    {
                        exItemList[i].CurrentUnit = false;
                        exItemList[i].Startable = false;
                    }

                    // 背景色を設定
                    if (seqno == this._SelectIndex)
                    {
                        exItemList[i].BackColor = Color.FromArgb(255, 255, 203);
                    }
                    else if (1 == (seqno & 1))
                    {
                        exItemList[i].BackColor = Color.FromArgb(255, 255, 255);
                    }
                    else
                    {
                        exItemList[i].BackColor = Color.FromArgb(249, 249, 249);
                    }
                    exItemList[i].Invalidate();
                }
            }
        }

        private void ReDrawListMe()
        {
            // Me rows: each shows a file's title without its extension plus the save date and time
            // taken from End. Filled rows are marked current, and all six rows are startable and
            // have progress turned off.
            for (int i = 0; i < 6; i++)
            {
                exItemList[i].Me = true;
                int seqno = this._TopIndex + i;   // リストインデックスを作成

                // 存在するか?
                if (seqno < _listUnit.Count)
                {
                    exItemList[i].SeqNo = seqno;
                    exItemList[i].Data = _listUnit[seqno];
                    exItemList[i].UnitNo = String.Format("{0:D3}", _listUnit[seqno].UnitNo);
                    // FileInfo is used only to find the title's extension. For example,
                    // "robot.sb2" shows as "robot". A title with no extension is shown whole.
                    FileInfo info = new FileInfo(_listUnit[seqno].Title);
                    exItemList[i].Title = _listUnit[seqno].Title.Substring(0, _listUnit[seqno].Title.Length - info.Extension.Length);
                    exItemList[i].SubTitle = _listUnit[seqno].SubTitle;
                    exItemList[i].UploadDate = _listUnit[seqno].End.ToString("yyyy/MM/dd");
                    exItemList[i].UploadTime = _listUnit[seqno].End.ToString("HH:mm:ss");
                    exItemList[i].EmptyItem = false;
                    exItemList[i].CurrentUnit = true;
                }
                else
                {
                    // 存在しないアイテム
                    exItemList[i].Data = null;
                    exItemList[i].UploadDate = "";
                    exItemList[i].UploadTime = "";
                    exItemList[i].EmptyItem = true;
                    exItemList[i].CurrentUnit = false;
                }
                exItemList[i].UseProgress = false;
                exItemList[i].Startable = true;
                // 保存日時の線を引く
                if (i == 0)
                {
                    exItemList[i].FirstLine = true;
                }
                else
                {
                    exItemList[i].FirstLine = false;
                }

                // 背景色を設定
                if (seqno == this._SelectIndex)
                {
                    exItemList[i].BackColor = Color.FromArgb(255, 255, 203);
                }
                else if (1 == (seqno & 1))
                {
                    exItemList[i].BackColor = Color.FromArgb(255, 255, 255);
                }
                else
                {
                    exItemList[i].BackColor = Color.FromArgb(249, 249, 249);
                }
                exItemList[i].Invalidate();
            }
        }

        /// <summary>
        /// プログラムアイコン上でクリックされたら
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProgramClick(object sender, EventArgs e)
        {
            // Starts the row's unit in Scratch. With Ctrl and Alt held, answer mode is switched on
            // first, and it is switched back off if the launch fails.
            Program.FuncLog(this, true);
            ExListItem item = (ExListItem)sender;
            bool ansMode = false;
            if ((Control.ModifierKeys & (Keys.Alt | Keys.Control)) == (Keys.Alt | Keys.Control))
            {
                ansMode = true;
            }
            if (ansMode)
            {
                this.ChangeAnswerMode(true);
            }
            if (null != item.Data)
            {
                if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
                {
                    // In the Home edition, a student with any AgreementType may start only Me
                    // files, not course units.
                    if(MelvivexMain.Instance.CurrentLocalStudentInfo.AgreementType != String.Empty)
                    {
                        if(this._current_tab != 4)
                        {
                            Program.ShowWarning(this, "この機能は個人版では使えません", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                    }
                }
                UnitInfo info = (UnitInfo)item.Data;
                if (!this.StartProject(info))
                {
                    if (ansMode)
                    {
                        // 解答mode解除
                        this.ChangeAnswerMode(false);
                    }
                    // After a failure the form is shown, and TopMost is set then cleared, which
                    // raises the form to the front without keeping it above other windows.
                    this.Visible = true;
                    this.TopMost = true;
                    this.TopMost = false;
                    return;
                }
                else
                {
                    // After a successful launch the hidden form stops being topmost, so Scratch
                    // and the assist window can stay above it.
                    this.TopMost = false;
                }
            }
        }

        /// <summary>
        /// PASSアイコン上でダブルクリックされた場合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PassedDoubleClick(object sender, EventArgs e)
        {
            // Teacher action that marks a startable unit as passed or clears it. It saves the
            // result, then updates which units can start and rebuilds the list. The Home edition
            // refuses it.
            Program.FuncLog(this, true);
            if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
            {
                Program.ShowWarning(this, "この機能は個人版では使えません", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            bool bFastMode = false;
            // 先生モード
            if ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) == (Keys.Shift | Keys.Control))
            {
                bFastMode = true;
            }
            // 先生専用機能
            ExListItem item = (ExListItem)sender;
            if (null == item.Data)
            {
                return;  // 何もない項目の場合はパスできない
            }
            if (!item.Startable)
            {
                return;  // 始まってないので今はパスできない
            }
            UnitInfo info = (UnitInfo)item.Data;
            int lvl = info.Level;
            int un = info.UnitNo;
            // The current status decides the branch: progress 0 means "mark as passed", and
            // anything else means "clear".
            ThemeStatus th = MelvivexMain.Instance.CurrentLocalStudentInfo.GetThemeStatus(lvl, un);
            string pass = string.Empty;
            int progress = 0;
            // With grammar checking on, a failed check cancels the action. With teacher checking
            // on, CheckCompleteProc decides whether progress becomes 100 and the teacher password
            // is recorded. With both off, progress stays 0.
            if (th.Progress == 0)
            {
                if (MelvivexMain.Instance.UseCheckGrammar)
                {
                    if (!MelvivexMain.Instance.CheckGrammar(lvl, un))
                    {
                        TopMost = true;
                        TopMost = false;
                        return;
                    }
                }
                if (MelvivexMain.Instance.UseCheckTeacher)
                {
                    if (MelvivexMain.Instance.CheckCompleteProc(lvl, un))
                    {
                        progress = 100;
                    }
                    pass = MelvivexMain.Instance.Passwords["teacher"];
                }
            }
            else
            {
                // 解除
                if (!bFastMode)
                {
                    TopMost = true;
                    TopMost = false;
                    return;
                }
                if (MelvivexMain.Instance.DemoMode)
                {
                    progress = 0;
                }
            }
            // The new value is stored, shown on the row, and Passed is derived from it as 100 or
            // more.
            MelvivexMain.Instance.CurrentLocalStudentInfo.SetThemeStatus(lvl, un, progress);
            item.Progress = progress;
            item.Passed = (item.Progress >= 100) ? true : false;
            // タブレットで合格通知記録を行う
            string user_id = String.Empty;
            user_id = MelvivexMain.Instance.CurrentLocalStudentInfo.Id;
            // The password string is saved with the result and stays empty unless the
            // teacher-check branch filled it.
            UserManager.Instance.SavePassedInfo(user_id, lvl, un, progress, pass);
            UserManager.Instance.SaveUserProgress();
            this.UpdateProgress();
            // In demo mode with DemoProgress on, the startable units are recomputed after every
            // change. Otherwise demo mode recomputes them only for a pass at or beyond the highest
            // startable unit. For example, with the maximum at 5, passing unit 5 unlocks the next
            // and passing unit 3 changes nothing. Outside demo mode every change recomputes them.
            if (MelvivexMain.Instance.DemoMode)
            {
                if (MelvivexMain.Instance.DemoProgress) 
                {
                    Program.InfoLog("PassedDoubleClick", "level={0} unit={1} passed={2}", lvl, un, item.Passed);
                    MelvivexMain.Instance.UpdateStartableProgram(lvl, un, item.Passed);
                    MelvivexMain.Instance.RecreateStartableUnitNo(MelvivexMain.Instance.CurrentLocalStudentInfo.Id);
                    this.UpdateListUnit(this._current_tab);
                    this.UpdateProgress();
                }
                else if (item.Passed)
                {
                    int minNo = MelvivexMain.Instance.GetMaxStartableProgram(lvl);
                    if (un >= minNo)
                    {
                        Program.InfoLog("PassedDoubleClick", "level={0} unit={1} passed={2}", lvl, un, item.Passed);
                        MelvivexMain.Instance.UpdateStartableProgram(lvl, un, item.Passed);
                        MelvivexMain.Instance.RecreateStartableUnitNo(MelvivexMain.Instance.CurrentLocalStudentInfo.Id);
                        this.UpdateListUnit(this._current_tab);
                        this.UpdateProgress();
                    }
                }
            }
            else
            {
                Program.InfoLog("PassedDoubleClick", "level={0} unit={1} passed={2}", lvl, un, item.Passed);
                MelvivexMain.Instance.UpdateStartableProgram(lvl, un, item.Passed);
                MelvivexMain.Instance.RecreateStartableUnitNo(MelvivexMain.Instance.CurrentLocalStudentInfo.Id);
                this.UpdateListUnit(this._current_tab);
                this.UpdateProgress();
            }
            TopMost = true;
            TopMost = false;
        }

        /// <summary>
        /// プログレスを更新する
        /// </summary>
        private void UpdateProgress()
        {
            // Only tabs 1 to 3 have a bar. It is visible only in the school edition, but its value
            // is computed in every edition.
            int index = this._current_tab;
            if (0 >= index || index >= 4)
            {
                exProgressBar.Visible = false;
                return;  // 1～3以外の場合は処理しない
            }
            else if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
            {
                exProgressBar.Visible = true;
            }
            else
            {
                exProgressBar.Visible = false;
            }
            // Clamped to the bar's range, then truncated, so 57.9 shows as 57.
            double v = MelvivexMain.Instance.CurrentLocalStudentInfo.CalcThemeProgress();
            if (v < exProgressBar.Minimum)
            {
                v = exProgressBar.Minimum;
            }
            if (v > exProgressBar.Maximum)
            {
                v = exProgressBar.Maximum;
            }
            exProgressBar.Value = (int)v;
        }

        /// <summary>
        /// 削除がクリックされたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelClick(object sender, EventArgs e)
        {
            // Deletes a Me file after a Yes/No prompt, then reloads the Me list and redraws it. If
            // the file is already gone, the list is left as it was.
            Program.FuncLog(this, true);

            // Me用の削除クリック
            ExListItem item = (ExListItem)sender;
            if (null != item.Data)
            {
                string msg = string.Empty;
                msg = item.Title + " を削除しますか？";
                if (Program.ShowMessageBox( this, msg, "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                {
                    // 削除処理
                    string file_path = Path.Combine(ProjectFile.PathMe, item.Title + ".sb2");
                    if(File.Exists(file_path))
                    {
                        File.Delete(file_path);
                        // ファイル一覧を設定
                        // Me一覧用の初期化処理
                        UserManager.Instance.LoadMeList();
                        this._listUnit.Clear();
                        foreach (UnitInfo info in MelvivexMain.Instance.Course.UnitList)
                        {
                            if (info.Level == 9)
                            {
                                this._listUnit.Add(info);
                            }
                        }
                        this.ReDrawList();
                    }
                }
            }
            // Runs on every path, including a "No" answer and an empty row, to bring the form back
            // to the front.
            MelvivexMain.Instance.TopMostAMoment(this);
        }

        /// <summary>
        /// マウスダウンされた場合は、イベントを取得する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lItem1_MouseDown(object sender, MouseEventArgs e)
        {
            // Clicking a filled row selects its unit by list index; clicking an empty row clears
            // the selection. The row colours are updated by the redraw.
            Program.FuncLog(this, true);
            ExListItem item = (ExListItem)sender;
            if (null != item.Data)
            {
                this._SelectIndex = item.SeqNo;
            }
            else
            {
                this._SelectIndex = -1; // 解除
            }
            this.ReDrawList();
        }

        /// <summary>
        /// 右側にあるリストスクロールバーの制御
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lItemScroll_ValueChanged(object sender, EventArgs e)
        {
            // Ignored while UpdateListUnit is rewriting the scroll bar.
            if (this._stopScroll)
            {
                return;
            }
            ScrollBar vs = (ScrollBar)sender;
            // The top row follows the scroll value one unit at a time.
            this._TopIndex = vs.Value;
            this.ReDrawList();
        }

        /// <summary>
        /// マウスホイールを使った場合は？
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_MouseWheel(object sender, MouseEventArgs e)
        {
            // Scrolls one unit per wheel notch, and only while the pointer is over one of the six
            // rows.
            bool bOver = false;
            foreach(ExListItem itm in this.exItemList)
            {
                if(itm.ClientRectangle.Contains(itm.PointToClient(Cursor.Position)))
                {
                    bOver = true;
                    break;
                }
            }
            if (!bOver)
            {
                return;
            }

            if(e.Delta < 0)
            {
                // Down-scrolling stops at the last full page. For example, with Maximum 9 and
                // LargeChange 6, the value can go from 3 to 4 (3 + 6 ≤ 9), but not from 4 (4 + 6 >
                // 9).
                if((lItemScroll.Value + lItemScroll.LargeChange) <= lItemScroll.Maximum)
                {
                    lItemScroll.Value += 1;
                }
            }
            else
            {
                if(lItemScroll.Value > lItemScroll.Minimum)
                {
                    lItemScroll.Value -= 1;
                }
            }
        }

        /// <summary>
        /// 設定ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btSetting_Click(object sender, EventArgs e)
        {
            // Opens the robot settings dialog after only connecting, without the robot checks. A
            // connection failure has already shown its checklist message and returns here.
            Program.FuncLog(this, true);
            bool bShift = false;
            // 調整モード
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                bShift = true;
            }
            // 先生対応
            bShift = true;
            if (!this.ConnectAndInit(false))
            {
                Program.InfoLog("btSetting_Click", "設定画面は表示しなかった");
                return;
            }
            // Firmware is checked with this form as owner before the settings dialog opens.
            MelvivexMain.Instance.FirmwareVersionCheck(this);
            Program.InfoLog("btSetting_Click", "設定画面を呼び出した");
            using (frmRobotInit frm = new frmRobotInit())
            {
                frm.ShiftPressed = bShift;
                frm.StartPosition = FormStartPosition.CenterScreen;
                frm.ShowDialog();
            }
            // Any assist window is released and the form shown again once the dialog closes.
            HideAssist();
            this.Visible = true;
        }

        private void fmMain_VisibleChanged(object sender, EventArgs e)
        {
            // Each time the form appears, the help form is closed and the form is briefly raised.
            // The menu check marks are synced, because answer mode and DemoProgress can change
            // without the menu (lblHidden_Click, ProgramClick).
            Program.FuncLog(this, true);
            Program.InfoLog("fmMain_VisibleChanged", "Visible={0}", this.Visible);
            if (this.Visible)
            {
                MelvivexMain.Instance.CloseHelpForm();
                MelvivexMain.Instance.TopMostAMoment(this);
                if (this._answer_mode)
                {
                    this.mnuItem1On.CheckState = CheckState.Checked;
                    this.mnuItem1Off.CheckState = CheckState.Unchecked;
                }
                else
                {
                    this.mnuItem1On.CheckState = CheckState.Unchecked;
                    this.mnuItem1Off.CheckState = CheckState.Checked;
                }
                if (MelvivexMain.Instance.DemoProgress)
                {
                    this.mnuItem2On.CheckState = CheckState.Checked;
                    this.mnuItem2Off.CheckState = CheckState.Unchecked;
                }
                else
                {
                    this.mnuItem2On.CheckState = CheckState.Unchecked;
                    this.mnuItem2Off.CheckState = CheckState.Checked;
                }
            }
        }

        private void frmMain_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so F5 reaches the form even when a child control has focus. It
            // reloads settings, progress and startable units, then rebuilds the current tab.
            if (e.KeyCode == Keys.F5)
            {
                Program.FuncLog(this, true);
                UserManager.Instance.LoadLocalSetting();
                if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
                {
                    PurchasedContentManager.Instance.Update(MelvivexMain.Instance.UserId);
                }
                UserManager.Instance.LoadUserProgress();
                MelvivexMain.Instance.RecreateStartableUnitNo(MelvivexMain.Instance.CurrentLocalStudentInfo.Id);
                this.UpdateListUnit(this._current_tab);
            }
        }

        /// <summary>
        /// 追加がクリックされた場合の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddClick(object sender, EventArgs e)
        {
            // Creates a Me file from the default template with the name the user types, then opens
            // it. Home takes the template from the program folder and other editions from
            // PathWork. The typed name's extension is replaced, so "game.txt" becomes "game.sb2"
            // in PathMe.
            Program.FuncLog(this, true);
            ExListItem item = (ExListItem)sender;
            using (frmInputBox frm = new frmInputBox())
            {
                
                frm.InputIMEMode = ImeMode.Disable;
                frm.Text = "ファイル名";
                frm.StartPosition = FormStartPosition.CenterParent;
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    string template = string.Empty;
                    if(MelvivexMain.Instance.Edition== MelvivexMain.MelvivexEdition.Home)
                    {
                        template = Application.StartupPath;
                    }
                    else
                    {
                        template = ProjectFile.PathWork;
                    }
                    string source_file = Path.Combine(template, "Me_Default.sb2");
                    string target_file = Path.Combine(ProjectFile.PathMe, Path.GetFileNameWithoutExtension(frm.Comment) + ".sb2");
                    // A missing template ends the action with an error message. An existing target
                    // is overwritten only after OK is pressed.
                    if (!File.Exists(source_file))
                    {
                        Program.ShowMessageBox(this, "ファイルの準備ができませんでした。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (File.Exists(target_file))
                    {
                        if (Program.ShowMessageBox(this, "すでにファイルが存在します。\r上書きしてもいいですか？", "確認", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel)
                        {
                            return;
                        }
                    }
                    try
                    {
                        File.Copy(source_file, target_file, true);
                        // ファイル一覧を設定
                        // Me一覧用の初期化処理
                        UserManager.Instance.LoadMeList();
                        this._listUnit.Clear();
                        foreach (UnitInfo info in MelvivexMain.Instance.Course.UnitList)
                        {
                            if (info.Level == 9)
                            {
                                this._listUnit.Add(info);
                            }
                        }
                        // 保存したときの処理、新しく作成したファイルを起動する。
                        item.AddMode = false;
                        // Me画面にして再描画
                        this.lbTab1_Click(this.lbTab4, new EventArgs());
                        System.Windows.Forms.Application.DoEvents();
                        // ファイル名と一致したアイテムを項目から見つけ出して起動する
                        foreach (UnitInfo info in this._listUnit)
                        {
                            // A temporary row carrying the matching unit is passed to
                            // ProgramClick. Nothing is launched unless some unit's SB2File equals
                            // the target path, ignoring case.
                            if (String.Compare(info.SB2File, target_file, true) == 0)
                            {
                                ExListItem itm = new ExListItem();
                                itm.Data = info;
                                ProgramClick(itm, e);
                                break;
                            }
                        }
                    }
                    catch(DirectoryNotFoundException ex)
                    {
                        // A missing folder shows the exception message through the plain
                        // MessageBox; other errors use the program's own message box.
                        System.Windows.Forms.MessageBox.Show(this, ex.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    catch(Exception ex)
                    {
                        Program.ShowMessageBox(this, ex.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        /// <summary>
        /// 解答モードを切り替える
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblHidden_Click(object sender, EventArgs e)
        {
            // A hidden toggle for answer mode that needs Shift held while clicking the invisible
            // label. Switching it on needs the teacher password dialog to return OK; switching it
            // off needs no password.
            Program.FuncLog(this, true);
            // ヒミツのクリック
            bool bShift = false;
            // 調整モード
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                bShift = true;
            }
            if (!bShift)
            {
                return;
            }
            if (!this.AnswerMode)
            {
                // パスワード入力
                using(frmTeacherPassword frm = new frmTeacherPassword())
                {
                    // frmTeacherPassword is given one entry before it is shown.
                    frm.TeacherPassword.Add("teacher");
                    DialogResult dlgrt = frm.ShowDialog();
                    if(dlgrt != DialogResult.OK)
                    {
                        return;
                    }
                }
            }
            this.ChangeAnswerMode(this.AnswerMode ? false : true);
        }

        private void ChangeAnswerMode(bool on)
        {
            // Only the flag and the small indicator panel change: lime for on, transparent for
            // off. The menu check marks are synced later in fmMain_VisibleChanged.
            this.AnswerMode = on;
            if (this.AnswerMode)
            {
                this.pnlAnswerMode.BackColor = System.Drawing.Color.Lime;
            }
            else
            {
                this.pnlAnswerMode.BackColor = System.Drawing.Color.Transparent;
            }
        }

        private void ChangeDemoProgressMode(bool on)
        {
            // Saves the setting for later runs. Turning it on deletes the max-dat file (delete
            // errors are only logged). Turning it off rewrites that file with fixed content.
            // Either way the startable units are recomputed and the tab rebuilt.
            MelvivexMain.Instance.DemoProgress = on;
            Settings.Default.DemoProgress = MelvivexMain.Instance.DemoProgress;
            Settings.Default.Save();
            string file_name = MelvivexMain.Instance.GetMaxDatFilePath();
            if (MelvivexMain.Instance.DemoProgress)
            {
                if(File.Exists(file_name))
                {
                    try
                    {
                        File.Delete(file_name);
                    }
                    catch(Exception ex)
                    {
                        Program.ExceptionLog("ChangeDemoProgressMode", ex);
                    }
                }
                // Finds the highest unit number at level 1 with any progress and makes it
                // startable. If no unit has progress, -1 is passed.
                int level = 1;
                int no = -1;
                foreach(ThemeStatus stat in MelvivexMain.Instance.CurrentLocalStudentInfo.ThemeStatusList)
                {
                    if(stat.Level == level)
                    {
                        if(0 < stat.Progress)
                        {
                            if(stat.UnitNo > no)
                            {
                                no = stat.UnitNo;
                            }
                        }
                    }
                }
                MelvivexMain.Instance.UpdateStartableProgram(level, no, true);
            }
            else
            {
                this.CreateDemoMaxDat();
                
            }
            MelvivexMain.Instance.RecreateStartableUnitNo(MelvivexMain.Instance.CurrentLocalStudentInfo.Id);
            this.UpdateListUnit(this._current_tab);
        }

        public void OnConnectArduino(bool connect)
        {
            // Acts only while the assist window is visible. A connection refreshes its serial
            // type, connection state and minute display, and NoCom is set to the opposite of
            // connect in both cases.
            if (null != Assist && Assist.Visible)
            {
                if (connect)
                {
                    // 接続が発生したら取りに行く
                    Assist.SerialType = connect ? MelvivexMain.Instance.Arduino.SerialType : SERIAL_TYPE.NOT_OPEN;
                    Assist.ChangeCommState();
                    Assist.OnChangeMinute();
                }
                Assist.NoCom = !connect;
            }
        }

        public void OnDisconnectArduino()
        {
            // A lost connection marks the visible assist window as running without communication
            // and refreshes its state.
            if (null != Assist && Assist.Visible)
            {
                // 切断されてしまったら
                Assist.NoCom = true;
                Assist.ChangeCommState();
            }
        }

        /// <summary>
        /// Each array holds the On/Off pair of one submenu; UpdateCheckState treats each pair as a
        /// radio group.
        /// </summary>
        ToolStripMenuItem[] _menuItems1 = null;
        ToolStripMenuItem[] _menuItems2 = null;
        private void CreateMenuItems()
        {
            List<ToolStripMenuItem> list = null;
            // The arrays are built only once, so calling again just re-syncs the check marks
            // below.
            if (null == this._menuItems1)
            {
                list = new List<ToolStripMenuItem>();
                list.Add(this.mnuItem1On);
                list.Add(this.mnuItem1Off);
                this._menuItems1 = list.ToArray();
            }
            if (null == this._menuItems2)
            {
                list = new List<ToolStripMenuItem>();
                list.Add(this.mnuItem2On);
                list.Add(this.mnuItem2Off);
                this._menuItems2 = list.ToArray();
            }

            if (this._answer_mode)
            {
                this.mnuItem1On.CheckState = CheckState.Checked;
                this.mnuItem1Off.CheckState = CheckState.Unchecked;
            }
            else
            {
                this.mnuItem1On.CheckState = CheckState.Unchecked;
                this.mnuItem1Off.CheckState = CheckState.Checked;
            }
            if (MelvivexMain.Instance.DemoProgress)
            {
                this.mnuItem2On.CheckState = CheckState.Checked;
                this.mnuItem2Off.CheckState = CheckState.Unchecked;
            }
            else
            {
                this.mnuItem2On.CheckState = CheckState.Unchecked;
                this.mnuItem2Off.CheckState = CheckState.Checked;
            }
        }

        private void UpdateCheckState(ToolStripMenuItem[] items, object sender, EventArgs e)
        {
            // Checks the clicked item and unchecks the other one in its group. The sender cast
            // assumes it was raised by a menu item, which holds for the four menu handlers.
            foreach (ToolStripMenuItem item in items)
            {
                if (item == (ToolStripMenuItem)sender)
                {
                    item.CheckState = CheckState.Checked;
                }
                else
                {
                    item.CheckState = CheckState.Unchecked;
                }
            }
        }

        private void frmMain_MouseDown(object sender, MouseEventArgs e)
        {
            Program.FuncLog(this, true);

            // The context menu opens only in demo mode, in the school edition, and when InputState
            // reports the right button. It is placed at the click point in form coordinates.
            if (MelvivexMain.Instance.DemoMode)
            {
                if (InputState.Check() && InputState.CheckMouseButtonState(InputState.MouseButtonState.Right))
                {
                    Point pt = new Point(e.X, e.Y);
                    if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
                    {
                        this.cmsMenu.Show(this, pt);
                    }
                }
            }
        }

        private void CreateDemoMaxDat()
        {
            // Any existing file is deleted, then three fixed lines are written in UTF-8; the
            // StreamWriter's false argument also overwrites rather than appends.
            string file_name = MelvivexMain.Instance.GetMaxDatFilePath();
            if (File.Exists(file_name))
            {
                File.Delete(file_name);
            }
            // dat作成
            using (StreamWriter strm = new StreamWriter(file_name, false, System.Text.Encoding.UTF8))
            {
                strm.WriteLine("1,90");
                strm.WriteLine("2,90");
                strm.WriteLine("3,90");
                strm.Close();
            }
        }

        private void mnuItem1On_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            // Mode first, then the check marks, so the marks show the state already applied.
            this.ChangeAnswerMode(true);
            UpdateCheckState(this._menuItems1, sender, e);
        }

        private void mnuItem1Off_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            this.ChangeAnswerMode(false);
            UpdateCheckState(this._menuItems1, sender, e);
        }

        private void mnuItem2On_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            // Changing the demo-progress mode rebuilds the list before the marks change.
            this.ChangeDemoProgressMode(true);
            UpdateCheckState(this._menuItems2, sender, e);
        }

        private void mnuItem2Off_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            this.ChangeDemoProgressMode(false);
            UpdateCheckState(this._menuItems2, sender, e);
        }

        /// <summary>
        /// 前面表示をチェックするタイマー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmrCheckForeground_Tick(object sender, EventArgs e)
        {
            // The timer is stopped during the check and restarted after it. The check runs only
            // when a transparency manager exists.
            tmrCheckForeground.Enabled = false;
            if (null != MelvivexMain.Instance.TransparentManager)
            {
                MelvivexMain.Instance.TransparentManager.CheckForeground();
            }
            tmrCheckForeground.Enabled = true;
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Drops the global reference before the form goes away.
            MelvivexMain.Instance.MainForm = null;
        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Disconnects if the port is still open; a closed port leaves only the 50 ms pause.
            this.DisconnectAndTerm();
        }

        private void btnTyping_Click(object sender, EventArgs e)
        {
            // Opens typing practice only when its folder exists and Setup succeeds. The first
            // failure sets the message, Setup is not tried without the folder, and the form hides
            // only after the typing window is shown.
            bool bRV = true; // OK
            string message = string.Empty;
            string path = string.Empty;

            // タイピング練習用フォルダが存在していること
            path = MelvivexTyping.Instance.TypingRootPath;
            if (!Directory.Exists(path))
            {
                message = "タイピング練習用フォルダがありません\r\nインターネットに接続しなおしてからソフトを再起動してください。";
                Program.ErrorLog("btnTyping_Click", "タイピング練習用フォルダがありません(dir={0})", path);
                bRV = false;
            }
            // セットアップができていること
            if (bRV)
            {
                if (!MelvivexTyping.Instance.Setup())
                {
                    message = "タイピング練習のセットアップに失敗しました\r\nインターネットに接続しなおしてからソフトを再起動してください。";
                    Program.ErrorLog("btnTyping_Click", "タイピング練習のセットアップに失敗しました");
                    bRV = false;
                }
            }
            if (!bRV)
            {
                Program.ShowMessageBox(this, string.Format("{0}", message), "かくにん", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            frmTypingMain fmTyping = new frmTypingMain();
            fmTyping.Show();
            this.Hide();
        }
    }
}
