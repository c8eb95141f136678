/*
 * Runs the login dialog. It tests internet reachability, chooses local or stand-alone mode by
 * edition, signs the user in through UserManager behind a progress form, and asks for identity
 * confirmation before closing with OK. A failed login or a denied confirmation is turned into a
 * warning, may release the user's server lock in the School edition, and shows the form again for
 * another try. Alongside this, UpdateNoticeAndEntryUser fetches the registration record for the
 * paired serial number into a local file, parses it, and picks which server page the notice
 * browser shows. A 100 ms timer re-tests reachability while the form is visible, and the browser's
 * Navigating handler keeps in-panel browsing to the notice and entry pages.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using System.Text;


using System.Net.Mail;

namespace Melvivex
{
    public partial class frmLogin : Form
    {
        // ウインドウドラッグ用の変数
        private Point _movePoint;
        /// <summary>
        /// Screen position of the last left-button press, computed from _movePoint in
        /// fmLogin_MouseDown.
        /// </summary>
        private Point _downSPoint;
        /// <summary>
        /// Last result of the reachability check. btOK_Click, UpdateNoticeAndEntryUser,
        /// InquireEntryUser and the timer (about every 1.6 s) refresh it, and the notice and entry
        /// code reads it.
        /// </summary>
        private bool   _connectable_internet;
        /// <summary>
        /// Milliseconds added up by tmrInterval_Tick since the last reachability check.
        /// </summary>
        private int    _time;
        /// <summary>
        /// Registration record that LoadEntryInfo matched to the paired serial number, or null when
        /// none matched. NavigateEntryUser uses it to choose between update and entry.
        /// </summary>
        private UserEntry  _entry_user;
        /// <summary>
        /// Backing field of NoticeUrl. lblNotice_Click opens it only when it is not empty.
        /// </summary>
        private string _notice_url = string.Empty;
        public frmLogin()
        {
            // Builds the controls first, because everything below uses btOK, btCancel and the text
            // boxes, which exist only after this call.
            InitializeComponent();

            MelvivexResource.AddForm(this);
            // Registers image keys for the form background and the three btOK states. The GetImage
            // calls below look images up by the same form, control and property triples, so the
            // keys must be set first.
            MelvivexResource.SetControlImageKey(this, null, "login_back1");
            MelvivexResource.SetControlImageSubKey(this, this.btOK, "BackgroundImage", "login_nor");
            MelvivexResource.SetControlImageSubKey(this, this.btOK, "NormalBackgroundImage", "login_nor");
            MelvivexResource.SetControlImageSubKey(this, this.btOK, "OverBackgroundImage", "login_over1");

            this.btOK.BackgroundImage         = Resource.Manager.Instance.GetImage( this, this.btOK, "BackgroundImage");
            this.btOK.NormalBackgroundImage   = Resource.Manager.Instance.GetImage( this, this.btOK, "NormalBackgroundImage");
            this.btOK.OverBackgroundImage     = Resource.Manager.Instance.GetImage( this, this.btOK, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, this.btCancel, "BackgroundImage", "exit_ror");
            MelvivexResource.SetControlImageSubKey(this, this.btCancel, "NormalBackgroundImage", "exit_ror");
            MelvivexResource.SetControlImageSubKey(this, this.btCancel, "OverBackgroundImage", "exit_over1");

            this.btCancel.BackgroundImage         = Resource.Manager.Instance.GetImage( this, this.btCancel, "BackgroundImage");
            this.btCancel.NormalBackgroundImage   = Resource.Manager.Instance.GetImage( this, this.btCancel, "NormalBackgroundImage");
            this.btCancel.OverBackgroundImage     = Resource.Manager.Instance.GetImage( this, this.btCancel, "OverBackgroundImage");

            // A null control asks for the form's own background, registered above as login_back1.
            // fmLogin_Load later sizes the client area from this image.
            this.BackgroundImage = Resource.Manager.Instance.GetImage( this, null);

            // Runs after InitializeComponent so the sample user id and password set there are
            // cleared before the form is shown.
            this.Init();
        }
        private void Init()
        {
            this.edUserId.Text   = string.Empty;
            this.edPassword.Text = string.Empty;
        }
        private void btOK_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);

            // Reads both boxes before any dialog runs, so the login uses exactly what was typed
            // when OK or Enter was pressed.
            string user_id  = this.edUserId.Text;
            string password = this.edPassword.Text;
            Program.InfoLog("btOK_Click","ログイン画面で[OK]ボタンを押しました");

            // Offline means LocalMode. The School check and the past-logout step below both read
            // the flag set here.
            _connectable_internet = MelvivexMain.Instance.ConnectableToInternet();

            if (_connectable_internet == true)
            {
                UserManager.Instance.LocalMode = false;
            }
            else
            {
                UserManager.Instance.LocalMode = true;
            }

            // Reset on every attempt so an earlier stand-alone match does not carry over.
            UserManager.Instance.StandAloneMode = false;

            string standalong_userid   = string.Empty;
            string standalong_password = string.Empty;
            // The School edition cannot log in offline and stops here with a warning. The Home
            // edition uses local/local as stand-alone credentials, and other editions get none.
            if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
            {
                if (UserManager.Instance.LocalMode == true && MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
                {
                    Program.ShowMessageBox(
                                    this,
                                    "現在インターネットに接続していません。\r\n"
                                   + "インターネットに接続してからお使いください",
                                   "けいこく",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);

                    return;
                }
            }
            else if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
            {
                standalong_userid = "local";
                standalong_password = "local";
            }
            else
            {
                standalong_userid   = string.Empty;
                standalong_password = string.Empty;
            }

            // Stand-alone credentials are stored whenever they are defined. StandAloneMode is set
            // only when the typed id and password both equal them exactly, e.g. local and local in
            // the Home edition.
            if (standalong_userid != string.Empty && standalong_password != string.Empty)
            {
                UserManager.Instance.StandAloneId   = standalong_userid;
                UserManager.Instance.StandAlonePass = standalong_password;
                if (user_id == standalong_userid && password == standalong_password)
                {
                    UserManager.Instance.StandAloneMode = true;
                }
            }

            // The form hides while the progress form, which it owns, is shown during the blocking
            // login steps.
            this.Visible = false;
            frmProgress ofmProgress = null;
            ofmProgress = new frmProgress();
            ofmProgress.Owner = this;
            ofmProgress.Show(this);
            UserManager.Instance.LoadLastLoginUser();
            // Only when online: if the previous login is still recorded as open, it is logged out
            // before the new one starts.
            if (UserManager.Instance.LocalMode == false)
            {
                if (UserManager.Instance.CheckLastLogin() == true)
                {
                    UserManager.Instance.PastLogout();
                }
            }

            this.Visible = false;
            // Lets pending messages run, such as painting the progress form, before Login blocks
            // the UI thread.
            Application.DoEvents();
            bool is_success = UserManager.Instance.Login(user_id, password);

            ofmProgress.Close();
            ofmProgress = null;
            if (is_success == true)
            {
                // Demo mode needs both a stand-alone login and a stand-alone id equal to demo.
                if (UserManager.Instance.StandAloneMode == true && UserManager.Instance.StandAloneId == "demo")
                {
                    MelvivexMain.Instance.DemoMode = true;
                }
                frmConfirm fmConfirm = new frmConfirm();

                fmConfirm.StartPosition = FormStartPosition.CenterParent;
                this.Visible = false;
                // Shown modally while this form is hidden. Any result other than OK counts as the
                // user denying the identity, and the login is undone.
                DialogResult confirm_result = fmConfirm.ShowDialog();
                fmConfirm.Dispose();
                if (confirm_result != System.Windows.Forms.DialogResult.OK)
                {
                    UserManager.Instance.LogOut(false);
                    Program.ErrorLog("btOK_Click", "本人確認で「違う」");

                    // Resets the label to twelve dashes, then shows the serial number if one is
                    // paired, as fmLogin_Load does, before reloading the notice and entry data.
                    this.lblPairedSerialNo.Text = new string('-',12);
                    string addr = MelvivexMain.Instance.GetPairedSerialNo();
                    if (addr != string.Empty)
                    {
                        this.lblPairedSerialNo.Text = addr;
                    }

                    UpdateNoticeAndEntryUser(addr);

                    this.edPassword.Text = "";
                    this.edUserId.SelectAll();
                    this.edUserId.Focus();
                    this.Visible = true;
                    return;
                }

                // Setting DialogResult to OK ends the form's modal loop when it was shown with
                // ShowDialog, leaving the user logged in for the caller.
                MelvivexMain.Instance.RecreateStartableUnitNo(user_id);
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                // Shown again before the warnings so they have a visible owner.
                this.Visible = true;
                if (UserManager.Instance.ErrorFactor == UserManager.LoginErrorFactor.ExpiredUser)
                {
                    Program.ShowWarning(
                                    this,
                                    "有効期限を超えました。\r\n"
                                   + "ライセンスを更新してください。",
                                   "けいこく",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                }
                else if (UserManager.Instance.ErrorFactor == UserManager.LoginErrorFactor.NotFoundAllUserInformation)
                {
                    Program.ShowWarning(
                                    this,
                                    "ユーザー情報ファイルが展開できませんでした。\r\n"
                                   + "ログインしなおしてください。",
                                   "けいこく",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                }
                else if (
                    UserManager.Instance.ErrorFactor == UserManager.LoginErrorFactor.ErrorFromServer)
                {
                    // An empty server message falls back to the generic incorrect-login dialog,
                    // the same as an unrecognised error factor.
                    if ( UserManager.Instance.ServerErrorMessage != string.Empty)
                    {
                        if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
                        {
                            Program.ShowWarning(
                                        this,
                                        string.Format("{0}\r\n"
                                                    + "先生を呼んでね。", UserManager.Instance.ServerErrorMessage),
                                        "けいこく",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                        }
                        else
                        {
                            Program.ShowWarning(
                                        this,
                                        string.Format("{0}", UserManager.Instance.ServerErrorMessage),
                                        "けいこく",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                        }
                    }
                    else
                    {
                        using (Melvivex.frmIncorrect fmIncorrect = new Melvivex.frmIncorrect())
                        {
                            fmIncorrect.StartPosition = FormStartPosition.CenterParent;
                            fmIncorrect.ShowDialog();
                        }
                    }
                }
                else if (UserManager.Instance.ErrorFactor == UserManager.LoginErrorFactor.InvalidUserId)
                {
                    Program.ShowWarning(
                                    this,
                                    "USER ID を入力してください",
                                    "けいこく",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                }
                else if (UserManager.Instance.ErrorFactor == UserManager.LoginErrorFactor.InvalidPassword)
                {
                    Program.ShowWarning(
                                    this,
                                    "PASS CODE を入力してください",
                                    "けいこく",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                }
                else
                {
                    using (Melvivex.frmIncorrect fmIncorrect = new Melvivex.frmIncorrect())
                    {
                        fmIncorrect.StartPosition = FormStartPosition.CenterParent;
                        fmIncorrect.ShowDialog();
                    }
                }

                // In the School edition, a failed attempt with a non-empty id releases the user's
                // server lock if the server reported it locked or a lock was created. Both cases
                // make the same UnlockUser call with this client's id.
                if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
                {
                    if (user_id != string.Empty)
                    {
                        if (UserManager.Instance.LockedServer == true)
                        {
                            UserManager.Instance.UnlockUser(user_id, MelvivexClientManager.Instance.ClientId);
                        }
                        else if (UserManager.Instance.CreateLockUser == true)
                        {
                            UserManager.Instance.UnlockUser(user_id, MelvivexClientManager.Instance.ClientId);
                        }
                    }
                }

                // Clears only the password and selects the user id so the next try can overwrite
                // it.
                this.edPassword.Text = "";
                this.edUserId.SelectAll();
                this.edUserId.Focus();
                this.Visible = true;
            }
        }
        private void btCancel_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);

            Program.InfoLog("btCancel_Click","ログイン画面で[Cancel]ボタンを押しました");
            // The switch-off dialog and the device disconnect run before Cancel is set, so the
            // caller sees Cancel only after both.
            SwitchOffProc();
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void SwitchOffProc()
        {
            // The dialog's result is not checked, so the device is disconnected whatever the user
            // picks.
            using (Melvivex.frmSwitchOff fmSwitchOff = new Melvivex.frmSwitchOff())
            {
                fmSwitchOff.StartPosition = FormStartPosition.CenterParent;
                fmSwitchOff.ShowDialog();
            }
            Program.InfoLog("SwitchOffProc","スイッチを切る確認をしました");

            // Disconnects only when the connection reports that it is open.
            if (MelvivexMain.Instance.Arduino.IsOpen())
            {
                MelvivexMain.Instance.Arduino.Disconnect();
            }
        }

        private void fmLogin_Load(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            Program.SetTitleWithVersion(this, "ログイン");

            // Matches the client area to the background image. This throws if the constructor got
            // no background image.
            this.ClientSize = new System.Drawing.Size(this.BackgroundImage.Width, this.BackgroundImage.Height);
            MelvivexMain.Instance.TopMostAMoment(this);
            MelvivexMain.Instance.MaintenanceLogFile();

            // Disables the IME so the id and password boxes take direct keyboard input.
            this.edUserId.ImeMode = ImeMode.Disable;
            this.edPassword.ImeMode = ImeMode.Disable;

            this.lblPairedSerialNo.Text = new string('-',12);
            string addr = MelvivexMain.Instance.GetPairedSerialNo();
            if (addr != string.Empty)
            {
                this.lblPairedSerialNo.Text = addr;
            }
            // Fetches notice and entry data. This can block for about half a second per page load
            // plus the network calls.
            UpdateNoticeAndEntryUser(addr);
            this.edUserId.Focus();

            // Each tick adds Interval to _time, so the timer relies on the 100 ms interval set
            // here.
            this.tmrInterval.Enabled = true;
            this.tmrInterval.Interval = 100;
        }
        private void UpdateNoticeAndEntryUser(string addr)
        {
            // Re-tests reachability. When online it loads the notice page and deletes the cached
            // entry file, so LoadEntryInfo has to get a fresh copy from the server.
            _connectable_internet = MelvivexMain.Instance.ConnectableToInternet();
            if (_connectable_internet == true)
            {
                UpdateNoticeTitle();
                string entry_user_file_path = GetEntryUserFilePath();
                if (File.Exists(entry_user_file_path) == true)
                {
                    File.Delete(entry_user_file_path);
                }
            }

            // The entry display and browser update run only in the Home edition. Other editions
            // still reload _entry_user but leave the browser to UpdateNoticeTitle.
            bool sndEntry = false;
            if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
            {
                sndEntry = true;
            }
            DisplayHomeEntry(sndEntry, addr);

            if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
            {
                MelvivexMain.VerCheckResult softwareVerChk       = MelvivexMain.VerCheckResult.None;
                MelvivexMain.VerCheckResult StuFirmwareVerChk    = MelvivexMain.VerCheckResult.None;
                // When the check returns false, each ref result is tested for ExistsNewer, and a
                // line is added for the software and for the firmware.
                if (!MelvivexMain.Instance.CheckSoftVersion(ref softwareVerChk, ref StuFirmwareVerChk))
                {
                    StringBuilder new_version_string = new StringBuilder();
                    if (softwareVerChk == MelvivexMain.VerCheckResult.ExistsNewer)
                    {
                        new_version_string.AppendLine("PCソフトの新しいバージョンがあります");
                    }

                    if (StuFirmwareVerChk == MelvivexMain.VerCheckResult.ExistsNewer)
                    {
                        new_version_string.AppendLine("ファームウェアの新しいバージョンがあります");
                    }
                }
            }
        }
        /// <summary>
        /// Returns an http URL for notice.html in the notice folder of the QS host. When no host is
        /// set it logs this and returns an empty string.
        /// </summary>
        private string GetNoticePageUrl()
        {
            string phpScriptUrl = string.Empty;

            string clientServerHost = MelvivexClientManager.Instance.GetClientServerInfoHost("QS");

            if (clientServerHost == string.Empty)
            {
                Program.InfoLog("GetNoticeUrl","ホストが設定されていません");
                return string.Empty;
            }

            return string.Format("http://{0}/{1}/notice.html", clientServerHost, "notice");
        }

        /// <summary>
        /// Same as GetNoticePageUrl, but for entry.html in the invitation folder.
        /// </summary>
        private string GetEntryPageUrl()
        {
            string phpScriptUrl = string.Empty;

            string clientServerHost = MelvivexClientManager.Instance.GetClientServerInfoHost("QS");

            if (clientServerHost == string.Empty)
            {
                Program.InfoLog("GetEntryPageUrl","ホストが設定されていません");
                return string.Empty;
            }

            return string.Format("http://{0}/{1}/entry.html", clientServerHost, "invitation");
        }

        /// <summary>
        /// Only for editions other than Home. When online it navigates to the notice page and waits
        /// about half a second; when offline it replaces the browser content directly.
        /// </summary>
        private void UpdateNoticeTitle()
        {
            if (_connectable_internet == true)
            {
                if (MelvivexMain.Instance.Edition != MelvivexMain.MelvivexEdition.Home)
                {
                    string url = string.Empty;

                    string clientServerHost = MelvivexClientManager.Instance.GetClientServerInfoHost("QS");

                    if (clientServerHost == string.Empty)
                    {
                        Program.InfoLog("UpdateNoticeTitle","ホストが設定されていません");
                        return;
                    }

                    url = GetNoticePageUrl();
                    wbNotice.Navigate(url);
                    // 300 / 60 is 5, so the loop runs five times with 100 ms sleeps. That gives
                    // about 0.5 s of message pumping, letting the browser start loading while the
                    // UI still repaints.
                    for (int time = 300 / 60; 0 < time; time--)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(100);
                    }
                    wbNotice.Refresh();
                }
            }
            else
            {
                if (MelvivexMain.Instance.Edition != MelvivexMain.MelvivexEdition.Home)
                {
                    // DocumentText sets the HTML content instead of navigating, so no remote
                    // request is made. wbNotice_Navigating lets the resulting about:blank
                    // navigation through.
                    wbNotice.DocumentText = "about:blank";
                }
            }
        }

        /// <summary>
        /// Stores the left-button press point in client coordinates so the form can be dragged.
        /// </summary>
        private void fmLogin_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _movePoint = new Point(e.X, e.Y);
                _downSPoint = PointToScreen(_movePoint);
            }
        }

        private void fmLogin_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Moves the form by how far the cursor has moved from the stored client point. As
                // the form follows, the cursor's client position comes back to that point, so the
                // stored point never needs updating. E.g. pressed at (10,10) with the cursor now
                // at (15,12), the form moves 5 right and 2 down.
                this.Left += e.X - _movePoint.X;
                this.Top += e.Y - _movePoint.Y;
            }
        }

        private void TextKeyUp(object sender, KeyEventArgs e)
        {
            // Enter in either text box acts like pressing OK.
            if (e.KeyCode == Keys.Return)
            {
                Program.FuncLog(this, true);
                btOK_Click(sender, e);
            }
        }

        private void btnGet_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);

            // Blanks the label, then shows the paired serial number, or twelve dashes when none is
            // returned.
            this.lblPairedSerialNo.Text = string.Empty;
            string addr = MelvivexMain.Instance.GetPairedSerialNo();
            if (addr != string.Empty)
            {
                this.lblPairedSerialNo.Text = addr;
                return;
            }
            this.lblPairedSerialNo.Text = new string('-',12);
        }

        /// <summary>
        /// Same refresh as btnGet_Click, triggered by double-clicking the serial number label.
        /// </summary>
        private void lblPairedSerialNo_DoubleClick(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);

            this.lblPairedSerialNo.Text = string.Empty;
            string addr = MelvivexMain.Instance.GetPairedSerialNo();
            if (addr != string.Empty)
            {
                this.lblPairedSerialNo.Text = addr;
                return;
            }
            this.lblPairedSerialNo.Text = new string('-',12);
        }

        private void tmrInterval_Tick(object sender, EventArgs e)
        {
            // Stops the timer during the tick so a slow reachability check cannot stack up further
            // ticks.
            this.tmrInterval.Enabled = false;

            _time += this.tmrInterval.Interval;
            // With a 100 ms interval, _time reaches 1600 on the sixteenth tick. Reachability is
            // therefore re-tested about every 1.6 s, and the counter starts over.
            if (1500 < _time)
            {
                _time = 0;
                _connectable_internet = MelvivexMain.Instance.ConnectableToInternet();
            }
            this.tmrInterval.Enabled = true;
        }

        public string NoticeUrl
        {
            get { return   this._notice_url; }
            set { this._notice_url = value; }
        }

        private void lblNotice_Click(object sender, EventArgs e)
        {
            // Does nothing when offline. When online in the Home edition with no registration, it
            // starts registration; otherwise it opens NoticeUrl with the system's default handler
            // if one is set.
            if (this._connectable_internet != true)
            {
                return;
            }
            if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home
             && this._entry_user == null)
            {
                NavigateEntryUser();
                return;
            }

            string clientServerHost = string.Empty;

            if (NoticeUrl != string.Empty)
            {
                Process.Start(NoticeUrl);
            }
        }

        private void frmLogin_VisibleChanged(object sender, EventArgs e)
        {
            // The timer runs only while the form is visible, so polling pauses while btOK_Click
            // hides the form.
            if (this.Visible == true)
            {
                this.tmrInterval.Enabled = true;
            }
            else
            {
                this.tmrInterval.Enabled = false;
            }
        }

        private void DisplayHomeEntry(bool visible, string mac_address)
        {
            // Hides and clears the mail label while LoadEntryInfo may query the server, then shows
            // it again. It stays empty unless an entry is found.
            this.lblMailAddress.Text = string.Empty;
            this.lblMailAddress.Visible = false;

            string file_path = GetEntryUserFilePath();
            _entry_user = LoadEntryInfo(file_path, mac_address);

            this.lblMailAddress.Visible = true;

            // When visible is false, only _entry_user is updated; the browser and the label text
            // stay untouched.
            if (visible)
            {
                string clientServerHost = string.Empty;

                clientServerHost = MelvivexClientManager.Instance.GetClientServerInfoHost("QS");

                if (clientServerHost == string.Empty)
                {
                    Program.InfoLog("DisplayHomeEntry","ホストが設定されていません");
                    return;
                }

                string url = string.Empty;
                // Registered users and unpaired devices get the notice page, while a paired but
                // unregistered device gets the entry page.
                if (this._entry_user != null)
                {
                    this.lblMailAddress.Text = this._entry_user.MailAddress;
                    url = GetNoticePageUrl();
                }
                else
                {
                    if (mac_address == string.Empty)
                    {
                        url = GetNoticePageUrl();
                    }
                    else
                    {
                        url = GetEntryPageUrl();
                    }
                }

                if (this._connectable_internet == true)
                {
                    this.wbNotice.Navigate(url);
                    for (int time = 300 / 60; 0 < time; time--)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(100);
                    }
                }
                // Any exception from Refresh is swallowed so a browser error does not stop the
                // form from loading.
                try
                {
                    this.wbNotice.Refresh();
                }
                catch (Exception)
                {
                }
            }
        }

        //文字列がメールアドレスとして有効であるか調査する
        public static bool IsValidMailAddress(string address)
        {
            // Null or empty input is rejected before parsing. Otherwise validity depends on
            // whether MailAddress accepts the text, e.g. abc with no at sign throws
            // FormatException and yields false. Other exception types are not caught.
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }

            try
            {
                new MailAddress(address);
            }
            catch (FormatException)
            {
                return false;
            }
            return true;
        }

        public string GetEntryUserFilePath()
        {
            // EntryUser.txt in the application's startup folder, the cache shared by
            // InquireEntryUser, LoadEntryInfo and UpdateNoticeAndEntryUser.
            return Path.Combine(Application.StartupPath, "EntryUser.txt");
        }

        public bool InquireEntryUser(string file_path, string mac_address)
        {
            string url      = string.Empty;
            string contents = string.Empty;

            // Returns false when offline, in the School edition, when the server call fails, or
            // when the reply's first line is not OK in any letter case.
            _connectable_internet = MelvivexMain.Instance.ConnectableToInternet();
            if (_connectable_internet != true)
            {
                return false;
            }

            string clientServerHost = MelvivexClientManager.Instance.GetClientServerInfoHost("QS");

            if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
            {
                url = string.Empty;
            }
            else
            {
                url = string.Format("https://{0}/{1}/checkeasyentryuser.php", clientServerHost, UserManager.PHPUserScriptDirHome);
            }

            if (url == string.Empty)
            {
                return false;
            }

            if (ServerInterface.Instance.CheckEntryUser(url, mac_address, ref contents) == false)
            {
                return false;
            }

            // Line-break tags are removed before the reply is split on newline characters.
            contents = contents.Replace("<br />", "");
            contents = contents.Replace("<br/>", "");

            string last_mail_address = string.Empty;
            string[] contents_line = contents.Split('\n');
            // Split always yields at least one element, so index 0 exists even for an empty reply.
            if (contents_line[0].ToUpper() != "OK")
            {
                return false;
            }

            StringBuilder update_file = new StringBuilder();
            // Non-empty lines after the OK header become the new cache contents; e.g. a reply of
            // ok, KEY,VAL and an empty line writes just KEY,VAL.
            for (int i = 1; i < contents_line.Length; i++)
            {
                if (contents_line[i] != string.Empty)
                {
                    update_file.AppendLine(contents_line[i]);
                }
            }
            // The file is replaced only when something remains, so an OK reply with no records
            // keeps any old cache and still returns true.
            if (0 < update_file.Length)
            {
                if (File.Exists(file_path) == true)
                {
                    File.Delete(file_path);
                }
                using (StreamWriter sw = new StreamWriter(file_path, false, System.Text.Encoding.UTF8))
                {
                    sw.Write(update_file.ToString());
                    sw.Close();
                }
            }
            return true;
        }

        public UserEntry LoadEntryInfo(string file_path, string mac_address)
        {
            UserEntry entry_user = null;

            // The server result is ignored and the file alone decides, so a cache from an earlier
            // successful inquiry is still used when the server cannot be reached.
            InquireEntryUser(file_path, mac_address);
            if (File.Exists(file_path) == false)
            {
                return entry_user;
            }

            string contents = string.Empty;
            using (StreamReader sr = new StreamReader(file_path, System.Text.Encoding.UTF8))
            {
                contents = sr.ReadToEnd();
                sr.Close();
            }

            // Carriage returns are removed so lines written with CRLF match the key exactly.
            contents = contents.Replace("\r", "");
            string[] lines = contents.Split('\n');
            string hdrKey   = string.Empty;
            string hdrValue = string.Empty;
            foreach (string line in lines)
            {
                // Each line is read as key,value. Fields after the second are dropped, and lines
                // missing either part are skipped.
                string[] key_value = new string[2] { string.Empty, string.Empty };
                string[] sub_lines = line.Split(',');
                if (0 < sub_lines.Length)
                {
                    key_value[0] = sub_lines[0];
                }
                if (1 < sub_lines.Length)
                {
                    key_value[1] = sub_lines[1];
                }
                if (key_value[0] != string.Empty && key_value[1] != string.Empty)
                {
                    // Only a key equal to mac_address counts, and a later match overwrites an
                    // earlier one. An empty mac_address never matches, because empty keys are
                    // skipped.
                    if (key_value[0] == mac_address)
                    {
                        hdrKey   = key_value[0];
                        hdrValue = key_value[1];
                    }
                }
            }
            if (hdrKey != string.Empty && hdrValue != string.Empty)
            {
                entry_user = new UserEntry(hdrKey, hdrValue);
            }

            return entry_user;
        }

        private void lblMailAddress_DoubleClick(object sender, EventArgs e)
        {
            // Does nothing until a registration has been loaded.
            if (this._entry_user == null)
            {
                return;
            }
            NavigateEntryUser();
        }

        private string GetNavigateEntryUserUrl(string mac_address)
        {
            string url = string.Empty;

            string host = MelvivexClientManager.Instance.GetClientServerInfoHost("QS");
            // The School edition has no registration page and gets an empty URL. Other editions
            // get the https entry_in.php page under PHPUserScriptDirHome on the QS host.
            if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
            {
                url = string.Empty;
            }
            else
            {
                url = string.Format("https://{0}/{1}/entry_in.php", host, UserManager.PHPUserScriptDirHome);
            }

            if (url == string.Empty)
            {
                return string.Empty;
            }

            return url;
        }

        private void NavigateEntryUser()
        {
            // Registration needs a paired device. Without one, the label shows twelve dashes and a
            // warning appears instead.
            string addr = MelvivexMain.Instance.GetPairedSerialNo();
            if (addr != string.Empty)
            {
                this.lblPairedSerialNo.Text = addr;
            }
            else
            {
                this.lblPairedSerialNo.Text = new string('-',12);
                Program.ShowWarning(
                    this,
                    "通信機を接続してください。",
                    "けいこく",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            string entry_user_type = string.Empty;

            // An existing record means the page opens to update it; otherwise it opens to create
            // one.
            if (this._entry_user != null)
            {
                entry_user_type = "update";
            }
            else
            {
                entry_user_type = "entry";
            }

            string url = GetNavigateEntryUserUrl(addr);
            ServerInterface.Instance.NavigateEntryUser(url, entry_user_type, addr);
        }

        private void wbNotice_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
        }

        private void wbNotice_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Saved so the panel can be restored after an outside link is handed to the system
            // browser.
            string currentHtml = this.wbNotice.DocumentText;

            string url = e.Url.OriginalString;
            // Assigning DocumentText also produces about:blank, so that URL is always allowed.
            if (url == "about:blank")
            {
                return;
            }

            string hostname = string.Empty;
            hostname = MelvivexClientManager.Instance.GetClientServerInfoHost("QS");

            // Notice and entry pages load in the panel. When no host is set, both URL helpers
            // return an empty string, and Contains with an empty string is always true, so every
            // navigation is then allowed.
            if (false == (url.Contains(GetEntryPageUrl()) == true || url.Contains(GetNoticePageUrl()) == true))
            {
                // In the Home edition, a link to entry_in.php under usr_p on the host starts
                // registration through NavigateEntryUser and sends the panel back to the notice
                // page.
                if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home && url.Contains(hostname + "/usr_p/entry_in.php"))
                {
                    NavigateEntryUser();
                    wbNotice.Navigate(GetNoticePageUrl());
                }
                else if (IsWebUrl(e.Url))
                {
                    // Other http or https links open in the default browser, and the panel's
                    // earlier HTML is put back. Any other scheme is cancelled.
                    Process.Start(e.Url.AbsoluteUri);
                    this.wbNotice.DocumentText = currentHtml;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        private static bool IsWebUrl(Uri uri)
        {
            // True only for absolute URIs whose scheme is http or https; null and relative URIs
            // return false.
            return uri != null
                && uri.IsAbsoluteUri
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
