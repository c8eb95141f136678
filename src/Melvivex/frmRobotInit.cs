/*
 * Runs the robot calibration form: it reads seven motor home angles, offset pulses and microphone
 * settings from the robot, lets the user adjust them and writes them back, each exchange a
 * synchronous MelvivexMain.Instance.ArduinoSend call on the UI thread. Load reads the firmware
 * version first, since CheckFirmwareVersion picks tenth-degree or whole-degree units and builds
 * the command templates and editor Tags that later steps parse. Edits are debounced through
 * tmrMoveCheck into MoveAction, which moves one motor at once. The arrays udEdit, ntbOffsetPulse,
 * moveCmd, _init_angle, _curr_angle and _adjust are indexed by motor number 0–6. bUpdate marks
 * changes that Update or Exit send.
 */
using System;
using System.Drawing;
using System.Security.Permissions;

using System.Windows.Forms;
using System.Threading;

namespace Melvivex
{
    public partial class frmRobotInit : Form
    {
        /// <summary>
        /// Must be set before the form loads: fmRobotInit_Load reads it once to decide whether the
        /// microphone and ultrasonic panels are shown, and nothing reads it afterwards.
        /// </summary>
        public bool ShiftPressed
        {
            get { return _shift_pressed; }
            set { _shift_pressed = value; }
        }

        /// <summary>
        /// Range, in editor units, that the stand and one-foot buttons give to the foot editors
        /// numericUpDown6 and numericUpDown7, so those editors span -15.0 to 15.0 while a pose is
        /// held.
        /// </summary>
        const decimal _foot_limit_abs = 15.0M;

        const int _absLimit = 0;

        /// <summary>
        /// Clamp for a motor offset in the units sent to the firmware: tenths of a degree when
        /// SupportDecimalPoint is on (so ±15.0°), whole degrees otherwise. CheckFirmwareVersion
        /// also uses the same numbers as every editor's Minimum and Maximum in display units.
        /// </summary>
        const int _minValue = -150;
        const int _maxValue = 150;

        /// <summary>
        /// Bounds for offset pulses, applied both to values read back with #811 and to values typed
        /// into the boxes before #812 is sent.
        /// </summary>
        const int _offset_pulse_min = 0;
        const int _offset_pulse_max = 200;


        #region Vars
        /// <summary>
        /// True from the constructor until the last step of Load, so that mic release-time changes
        /// made while the form fills itself do not mark the settings as changed.
        /// </summary>
        private bool _init_proc = true;
        /// <summary>
        /// Editors indexed by motor number, filled in Init; the mapping goes by position, not by
        /// control name, e.g. motor 0 is numericUpDown3 and motor 3 is numericUpDown1.
        /// </summary>
        private System.Windows.Forms.NumericUpDown[] udEdit;
        /// <summary>
        /// Offset-pulse boxes indexed by motor number with the same mapping as udEdit, e.g. motor 0
        /// is ntbOffsetPulse3.
        /// </summary>
        private Melvivex.Controls.NumericTextBox[] ntbOffsetPulse;
        /// <summary>
        /// One command pair per motor, rebuilt by CheckFirmwareVersion: element 0 is a position
        /// template whose second comma-separated field is the motor number, element 1 is #134. Each
        /// object is also the Tag of the matching editor, which is how handlers find their motor.
        /// </summary>
        private DirectCmdObject[] moveCmd;
        /// <summary>
        /// Element 0 (#804) returns the home angles read in ReloadRobotSettings; element 1 (#803)
        /// is sent after it and only its success is checked.
        /// </summary>
        private DirectCmdObject getCmd;
        private DirectCmdObject initCmd;
        /// <summary>
        /// Sent once, from fmRobotInit_FormClosed.
        /// </summary>
        private DirectCmdObject termCmd;
        /// <summary>
        /// Template for #900 carrying all seven home angles, rebuilt by CheckFirmwareVersion with
        /// four-digit fields for tenth-degree firmware and three-digit fields otherwise.
        /// </summary>
        private DirectCmdObject adjCmd;
        /// <summary>
        /// Reads the seven offset pulses; the reply is taken from the InitAngle array of the
        /// returned arguments.
        /// </summary>
        private DirectCmdObject getOffsetPulseCmd;
        /// <summary>
        /// Rebuilt on every call of SendSetOffsetPulseCommand rather than in Init.
        /// </summary>
        private DirectCmdObject setOffsetPulseCmd;
        /// <summary>
        /// Sent by bnLock_Click, whose reply is checked for motor power being off.
        /// </summary>
        private DirectCmdObject motorPowerOnCmd;

        private bool _shift_pressed;
        /// <summary>
        /// Marks settings that Update or Exit must send. Set by All90, by any offset-box text
        /// change and by mic release-time changes after Load; cleared only after a send.
        /// </summary>
        private bool bUpdate;
        /// <summary>
        /// True only while bnAll90_Click enables the editors, making NumUpDown_ValueChanged and
        /// MoveAction return without acting.
        /// </summary>
        private bool bInit;

        /// <summary>
        /// Home angles from #804, in tenths of a degree when SupportDecimalPoint is on (923 means
        /// 92.3°), otherwise whole degrees (95 means 95°). All zero until a read succeeds.
        /// </summary>
        private int[] _init_angle;
        /// <summary>
        /// Live motor angles from the most recent #142 read in UpdateCurrentPosition;
        /// GetPosittionFromNDName uses elements 2 and 4 as the base for the foot editors.
        /// </summary>
        private int[] _curr_angle;
        /// <summary>
        /// Offset pulses from the last #811 read, clipped to 0–200 and copied into the boxes.
        /// </summary>
        private int[] _offset_pulse;

        private bool _support_decimal_point;
        private bool _support_offset_pulse;

        /// <summary>
        /// The editor whose move is waiting on tmrMoveCheck; the pose buttons clear it so a pending
        /// tick finds nothing to move.
        /// </summary>
        private NumericUpDown _ud_target;
        /// <summary>
        /// Motor number of the editor last entered or edited, used by UpdateStartVal when it is
        /// called without a sender.
        /// </summary>
        private int _target_no = -1;
        /// <summary>
        /// Per motor, the editor value recorded on entering the editor and again after each move.
        /// </summary>
        private decimal[] _start_val = new decimal[7];
        #endregion

        #region Functions
        #region 初期化処理
        /// <summary>
        /// Order matters: InitializeComponent creates the controls, the background image must be
        /// assigned before Init because Init sizes the client area from it, and Init builds the
        /// arrays that Load and every handler index.
        /// </summary>
        public frmRobotInit()
        {
            _init_proc = true;
            InitializeComponent();
            MelvivexResource.AddForm(this);

            // Each button gets its normal and hover images from keyed resources: the keys are
            // registered with MelvivexResource and then fetched back through Resource.Manager, so
            // the images appear only after both calls.
            MelvivexResource.SetControlImageKey(this,null,"setting");
            MelvivexResource.SetControlImageSubKey(this, bnExit, "BackgroundImage", "exit_nor");
            MelvivexResource.SetControlImageSubKey(this, bnExit, "NormalBackgroundImage", "exit_nor");
            MelvivexResource.SetControlImageSubKey(this, bnExit, "OverBackgroundImage", "exit_over");
            this.bnExit.BackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.bnExit, "BackgroundImage");
            this.bnExit.NormalBackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.bnExit, "NormalBackgroundImage");
            this.bnExit.OverBackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.bnExit, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, bnAll90, "BackgroundImage", "all_90_nor");
            MelvivexResource.SetControlImageSubKey(this, bnAll90, "NormalBackgroundImage", "all_90_nor");
            MelvivexResource.SetControlImageSubKey(this, bnAll90, "OverBackgroundImage", "all_90_over");
            this.bnAll90.BackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.bnAll90, "BackgroundImage");
            this.bnAll90.NormalBackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.bnAll90, "NormalBackgroundImage");
            this.bnAll90.OverBackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.bnAll90, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btnStand, "BackgroundImage", "straight_nor");
            MelvivexResource.SetControlImageSubKey(this, btnStand, "NormalBackgroundImage", "straight_nor");
            MelvivexResource.SetControlImageSubKey(this, btnStand, "OverBackgroundImage", "straight_over");
            this.btnStand.BackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btnStand, "BackgroundImage");
            this.btnStand.NormalBackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btnStand, "NormalBackgroundImage");
            this.btnStand.OverBackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btnStand, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btnOneFootRight, "BackgroundImage", "right_nor");
            MelvivexResource.SetControlImageSubKey(this, btnOneFootRight, "NormalBackgroundImage", "right_nor");
            MelvivexResource.SetControlImageSubKey(this, btnOneFootRight, "OverBackgroundImage", "right_over");
            this.btnOneFootRight.BackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btnOneFootRight, "BackgroundImage");
            this.btnOneFootRight.NormalBackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btnOneFootRight, "NormalBackgroundImage");
            this.btnOneFootRight.OverBackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btnOneFootRight, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btnOneFootLeft, "BackgroundImage", "left_nor");
            MelvivexResource.SetControlImageSubKey(this, btnOneFootLeft, "NormalBackgroundImage", "left_nor");
            MelvivexResource.SetControlImageSubKey(this, btnOneFootLeft, "OverBackgroundImage", "left_over");
            this.btnOneFootLeft.BackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btnOneFootLeft, "BackgroundImage");
            this.btnOneFootLeft.NormalBackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btnOneFootLeft, "NormalBackgroundImage");
            this.btnOneFootLeft.OverBackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btnOneFootLeft, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btReconnect, "BackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btReconnect, "NormalBackgroundImage", "initconfirm_play_nor");
            MelvivexResource.SetControlImageSubKey(this, btReconnect, "OverBackgroundImage", "initconfirm_play_over");
            this.btReconnect.BackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btReconnect, "BackgroundImage");
            this.btReconnect.NormalBackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btReconnect, "NormalBackgroundImage");
            this.btReconnect.OverBackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btReconnect, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btnUpdate, "BackgroundImage", "init_update_nor");
            MelvivexResource.SetControlImageSubKey(this, btnUpdate, "NormalBackgroundImage", "init_update_nor");
            MelvivexResource.SetControlImageSubKey(this, btnUpdate, "OverBackgroundImage", "init_update_over");
            this.btnUpdate.BackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btnUpdate, "BackgroundImage");
            this.btnUpdate.NormalBackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btnUpdate, "NormalBackgroundImage");
            this.btnUpdate.OverBackgroundImage =
                Resource.Manager.Instance.GetImage(this, this.btnUpdate, "OverBackgroundImage");
            this.btnUpdate.Text = string.Empty;

            // Init reads this image's width and height, so this line has to come before the call
            // to Init.
            this.BackgroundImage =
                Resource.Manager.Instance.GetImage(this, null);

            Init();
        }

        //---------------------------------------------------
        // 項目：フォームロード処理
        //---------------------------------------------------
        private decimal[] _adjust = new decimal[7];

        /// <summary>
        /// Shared by All90 and Stand: the first pose sent during the form's lifetime uses the raw
        /// angles, later ones are corrected per motor by CalcMotorAngle.
        /// </summary>
        private bool _first_move = true;

        /// <summary>
        /// Fills the form from the robot in a fixed order: firmware version, then command
        /// templates, then saved settings, then editor values. It starts the monitor timer, leaves
        /// every editor and pose button disabled until All90 runs, and hides the main form.
        /// </summary>
        private void fmRobotInit_Load(object sender, EventArgs e)
        {
            Program.SetTitleWithVersion(this, "ちょうせい画面");

            lblMicValue.Text = String.Empty;

            lblTitleMic.Text = "MIC";
            lblTitleMicReleaseTime.Text = "Rel. time(1-10)";
            lblTitleUSonic.Text = "U-SONIC";
            lblUSonicValue.Text = String.Empty;
            lblTitleMic.ForeColor = Color.OrangeRed;
            lblTitleMicReleaseTime.ForeColor = lblTitleMic.ForeColor;
            lblTitleUSonic.ForeColor = Color.OrangeRed;
            // Until these delegates are assigned, MicCheck and RipCheck read values but show
            // nothing.
            _mic_check_delegate = new UpdateMicCheckDelegate(UpdateMicCheck);
            _rip_check_delegate = new UpdateRipCheckDelegate(UpdateRipCheck);

            _ud_target = null;


            // f starts false, so the panels' visibility ends up equal to ShiftPressed.
            bool f = false;
            if (f == false)
            { // かいはつしゃモードで起動していなかったらマイクセッティングのGUIをdisable
                f = this.ShiftPressed;
            }
            this.pnlMicSettings.Visible = f;

            this.pnlUSonicMonitor.Visible = f;



            this.btnOneFootRight.Text = string.Empty;
            this.btnOneFootLeft.Text = string.Empty;
            this.btnStand.Text = string.Empty;

            this.lblFirmVersion.Text = "-.-.-";
            // Update repaints the placeholder now, because the version query that follows blocks
            // the UI thread.
            this.lblFirmVersion.Update();
            MelvivexMain.Instance.GetRobotInfo();
            this.lblFirmVersion.Text = MelvivexMain.Instance.FirmwareVersion;
            this.lblFirmVersion.Update();

            MelvivexMain.Instance.GetMotorPowerLimit();

            // Must run before ReloadRobotSettings and UpdateNumericUpDownControl: it sets
            // SupportOffsetPulse, which the offset read checks, and gives each editor the Tag that
            // GetNumberFromTag parses.
            CheckFirmwareVersion();

            ReloadRobotSettings();

            Program.InfoLog("fmRobotInit_Load", "Environment PC:\"v{0}\" MACAddr:\"{1}\" Firm:\"{2}\""
            , System.Windows.Forms.Application.ProductVersion, MelvivexMain.Instance.LastMacAddress, MelvivexMain.Instance.FirmwareVersion);

            // The timer ticks every 300 ms from here on but sends nothing until one of the monitor
            // boxes is checked.
            tmrCheck.Enabled = true;


            MelvivexMain.Instance.SetMotorPowerLimit(610);
            // Fills the editors from the home angles just read; it does nothing if the #142
            // position read fails.
            UpdateNumericUpDownControl();
            // Editors and pose buttons stay disabled until bnAll90_Click succeeds, so no motor
            // moves before the robot is put in the all-90 pose.
            ControlEnableudtEdit(false);
            btnOneFootLeft.Enabled = false;
            btnOneFootRight.Enabled = false;
            btnStand.Enabled = false;
            tmrMoveCheck.Enabled = false;

            MelvivexMain.Instance.MainForm.Visible = false;


            // Cleared last so that every value set above, including the mic release time, leaves
            // bUpdate as it was.
            this._init_proc = false;
        }

        /// <summary>
        /// Builds the fixed command objects and the motor-indexed arrays. moveCmd is only sized
        /// here; CheckFirmwareVersion fills it once the firmware version is known.
        /// </summary>
        private void Init()
        {
            // Fits the form to its background image, which the constructor must have set already.
            this.ClientSize = new Size(this.BackgroundImage.Width, this.BackgroundImage.Height);

            getCmd = new DirectCmdObject();
            getCmd.Command = new string[2];
            getCmd.Command[0] = "#804" + DirectCmdObject.CR;
            getCmd.Command[1] = "#803" + DirectCmdObject.CR;
            initCmd = new DirectCmdObject();
            initCmd.Command = new string[6];
            initCmd.Command[0] = "#130" + DirectCmdObject.CR;
            initCmd.Command[1] = "#133,9,0500" + DirectCmdObject.CR;
            initCmd.Command[2] = "#136,090,090,090,090,090,090,090" + DirectCmdObject.CR;
            initCmd.Command[3] = "#134" + DirectCmdObject.CR;
            initCmd.Command[4] = "#133,9,0200" + DirectCmdObject.CR;
            initCmd.Command[5] = "#802" + DirectCmdObject.CR;
            // VIO1.02.01.09
            motorPowerOnCmd = new DirectCmdObject();
            motorPowerOnCmd.Command = new string[2];
            motorPowerOnCmd.Command[0] = "#130" + DirectCmdObject.CR;
            motorPowerOnCmd.Command[1] = "#133,9,0500" + DirectCmdObject.CR;
            termCmd = new DirectCmdObject();
            termCmd.Command = new string[1];
            termCmd.Command[0] = "#131" + DirectCmdObject.CR;
            udEdit = new System.Windows.Forms.NumericUpDown[7];
            ntbOffsetPulse = new Melvivex.Controls.NumericTextBox[7];
            moveCmd = new DirectCmdObject[7];
            // Motor number to editor mapping; every other per-motor array and the offset-box
            // writes in SendGetOffsetPulseCommand follow this same order.
            udEdit[0] = this.numericUpDown3;
            udEdit[1] = this.numericUpDown5;
            udEdit[2] = this.numericUpDown7;
            udEdit[3] = this.numericUpDown1;
            udEdit[4] = this.numericUpDown6;
            udEdit[5] = this.numericUpDown4;
            udEdit[6] = this.numericUpDown2;

            getOffsetPulseCmd = new DirectCmdObject();
            getOffsetPulseCmd.Command = new string[1];
            getOffsetPulseCmd.Command[0] = "#811" + DirectCmdObject.CR;
            ntbOffsetPulse[0] = this.ntbOffsetPulse3;
            ntbOffsetPulse[1] = this.ntbOffsetPulse5;
            ntbOffsetPulse[2] = this.ntbOffsetPulse7;
            ntbOffsetPulse[3] = this.ntbOffsetPulse1;
            ntbOffsetPulse[4] = this.ntbOffsetPulse6;
            ntbOffsetPulse[5] = this.ntbOffsetPulse4;
            ntbOffsetPulse[6] = this.ntbOffsetPulse2;

            _init_angle = new int[7];
            _curr_angle = new int[7];
            _offset_pulse = new int[7];
            // Starts with no pending changes; a later offset-box text change can set it again.
            bUpdate = false;
        }

        #endregion

        /// <summary>
        /// Reads home angles (#804), sends #803, reads offset pulses (#811) and reads mic settings
        /// (#806). f records whether all of the first three succeeded, and the mic values are
        /// applied only then, so a partial read leaves the mic editors as they were.
        /// </summary>
        void ReloadRobotSettings()
        {
            // Zeroed first so that a failed #804 leaves zeros rather than the previous robot's
            // angles.
            for (int i = 0; i < _init_angle.Length; i++)
            {
                _init_angle[i] = 0;
            }

            bool f = true;
            // 初期位置情報
            CommReceiveEventArgs args;
            if (MelvivexMain.Instance.ArduinoSend(getCmd.Command[0]
                                              , 5000
                                              , out args
                                              , true
                                              , false))
            {
                // The reply's InitAngle array is copied by motor number.
                _init_angle[0] = args.InitAngle[0];
                _init_angle[1] = args.InitAngle[1];
                _init_angle[2] = args.InitAngle[2];
                _init_angle[3] = args.InitAngle[3];
                _init_angle[4] = args.InitAngle[4];
                _init_angle[5] = args.InitAngle[5];
                _init_angle[6] = args.InitAngle[6];
            }
            else
            {
                f = false;
            }

            // Only the success of #803 matters here; its reply is not read.
            if (!MelvivexMain.Instance.ArduinoSend(getCmd.Command[1]
                                              , 3000
                                              , out args
                                              , true
                                              , false))
            {
                f = false;
            }

            if (!SendGetOffsetPulseCommand())
            {
                f = false;
            }

            String strSendData = String.Empty;
            strSendData = "#806" + DirectCmdObject.CR;
            // マイク設定：閾値と解除時間
            if (MelvivexMain.Instance.ArduinoSend(strSendData
                                              , 5000
                                              , out args
                                              , true
                                              , false))
            {
                // The second field is the mic release time and the third the mic number; a shorter
                // reply skips the matching editor.
                string[] str_fields_chk = args.ReceivedData.Split(new char[] { ',' });
                if (2 <= str_fields_chk.Length)
                {
                    decimal mic_release_time = 1;
                    if (decimal.TryParse(str_fields_chk[1], out mic_release_time))
                    {
                        // The firmware value is turned into a level and then clamped to the
                        // editor's 1–10; a converted level of 12 would be stored as 10, and one of
                        // 0 as 1.
                        mic_release_time = MelvivexMain.Instance.ConvertMicReleaseTimeToLevel((int)mic_release_time);
                        if (mic_release_time < this.nudMicReleaseTime.Minimum)
                        {
                            mic_release_time = this.nudMicReleaseTime.Minimum;
                        }
                        if (this.nudMicReleaseTime.Maximum < mic_release_time)
                        {
                            mic_release_time = this.nudMicReleaseTime.Maximum;
                        }

                        if (f)
                        {
                            // Setting this raises nudMicReleaseTime_ValueChanged, which stores the
                            // level, sends the #951 test settings and, once Load has finished,
                            // sets bUpdate.
                            this.nudMicReleaseTime.Value = mic_release_time;
                        }
                    }
                }

                if (3 <= str_fields_chk.Length)
                {
                    decimal mic_num = 4;
                    if (decimal.TryParse(str_fields_chk[2], out mic_num))
                    {
                        // Clamped to the hidden editor's range 1–127, so an out-of-range reply
                        // cannot make setting Value throw.
                        if (mic_num < this.nudMicNum.Minimum)
                        {
                            mic_num = this.nudMicNum.Minimum;
                        }
                        if (this.nudMicNum.Maximum < mic_num)
                        {
                            mic_num = this.nudMicNum.Maximum;
                        }

                        if (f)
                        {
                            this.nudMicNum.Value = mic_num;
                        }
                    }
                }

            }

        }

        /// <summary>
        /// True when the firmware takes angles in tenths of a degree. It decides the command
        /// formats built in CheckFirmwareVersion and how _init_angle is scaled everywhere else.
        /// </summary>
        protected bool SupportDecimalPoint
        {
            set { _support_decimal_point = value; }
            get { return _support_decimal_point; }
        }

        /// <summary>
        /// True when the firmware supports offset pulses (#811 and #812); when false the offset
        /// boxes are hidden and no offset command is sent.
        /// </summary>
        protected bool SupportOffsetPulse
        {
            set { _support_offset_pulse = value; }
            get { return _support_offset_pulse; }
        }


        /// <summary>
        /// Decides the firmware's capabilities from MelvivexMain.Instance.FirmwareVersion, then
        /// rebuilds adjCmd and moveCmd in the matching units and re-prepares every editor. It runs
        /// on Load and after each reconnect, so it must be repeatable without side effects piling
        /// up.
        /// </summary>
        private void CheckFirmwareVersion()
        {
            var fwVer = MelvivexMain.Instance.FirmwareVersion;

            //Ver1.20以降の判断
            var compVersion = new Utility.VersionCheck(new Utility.VersionData(fwVer), new Utility.VersionData("1.20"));
            // A result of NewerB for the pair (firmware version, "1.20") turns tenth-degree
            // support off; any other result turns it on.
            if (compVersion.Check() == Utility.VersionCheck.CheckResult.NewerB)
            {
                SupportDecimalPoint = false;
            }
            else
            {
                SupportDecimalPoint = true;
            }


            adjCmd = null;
            adjCmd = new DirectCmdObject();
            adjCmd.Command = new string[1];
            if (SupportDecimalPoint)
            {
                // With tenths each angle is four digits, e.g. a home angle of 92.3° is sent as
                // 0923; the three-digit form sends whole degrees such as 092.
                adjCmd.Command[0] = "#900,{0:D4},{1:D4},{2:D4},{3:D4},{4:D4},{5:D4},{6:D4}\r";
            }
            else
            {
                adjCmd.Command[0] = "#900,{0:D3},{1:D3},{2:D3},{3:D3},{4:D3},{5:D3},{6:D3}\r";
            }

            int i = 0;
            moveCmd = null;
            moveCmd = new DirectCmdObject[7];
            #region 値チェック
            // Each pass rebuilds one motor's commands and re-prepares its editor; the loop covers
            // all seven motors.
            for (i = 0; i < 7; i++)
            {
                moveCmd[i] = new DirectCmdObject();
                // Code is the motor number; handlers use it to index _init_angle.
                moveCmd[i].Code = i;
                moveCmd[i].Command = new string[2];

                moveCmd[i].Command[1] = "#134\r";
                if (SupportDecimalPoint)
                {
                    switch (i)
                    {
                        case 0:
                            // The motor number is the second comma field of this template, which
                            // GetNumberFromTag and the move handlers parse back out.
                            moveCmd[i].Command[0] = "#810,0,{0:D4}"+ "\r";
                            break;
                        case 1:
                            moveCmd[i].Command[0] = "#810,1,{0:D4}" + "\r";
                            break;
                        case 2:
                            moveCmd[i].Command[0] = "#810,2,{0:D4}" + "\r";
                            break;
                        case 3:
                            moveCmd[i].Command[0] = "#810,3,{0:D4}" + "\r";
                            break;
                        case 4:
                            moveCmd[i].Command[0] = "#810,4,{0:D4}" + "\r";
                            break;
                        case 5:
                            moveCmd[i].Command[0] = "#810,5,{0:D4}" + "\r";
                            break;
                        case 6:
                            moveCmd[i].Command[0] = "#810,6,{0:D4}" + "\r";
                            break;
                    }
                }
                else
                {
                    switch (i)
                    {
                        case 0:
                            moveCmd[i].Command[0] = "#132,0,{0:D3}" + "\r";
                            break;
                        case 1:
                            moveCmd[i].Command[0] = "#132,1,{0:D3}" + "\r";
                            break;
                        case 2:
                            moveCmd[i].Command[0] = "#132,2,{0:D3}" + "\r";

                            break;
                        case 3:
                            moveCmd[i].Command[0] = "#132,3,{0:D3}" + "\r";
                            break;
                        case 4:
                            moveCmd[i].Command[0] = "#132,4,{0:D3}" + "\r";
                            break;
                        case 5:
                            moveCmd[i].Command[0] = "#132,5,{0:D3}" + "\r";
                            break;
                        case 6:
                            moveCmd[i].Command[0] = "#132,6,{0:D3}" + "\r";
                            break;
                    }
                }

                // Reconnecting runs this again, so earlier subscriptions are removed first.
                udEdit[i].ValueChanged -= new System.EventHandler(this.NumUpDown_ValueChanged);
                udEdit[i].Validated -= new System.EventHandler(this.NumUpDown_Validated);
                udEdit[i].Enter -= new System.EventHandler(this.NumUpDown_Enter);
                udEdit[i].Leave -= new System.EventHandler(this.NumUpDown_Leave);
                udEdit[i].MouseUp -= new System.Windows.Forms.MouseEventHandler(this.NumUpDown_MouseUp);
                udEdit[i].KeyUp -= new System.Windows.Forms.KeyEventHandler(this.NumUpDown_KeyUp);
                // After the removals above, each editor has exactly one subscription per handler,
                // including numericUpDown1, which the designer had already subscribed.
                udEdit[i].ValueChanged += new System.EventHandler(this.NumUpDown_ValueChanged);
                udEdit[i].Validated += new System.EventHandler(this.NumUpDown_Validated);
                // The Tag links the editor to its motor's commands; GetNumberFromTag,
                // NumUpDown_Validated and MoveAction all depend on it.
                udEdit[i].Tag = moveCmd[i];
                udEdit[i].Minimum = _minValue;
                udEdit[i].Maximum = _maxValue;
                // One decimal place with 0.1 steps, so the editor shows degrees such as 2.3
                // whatever units the firmware takes.
                udEdit[i].DecimalPlaces = 1;
                udEdit[i].Increment = (decimal)0.1;
                // Resetting to 0 can raise ValueChanged; that handler only records the value in
                // _adjust and sends nothing.
                udEdit[i].Value = 0;
                // Disabled here; after a reconnect bnLock_Click may enable the editors again.
                udEdit[i].Enabled = false;
                udEdit[i].Enter += new System.EventHandler(this.NumUpDown_Enter);
                udEdit[i].Leave += new System.EventHandler(this.NumUpDown_Leave);
                udEdit[i].MouseUp += new System.Windows.Forms.MouseEventHandler(this.NumUpDown_MouseUp);
                udEdit[i].KeyUp += new System.Windows.Forms.KeyEventHandler(this.NumUpDown_KeyUp);

                //Ver.2.01.07以降
                var compVersion2 = new Utility.VersionCheck(new Utility.VersionData(fwVer), new Utility.VersionData("2.01.07"));
                // Recomputed on every pass with the same result; a NewerB result against "2.01.07"
                // turns offset-pulse support off.
                if (compVersion2.Check() == Utility.VersionCheck.CheckResult.NewerB)
                {
                    SupportOffsetPulse = false;
                }
                else
                {
                    SupportOffsetPulse = true;
                }



                foreach (var ntb in ntbOffsetPulse)
                {
                    ntb.Visible = SupportOffsetPulse;
                }

            }

            #endregion
        }

        /// <summary>
        /// Reads the current position, then shows each home angle as an offset from 90° in its
        /// editor and records it in _adjust. Nothing changes if the #142 read fails.
        /// </summary>
        void UpdateNumericUpDownControl()
        {
            if (UpdateCurrentPosition() == false)
            {
                return;
            }
            int i = 0;
            for (i = 0; i < 7; i++)
            {
                if (SupportDecimalPoint)
                {
                    // Tenths case: a home angle of 923 gives 23, which is within ±150, so the
                    // editor shows 2.3; 1080 gives 180 and the editor falls back to 0.0.
                    if (_minValue <= _init_angle[i] - 900 && _init_angle[i] - 900 <= _maxValue)
                    {
                        udEdit[i].Value = (decimal)(_init_angle[i] - 900) / 10;
                    }
                    else
                    {
                        udEdit[i].Value = (decimal)0.0;
                    }
                }
                else
                {
                    // Whole-degree case: a home angle of 95 shows as 5; 250 gives 160, outside
                    // ±150, so the editor shows 0.
                    if (_minValue <= _init_angle[i] - 90 && _init_angle[i] - 90 <= _maxValue)
                    {
                        udEdit[i].Value = (decimal)_init_angle[i] - 90;
                    }
                    else
                    {
                        udEdit[i].Value = 0;
                    }
                }
                int nTag = GetNumberFromTag(udEdit[i]);
                // _adjust holds each motor's last editor value in degrees; OneFootRight and
                // OneFootLeft add its whole part to their pose angle.
                _adjust[nTag] = udEdit[i].Value;
            }
        }

        /// <summary>
        /// Stores the validated editor value, truncated to an integer, in its motor's command
        /// object, e.g. 2.7 is stored as 2; SendAdjustCommand later overwrites IValue with its own
        /// value.
        /// </summary>
        private void NumUpDown_Validated(object sender, EventArgs e)
        {
            NumericUpDown ndDD = (NumericUpDown)sender;
            DirectCmdObject cmd = (DirectCmdObject)ndDD.Tag;
            cmd.IValue = (int)ndDD.Value;
            Program.DebugLog("NumUpDown_Validated", "command.Code={0}", cmd.Code);
        }

        //FootCheck
        private void NumUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Skips the work while bnAll90_Click is enabling the editors.
            if (bInit)
            {
                return;
            }
            // コマンドパラメータのMAX値、MIN値で値制限
            int i = 0;
            NumericUpDown ndCtl = (NumericUpDown)sender;
            DirectCmdObject cmd = (DirectCmdObject)ndCtl.Tag;
            string[] strSndData = new string[cmd.Command.Length];
            i = 0;
            foreach (string strCmd in cmd.Command)
            {
                strSndData[i] = strCmd;
                i++;
            }
            // The value is converted to tenths and clamped to ±150, e.g. 2.3 becomes 23.
            int intIndex = (int)(ndCtl.Value * 10);

            if (_maxValue < intIndex)
            {
                intIndex = _maxValue;
            }
            if (intIndex < _minValue)
            {
                intIndex = _minValue;
            }
            int nPos = 90;
            nPos = GetPosittionFromNDName(ndCtl.Name, 90);
            int init_ang = _init_angle[cmd.Code] - 900;
            // Formats a position only to read the motor number back from its second field; nothing
            // is sent here. For numericUpDown3 (motor 0) with home angle 923 and value 1.5 the
            // result is 920 + 15 - 23 = 912.
            strSndData[0] = string.Format(cmd.Command[0], nPos * 10 + intIndex - init_ang);

            string[] str_fields = strSndData[0].Split(new char[] { ',' });
            int target_no = -1;
            // The net effect of this handler is that _adjust for the motor follows the editor.
            if (int.TryParse(str_fields[1], out target_no))
            {
                _adjust[target_no] = ndCtl.Value;
            }
        }

        /// <summary>
        /// Sends #131 with a 5 s timeout when the form closes; a failed send is ignored.
        /// </summary>
        private void fmRobotInit_FormClosed(object sender, FormClosedEventArgs e)
        {
            CommReceiveEventArgs args;
            MelvivexMain.Instance.ArduinoSend(termCmd.Command[0]
                                          , 5000
                                          , out args
                                          , true
                                          , false);
        }

        //---------------------------------------------------
        // 項目：ボタンイベント処理
        //---------------------------------------------------
        private void ControlEnableudtEdit(bool enabled)
        {
            // Switches all seven editors at once; the one-foot buttons enable single editors
            // themselves.
            for (int i = 0; i < 7; i++)
            {
                udEdit[i].Enabled = enabled;
            }
        }


        /// <summary>
        /// Stops the monitors, puts the robot in the all-90 pose and, only if every step of All90
        /// succeeded, refreshes the live angles and enables all editors and the pose buttons. A
        /// failure leaves everything disabled.
        /// </summary>
        private void bnAll90_Click(object sender, EventArgs e)
        {
            // Unchecking stops the monitor timer from sending mic or ultrasonic requests between
            // the move commands.
            chkMicCheck.Checked = false;
            chkUSonicCheck.Checked = false;
            ControlEnableudtEdit(false);
            // Clearing the target makes a pending tmrMoveCheck tick do nothing.
            _ud_target = null;
            bool f = true;
            if (All90() == false)
            {
                f = false;
            }
            if (f == true)
            {

                // Refreshes _curr_angle so that later foot moves start from the angles reached in
                // this pose.
                UpdateCurrentPosition();

                bInit = true;
                ControlEnableudtEdit(true);
                // After the robot has been posed the settings count as changed, so Exit and Update
                // will send them.
                bUpdate = true;
                bInit = false;
                btnOneFootLeft.Enabled = true;
                btnOneFootRight.Enabled = true;
                btnStand.Enabled = true;
            }
        }

        /// <summary>
        /// Sends the motor-power commands one by one and enables the editors only if every send
        /// succeeded and no reply reported motor power off; each off reply shows an error message
        /// about the motor battery being too low.
        /// </summary>
        private void bnLock_Click(object sender, EventArgs e)
        {
            CommReceiveEventArgs args;
            bool valid = true;
            ControlEnableudtEdit(false);

            foreach (var cmd in motorPowerOnCmd.Command)
            {
                if (MelvivexMain.Instance.ArduinoSend(cmd
                                                  , 5000
                                                  , out args
                                                  , true
                                                  , false))
                {
                    if (args.MotorPower == MOTOR_POWER.OFF)
                    {
                        Program.ErrorLog("bnLock_Click", "モータのでんちが足りません");
                        Program.ShowMessageBox(this, "モータのでんちが足りません", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        valid = false;
                    }
                }
                else
                {
                    valid = false;
                }
            }

            if (valid == true)
            {
                ControlEnableudtEdit(true);
            }
        }

        // 終了処理
        private void bnExit_Click(object sender, EventArgs e)
        {
            Program.InfoLog("bnExit_Click", "設定画面で[Exit]ボタンを押した");
            // Only pending changes are sent; without them Exit just closes.
            if (bUpdate)
            {
                chkMicCheck.Checked = false;
                chkUSonicCheck.Checked = false;
                // Processes pending UI messages so the unchecked boxes take effect before the
                // sends start.
                System.Windows.Forms.Application.DoEvents();
                // Home angles, then mic settings, then offset pulses; each send is independent and
                // failures are not checked.
                SendAdjustCommand();
                SendMicRangeSettings();
                SendSetOffsetPulseCommand();
                bUpdate = false;
            }
            // Setting DialogResult closes the form, which raises FormClosed and sends #131.
            this.DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Reconnects and repeats the load sequence: version, capabilities and templates, saved
        /// settings, editor values, then the motor-power check.
        /// </summary>
        private void btReconnect_Click(object sender, EventArgs e)
        {
            Program.InfoLog("btReconnect_Click", "再接続");

            chkMicCheck.Checked = false;
            chkUSonicCheck.Checked = false;

            MelvivexMain.Instance.ReconnectProc(this);
            this.lblFirmVersion.Text = "-.-.-";
            this.lblFirmVersion.Update();
            MelvivexMain.Instance.GetRobotInfo();
            //ファームウェアバージョンを確実に取得するため２回呼ぶ
            MelvivexMain.Instance.GetRobotInfo();

            this.lblFirmVersion.Text = MelvivexMain.Instance.FirmwareVersion;
            this.lblFirmVersion.Update();

            // Re-run because the robot after reconnecting may have different firmware, which
            // changes the units and command templates.
            CheckFirmwareVersion();
            ReloadRobotSettings();

            UpdateNumericUpDownControl();

            // On success this re-enables every editor, even if All90 has not run since the
            // reconnect.
            bnLock_Click(sender, e);//モータのでんち不足エラー対策のためモータパワー設定コマンド送信を追加
        }

        // 送るもの送信
        private void SendAdjustCommand()
        {
            // Builds #900 from all seven editors: each value becomes an offset in firmware units,
            // clamped to ±150, then 90° is added back. The reply is not checked.
            string strSend = string.Empty;
            int i, val;
            int[] ang = new int[7];
            // Its result is ignored; _curr_angle is only refreshed here, not used.
            UpdateCurrentPosition();
            i = 0;
            foreach (NumericUpDown ud in udEdit)
            {
                if (SupportDecimalPoint)
                {
                    // An editor at 2.3 becomes 23 in tenths mode; in whole-degree mode the
                    // fraction is dropped, so 2.3 becomes 2.
                    val = (int)(ud.Value * 10);
                }
                else
                {
                    val = (int)ud.Value;
                }
                if (val < _minValue)
                {
                    val = _minValue;
                }
                if (_maxValue < val)
                {
                    val = _maxValue;
                }
                // This overwrites any value NumUpDown_Validated stored.
                moveCmd[i].IValue = val;
                i++;
            }

            if (SupportDecimalPoint)
            {
                // In tenths mode 23 becomes 923, sent as 0923; in whole-degree mode 2 becomes 92,
                // sent as 092. The loop went through udEdit in motor order, so ang[i] is motor i.
                ang[0] = moveCmd[0].IValue + 900;
                ang[1] = moveCmd[1].IValue + 900;
                ang[2] = moveCmd[2].IValue + 900;
                ang[3] = moveCmd[3].IValue + 900;
                ang[4] = moveCmd[4].IValue + 900;
                ang[5] = moveCmd[5].IValue + 900;
                ang[6] = moveCmd[6].IValue + 900;
            }
            else
            {
                ang[0] = moveCmd[0].IValue + 90;
                ang[1] = moveCmd[1].IValue + 90;
                ang[2] = moveCmd[2].IValue + 90;
                ang[3] = moveCmd[3].IValue + 90;
                ang[4] = moveCmd[4].IValue + 90;
                ang[5] = moveCmd[5].IValue + 90;
                ang[6] = moveCmd[6].IValue + 90;
            }
            strSend = string.Format(adjCmd.Command[0], ang[0], ang[1], ang[2], ang[3], ang[4], ang[5], ang[6]);
            CommReceiveEventArgs args;
            MelvivexMain.Instance.ArduinoSend(strSend
                                          , 5000
                                          , out args
                                          , true
                                          , false);
        }

        /// <summary>
        /// Sends all seven offset pulses as #812 in motor order and, if the send succeeds, reads
        /// them back so the boxes show what the robot stored. Does nothing when offset pulses are
        /// not supported.
        /// </summary>
        private void SendSetOffsetPulseCommand()
        {
            string strSend = string.Empty;
            int i, val;
            int[] ang = new int[7];

            if (!SupportOffsetPulse)
            {
                return;
            }

            i = 0;
            foreach (var ntb in ntbOffsetPulse)
            {
                val = 0;
                // A box that does not parse sends 0; a parsed value is clamped to 0–200, e.g. 250
                // becomes 200.
                if (int.TryParse(ntb.Text, out val))
                {
                    if (val < _offset_pulse_min)
                    {
                        val = _offset_pulse_min;
                    }

                    if (_offset_pulse_max < val)
                    {
                        val = _offset_pulse_max;
                    }
                }
                ang[i] = val;
                i++;
            }

            setOffsetPulseCmd = null;
            setOffsetPulseCmd = new DirectCmdObject();
            setOffsetPulseCmd.Command = new string[1];

            string offset_pulse_cmd_no = "812";
            // Each pulse is a four-digit field, e.g. 35 is sent as 0035.
            setOffsetPulseCmd.Command[0] = "#" + offset_pulse_cmd_no + ",{0:D4},{1:D4},{2:D4},{3:D4},{4:D4},{5:D4},{6:D4}\r";

            strSend = string.Format(setOffsetPulseCmd.Command[0], ang[0], ang[1], ang[2], ang[3], ang[4], ang[5], ang[6]);

            CommReceiveEventArgs args;
            bool f = MelvivexMain.Instance.ArduinoSend(strSend
                                                   , 5000
                                                   , out args
                                                   , true
                                                   , false);
            if (f)
            {
                // 正しく送信できたらGUIの表示を更新する。
                SendGetOffsetPulseCommand();
            }
        }

        /// <summary>
        /// Reads the seven offset pulses into _offset_pulse and the boxes, clipped to 0–200.
        /// Returns false only when a supported read fails, and then shows zeros; when unsupported
        /// it shows zeros and returns true.
        /// </summary>
        private bool SendGetOffsetPulseCommand()
        {
            CommReceiveEventArgs args;

            // Zeroed first so a failed or skipped read shows 0 in every box.
            for (int i = 0; i < _offset_pulse.Length; i++)
            {
                _offset_pulse[i] = 0;
            }

            if (SupportOffsetPulse)
            {
                bool f = MelvivexMain.Instance.ArduinoSend(getOffsetPulseCmd.Command[0]
                                                        , 5000
                                                        , out args
                                                        , true
                                                        , false);
                if (f)
                { // 正常にリターンしたとき
                    // The #811 reply arrives in the InitAngle array of the returned arguments, in
                    // motor order.
                    _offset_pulse[0] = args.InitAngle[0];
                    _offset_pulse[1] = args.InitAngle[1];
                    _offset_pulse[2] = args.InitAngle[2];
                    _offset_pulse[3] = args.InitAngle[3];
                    _offset_pulse[4] = args.InitAngle[4];
                    _offset_pulse[5] = args.InitAngle[5];
                    _offset_pulse[6] = args.InitAngle[6];

                    for (int i = 0; i < _offset_pulse.Length; i++)
                    { // 0 to 200にクリップ
                        if (_offset_pulse[i] < _offset_pulse_min)
                        {
                            _offset_pulse[i] = _offset_pulse_min;
                        }
                        else if (_offset_pulse_max < _offset_pulse[i])
                        {
                            _offset_pulse[i] = _offset_pulse_max;
                        }
                    }
                }
                else
                { // 異常終了したとき
                    // The boxes show zeros after a failed read, so sending Update afterwards would
                    // write zeros unless the user edits them.
                    this.ntbOffsetPulse3.Text = _offset_pulse[0].ToString();
                    this.ntbOffsetPulse5.Text = _offset_pulse[1].ToString();
                    this.ntbOffsetPulse7.Text = _offset_pulse[2].ToString();
                    this.ntbOffsetPulse1.Text = _offset_pulse[3].ToString();
                    this.ntbOffsetPulse6.Text = _offset_pulse[4].ToString();
                    this.ntbOffsetPulse4.Text = _offset_pulse[5].ToString();
                    this.ntbOffsetPulse2.Text = _offset_pulse[6].ToString();
                    return false;
                }
            }

            // Writing a changed text raises OffsetPulse_TextChanged, which sets bUpdate.
            this.ntbOffsetPulse3.Text = _offset_pulse[0].ToString();
            this.ntbOffsetPulse5.Text = _offset_pulse[1].ToString();
            this.ntbOffsetPulse7.Text = _offset_pulse[2].ToString();
            this.ntbOffsetPulse1.Text = _offset_pulse[3].ToString();
            this.ntbOffsetPulse6.Text = _offset_pulse[4].ToString();
            this.ntbOffsetPulse4.Text = _offset_pulse[5].ToString();
            this.ntbOffsetPulse2.Text = _offset_pulse[6].ToString();

            return true;
        }
        // MicRange

        private void btnSetMicRange_Click(object sender, EventArgs e)
        {
            SendMicRangeSettings();
        }

        /// <summary>
        /// Sends #901 with the release-time level converted by ConvertMicReleaseTime and the mic
        /// number, each as three digits; the reply is not checked.
        /// </summary>
        private void SendMicRangeSettings()
        {
            int release_time_level = (int)this.nudMicReleaseTime.Value;

            int mic_num = (int)this.nudMicNum.Value;
            string strSend;

            int next_release_time = MelvivexMain.Instance.ConvertMicReleaseTime(release_time_level);
            strSend = String.Format("#901,{0:D3},{1:D3}\r"
                                    , next_release_time
                                    , mic_num);

            CommReceiveEventArgs args;
            MelvivexMain.Instance.ArduinoSend(strSend
                                          , 5000
                                          , out args
                                          , true
                                          , false);
        }

        /// <summary>
        /// Same payload as SendMicRangeSettings but as #951; it is sent whenever the release-time
        /// editor changes.
        /// </summary>
        private void SendMicRangeTestSettings()
        {
            int release_time_level = (int)this.nudMicReleaseTime.Value;

            int mic_num = (int)this.nudMicNum.Value;
            string strSend;

            int next_release_time = MelvivexMain.Instance.ConvertMicReleaseTime(release_time_level);
            strSend = String.Format("#951,{0:D3},{1:D3}\r"
                                    , next_release_time
                                    , mic_num);

            CommReceiveEventArgs args;
            MelvivexMain.Instance.ArduinoSend(strSend
                                          , 5000
                                          , out args
                                          , true
                                          , false);
        }



        public delegate void UpdateMicCheckDelegate(int mic);
        private UpdateMicCheckDelegate _mic_check_delegate;

        /// <summary>
        /// Marshals to the UI thread with Invoke when called from another thread, then shows the
        /// level in lblMicValue.
        /// </summary>
        private void UpdateMicCheck(int mic)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateMicCheckDelegate(UpdateMicCheck), mic);
                return;
            }

            this.lblMicValue.Text = String.Format("{0}", mic);
        }

        /// <summary>
        /// Requests a mic reading with a 500 ms timeout and shows it only if the send succeeds.
        /// </summary>
        private void MicCheck()
        {
            string strSend = String.Format("#101,1\r");

            CommReceiveEventArgs args;
            if (MelvivexMain.Instance.ArduinoSend(strSend
                                              , 500
                                              , out args
                                              , true
                                              , false))
            {
                // The level comes from MelvivexMain.Instance.MelvivexResponse, not from args.
                int mic = MelvivexMain.Instance.MelvivexResponse.Mic;
                if (_mic_check_delegate != null)
                {
                    _mic_check_delegate(mic);
                }
            }
        }

        /// <summary>
        /// Polls whichever monitors are checked. The timer is stopped while the synchronous sends
        /// run and started again afterwards, so the next 300 ms interval counts from the end of
        /// this tick.
        /// </summary>
        private void tmrMicCheck_Tick(object sender, EventArgs e)
        {
            tmrCheck.Enabled = false;

            if (chkMicCheck.Checked)
            {
                MicCheck();
            }
            if (chkUSonicCheck.Checked)
            {
                RipCheck();
            }

            tmrCheck.Enabled = true;
        }



        public delegate void UpdateRipCheckDelegate(int rip);
        private UpdateRipCheckDelegate _rip_check_delegate;

        /// <summary>
        /// Marshals to the UI thread with Invoke when needed, then shows the reading in
        /// lblUSonicValue, which the panel labels in cm.
        /// </summary>
        private void UpdateRipCheck(int rip)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateRipCheckDelegate(UpdateRipCheck), rip);
                return;
            }

            this.lblUSonicValue.Text = String.Format("{0}", rip);
        }

        /// <summary>
        /// Requests an ultrasonic reading with a 500 ms timeout; as in MicCheck, the value comes
        /// from MelvivexResponse, here its Rip property.
        /// </summary>
        private void RipCheck()
        {
            string strSend = String.Format("#140" + "\r");

            CommReceiveEventArgs args;
            if (MelvivexMain.Instance.ArduinoSend(strSend
                                              , 500
                                              , out args
                                              , true
                                              , false))
            {
                int rip = MelvivexMain.Instance.MelvivexResponse.Rip;
                if (_rip_check_delegate != null)
                {
                    _rip_check_delegate(rip);
                }
            }
        }

        /// <summary>
        /// Puts every motor at 90° in a fixed sequence (#803, #130, a 300 ms pause, #133,9,1000,
        /// #136 with the angles, then #134). Any failed send stops the sequence and returns false.
        /// </summary>
        bool All90()
        {
            string strSend = string.Empty;
            CommReceiveEventArgs args;

            strSend = "#803"+ DirectCmdObject.CR;
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }
            strSend = "#130" + DirectCmdObject.CR;
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }
            // The pause separates #130 from the following #133 command.
            Thread.Sleep(300);
            strSend = "#133,9,1000" + DirectCmdObject.CR;
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }

            int[] ang = new int[] { 90, 90, 90, 90, 90, 90, 90 };
            // The first pose of the form's lifetime sends plain 90s; later calls correct each
            // angle by the saved home angle and the editor value.
            if (_first_move == true)
            {
                _first_move = false;
            }
            else
            {
                ang[0] = CalcMotorAngle(ang[0], 0);
                ang[1] = CalcMotorAngle(ang[1], 1);
                ang[2] = CalcMotorAngle(ang[2], 2);
                ang[3] = CalcMotorAngle(ang[3], 3);
                ang[4] = CalcMotorAngle(ang[4], 4);
                ang[5] = CalcMotorAngle(ang[5], 5);
                ang[6] = CalcMotorAngle(ang[6], 6);
            }
            // Three-digit whole degrees, e.g. 90 is sent as 090.
            strSend = string.Format("#136,{0:D3},{1:D3},{2:D3},{3:D3},{4:D3},{5:D3},{6:D3}" + DirectCmdObject.CR
                                  , ang[0], ang[1], ang[2], ang[3], ang[4], ang[5], ang[6]);
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }
            strSend = "#134" + DirectCmdObject.CR;
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }
            return true;
        }

        // 状態別処理
        bool Stand()
        {
            // Stand sends the same sequence as All90 with a different pose (motor 0 at 0°, motor 6
            // at 180°, the rest at 90°), except that the #803 result is ignored. It shares
            // _first_move with All90.
            string strSend = string.Empty;
            CommReceiveEventArgs args;
            MelvivexMain.Instance.ArduinoSend("#803" + DirectCmdObject.CR, 3000, out args, true, false);
            strSend = "#130" + DirectCmdObject.CR;
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }
            Thread.Sleep(300);
            strSend = "#133,9,1000" + DirectCmdObject.CR;
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }

            // CalcMotorAngle clamps each corrected angle to 0–180, so motor 0 cannot go below 0
            // whatever its correction.
            int[] ang = new int[] { 0, 90, 90, 90, 90, 90, 180 };

            if (_first_move == true)
            {
                _first_move = false;
            }
            else
            {
                ang[0] = CalcMotorAngle(ang[0], 0);
                ang[1] = CalcMotorAngle(ang[1], 1);
                ang[2] = CalcMotorAngle(ang[2], 2);
                ang[3] = CalcMotorAngle(ang[3], 3);
                ang[4] = CalcMotorAngle(ang[4], 4);
                ang[5] = CalcMotorAngle(ang[5], 5);
                ang[6] = CalcMotorAngle(ang[6], 6);
            }
            strSend = string.Format("#136,{0:D3},{1:D3},{2:D3},{3:D3},{4:D3},{5:D3},{6:D3}" + DirectCmdObject.CR
                                  , ang[0], ang[1], ang[2], ang[3], ang[4], ang[5], ang[6]);
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }

            strSend = "#134" + DirectCmdObject.CR;
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lifts into the right one-foot pose: motor 2 goes to 115° corrected for its home angle
        /// and editor value, then motor 4 to 60°. It returns false if the speed command, either
        /// move or #134 fails.
        /// </summary>
        bool OneFootRight()
        {
            string strSend = string.Empty;

            strSend = "#133,9,1000" + DirectCmdObject.CR;
            CommReceiveEventArgs args;
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }
            int x = 115;
            if (SupportDecimalPoint)
            {
                // Tenths mode: a home angle of 923 gives 92 - 90 = 2, so x = 113; with _adjust[2]
                // at 2.3 the whole part 2 is added back and motor 2 is sent 115. Whole-degree mode
                // with home 95 and editor 5 also gives 115.
                x -= _init_angle[2] / 10 - 90;
            }
            else
            {
                x -= _init_angle[2] - 90;
            }
            int ang = x + (int)_adjust[2];
            strSend = string.Format("#150,2,{0:D3},1300" + DirectCmdObject.CR, ang);
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }
            // The last field of each #150 command differs between the two moves (1300 and 0600).
            strSend = "#150,4,060,0600" + DirectCmdObject.CR;
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }
            strSend = "#134" + DirectCmdObject.CR;
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mirror of OneFootRight on motor 4 (base 68°) then motor 2 to 120°. Here the two moves'
        /// results are ignored; only the speed command and #134 can make it return false.
        /// </summary>
        bool OneFootLeft()
        {
            string strSend = string.Empty;

            strSend = "#133,9,1000" + DirectCmdObject.CR;
            CommReceiveEventArgs args;
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }

            int x = 68;
            if (SupportDecimalPoint)
            {
                // Tenths mode: a home angle of 923 gives x = 68 - 2 = 66; with _adjust[4] at 2.3
                // the motor is sent 68.
                x -= _init_angle[4] / 10 - 90;
            }
            else
            {
                x -= _init_angle[4] - 90;
            }
            int ang = x + (int)_adjust[4];
            strSend = string.Format("#150,4,{0:D3},1300" + DirectCmdObject.CR, ang);
            Console.WriteLine(strSend);
            MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false);
            strSend = "#150,2,120,0600" + DirectCmdObject.CR;
            MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false);
            strSend = "#134" + DirectCmdObject.CR;
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses ary[index] into val. Returns false only when the field exists but is not an
        /// integer; an index past the end returns true with val 0.
        /// </summary>
        private bool GetIntFromStrArray(string[] ary,int index,out int val)
        {
            int n = 0;
            val = 0;
            if (index + 1 <= ary.Length)
            {
                if (int.TryParse(ary[index], out n) == false)
                {
                    return false;
                }
                else
                {
                    val = n;
                }
            }
            return true;
        }        

        /// <summary>
        /// Reads the live angles with #142 and stores motor i from reply field i + 4. Returns false
        /// if the send fails or a field for motors 0–5 is not numeric.
        /// </summary>
        private bool UpdateCurrentPosition()
        {
            string strSend = string.Empty;

            strSend = "#142" + DirectCmdObject.CR;
            CommReceiveEventArgs args;
            if (MelvivexMain.Instance.ArduinoSend(strSend, 3000, out args, true, false) == false)
            {
                return false;
            }
            //1,42,090,090,090,090,090,090,090
            string[] fields = args.ReceivedData.Split(new char[] { ',' });
            if (fields.Length < 0)
            {
                return false;
            }
            int ival = 0;
            // The loop also stops at the reply's field count, so a short reply leaves later motors
            // at their previous angles.
            for (int i = 0; i < fields.Length && i < _curr_angle.Length; i++)
            {
                // Fields past the end of the reply read as 0, since GetIntFromStrArray returns
                // true for them.
                if (GetIntFromStrArray(fields, i + 4, out ival) == false)
                {
                    // A bad field for the last motor only stops the loop, keeping its old angle;
                    // any earlier motor fails the whole read.
                    if (i < _curr_angle.Length - 1)
                    {
                        return false;
                    }
                    else
                    {
                        break;
                    }
                }
                _curr_angle[i] = ival;
            }
            return true;
        }

        /// <summary>
        /// Stands the robot up, refreshes the live angles, resets the foot state and limits both
        /// foot editors to ±15. All editors are left disabled.
        /// </summary>
        private void btnStand_Click(object sender, EventArgs e)
        {
            chkMicCheck.Checked = false;
            chkUSonicCheck.Checked = false;

            ControlEnableudtEdit(false);
            int f = 1;
            _ud_target = null;
            // Stand's result is ignored; f is always 1, so the steps below always run.
            Stand();
            if (f != 0)
            {
                UpdateCurrentPosition();

                // 0 means standing, 1 the right one-foot pose, 2 the left.
                _foot_state = 0;

                // Narrowing the range clamps the current value, which can raise ValueChanged and
                // update _adjust.
                numericUpDown6.Minimum = -_foot_limit_abs;
                numericUpDown6.Maximum = _foot_limit_abs;
                numericUpDown7.Minimum = numericUpDown6.Minimum;
                numericUpDown7.Maximum = numericUpDown6.Maximum;
            }
        }

        /// <summary>
        /// Lets a one-foot button skip Stand when the robot is already in that same pose.
        /// </summary>
        private int _foot_state = 0;
        /// <summary>
        /// Moves into the right one-foot pose, standing first when coming from another pose, then
        /// enables only numericUpDown7 (motor 2) for adjustment.
        /// </summary>
        private void btnOneFootRight_Click(object sender, EventArgs e)
        {
            chkMicCheck.Checked = false;
            chkUSonicCheck.Checked = false;

            ControlEnableudtEdit(false);
            _ud_target = null;
            if (_foot_state != 1)
            {
                Stand();
            }
            OneFootRight();
            _foot_state = 1;

            numericUpDown7.Minimum = -_foot_limit_abs;
            numericUpDown7.Maximum = _foot_limit_abs;

            // Read after the pose so that GetPosittionFromNDName bases moves of motor 2 on the
            // angle the pose reached.
            UpdateCurrentPosition();
            numericUpDown7.Enabled = true;
        }

        /// <summary>
        /// Mirror of btnOneFootRight_Click for the left pose, enabling only numericUpDown6 (motor
        /// 4).
        /// </summary>
        private void btnOneFootLeft_Click(object sender, EventArgs e)
        {
            chkMicCheck.Checked = false;
            chkUSonicCheck.Checked = false;

            ControlEnableudtEdit(false);
            _ud_target = null;
            if (_foot_state != 2)
            {
                Stand();
            }
            OneFootLeft();
            _foot_state = 2;

            numericUpDown6.Minimum = -_foot_limit_abs;
            numericUpDown6.Maximum = _foot_limit_abs;

            UpdateCurrentPosition();
            numericUpDown6.Enabled = true;
        }

        /// <summary>
        /// Stores the release-time level and immediately sends it to the robot as test settings
        /// (#951); the lasting #901 is sent only by Update or Exit, hence bUpdate.
        /// </summary>
        private void nudMicReleaseTime_ValueChanged(Object sender, EventArgs e)
        {
            int val = (int)((NumericUpDown)sender).Value;
            MelvivexMain.Instance.SetMicReleaseTime(val);
            SendMicRangeTestSettings();
            if (false == _init_proc)
            {
                bUpdate = true;
            }
        }

        /// <summary>
        /// Records the current target editor's value as the start value of its motor. With a
        /// sender, the motor comes from its Tag; with null it falls back to _target_no. Nothing is
        /// stored when no editor is targeted.
        /// </summary>
        private void UpdateStartVal(object sender)
        {
            int target = -1;

            if (sender != null)
            {
                target = GetNumberFromTag(sender);
                _target_no = target;
            }
            else
            {
                target = _target_no;
            }

            if (0 <= target && target < _start_val.Length)
            {
                if (_ud_target != null)
                {
                    _start_val[target] = _ud_target.Value;
                }
            }
        }

        /// <summary>
        /// The value and the event name ("MouseUp", "Leave" or "KeyUp") from the last CheckCurrent
        /// call; _str appears in MoveAction's console line.
        /// </summary>
        private decimal _current = 0.0M;
        private string _str = String.Empty;
        /// <summary>
        /// Queues a move for the editor: it records the editor as _ud_target and starts
        /// tmrMoveCheck with 400 ms if it is not already running. Later calls inside that window
        /// only swap the target, so one tick moves the last edited editor.
        /// </summary>
        private void CheckCurrent(object sender, System.EventArgs e, string str)
        {
            decimal val = ((NumericUpDown)sender).Value;
            int target = -1;
            if (sender != null)
            {
                target = GetNumberFromTag(sender);
                _target_no = target;
            }
            else
            {
                target = _target_no;
            }

            if (0 <= target && target < _start_val.Length)
            {
                _str = str;

                _current = val;
                _ud_target = (NumericUpDown)sender;

                if (tmrMoveCheck.Enabled == false)
                {
                    tmrMoveCheck.Enabled = true;
                    tmrMoveCheck.Interval = 400;
                }
            }
        }

        /// <summary>
        /// Called by NumUpDown_ValueChanged and MoveAction to get the base angle for the motor
        /// being moved.
        /// </summary>
        private int GetPosittionFromNDName(string name, int default_val)
        {
            // Returns the base angle in whole degrees for an editor. numericUpDown7 and
            // numericUpDown6 (servos 2 and 4, the ones the one-foot poses move) use the live angle
            // from the last #142 read. The others use the saved home angle, which tenth-degree
            // firmware gives in tenths (923 gives 92). An unknown name yields 90.
            int scale = SupportDecimalPoint ? 10 : 1;
            int nPos = default_val;
            if (name == "numericUpDown7")
            {
                nPos = _curr_angle[2];
            }
            else if (name == "numericUpDown6")
            {
                nPos = _curr_angle[4];
            }
            else if (name == "numericUpDown1")
            {
                nPos = _init_angle[3] / scale;
            }
            else if (name == "numericUpDown2")
            {
                nPos = _init_angle[6] / scale;
            }
            else if (name == "numericUpDown3")
            {
                nPos = _init_angle[0] / scale;
            }
            else if (name == "numericUpDown4")
            {
                nPos = _init_angle[5] / scale;
            }
            else if (name == "numericUpDown5")
            {
                nPos = _init_angle[1] / scale;
            }
            else
            {
                nPos = 90;
            }

            return nPos;
        }

        /// <summary>
        /// Sends the position for the queued editor's motor followed by #134, pausing 100 ms after
        /// each successful send, then records the new start value. A null sender means the timer
        /// fired and the queued editor is used.
        /// </summary>
        private void MoveAction(object sender)
        {
            CommReceiveEventArgs args;

            NumericUpDown ndCtl = (NumericUpDown)sender;
            // A null sender casts to null, which is how the timer path is recognised.
            if (ndCtl == null)
            {
                if (_ud_target == null)
                {
                    return;
                }
                ndCtl = _ud_target;
            }

            if (bInit)
            {
                return;
            }
            // コマンドパラメータのMAX値、MIN値で値制限
            int i = 0;
            DirectCmdObject cmd = (DirectCmdObject)ndCtl.Tag;
            string[] strSndData = new string[cmd.Command.Length];
            i = 0;
            foreach (string strCmd in cmd.Command)
            {
                strSndData[i] = strCmd;
                i++;
            }

            int intIndex;
            if (SupportDecimalPoint)
            {
                // Tenths mode: 2.3 becomes 23; whole-degree mode drops the fraction. Either is
                // clamped to ±150.
                intIndex = (int)(ndCtl.Value * 10);
            }
            else
            {
                intIndex = (int)ndCtl.Value;
            }
            if (_maxValue < intIndex)
            {
                intIndex = _maxValue;
            }
            if (intIndex < _minValue)
            {
                intIndex = _minValue;
            }
            int nPos = 90;
            nPos = GetPosittionFromNDName(ndCtl.Name, 90);

            // Tenths, numericUpDown3 (motor 0), home 923, value 1.5: base 92, so 920 + 15 - 23 =
            // 912 is sent as #810,0,0912. Whole degrees, home 95, value 3: 95 + 3 - 5 = 93 is sent
            // as #132,0,093.
            if (SupportDecimalPoint)
            {
                int init_ang = _init_angle[cmd.Code] - 900;
                strSndData[0] = string.Format(cmd.Command[0], nPos*10 + intIndex - init_ang);
            }
            else
            {
                int init_ang = _init_angle[cmd.Code] - 90;
                strSndData[0] = string.Format(cmd.Command[0], nPos + intIndex - init_ang);
            }

            // The motor number is read back from the second field and the editor value recorded in
            // _adjust for it.
            string[] str_fields = strSndData[0].Split(new char[] { ',' });
            int target_no = -1;
            if (int.TryParse(str_fields[1], out target_no))
            {
                _adjust[target_no] = ndCtl.Value;
            }

            Console.WriteLine("[Info ] {0} detect target {1} change {2}", _str, _target_no, _adjust[target_no]);

            // ムーブ実行
            if (strSndData != null)
            {
                // Sent in order: the position command, then #134. A failed send skips its pause
                // but does not stop the loop.
                foreach (string strMove in strSndData)
                {
                    if (MelvivexMain.Instance.ArduinoSend(strMove
                                                      , 5000
                                                      , out args
                                                      , true
                                                      , false))
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }

            UpdateStartVal(ndCtl);
        }

        private void NumUpDown_MouseUp(object sender, MouseEventArgs e)
        {
            CheckCurrent(sender, e, "MouseUp");
        }

        /// <summary>
        /// Returns the motor number from the second comma field of the editor's move template, e.g.
        /// "#810,2,{0:D4}" gives 2, or -1 if that field is not an integer. The editor's Tag must
        /// have been set by CheckFirmwareVersion.
        /// </summary>
        private int GetNumberFromTag(object sender)
        {
            string[] strSndData = ((DirectCmdObject)((NumericUpDown)sender).Tag).Command[0].Split(new char[] { ',' });
            int target_no = -1;
            if (int.TryParse(strSndData[1], out target_no))
            {
                return target_no;
            }
            return -1;
        }

        /// <summary>
        /// Records which motor is being edited and its starting value when the editor gains focus.
        /// </summary>
        private void NumUpDown_Enter(object sender, EventArgs e)
        {
            int target = -1;
            if ((target = GetNumberFromTag(sender)) >= 0)
            {
                _target_no = target;
                UpdateStartVal(sender);
            }
        }
        /// <summary>
        /// An editor left with empty text gets its value's text back, then a move is queued.
        /// </summary>
        private void NumUpDown_Leave(object sender, EventArgs e)
        {
            if (((NumericUpDown)sender).Text == string.Empty)
            {
                ((NumericUpDown)sender).Text = ((NumericUpDown)sender).Value.ToString();
            }
            CheckCurrent(sender, e, "Leave");
        }
        /// <summary>
        /// Only the Enter key queues a move; other keys wait for Leave or a mouse release.
        /// </summary>
        private void NumUpDown_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                CheckCurrent(sender, e, "KeyUp");
            }
        }

        /// <summary>
        /// One-shot: the timer stops itself, then the queued editor's move is sent.
        /// </summary>
        private void tmrMoveCheck_Tick(object sender, EventArgs e)
        {
            tmrMoveCheck.Enabled = false;
            MoveAction(null);
        }

        /// <summary>
        /// Corrects a pose angle for one motor by removing its home offset and adding the whole
        /// part of its editor value, clamped to 0–180. An out-of-range motor index returns the
        /// angle unchanged.
        /// </summary>
        private int CalcMotorAngle(int target_value, int motor_index)
        {
            int dest = target_value;
            if (motor_index < 0 || _init_angle.Length <= motor_index)
            {
                return dest;
            }
            if (motor_index < 0 || udEdit.Length <= motor_index)
            {
                return dest;
            }
            if (SupportDecimalPoint)
            {
                // Tenths mode, home 923 and editor 2.3: 90 - 2 + 2 = 90. Whole degrees, home 95
                // and editor 5: 90 - 5 + 5 = 90.
                dest = target_value - (_init_angle[motor_index] / 10 - 90) + (int)udEdit[motor_index].Value;
            }
            else
            {
                dest = target_value - (_init_angle[motor_index] - 90) + (int)udEdit[motor_index].Value;
            }
            // Keeps the result inside 0–180, e.g. 0 - 3 + 0 becomes 0.
            if (dest < 0)
            {
                dest = 0;
            }
            else if (dest > 180)
            {
                dest = 180;
            }
            return dest;
        }

        /// <summary>
        /// Raised by user typing and also when SendGetOffsetPulseCommand writes a changed value
        /// into a box.
        /// </summary>
        private void OffsetPulse_TextChanged(object sender, EventArgs e)
        {
            bUpdate = true;
        }

        /// <summary>
        /// Sends pending changes like Exit but keeps the form open, then reads everything back so
        /// the editors and boxes show what the robot stored. The editors are left disabled
        /// afterwards, so All90 or a one-foot button must enable them again.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            if (bUpdate)
            {
                // Editors are disabled first so no edit can queue a move while the sends run.
                ControlEnableudtEdit(false);
                chkMicCheck.Checked = false;
                chkUSonicCheck.Checked = false;
                System.Windows.Forms.Application.DoEvents();
                SendAdjustCommand();
                SendMicRangeSettings();
                SendSetOffsetPulseCommand();
                // The read-back can change the offset boxes and mic editors, which may set bUpdate
                // again.
                ReloadRobotSettings();
                UpdateNumericUpDownControl();
                // Cleared last so that any bUpdate set by the read-back above is discarded.
                bUpdate = false;
            }
        }
        #endregion
    }
}
