/*
 * Central singleton that holds the desktop app's session state and ties its parts together: the
 * serial link to the robot, a local HTTP bridge started by StartSockServer, the Scratch process,
 * the per-level progress file Max.dat, the operation log and the help window. A robot command
 * travels from an HTTP GET path through AnalyzeCommand and ConvertCommand to Arduino.Send. Its
 * reply arrives in Arduino_OnReceiveCommResp, which wakes the waiting sender through the
 * _RespWaitCommand and _EvWaitCommand pair that _lock_arduinosend guards. Unsolicited
 * comma-separated telemetry arrives in Arduino_OnReceiveComm and is written into MelvivexResponse,
 * which /poll requests read back. Edition and LevelManageMethod should be set before Initialize,
 * and Initialize must run before anything touches Arduino. Destroy clears the singleton, so the
 * next Instance access builds a new object.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Management;

using Utility;
using SerialUtility;
using RN4020Comm;


namespace Melvivex
{
    /// <summary>
    /// Other code reaches this class only through Instance, because the constructor is protected;
    /// Dispose and the finalizer both end in Destroy.
    /// </summary>
    public class MelvivexMain : IDisposable
    {
        // ｸﾗｽｲﾝｽﾀﾝｽ
        private static MelvivexMain _Instance = null;

        /// <summary>
        /// Static colour constants that other forms can read; no member of this class uses them.
        /// </summary>
        public static Color BalloonForeColorBright = Color.FromArgb(200, 218, 222);
        public static Color BalloonForeColorDark = Color.FromArgb(85, 148, 165);
        public static Color BalloonBackColor = Color.FromArgb(7, 36, 66);
        public static Color TeacherBalloonBackColor = Color.FromArgb(255, 140, 0);

        #region 列挙型
        /// <summary>
        /// Reason code that CheckScratch and StartScratch leave in _errorScratch. Each call first
        /// resets it to NOERROR, so ErrorScratch describes only the latest call.
        /// </summary>
        public enum ERROR_SCRATCH : int
        {
            NOERROR = 0,
            NOT_FIND_PROJECT = 1,
            START_SCRATCH = 2,
            UPDATING_ADOBE_AIR = 3,
            ALREADY_START = 4,
        }
        /// <summary>
        /// InitializeLevelManage reads this (ByLevel turns on per-level overrides from settings).
        /// GetMaxStartableProgram and CheckStartableProgram also read it: with Sequential, every
        /// unit of a level below any level that has a Max.dat entry is open.
        /// </summary>
        public enum LevelManagementMethodType : int
        {
            None = 0,
            Free = 1,
            Sequential = 2,
            ByLevel = 3,
        }
        public enum MelvivexEdition : int
        {
            None = 0,
            Home = 1,
            School = 2,
        }
        public enum USER_PASSWORD_RESULT : int
        {
            None = 0,
            NoUserId = 1,
            NoPassword = 2,
            InvalidUserId = 3,
            InvalidPassword = 4,
            Valid = 999,
        }
        /// <summary>
        /// Per-level rule. Sequential opens every unit up to the stored number, Free opens only the
        /// exact stored unit, and None is what GetUnitManagementMethodType returns for a level with
        /// no entry.
        /// </summary>
        public enum UnitManagementMethodType : int
        {
            None = 0,
            Free = 1,
            Sequential = 2,
        }
        #endregion

        #region public ﾌﾟﾛﾊﾟﾃｨ
        private bool _disposed = false;
        public bool _local_mode = false;
        private bool _demo_mode = false;
        private bool _demo_progress = false;
        private bool _special_mode = false;
        private bool _local_help = false;
        private string _local_help_path = string.Empty;
        private MelvivexEdition _edition = MelvivexEdition.None;
        private int _startup_mode = 0;
        private frmMain _main_form = null;
        private CommonModels.CourseInfo.UnitInfo _CurrentCourse = default(CommonModels.CourseInfo.UnitInfo);

        private string _LastApiError = string.Empty;
        /// <summary>
        /// Holds the "teacher" entry that Initialize adds. CheckRequestComplete indexes it
        /// directly, so calling that before Initialize throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> _passwords = null;
        private string _UserId = string.Empty;
        private string _Password = string.Empty;
        private LocalStudentInfo _StudentInfo = null;
        private CommonModels.CourseInfo _CourseInfo = null;
        private List<LocalStudentInfo> _local_student_info_list = null;
        private LocalStudentInfo _current_local_student_info = null;
        /// <summary>
        /// An empty string means no path has been chosen yet; the LogPath getter then fills it from
        /// Program.LocalLogRoot on first read.
        /// </summary>
        private string _log_path = string.Empty;

        /// <summary>
        /// Created in Initialize. Most robot methods here dereference Arduino without a null check,
        /// so they need Initialize to have succeeded first.
        /// </summary>
        private CommArduino _Arduino = null;
        /// <summary>
        /// Non-null only between StartSockServer and StopSockServer. Arduino_OnReceiveComm uses
        /// this as one condition for raising the assist form's minute callback.
        /// </summary>
        private SockServer _Server = null;
        private string _current_window_name = string.Empty;
        private Form _HelpForm = null;
        private Utility.TransparentManager _manager = null;
        private MelvivexCmd _MelvivexCmd = null;
        private DateTime _SystemStartTime = default(DateTime);
        private DateTime _SystemEndTime = default(DateTime);
        private bool _try_connect = false;
        private Dictionary<string, VerInfo> _ver_info = null;




        /// <summary>
        /// Live robot state. Telemetry from Arduino_OnReceiveComm and CheckButtery is written here
        /// and returned to /poll clients by Reply. Its BusyBlock list records block names while the
        /// command layer waits for responses.
        /// </summary>
        private MelvivexResponse _MelvivexResp = new MelvivexResponse();
        /// <summary>
        /// Response slot for the single in-flight command. Senders clear it, then
        /// Arduino_OnReceiveCommResp replaces it with the received args before signalling, so a
        /// sender must read the field again after the wait instead of keeping the old reference.
        /// </summary>
        private CommReceiveEventArgs _RespWaitCommand = new CommReceiveEventArgs();
        /// <summary>
        /// Created for each send and disposed after the wait. Null means no sender is waiting; the
        /// response handler then only forwards the event and signals nothing.
        /// </summary>
        private AutoResetEvent _EvWaitCommand = null;
        private bool _ArduinoSendTimeout = false;
        private LevelManagementMethodType _LevelManageMethod = LevelManagementMethodType.None;
        private List<UnitManagementMethodType> _UnitManageByLevel = null;

        /// <summary>
        /// Busy flag exposed as ArduinoSending. ArduinoSend, CheckButtery and the robot-command
        /// branch of OnReceiveClient set it. CheckButtery and OnChangeMinute read it to skip work
        /// while a command is in flight. It is written outside _lock_arduinosend.
        /// </summary>
        private bool _ardionosend = false;
        /// <summary>
        /// Serialises ArduinoSend and the send block in OnReceiveClient, because both reuse the
        /// same _RespWaitCommand and _EvWaitCommand.
        /// </summary>
        private object _lock_arduinosend = new object();



        private string _robot_name = string.Empty;
        private string _company = string.Empty;
        /// <summary>
        /// Empty until GetRobotInfo runs, and "-.-.-" when the robot could not be queried.
        /// GetMotorPowerLevelRate treats both values as unknown and returns -1.
        /// </summary>
        private string _firmware_vertion = string.Empty;
        private string _last_mac_address = string.Empty;
        /// <summary>
        /// Set by GetMotorPowerLimit and CheckFirmVersion: 0 for firmware below 2.01, -1 when the
        /// #807 query fails, otherwise the value parsed from the robot. It selects the branch in
        /// GetMotorPowerLevelRateEx.
        /// </summary>
        private int _motorPowerLimit = 0;

        
        #region マイク値(BasicSound)関連追加パラメータ

        //抽出結果リリース時間デフォルト値[ms]
        private int[] _mic_sample = new int[5] ;
        private uint _mic_range = 15;
        private bool _mic_test = false;
        private int _mic_index = 0;
        /// <summary>
        /// Offset that UpdateMicValue uses only when MicValueReleaseTime is false. With the default
        /// 800, the scale range is 1023 - 800 = 223.
        /// </summary>
        private int _mic_release_time = 800;
        
        //抽出結果リリース時間ハードウェア設定拡張用
        private int _mic_release_time_value = 0;
        #endregion



        private string _scratch_project_path = string.Empty;
        private string _scratch_project_name = string.Empty;

        private List<StartableInfo> _StartableUnitInfo = null; // 開始可能単元リスト
        private ERROR_SCRATCH _errorScratch = ERROR_SCRATCH.NOERROR;
        /// <summary>
        /// StartScratch decides this value, and it selects the QuitScratch path: save-then-stop
        /// when true, plain stop when false.
        /// </summary>
        private bool _auto_saving = false;

        /// <summary>
        /// Empty by default. OutputOperationLog creates the directory if needed before appending
        /// the day's file.
        /// </summary>
        private string _OperationLogPath = string.Empty;


        public delegate void OnSendNotConnectedDelegate(string command);
        /// <summary>
        /// Called with the converted robot command when a robot request arrives while TryConnect is
        /// set or the serial port is closed, after the HTTP client has already been answered.
        /// </summary>
        private OnSendNotConnectedDelegate _on_send_not_connected = null;

        public delegate void OnChangeMinuteDelegate();
        /// <summary>
        /// Invoked by OnChangeMinute only when no connection attempt and no send is in progress.
        /// </summary>
        private OnChangeMinuteDelegate _on_change_minute_delegate = null;


        /// <summary>
        /// Shared by OutputOperationLog and ReadOperationLogFile so that a read never sees a
        /// half-written line from the same process.
        /// </summary>
        private object _LogOutputLockObject = new object();
        private bool _use_check_grammar = false;
        private bool _use_check_teacher = false;

        // モーター出力に影響のある値を設定
        private bool _mic_value_direct = true;
        /// <summary>
        /// Both mic flags are overwritten by CheckFirmVersion each time GetRobotInfo succeeds, so
        /// the defaults apply only until the first successful robot query.
        /// </summary>
        private bool _mic_value_release_time = true;
        #endregion
        #region プロパティ
        public bool LocalMode
        {
            get
            {
                return _local_mode;
            }
            set
            {
                _local_mode = value;
            }
        }
        public bool DemoMode
        {
            get
            {
                return _demo_mode;
            }
            set
            {
                _demo_mode = value;
            }
        }
        public bool DemoProgress
        {
            get
            {
                return _demo_progress;
            }
            set
            {
                _demo_progress = value;
            }
        }
        public bool SpecialMode
        {
            get
            {
                return _special_mode;
            }
            set
            {
                _special_mode = value;
            }
        }
        public bool LocalHelp
        {
            get
            {
                return _local_help;
            }
            set
            {
                _local_help = value;
            }
        }
        public string LocalHelpPath
        {
            get
            {
                return _local_help_path;
            }
            set
            {
                _local_help_path = value;
            }
        }
        public MelvivexEdition Edition
        {
            get
            {
                return _edition;
            }
            set
            {
                _edition = value;
            }
        }
        public int StartupMode
        {
            get
            {
                return _startup_mode;
            }
            set
            {
                _startup_mode = value;
            }
        }
        public frmMain MainForm
        {
            get
            {
                return _main_form;
            }
            set
            {
                _main_form = value;
            }
        }
        public CommonModels.CourseInfo.UnitInfo CurrentCourse
        {
            get
            {
                return _CurrentCourse;
            }
            set
            {
                _CurrentCourse = value;
            }
        }


        public string LastApiError
        {
            get
            {
                return _LastApiError;
            }
            set
            {
                _LastApiError = value;
            }
        }
        /// <summary>
        /// Created on first read, so callers never get null. Initialize clears it before adding the
        /// teacher entry.
        /// </summary>
        public Dictionary<string, string> Passwords
        {
            get
            {
                if (_passwords == null)
                {
                    _passwords = new Dictionary<string, string>();
                }
                return _passwords;
            }
        }

        /// <summary>
        /// The setter also copies the value to Log.UserId, so later log entries carry the current
        /// user without further calls.
        /// </summary>
        public string UserId
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return _UserId;
            }
            [System.Diagnostics.DebuggerHidden]
            set
            {
                _UserId = value;
                Log.UserId = _UserId;
            }
        }
        public string Password
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return _Password;
            }
            [System.Diagnostics.DebuggerHidden]
            set
            {
                _Password = value;
            }
        }
        public LocalStudentInfo Student
        {
            get
            {
                return _StudentInfo;
            }
            set
            {
                _StudentInfo = value;
            }
        }
        public CommonModels.CourseInfo Course
        {
            get
            {
                return _CourseInfo;
            }
            set
            {
                _CourseInfo = value;
            }
        }
        public List<LocalStudentInfo> LocalStudentInfoList
        {
            get
            {
                if (_local_student_info_list == null)
                {
                    _local_student_info_list = new List<LocalStudentInfo>();
                }
                return _local_student_info_list;
            }
        }
        public LocalStudentInfo CurrentLocalStudentInfo
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return _current_local_student_info;
            }
            [System.Diagnostics.DebuggerHidden]
            set
            {
                _current_local_student_info = value;
            }
        }
        /// <summary>
        /// The default is resolved lazily on first read; setting an empty string makes the next
        /// read rebuild it from Program.LocalLogRoot.
        /// </summary>
        public string LogPath
        {
            get
            {
                if (_log_path == string.Empty)
                {
                    _log_path = System.IO.Path.Combine(Program.LocalLogRoot, "Log");
                }
                return _log_path;
            }
            set
            {
                _log_path = value;
            }
        }
        /// <summary>
        /// Lazily creates the singleton on first access. After Destroy has nulled _Instance, this
        /// yields a new object whose fields are back at their defaults.
        /// </summary>
        public static MelvivexMain Instance
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                if (_Instance == null)
                {
                    _Instance = new MelvivexMain();
                }
                return _Instance;
            }
        }
        public CommArduino Arduino
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return _Arduino;
            }
            [System.Diagnostics.DebuggerHidden]
            protected set
            {
                _Arduino = value;
            }
        }
        public SockServer Server
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return _Server;
            }
            [System.Diagnostics.DebuggerHidden]
            protected set
            {
                _Server = value;
            }
        }
        /// <summary>
        /// Stored in lower case so comparisons elsewhere need not care about case. Assigning null
        /// throws NullReferenceException from ToLower.
        /// </summary>
        public string CurrentWindowName
        {
            get
            {
                return _current_window_name;
            }
            set
            {
                _current_window_name = value.ToLower();
            }
        }
        public Form HelpForm
        {
            get
            {
                return _HelpForm;
            }
            set
            {
                _HelpForm = value;
            }
        }
        /// <summary>
        /// Created on first read with the Scratch executable as its target. Dispose(true),
        /// StartScratch and SaveAndQuitScratch all go through this getter.
        /// </summary>
        public Utility.TransparentManager TransparentManager
        {
            get
            {
                if (_manager == null)
                {
                    _manager = new Utility.TransparentManager();
                    _manager.TargetName = "Scratch 2.exe";
                }
                return _manager;
            }
        }
        public MelvivexResponse MelvivexResponse
        {
            get
            {
                return _MelvivexResp;
            }
        }
        public DateTime SystemStartTime
        {
            get
            {
                return _SystemStartTime;
            }
            set
            {
                _SystemStartTime = value;
            }
        }
        public DateTime SystemEndTime
        {
            get
            {
                return _SystemEndTime;
            }
            set
            {
                _SystemEndTime = value;
            }
        }
        public bool TryConnect
        {
            get
            {
                return _try_connect;
            }
            set
            {
                _try_connect = value;
            }
        }
        public Dictionary<string, VerInfo> VerInfoItem
        {
            get
            {
                if (_ver_info == null)
                {
                    _ver_info = new Dictionary<string, VerInfo>();
                }
                return _ver_info;
            }
        }
        /// <summary>
        /// The setter calls OnTimeoutProc only on a false-to-true change. Senders reset the flag to
        /// false before each command, so every timeout is logged once.
        /// </summary>
        public bool ArduinoSendTimeout
        {
            get
            {
                return _ArduinoSendTimeout;
            }
            protected set
            {
                if (value == true && value != _ArduinoSendTimeout)
                {
                    OnTimeoutProc();
                }
                _ArduinoSendTimeout = value;
            }
        }
        public LevelManagementMethodType LevelManageMethod
        {
            get
            {
                return _LevelManageMethod;
            }
            set
            {
                _LevelManageMethod = value;
            }
        }
        /// <summary>
        /// After InitializeLevelManage it holds four entries, with index 0 for level 1. It is read
        /// only through GetUnitManagementMethodType.
        /// </summary>
        public List<UnitManagementMethodType> UnitManageByLevel
        {
            get
            {
                if (_UnitManageByLevel == null)
                {
                    _UnitManageByLevel = new List<UnitManagementMethodType>();
                }
                return _UnitManageByLevel;
            }
        }
        /// <summary>
        /// Read-only view of _ardionosend; true while a robot command is being sent or awaited.
        /// </summary>
        public bool ArduinoSending
        {
            get
            {
                return _ardionosend;
            }
        }
        public string RobotName
        {
            get
            {
                return _robot_name;
            }
            protected set
            {
                _robot_name = value;
            }
        }
        public string Company
        {
            get
            {
                return _company;
            }
            protected set
            {
                _company = value;
            }
        }
        public string FirmwareVersion
        {
            get
            {
                return _firmware_vertion;
            }
            protected set
            {
                _firmware_vertion = value;
            }
        }
        public string LastMacAddress
        {
            get
            {
                return _last_mac_address;
            }
            set
            {
                _last_mac_address = value;
            }
        }
        public int MotorPowerLimit
        {
            get
            {
                return _motorPowerLimit;
            }
            set
            {
                _motorPowerLimit = value;
            }
        }

		#region マイク値(BasicSound)更新機能を拡張
       public uint MicRange
       {
            get
            {
                return _mic_range;
            }
            set
            {
                _mic_range = value;
            }
        }
        public bool MicTest
        {
            get
            {
                return _mic_test;
            }
            set
            {
                _mic_test = value;
            }
        }
        public int MicReleaseTime
        {
            get
            {
                return _mic_release_time;
            }
            set
            {
                _mic_release_time = value;
            }
        }
        int AverageMicSample()
        {
            long ave_work = 0;
            for (int mi = 0; mi < _mic_sample.Length; mi++)
            {
                ave_work += _mic_sample[mi];
            }
            return (int)((double)ave_work / (double)_mic_sample.Length); 
        }
        
        /// <summary>
        /// Turns the raw microphone reading from telemetry into MelvivexResponse.Mic. With
        /// MicValueDirect false, the raw value passes through unchanged. Otherwise an offset is
        /// subtracted and the rest is scaled to a percentage of the span above it. For example,
        /// offset 500 and reading 700 give 200 / 523 * 100 = 38.2, stored as 38. Readings at or
        /// below the offset give 0.
        /// </summary>
        void UpdateMicValue(int mic_value)
        {
            if(MicValueDirect)
            {
                // 指定時間の保持有無確認
                int release_time = 500;
                if(!MicValueReleaseTime)
                {
                    release_time = MicReleaseTime;
                }
                else
                {
                    // 保持時間が長いときは電池が減るため、初期値固定
                    release_time = 500;
                }

                // A reading of exactly 1023 maps to 100. With the 800 offset, reading 900 gives
                // (900 - 800) / 223 * 100 = 44.8, which truncates to 44.
                int mic_range = (1023 - release_time);
                int mic_index = (mic_value - release_time);
                if (mic_index < 0)
                {
                    mic_index = 0;
                }
                MelvivexResponse.Mic = (int)((double)mic_index / ((double)mic_range) * 100);
            }
            else
            {
                // 値はそのまま
                MelvivexResponse.Mic = mic_value;
            }
            if (_mic_sample.Length <= _mic_index)
            {
                _mic_index = 0;
            }
        }



        int MicReleaseTimeValue
        {
            get
            {
                return _mic_release_time_value;
            }
            set
            {
                _mic_release_time_value = value;
            }
        }
        /// <summary>
        /// Stores the level converted to milliseconds via ConvertMicReleaseTime.
        /// </summary>
        public void SetMicReleaseTime(int level)
        {
            MicReleaseTimeValue = ConvertMicReleaseTime(level);
        }
        /// <summary>
        /// Turns a level into milliseconds at 100 ms per level, clamped to 100..1000. Level 3 gives
        /// 300, level 0 or a negative level gives 100, and level 15 gives 1000.
        /// </summary>
        public int ConvertMicReleaseTime(int level)
        {
            int result = 0;
            result = level * 100;
            if (result <= 100)
            {
                result = 100;
            }
            if (1000 <= result)
            {
                result = 1000;
            }
            return result;
        }
        /// <summary>
        /// Inverse of ConvertMicReleaseTime. It divides by 100, truncates and clamps to 1..10. For
        /// example 350 gives 3, 50 gives 1 and 1500 gives 10, so level 4 round-trips through 400
        /// back to 4.
        /// </summary>
        public int ConvertMicReleaseTimeToLevel(int val)
        {
            int level = 0;
            level = (int)((double)val / 100.0);
            if (level <= 1)
            {
                level = 1;
            }
            if (10 <= level)
            {
                level = 10;
            }
            return level;
        }
#endregion

        #endregion

        #region コンストラクタ/デストラクタ
        protected MelvivexMain()
        {
        }

        /// <summary>
        /// Finalizer path. Destroy still runs here, so Scratch, the operation log, the serial link
        /// and the server are shut down even when Dispose was never called.
        /// </summary>
        ~MelvivexMain()
        {
            Dispose(false);
        }
        /// <summary>
        /// 
        /// </summary>
        public void Dispose()
        {
            // Explicit disposal. It also releases the transparent-window manager before Destroy.
            Dispose(true);
        }

        #region Dispose処理
        /// <summary>
        /// Dispose処理
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            // _disposed keeps Destroy from running twice on the same object. Calling Destroy
            // directly does not set this flag, so a later Dispose runs Destroy again.
            if (!_disposed)
            {
                if (disposing)
                {
                    if (TransparentManager != null)
                    {
                        TransparentManager.Dispose();
                    }
                }

                // プロパティの解放処理
                Destroy();

                _disposed = true;
            }
        }
        #endregion
        #endregion

        #region 初期化/解放
        /// <summary>
        /// ｱﾌﾟﾘｹｰｼｮﾝの初期化処理
        /// </summary>
        /// <returns>初期化結果 [True: 成功, False: 失敗]</returns>
        public bool Initialize()
        {
            // Returns false only when the serial layer fails to initialise; every later step runs
            // unconditionally. Edition and LevelManageMethod are read below, so they must be set
            // before this call.
            _Arduino = new CommArduino();
            if (!_Arduino.Initialize())
            {
                return false;
            }

            // Two separate streams: OnReceiveComm carries unsolicited telemetry lines, while
            // OnReceiveCommResp carries command replies that wake a waiting sender.
            _Arduino.OnReceiveComm += new CommArduino.ReceiveCommDelegate(Arduino_OnReceiveComm);
            _Arduino.OnReceiveCommResp += new CommArduino.ReceiveCommRespDelegate(Arduino_OnReceiveCommResp);

            // ログ開始
            OperationLog.Start(string.Empty);

            // AllWaitBlock is switched on right after Initialize. The command layer's WaitBlock
            // setting then decides in OnReceiveClient whether blocks are tracked in BusyBlock.
            _MelvivexCmd = new MelvivexCmd();
            if (_MelvivexCmd != null)
            {
                _MelvivexCmd.Initialize();
                _MelvivexCmd.AllWaitBlock = true;
            }
            LocalStudentInfo student = new LocalStudentInfo();
            CommonModels.CourseInfo course = new CommonModels.CourseInfo();
            Student = student;
            Course = course;

            // Project folders are fixed relative to the executable's folder. The user data root is
            // passed to UserManager separately.
            ProjectFile.PathDefault = System.IO.Path.Combine(Application.StartupPath, "Scratch");
            ProjectFile.PathIcon = System.IO.Path.Combine(Application.StartupPath, "Icon");
            ProjectFile.PathWork = System.IO.Path.Combine(Application.StartupPath, "Work");
            ProjectFile.PathAnswer = System.IO.Path.Combine(Application.StartupPath, "Answer");
            UserManager.Instance.SetProjectPath(Program.LocalAppDataRoot);

            // The per-user data folder in Documents is created only for the Home edition; School
            // never creates it here.
            ProjectFile.PathMe = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MelvivexDatas");
            if (Instance.Edition == MelvivexMain.MelvivexEdition.Home)
            {
                if (false == Directory.Exists(ProjectFile.PathMe))
                {
                    Directory.CreateDirectory(ProjectFile.PathMe);
                }
            }
            
            // Clearing first keeps a second Initialize from throwing ArgumentException on a
            // duplicate "teacher" key. The teacher password is taken from the client manager's
            // ClientId.
            Passwords.Clear();
            string teacher_password = string.Empty;
            teacher_password = MelvivexClientManager.Instance.ClientId;
            Passwords.Add("teacher", teacher_password);

            // Only the School edition builds the per-level unit rules. For Home the list stays
            // empty, so GetUnitManagementMethodType returns None for every level.
            if (Instance.Edition == MelvivexEdition.School)
            {
                InitializeLevelManage();
            }


            return true;
        }
        /// <summary>
        /// ｱﾌﾟﾘｹｰｼｮﾝの解放処理
        /// </summary>
        public void Destroy()
        {
            // Shuts down in a fixed order: Scratch, then the operation log, then the robot link,
            // then the HTTP bridge. Finally it drops the singleton so Instance builds a new one
            // next time.
            Scratch.Stop();
            // ログ停止
            OperationLog.Stop();
            if (_Arduino != null)
            {
                _Arduino.Disconnect();
            }

            StopSockServer();

            _Instance = null;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool InitializeLevelManage()
        {
            // Rebuilds four per-level entries (levels 1 to 4) from application settings. Each
            // level takes the global UnitManageMethod unless LevelManageMethod is ByLevel and the
            // matching comma field parses. Example: global 1 with "2,1,x" gives Sequential, Free,
            // then Free for the unparsable third field and Free for the missing fourth.
            Instance.UnitManageByLevel.Clear();

            int UnitManageMethod = Properties.Settings.Default.UnitManageMethod;
            string[] UnitManageByLevel = Properties.Settings.Default.UnitManageByLevel.Split(',');

            // The bound 3 is inclusive, so exactly four entries are added whatever the length of
            // the settings string.
            for (int level_index = 0; level_index <= 3; level_index++)
            {
                int tmp_manage_method = 0;
                UnitManagementMethodType _manage_method = (UnitManagementMethodType)UnitManageMethod;
                if (Instance.LevelManageMethod == LevelManagementMethodType.ByLevel && level_index < UnitManageByLevel.Length && int.TryParse(UnitManageByLevel[level_index], out tmp_manage_method))
                {
                    _manage_method = (UnitManagementMethodType)tmp_manage_method;
                }

                Instance.UnitManageByLevel.Add(_manage_method);
            }
            return true;
        }
        #endregion

        #region Qumcumﾊｰﾄﾞｳｪｱ制御
        /// <summary>
        /// 
        /// </summary>
        /// <param name="rip_value"></param>
        void SetRipValue(int rip_value)
        {
            // Stores the distance field from telemetry unchanged.
            MelvivexResponse.Rip = rip_value;
        }

        #endregion

        #region Qumcum制御
        /// <summary>
        /// ﾛﾎﾞｯﾄの制御値受信時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Arduino_OnReceiveComm(object sender, CommReceiveEventArgs e)
        {
            // Parses one comma-separated telemetry line by position. Field 1 goes to SetRipValue,
            // field 2 to UpdateMicValue, fields 4 to 10 to SvPos[0..6], field 12 to
            // MotorPowerLevel and field 13 to MotorPower; fields 0, 3 and 11 are ignored. A field
            // that is missing or does not parse leaves the previous value in place, and any
            // exception is logged instead of propagating into the serial layer.
            int ival = 0;
            int index = 0;

            // 受け取ったデータをスプリット
            string recvdata = e.ReceivedData;
            try
            {
                // コンマ区切りの応答値を取り出す
                string[] vals = recvdata.Split(',');
                // [超音波値]を整数として取り出す
                if (2 <= vals.Length)
                {
                    if (int.TryParse(vals[1], out ival))
                    {
                        SetRipValue(ival);
                    }
                }
                // [マイク値]を整数として取り出す
                if (3 <= vals.Length)
                {
                    if (int.TryParse(vals[2], out ival))
                    {
                        UpdateMicValue(ival);
                    }
                }

                // index + 1 <= Length is the bounds check for vals[index]. A 9-field line
                // therefore fills SvPos[0..4] and leaves SvPos[5] and SvPos[6] unchanged.
                for (index = 4; index < 4 + 7; index++)
                {
                    if (index + 1 <= vals.Length)
                    {
                        if (int.TryParse(vals[index], out ival))
                        {
                            this.MelvivexResponse.SvPos[index - 4] = ival;
                        }
                    }
                }

                // バッテリー値[mv]を取り出す
                bool is_change = false;
                // Field 12 is the same battery field that CheckButtery reads from the #142 reply,
                // so both paths keep MotorPowerLevel current.
                if (13 <= vals.Length)
                {
                    if (int.TryParse(vals[12], out ival))
                    {
                        if (this.MelvivexResponse.MotorPowerLevel != ival)
                        {
                            is_change = true;
                        }
                        is_change = true;
                        this.MelvivexResponse.MotorPowerLevel = ival;
                    }
                }
                if (14 <= vals.Length)
                {
                    if (int.TryParse(vals[13], out ival))
                    {
                        this.MelvivexResponse.MotorPower = ival;
                    }
                }


                Program.InfoLog("Arduino_OnReceiveComm", "e.ReceivedData=\"{0}\"", recvdata);
            }
            catch (System.Exception ex)
            {
                Program.ExceptionLog("Arduino_OnReceiveComm", ex, string.Empty);
            }

            // The assist form's minute callback fires on a telemetry line only while the main form
            // and its assist panel exist, the HTTP bridge is running, and RobotStart is null.
            if (Instance.MainForm != null)
            {
                if (Instance.MainForm.Assist != null)
                {
                    if (_Server != null)
                    {
                        if (Instance.MainForm.RobotStart == null)
                        {
                            Instance.MainForm.Assist.OnChangeMinute();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ﾛﾎﾞｯﾄへのｺﾏﾝﾄﾞ送信処理
        /// </summary>
        /// <param name="cmd">制御ｺﾏﾝﾄﾞ</param>
        /// <param name="wait">待機ﾀｲﾑ</param>
        /// <param name="e">ﾚｽﾎﾟﾝｽ出力値</param>
        /// <param name="timeout_err"></param>
        /// <returns></returns>
        public bool ArduinoSend(string cmd, int wait, out CommReceiveEventArgs e, bool timeout_err = true, bool force_send = false)
        {
            // Sends one command and blocks for up to wait milliseconds for its reply. It returns
            // true only when a reply arrives in time, and e then holds that reply. A failed send
            // or a timeout returns false. On a timeout, ArduinoSendTimeout is raised only when
            // timeout_err is true, which lets CheckDisconnect tell a timeout apart from a send
            // failure.
            bool ret = true;
            // While a connection attempt is in progress (TryConnect), ordinary sends return false
            // at once with an empty response. force_send bypasses this gate.
            if (force_send == false)
            {
                if (Instance.TryConnect)
                {
                    e = new CommReceiveEventArgs();
                    e.Clear();
                    return false;
                }
            }

            lock (_lock_arduinosend)
            {
                _ardionosend = true;
                Program.DebugLog("ArduinoSend", "cmd=\"{0}\"", cmd.Replace("\r", ""));

                // Clearing the timeout flag first lets the next timeout count as a new
                // false-to-true change, so OnTimeoutProc logs it.
                ArduinoSendTimeout = false;
                _RespWaitCommand.Clear();

                // ﾚｽﾎﾟﾝｽ出力値をｾｯﾄ
                e = _RespWaitCommand;

                // The event is created before Send, so a reply that arrives immediately after the
                // write still finds a waiter to signal.
                _EvWaitCommand = new AutoResetEvent(false);

                // With an empty command nothing is written; the method just waits for the next
                // reply event to arrive within wait.
                if (!string.IsNullOrEmpty(cmd))
                {
                    ret = Arduino.Send(cmd);

                    if (ret == false)
                    {
                        if (_EvWaitCommand != null)
                        {
                            _EvWaitCommand.Dispose();
                            _EvWaitCommand = null;
                        }
                        _ardionosend = false;
                        return ret;
                    }
                }

                if (_EvWaitCommand == null)
                {
                    _ardionosend = false;
                    return false;
                }

                // Blocks the calling thread, often the UI thread, for up to wait ms; the reply
                // handler runs on the serial layer's thread and signals this event.
                ret = _EvWaitCommand.WaitOne(wait);
                if (ret == true)
                {
                    // Read the field again: the reply handler replaced _RespWaitCommand with its
                    // own args object, so the instance handed out before the wait is not the one
                    // holding the reply.
                    e = _RespWaitCommand;

                    Program.DebugLog("ArduinoSend", "recv=[{0}]", _RespWaitCommand.ReceivedData.Replace("\r", ""));
                }
                else
                {
                    // Callers that treat silence as normal pass timeout_err false, which leaves
                    // ArduinoSendTimeout false and skips the error log.
                    if (timeout_err == true)
                    {
                        ArduinoSendTimeout = true;

                        Program.ErrorLog("ArduinoSend", "no response timeout error [{0}]msec", wait);
                    }
                }

                if (_EvWaitCommand != null)
                {
                    _EvWaitCommand.Dispose();
                    _EvWaitCommand = null;
                }
            }
            // Also cleared on the early-return paths inside the lock, so ArduinoSending does not
            // stay true after a failed write.
            _ardionosend = false;

            return ret;
        }

        /// <summary>
        /// ﾛﾎﾞｯﾄへのｺﾏﾝﾄﾞ送信ﾚｽﾎﾟﾝｽ受信時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Arduino_OnReceiveCommResp(object sender, CommReceiveEventArgs e)
        {
            // Raises the public OnReceiveCommResp event for every reply, whether or not a sender
            // is waiting.
            if (OnReceiveCommResp != null)
            {
                OnReceiveCommResp(sender, e);
            }

            // The sender may time out and dispose the event meanwhile, so one copy is used.
            AutoResetEvent ev_wait = _EvWaitCommand;
            if (ev_wait != null)
            {
                // The reply must be stored before Set; the waiting thread reads _RespWaitCommand
                // as soon as WaitOne returns. ObjectDisposedException is swallowed because the
                // sender may already have given up and disposed the event.
                _RespWaitCommand = e;
                try
                {
                    ev_wait.Set();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// ﾀｲﾑｱｳﾄ時の処理
        /// </summary>
        /// <returns></returns>
        private void OnTimeoutProc()
        {
            // Timeouts during a connection attempt are expected, so they are logged only when
            // TryConnect is false.
            if (!TryConnect)
            {
                Program.ErrorLog("OnTimeoutProc", "Detect timeout");
            }
        }

        /// <summary>
        /// ﾛﾎﾞｯﾄの再接続ﾎﾞﾀﾝ押下時処理
        /// </summary>
        /// <param name="owner"></param>
        /// 
        public void ReconnectProc(Form owner)
        {
            // Reconnects the serial link and reports the result in a dialog owned by owner. Both
            // outcomes are passed to MainForm.OnConnectArduino so the main form can update its
            // connection display.
            string message = string.Empty;
            if (Instance.Arduino.Reconnect() == false)
            {
                message = "Qumcumと接続できませんでした\r\n電源が入っているか確認してください";
                Instance.MainForm.OnConnectArduino(false);
                Program.ShowWarning(owner, message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            message = "Qumcumと接続しました";
            if (Instance.MainForm != null)
            {
                Instance.MainForm.OnConnectArduino(true);
            }
            Program.ShowMessageBox(owner, message, "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }



        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public int GetMotorPowerLevelRateEx()
        {
            // Turns the raw battery reading into 0..100 against a window set by MotorPowerLimit.
            // Up to 500: window starts at limit + 150 and is 150 wide; limit 400 and reading 625
            // give 75 / 150 = 50. From 600: window starts at limit - 50 and is 93 wide; limit 620
            // and reading 616 give 46 / 93 = 49. Between: window starts at the limit and ends at
            // 590; limit 550 and reading 570 give 20 / 40 = 50.
            int motor_max = 590 -MotorPowerLimit;
            int motor_value = this.MelvivexResponse.MotorPowerLevel - MotorPowerLimit;
            if(MotorPowerLimit <= 500)
            {
                int motor_rate_min = MotorPowerLimit + 150;
                motor_max = motor_rate_min - MotorPowerLimit;
                motor_value = this.MelvivexResponse.MotorPowerLevel - motor_rate_min;
            }
            else if(600 <= MotorPowerLimit)
            {
                int motor_rate_min = MotorPowerLimit - 50;
                motor_max = motor_rate_min + 143 - MotorPowerLimit;
                motor_value = this.MelvivexResponse.MotorPowerLevel - motor_rate_min;
            }
            // Readings at or below the window start give 0 and readings at or past its end give
            // 100, so the result always stays within 0..100.
            if (motor_value <= 0)
            {
                return 0;
            }
            if(motor_max <= motor_value)
            {
                return 100;
            }
            int val = (int)(((double)(motor_value) / (double)(motor_max))*100);
            return val;
        }
        /// <summary>
        /// Returns -1 while the firmware version is unknown. When the firmware compared with 2.01
        /// reports NewerA or Same, the windowed percentage from GetMotorPowerLevelRateEx is
        /// returned; otherwise the raw MotorPowerLevel is returned as is.
        /// </summary>
        public int GetMotorPowerLevelRate()
        {
            int ret = 0;
            string firm_ver = Instance.FirmwareVersion;
            if (firm_ver == string.Empty || firm_ver == "-.-.-")
            {
                return -1;
            }
            Utility.VersionCheck _check = new Utility.VersionCheck(new Utility.VersionData(firm_ver), new VersionData("2.01"));
            Utility.VersionCheck.CheckResult ret_val = _check.Check();
            if(ret_val == VersionCheck.CheckResult.NewerA || ret_val == VersionCheck.CheckResult.Same)
            {
                ret = GetMotorPowerLevelRateEx();
            }
            else
            {
                ret = this.MelvivexResponse.MotorPowerLevel;
            }
            return ret;
        }
        /// <summary>
        /// Queries the battery level with #142, waiting up to 3 s. It returns false without sending
        /// when the port is closed or another command is in flight. True means field 12 of the
        /// reply parsed and was stored in MotorPowerLevel.
        /// </summary>
        public bool CheckButtery()
        {
            bool ret = false;
            if (Arduino.IsOpen() == false)
            {
                return false;
            }
            if (ArduinoSending == true)
            {
                return false;
            }
            // Setting the busy flag here, before ArduinoSend, keeps OnChangeMinute from starting
            // its own work during the query.
            _ardionosend = true;
            CommReceiveEventArgs commData;
            string request = string.Empty;
            request = "#142\r";

            if (Instance.ArduinoSend(request, 3000, out commData) == true)
            {
                string[] cmd_ret_list = commData.ReceivedData.Split(',');

                if (13 <= cmd_ret_list.Length)
                {
                    int ret_val = 0;
                    if (int.TryParse(cmd_ret_list[12], out ret_val) == true)
                    {
                        this.MelvivexResponse.MotorPowerLevel = ret_val;
                        ret = true;
                    }
                }
            }
            _ardionosend = false;

            return ret;
        }
        /// <summary>
        /// Returns true when the battery rate is at least 50%. An unknown rate (-1) is treated as 0
        /// and so always warns. In demo mode the user may choose to continue. Otherwise a
        /// teacher-call notice is shown, with wording that depends on the edition, and the result
        /// is false. Example: rate 42 makes a School user see the call-teacher notice and get
        /// false.
        /// </summary>
        public bool CheckAndWarning(Form frm)
        {
            int motor_power_limit = 50;
            int motor_power_rate = 0;
            motor_power_rate = Instance.GetMotorPowerLevelRate();
            if (motor_power_rate < 0 )
            {
                motor_power_rate = 0;
            }
            if (motor_power_rate < motor_power_limit)
            {
                int motor_limit = 30;
                if (Instance.DemoMode)
                {
                    if (Program.ShowMessageBox(frm, "電池の残りが " + motor_power_rate + "% です。\r\n" + motor_limit + "% より少ないとモーターが動かなくなります。\r\nつづけますか？", "けいこく", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                    {
                        return false;
                    }
                }
                else
                {
                    if (Instance.Edition == MelvivexMain.MelvivexEdition.School)
                    {
                        Program.ShowTeacherCall(frm, "電池の残りが " + motor_power_rate + "% です。\r\n先生を呼んでね。", "けいこく", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        Program.ShowTeacherCall(frm, "電池の残りが " + motor_power_rate + "% です。\r\n電池を交換してね。", "けいこく", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// ﾛﾎﾞｯﾄとの通信が切断されているか確認
        /// 
        ///     a. #800応答
        ///     b.a.において、通信切断があるか
        ///       b-1 なし => False(切断していない)
        ///       b-2 あり => True(切断されている)
        /// </summary>
        /// <returns>[True: 通信が切断している, False: 通信が切断されていない]</returns>
        public bool CheckDisconnect()
        {
            // The robot link is disconnected in the finally block after every check, whether or
            // not it answered, so callers must reconnect afterwards. Only a real timeout on the
            // #800 probe within 400 ms counts as disconnected. Send failures, the TryConnect gate
            // and exceptions all report false.
            bool ret = false;
            try
            {
                // a. #800応答
                string request = "#800";
                CommReceiveEventArgs commData;
                // b. a.において、通信切断があるか
                if (ArduinoSend(request, 400, out commData) == true)
                {
                    // b-1 なし => 通信切断していない
                    ret = false;
                }
                else if (ArduinoSendTimeout == false)
                {
                    // b-1 なし => 通信切断していない
                    ret = false;
                }
                else
                {
                    // b-2 あり => 通信切断している
                    ret = true;
                }
            }
            catch (System.Exception ex)
            {
                Program.ExceptionLog("CheckDisconnect", ex);
                ret = false;
            }
            finally
            {
                // 一旦切断する
                Arduino.Disconnect();
            }
            return ret;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="input"></param>
        /// <param name="in_min"></param>
        /// <param name="in_max"></param>
        /// <param name="out_min"></param>
        /// <param name="out_max"></param>
        /// <returns></returns>
        public static int map(int input, int in_min, int in_max, int out_min, int out_max)
        {
            // Linear rescale in the style of the Arduino map function; the product is truncated
            // toward zero before out_min is added. Example: map(512, 0, 1023, 0, 100) uses scale
            // 100 / 1023, so 512 * 0.0977 = 50.05 and the result is 50.
            int input_diff = in_max - in_min;
            int out_diff = out_max - out_min;
            double scale = 0;
            scale = ((double)out_diff) / ((double)input_diff);
            return (int)(((input - in_min) * scale)) + out_min;
        }

        /// <summary>
        /// 単元の管理方法を取得
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public UnitManagementMethodType GetUnitManagementMethodType(int level)
        {
            // level is 1-based, so level 1 reads index 0. Any level past the list, such as 5 after
            // InitializeLevelManage, yields None.
            UnitManagementMethodType manage_method = UnitManagementMethodType.None;

            if ((level - 1) < UnitManageByLevel.Count)
            {
                manage_method = UnitManageByLevel[level - 1];
            }
            return manage_method;
        }


        /// <summary>
        /// 開始可能単元情報
        /// </summary>
        private List<StartableInfo> StartableUnitInfo
        {
            get
            {
                if (_StartableUnitInfo == null)
                {
                    _StartableUnitInfo = new List<StartableInfo>();
                }
                return _StartableUnitInfo;
            }
        }

        /// <summary>
        /// レベル別最大実行可能単元ファイルのパスを取得
        /// </summary>
        /// <returns></returns>
        public string GetMaxDatFilePath()
        {
            // Max.dat sits next to the executable, so all users on a machine share one progress
            // file. UpdateStartableProgram copies it into the user's archive folder after each
            // write.
            return System.IO.Path.Combine(Application.StartupPath, "Max.dat");
        }

        /// <summary>
        /// レベル別最大実行可能単元を生成
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public bool RecreateStartableUnitNo(string userid)
        {
            // Reloads the startable list from Max.dat. A missing file is seeded with "1,0" for
            // School; other editions return true with an empty list. Each line is "level,unit". An
            // unparsable level or unit skips the line. A line with only a level keeps unit 0, so
            // "3" becomes (3,0). Empty lines fail the level parse and are skipped. Any I/O error
            // returns false.
            bool ret = false;

            try
            {
                StartableUnitInfo.Clear();

                // テキストを読み込んでリストに格納

                string FILE_NAME = GetMaxDatFilePath();

                if (false == System.IO.File.Exists(FILE_NAME))
                {
                    if (Instance.Edition == MelvivexEdition.School)
                    {
                        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(FILE_NAME, false, System.Text.Encoding.UTF8))
                        {
                            sw.Write("1,0\r\n");
                            sw.Close();
                        }
                    }
                    else
                    {
                        return true;
                    }
                }

                string max_list = string.Empty;
                using (System.IO.StreamReader sr = new System.IO.StreamReader(FILE_NAME, System.Text.Encoding.GetEncoding("Shift_JIS")))
                {
                    max_list = sr.ReadToEnd();
                    sr.Close();
                }

                // Carriage returns are removed first, so files written with either CRLF or LF line
                // endings split the same way.
                string[] lines = max_list.Replace("\r", "").Split('\n');
                foreach (string line in lines)
                {
                    int iLevel = 0;
                    int iUnitNo = 0;
                    StartableInfo startable_info = null;
                    try
                    {
                        string[] cols = line.Split(',');
                        if (cols.Length == 0)
                        {
                            continue;
                        }
                        if (1 <= cols.Length)
                        {
                            if (int.TryParse(cols[0], out iLevel) == false)
                            {
                                continue;
                            }
                        }
                        if (2 <= cols.Length)
                        {
                            if (int.TryParse(cols[1], out iUnitNo) == false)
                            {
                                continue;
                            }
                        }

                        startable_info = new StartableInfo(iLevel, iUnitNo);
                    }
                    catch (System.Exception ex)
                    {
                        Program.ExceptionLog("RecreateStartableUnitNo", ex, string.Empty);
                    }
                    if (startable_info != null)
                    {
                        // 同一レベルのデータはスルー
                        if (StartableUnitInfo.Contains(startable_info) == false)
                        {
                            StartableUnitInfo.Add(startable_info);
                        }
                    }
                }
                ret = true;
            }
            catch (System.Exception ex)
            {
                Program.ExceptionLog("RecreateStartableUnitNo", ex, string.Empty);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// レベル別最大実行可能単元を取得
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public int GetMaxStartableProgram(int level)
        {
            // With Sequential level management, any entry for a higher level returns int.MaxValue,
            // which means every unit of this level is open. Otherwise, under Sequential unit
            // management, the result is the highest stored unit for this level; entries (1,3) and
            // (1,5) give 5 for level 1. Under Free management, or with no entry, the result is 0.
            int max_unit_num = 0;

            UnitManagementMethodType manage_method = GetUnitManagementMethodType(level);

            foreach (StartableInfo startable_info in StartableUnitInfo)
            {
                if (this.LevelManageMethod == LevelManagementMethodType.Sequential)
                {
                    if (level < startable_info.Level)
                    {
                        max_unit_num = int.MaxValue;
                        break;
                    }
                }

                if (startable_info.Level == level)
                {
                    if (manage_method == UnitManagementMethodType.Sequential)
                    {
                        if (max_unit_num < startable_info.UnitNo)
                        {
                            max_unit_num = startable_info.UnitNo;
                        }
                    }
                }
            }
            return max_unit_num;
        }

        /// <summary>
        /// 開始可能単元かを確認
        /// </summary>
        /// <param name="level"></param>
        /// <param name="unit_no"></param>
        /// <returns></returns>
        public bool CheckStartableProgram(int level, int unit_no)
        {
            // Level 9 always passes without looking at Max.dat. Otherwise a Sequential level
            // accepts any unit at or below a stored number, so entry (2,4) opens units 1 to 4 but
            // not 5. A Free level accepts only an exact match. With Sequential level management,
            // any entry for a higher level opens every unit of this level.
            if (level == 9)
            {
                return true;
            }

            bool start_ok = false;

            UnitManagementMethodType method = GetUnitManagementMethodType(level);

            foreach (StartableInfo startable_info in StartableUnitInfo)
            {
                if (this.LevelManageMethod == LevelManagementMethodType.Sequential)
                {
                    if (level < startable_info.Level)
                    {
                        start_ok = true;
                        break;
                    }
                }
                if (startable_info.Level == level)
                {
                    if (method == UnitManagementMethodType.Sequential)
                    {
                        // 続けての場合は、その単元以下の番号なら開始可
                        if (unit_no > startable_info.UnitNo)
                        {
                            continue;
                        }
                        start_ok = true;
                        break;
                    }
                    else
                    {
                        // 自由選択の場合は、その単元と同じなら開始可
                        if (unit_no == startable_info.UnitNo)
                        {
                            start_ok = true;
                            break;
                        }
                    }
                }
            }
            return start_ok;
        }

        /// <summary>
        /// 開始可能単元を更新
        /// </summary>
        /// <param name="level"></param>
        /// <param name="unit_no"></param>
        /// <returns></returns>
        public bool UpdateStartableProgram(int level, int unit_no, bool passed)
        {
            // Records progress after a unit, but only for the School edition; other editions and
            // level 9 return true with no file change. If Max.dat is missing it is created with
            // "level,unit+1". Otherwise the file is parsed, this level's entry is updated and the
            // file is rewritten. Returns false only when writing Max.dat or its archive copy
            // fails.
            bool ret = false;

            if (level == 9)
            {
                return true;
            }

            // The value used only when seeding a new file, e.g. finishing unit 3 writes "level,4";
            // the update path below recomputes from passed themes instead.
            int next_unit_no = unit_no + 1;
            // 起動できるかどうか
            if (Instance.Edition == MelvivexEdition.School)
            {
                string FILE_NAME = GetMaxDatFilePath();

                if (false == System.IO.File.Exists(FILE_NAME))
                {
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(FILE_NAME, false, System.Text.Encoding.UTF8))
                    {
                        sw.Write(string.Format("{0},{1}\r\n", level, next_unit_no));
                        sw.Close();
                    }
                }
                else
                {
                    // 読み込みモードでファイルを開く
                    string max_list = string.Empty;
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(FILE_NAME, System.Text.Encoding.GetEncoding("Shift_JIS")))
                    {
                        max_list = sr.ReadToEnd();
                        sr.Close();
                    }

                    List<StartableInfo> listStartableInfo = new List<StartableInfo>();
                    string[] lines = max_list.Replace("\r", "").Split('\n');
                    foreach (string line in lines)
                    {
                        int iLevel = 0;
                        int iUnitNo = 0;
                        StartableInfo startable_info = null;
                        try
                        {

                            string[] cols = line.Split(',');
                            if (cols.Length == 0)
                            {
                                continue;
                            }
                            if (1 <= cols.Length)
                            {
                                if (int.TryParse(cols[0], out iLevel) == false)
                                {
                                    continue;
                                }
                            }
                            if (2 <= cols.Length)
                            {
                                if (int.TryParse(cols[1], out iUnitNo) == false)
                                {
                                    continue;
                                }
                            }

                            startable_info = new StartableInfo(iLevel, iUnitNo);
                        }
                        catch (System.Exception ex)
                        {
                            Program.ExceptionLog("UpdateStartableProgram", ex, string.Empty);
                        }
                        if (startable_info != null)
                        {
                            // 同一データはスルー
                            if (listStartableInfo.Contains(startable_info) == false)
                            {
                                listStartableInfo.Add(startable_info);
                            }
                        }
                    }

                    StartableInfo new_startable_info = null;

                    // 存在するレベルは上書き
                    if (GetUnitManagementMethodType(level) == UnitManagementMethodType.Sequential)
                    {
                        // For Sequential levels the next open unit is one past the highest passed
                        // unit in the student's theme list, not one past unit_no. Passed units 1
                        // and 3 at level 2 give entry (2,4); with no passed unit, max_unit_no
                        // becomes -1 and the entry is (2,0).
                        bool check_passed = false;
                        int max_unit_no = 0;
                        // 順序通り進行の場合は、合格した最大番号から取り出す
                        foreach (ThemeStatus themestatus in CurrentLocalStudentInfo.ThemeStatusList)
                        {
                            if (themestatus.Level == level)
                            {
                                if (themestatus.Passed == true)
                                {
                                    check_passed = true;
                                    if (max_unit_no < themestatus.UnitNo)
                                    {
                                        max_unit_no = themestatus.UnitNo;
                                    }
                                }
                            }
                        }

                        if (check_passed == false)
                        {
                            max_unit_no = -1;
                        }

                        // Replaces the first entry for this level. The break right after Remove
                        // ends the enumeration before the changed list would be enumerated again.
                        foreach (StartableInfo startable_info in listStartableInfo)
                        {
                            if (startable_info.Level == level)
                            {
                                listStartableInfo.Remove(startable_info);
                                new_startable_info = new StartableInfo(level, max_unit_no + 1);
                                listStartableInfo.Add(new_startable_info);
                                break;
                            }
                        }
                        // A level without an entry yet gets one.
                        if (new_startable_info == null)
                        {
                            listStartableInfo.Add(new StartableInfo(level, max_unit_no + 1));
                        }
                    }
                    else
                    {
                        // 自由選択は今回クリアした単元。
                        new_startable_info = new StartableInfo(level, unit_no);
                        // Free levels accumulate one entry per finished unit, so
                        // CheckStartableProgram can match any of them exactly.
                        listStartableInfo.Add(new_startable_info);
                    }


                    // ファイルに書いて返す
                    System.Text.StringBuilder wtext = new System.Text.StringBuilder();
                    // Rebuilt from the list in its current order, so a replaced entry for a
                    // Sequential level moves to the end of the file.
                    wtext.Length = 0;

                    foreach (StartableInfo startable_info in listStartableInfo)
                    {
                        string t = string.Format("{0},{1}", startable_info.Level, startable_info.UnitNo);
                        wtext.AppendLine(t);
                    }

                    // ファイルに出力して終了
                    try
                    {
                        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(FILE_NAME, false, System.Text.Encoding.UTF8))
                        {
                            sw.Write(wtext);
                            sw.Close();
                        }

                        // 圧縮保存用にも保存を行う

                        string sid = Instance.CurrentLocalStudentInfo.Id;
                        // The archive copy is overwritten each time. It needs
                        // CurrentLocalStudentInfo to be set; a null student makes this throw,
                        // which the catch logs and reports as false.
                        string srcfile = System.IO.Path.Combine(Instance.GetQumenvArchiveFileDir(sid), "Max.dat");

                        if (System.IO.File.Exists(srcfile))
                        {
                            System.IO.File.Delete(srcfile);
                        }
                        System.IO.File.Copy(FILE_NAME, srcfile);
                    }
                    catch (System.Exception ex)
                    {
                        Program.ExceptionLog("UpdateStartableProgram", ex, string.Empty);
                        return ret;
                    }
                }
            }

            ret = true;
            return ret;
        }
        public string ScratchProjectPath
        {
            get
            {
                return _scratch_project_path;
            }
            set
            {
                _scratch_project_path = value;
            }
        }
        public string ScratchProjectName
        {
            get
            {
                return _scratch_project_name;
            }
            set
            {
                _scratch_project_name = value;
            }
        }
        public ERROR_SCRATCH ErrorScratch
        {
            get
            {
                return _errorScratch;
            }
        }
        public bool AutoSaving
        {
            get
            {
                return _auto_saving;
            }
            set
            {
                _auto_saving = value;
            }
        }
        /// <summary>
        /// Scratch実行可否チェック
        /// </summary>
        /// <param name="project_name"></param>
        /// <returns></returns>
        public bool CheckScratch(string project_name, Form fm = null)
        {
            // Fails with NOT_FIND_PROJECT when the given project path does not exist, or with
            // ALREADY_START when a Scratch instance is already running; the form argument is not
            // used.
            _errorScratch = ERROR_SCRATCH.NOERROR;

            if (false == File.Exists(project_name))
            {
                _errorScratch = ERROR_SCRATCH.NOT_FIND_PROJECT;
                return false;
            }

            if (Scratch.CheckExists())
            {
                _errorScratch = ERROR_SCRATCH.ALREADY_START;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Scratch起動
        /// </summary>
        /// <param name="project_name"></param>
        /// <param name="evHandler"></param>
        /// <returns></returns>
        public bool StartScratch(string project_name, EventHandler evHandler = null, Form fm = null)
        {
            // The project name's extension is forced to .sb2 and the file is looked for under
            // ScratchProjectPath. For example "lesson1.txt" is looked up as "lesson1.sb2" in that
            // folder.
            _errorScratch = ERROR_SCRATCH.NOERROR;

            string sb2_file = Path.ChangeExtension(project_name, "sb2");
            sb2_file = Path.Combine(_scratch_project_path, sb2_file);
            Program.InfoLog("StartScratch", "sb2 file(sb2 file=\"{0}\")", sb2_file);
            if (false == File.Exists(sb2_file))
            {
                Program.ErrorLog("StartScratch", "Not found sb2 file(sb2 file=\"{0}\")", sb2_file);
                _errorScratch = ERROR_SCRATCH.NOT_FIND_PROJECT;
                return false;
            }
            _scratch_project_name = project_name;

            bool special_mode = Instance.SpecialMode;
            // When Scratch fails to launch, an open installer window (non-zero handle) is reported
            // as UPDATING_ADOBE_AIR, so the UI can tell the user to wait instead of reporting a
            // plain failure.
            if (!Scratch.Start(_scratch_project_path, _scratch_project_name, special_mode))
            {
                if (Scratch.AdobeAIRInstallerHandle != IntPtr.Zero)
                {
                    // インストール中
                    _errorScratch = ERROR_SCRATCH.UPDATING_ADOBE_AIR;
                    return false;
                }
                else
                {
                    _errorScratch = ERROR_SCRATCH.START_SCRATCH;
                    return false;
                }
            }

            // A process that exits within 1.5 s counts as a failed start. If another Scratch
            // instance exists, the code is ALREADY_START; otherwise it stays NOERROR while the
            // method still returns false.
            if (Scratch.IsExited(1500))
            {
                if (Scratch.CheckExists())
                {
                    _errorScratch = ERROR_SCRATCH.ALREADY_START;
                }
                ScratchChangeWindowState(FormWindowState.Normal);

                return false;
            }

            // Autosave applies only to the School edition outside special mode and not from the
            // typing form. Only in that case is the transparent overlay started.
            AutoSaving = true;
            if (Instance.SpecialMode)
            {
                AutoSaving = false;
            }

            if (Instance.Edition == MelvivexMain.MelvivexEdition.Home)
            {
                AutoSaving = false;
            }

            if (fm != null && fm.Name == "frmTypingMain")
            {
                AutoSaving = false;
            }

            if (AutoSaving == true)
            {
                if (TransparentManager != null)
                {
                    TransparentManager.Start(Utility.TransparentManager.FormType.Normal);
                }
            }

            if (evHandler != null)
            {
                // When evHandler is given, a missing process returns false even though the overlay
                // may already be running. Setting SynchronizingObject to fm makes Exited run on
                // that form's UI thread.
                if (Scratch.ScratchProc == null)
                {
                    return false;
                }
                Scratch.ScratchProc.EnableRaisingEvents = true;
                Scratch.ScratchProc.SynchronizingObject = fm;
                Scratch.ScratchProc.Exited += evHandler;
            }

            return true;
        }
        /// <summary>
        /// Scratch終了
        /// </summary>
        /// <returns></returns>
        public bool QuitScratch()
        {
            // Picks the shutdown path chosen by StartScratch: a save-then-stop with a wait dialog,
            // or ending the typing overlay and stopping Scratch directly.
            if (AutoSaving)
            {
                return SaveAndQuitScratch();
            }
            else
            {
                MelvivexTyping.Instance.EndTransparentManager();

                Scratch.DispNormal();

                return Scratch.Stop();
            }
        }
        /// <summary>
        /// Scratch終了を確認
        /// </summary>
        /// <returns></returns>
        public bool WaitQuitScratch()
        {
            // Waits for the Scratch process to end.
            return Scratch.WaitQuit();
        }

        /// <summary>
        /// スクラッチの表示状態を変更
        /// </summary>
        /// <param name="state"></param>
        public void ScratchChangeWindowState(FormWindowState state)
        {
            // Forwards the requested window state to the Scratch window.
            Scratch.ChangeWindowState(state);
        }

        /// <summary>
        /// Scratch保存終了
        /// </summary>
        /// <returns></returns>
        public bool SaveAndQuitScratch()
        {
            // The loop below retries SaveAndStop every 100 ms and ends only when it succeeds, so
            // any return from this method returns true.
            bool result = false;
            
            using(frmAutoClosing frmMessageDlg = new frmAutoClosing())
            {
                if (AutoSaving)
                {
                    if (Instance.TransparentManager != null)
                    {
                        // The overlay is disabled before saving, and the message pump runs about
                        // 100 times with 2 ms pauses so the wait dialog gets painted before the
                        // blocking save loop.
                        Instance.TransparentManager.Enabled = false;
                    }
                    frmMessageDlg.Message = "自動保存中です。しばらくお待ちください。";
                    frmMessageDlg.Show();
                    for (long cnt = 100; cnt > 0; cnt--)
                    {
                        System.Threading.Thread.Sleep(2);
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                Scratch.DispNormal();
                while (result == false)
                {
                    result = Scratch.SaveAndStop();
                    Thread.Sleep(100);
                }

                if (AutoSaving)
                {
                    frmMessageDlg.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// 待機ﾀｲﾑ分Scratch終了を監視する。
        /// ※Scratchが存在しない時は、待機しない。
        /// </summary>
        /// <param name="wait">待機ﾀｲﾑ</param>
        /// <returns>[true=終了, false=実行中]</returns>
        public bool IsDisableScratch(int wait)
        {
            // Asks the Scratch helper whether the process has exited within wait ms.
            return Scratch.IsExited(wait);
        }
        public void CloseScratch()
        {
            // Releases the handle that the Scratch helper holds for the process.
            Scratch.CloseHandle();
        }
        #endregion

        #region ｿｹｯﾄｻｰﾊﾞ制御

        /// <summary>
        /// ｿｹｯﾄｻｰﾊﾞの起動
        /// </summary>
        /// <returns></returns>
        public bool StartSockServer()
        {
            // Binds the bridge to the loopback address on port 8099, so only local clients can
            // reach it, and routes every request to OnReceiveClient.
            string host = string.Empty;
            int port = 0;
            host = "127.0.0.1";
            port = 8099;

            _Server = new SockServer();
            _Server.OnReceiveClient += new SockServer.OnReceiveClientDelegate(OnReceiveClient);
            _Server.StartServer(IPAddress.Parse(host), port);

            return true;
        }

        /// <summary>
        /// ｿｹｯﾄｻｰﾊﾞの停止
        /// </summary>
        /// <returns></returns>
        public bool StopSockServer()
        {
            // Nulls the field after stopping, so Arduino_OnReceiveComm stops raising the minute
            // callback and a second call does nothing.
            if (_Server != null)
            {
                _Server.StopServer();
                _Server = null;
            }
            return true;
        }
        /// <summary>
        /// 改行で文字列を分割し、空行を除く。
        /// </summary>
        /// <param name="str"></param>
        /// <returns>文字列ｽﾌﾟﾘｯﾄ配列()</returns>
        private string[] SplitLines(string str)
        {
            // Splitting on '\r' or '\n' alone turns "a\r\nb" into "a", "", "b"; dropping empty
            // entries leaves "a", "b", so blank lines and CRLF pairs both vanish.
            string[] c1 = str.Split('\r', '\n');
            List<string> c2 = new List<string>();
            foreach (string s1 in c1)
            {
                if (s1 != string.Empty)
                {
                    c2.Add(s1);
                }
            }
            return c2.ToArray();
        }

        public OnSendNotConnectedDelegate OnSendNotConnected
        {
            get
            {
                return _on_send_not_connected;
            }
            set
            {
                _on_send_not_connected = value;
            }
        }

        /// <summary>
        /// ｿｹｯﾄｻｰﾊﾞ要求受信処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnReceiveClient(object sender, ReceiveClientEventArgs e)
        {
            // pollﾒｯｾｰｼﾞ受信時は、最新の値を応答 and 切断しない(keepalive)
            // 上記ﾒｯｾｰｼﾞ受信時(上記以外) は、応答後に切断
            string cmd_mark = "/command";
            // Handles one raw HTTP request from the bridge. /poll gets live state and stays open;
            // /favicon.ico gets the same body and is closed; /command is answered at once and
            // raised as OnReceiveAppCommand. Any other path is a robot command: it is converted,
            // sent under _lock_arduinosend, awaited for up to 2 s, and only then answered with
            // "okey".
            ClientTcpIp client = (ClientTcpIp)sender;
            string recvrequest = e.Encode.GetString(e.RecvData);
            // Contains matches anywhere in the request, so headers mentioning /poll also take this
            // branch. A poll sends the current MelvivexResponse without closing the connection.
            if (recvrequest.Contains("/poll"))
            {
                // ﾎﾟｰﾘﾝｸﾞ応答
                Reply(client, e.Encode, true, false);
                // When blocks are still marked busy but the port is closed, a second "okey" reply
                // is sent and BusyBlock is emptied, so pending blocks stop waiting.
                if (this.MelvivexResponse.BusyBlock.Count > 0)
                {
                    if (Arduino.IsOpen() == false)
                    {
                        Program.InfoLog("OnReceiveClient", "[Poll] busy [{0}] num={1} and no connect!!", this.MelvivexResponse.BusyBlock[0], this.MelvivexResponse.BusyBlock.Count);
                        Reply(client, e.Encode, false, false);
                        this.MelvivexResponse.BusyBlock.Clear();
                    }
                }
                Application.DoEvents();
                return;
            }

            // Answered with the poll body and closed so browser icon requests never reach the
            // robot path.
            if (recvrequest.Contains("/favicon.ico"))
            {
                Reply(client, e.Encode, true, true);
                return;
            }

            // 外部アプリケーションのコマンドを受け取ると判定
            if (recvrequest.Contains(cmd_mark))
            {
                // The empty HTML reply is sent before the event fires, so a slow handler does not
                // hold the client.
                Reply(client, e.Encode, false, true, true);
                if (OnReceiveAppCommand != null)
                {
                    int i = recvrequest.IndexOf(cmd_mark);
                    // "/command" must start within the request line, e.g. index 4 in "GET
                    // /command/...", otherwise the event is skipped.
                    if (5 < i)
                    {
                        return;
                    }
                    int j = recvrequest.IndexOf(" HTTP/1.1");
                    // For "GET /command/go HTTP/1.1", i is 4 and j is 15, so Msg becomes
                    // "/command/go".
                    string params_body = recvrequest.Substring(i, j - i);
                    AppCommandEventArgs evData = new AppCommandEventArgs();
                    evData.Msg = params_body;
                    OnReceiveAppCommand(this, evData);
                }
            }
            else
            {
                // Marked busy before parsing so OnChangeMinute and CheckButtery stay out while
                // this request runs; every return path below clears it.
                _ardionosend = true;
                //GETメソッドで送信された値を取得
                string[] cmd_params = AnalyzeCommand(recvrequest);
                string strParams = string.Empty;
                if (cmd_params != null)
                {
                    foreach (string cmd_param in cmd_params)
                    {
                        strParams += string.Format(" [{0}]", cmd_param);
                    }
                }
                Program.InfoLog("OnReceiveClient", strParams);

                //コマンドへ変換
                string cmd = ConvertCommand(cmd_params);
                // Unknown commands are acknowledged with "okey" without touching the robot.
                if (cmd == string.Empty)
                {
                    Reply(client, e.Encode, false, false);
                    _ardionosend = false;
                    return;
                }
                // When disconnected, the client still gets "okey", BusyBlock is cleared so nothing
                // waits for a reply, and OnSendNotConnected receives the converted command.
                bool not_connected = false;
                if (TryConnect)
                {
                    not_connected = true;
                }
                if (Arduino.IsOpen() == false)
                {
                    not_connected = true;
                }
                if (not_connected == true)
                {
                    Reply(client, e.Encode, false, false);
                    Arduino.WaitResponse = false;
                    this.MelvivexResponse.BusyBlock.Clear();
                    if (OnSendNotConnected != null)
                    {
                        OnSendNotConnected(cmd);
                    }
                    _ardionosend = false;
                    return;
                }
                // The first four characters of the converted command serve as its code, e.g.
                // "#999".
                string cmd_no = cmd.Substring(0, 4);
                if (_MelvivexCmd != null)
                {
                    // With WaitBlock on, the block name (second path segment, or the first when
                    // there is only one) is added to BusyBlock for /poll clients to see, and the
                    // serial layer is told to expect a response.
                    if (_MelvivexCmd.WaitBlock == true)
                    {
                        Arduino.WaitResponse = true;
                        string max_count_cmd_name = string.Empty;
                        if (1 < cmd_params.Length)
                        {
                            max_count_cmd_name = cmd_params[1];
                        }
                        else
                        {
                            max_count_cmd_name = cmd_params[0];
                        }
                        this.MelvivexResponse.BusyBlock.Add(max_count_cmd_name);
                    }
                    else
                    {
                        // Without WaitBlock, #999 is acknowledged and not sent to the robot.
                        if (cmd_no == "#999")
                        {
                            Arduino.WaitResponse = false;
                            Reply(client, e.Encode, false, false);
                            _ardionosend = false;
                            return;
                        }
                    }
                }
                else
                {
                    Arduino.WaitResponse = false;
                    Reply(client, e.Encode, false, false);
                    _ardionosend = false;
                    return;
                }

                // OnDrawEye(true) and OnDrawEye(false) bracket the robot exchange so the UI can
                // show activity; DoEvents lets that repaint before the thread blocks.
                if (OnDrawEye != null)
                {
                    OnDrawEye(true);
                }

                Application.DoEvents();

                // ﾛﾎﾞｯﾄへのｺﾏﾝﾄﾞ送信
                lock (_lock_arduinosend)
                {
                    try
                    {

                        bool send_ret = false;
                        // Same wait pattern as ArduinoSend but inlined with a fixed 2 s limit: arm
                        // the event, send, then wait on it.
                        const int wait_msec = 2000;

                        // ﾚｽﾎﾟﾝｽ待機
                        _RespWaitCommand.Clear();

                        // The event must exist before Send so a fast reply finds it; a failed Send
                        // disposes it and counts as a timeout below.
                        _EvWaitCommand = new AutoResetEvent(false);
                        ArduinoSendTimeout = false;


                        // ﾛﾎﾞｯﾄへのｺﾏﾝﾄﾞ送信
                        send_ret = Arduino.Send(cmd);
                        if (send_ret == false)
                        {
                            if (_EvWaitCommand != null)
                            {
                                _EvWaitCommand.Dispose();
                                _EvWaitCommand = null;
                            }
                        }
                        else if (_EvWaitCommand != null)
                        {
                            send_ret = _EvWaitCommand.WaitOne(wait_msec);
                        }

                        if (send_ret == true)
                        {
                            Program.InfoLog("OnReceiveClient", "Receive from Arduino. \"{0}\"", _RespWaitCommand.ReceivedData.Replace("\r", ""));
                        }
                        else
                        {
                            ArduinoSendTimeout = true;
                            Program.ErrorLog("OnReceiveClient", "no response timeout error [{0}]msec", wait_msec);
                        }

                    }
                    catch (System.Exception ex)
                    {
                        Program.ExceptionLog("OnReceiveClient", ex);
                    }
                    finally
                    {
                        // WaitResponse is cleared and the event disposed whether or not an
                        // exception occurred, so the next sender starts clean.
                        Arduino.WaitResponse = false;
                        if (_EvWaitCommand != null)
                        {
                            _EvWaitCommand.Dispose();
                            _EvWaitCommand = null;
                        }
                    }

                }


                // Qumcumからﾚｽﾎﾟﾝｽ戻し
                Reply(client, e.Encode, false, false);
                // The "okey" reply above is sent only after the robot reply or the 2 s timeout, so
                // the HTTP client's request stays open for the whole exchange.
                Application.DoEvents();
                if (OnDrawEye != null)
                {
                    OnDrawEye(false);
                }
                _ardionosend = false;
            }
        }

        public OnChangeMinuteDelegate ChangeMinute
        {
            get
            {
                return _on_change_minute_delegate;
            }
            set
            {
                _on_change_minute_delegate = value;
            }
        }
        public void OnChangeMinute()
        {
            // Skipped during a connection attempt or while a command is in flight, so the minute
            // callback never interleaves with robot traffic.
            if (TryConnect == true)
            {
                return;
            }
            if (ArduinoSending == true)
            {
                return;
            }

            if (ChangeMinute != null)
            {
                ChangeMinute();
            }
        }

        /// <summary>
        /// 応答ﾒｯｾｰｼﾞ作成(返信)
        /// </summary>
        /// <param name="client"></param>
        /// <param name="encode"></param>
        /// <param name="is_poll"></param>
        /// <param name="request_close"></param>
        /// <param name="no_okey"></param>
        public void Reply(ClientTcpIp client, System.Text.Encoding encode, bool is_poll = false, bool request_close = false, bool no_okey = false)
        {
            // Builds a minimal HTTP/1.1 200 response with CORS open to any origin. A poll returns
            // MelvivexResponse.GetResponseStrings as text/plain. no_okey returns an empty
            // text/html body. Otherwise the body is "okey". request_close adds Connection: close.
            string payload = string.Empty;
            string message = string.Empty;
            if (is_poll)
            {
                payload = this.MelvivexResponse.GetResponseStrings();
            }
            else
            {
                // This branch sends an empty body followed by "\r\n" and returns early, so its
                // headers differ from the plain-text form below.
                if (no_okey)
                {
                    message = "HTTP/1.1 200 OK\r\n";
                    message += "Content-Type: text/html; charset=UTF-8\r\n";
                    message += "Access-Control-Allow-Origin: *\r\n";
                    if (request_close)
                    {
                        message += "Connection: close\r\n";
                    }
                    message += "\r\n";
                    message = message + payload + "\r\n";
                    client.Send(message, encode);
                    return;
                }
                else
                {
                    payload = "okey";
                }
            }

            message = "HTTP/1.1 200 OK\r\n";
            message += "Access-Control-Allow-Origin: *\r\n";
            message += "Content-Type: text/plain\r\n";
            if (request_close)
            {
                message += "Connection: close\r\n";
            }
            message += "\r\n";
            message = message + payload + "\r\n";

            client.Send(message, encode);
        }

        /// <summary>
        /// request文字列を解析して引数を取り出す
        /// </summary>
        /// <param name="rmsg"></param>
        /// <returns></returns>
        private string[] AnalyzeCommand(string rmsg)
        {
            // Takes the request line, drops its first five characters ("GET /") and last nine ("
            // HTTP/1.1"), splits on '/' and URL-decodes each part. Example: "GET /move/10/20
            // HTTP/1.1" gives "move", "10", "20". Shorter lines throw from Substring.
            string[] cmd_params = null;

            //GETメソッドで送信された値を取得
            string[] lines = SplitLines(rmsg);
            string params_body = lines[0].Substring(5, lines[0].Length - 5);
            params_body = params_body.Substring(0, params_body.Length - 9);
            cmd_params = params_body.Split('/');

            for (int i = 0; i <= cmd_params.Length - 1; i++)
            {
                cmd_params[i] = WebUtility.UrlDecode(cmd_params[i]);
            }
            return cmd_params;
        }
        /// <summary>
        /// ｺﾏﾝﾄﾞをﾛﾎﾞｯﾄ制御用の文字列に変換する
        /// </summary>
        /// <param name="cmd_params"></param>
        /// <returns>制御文字列(変換不能時は、空白)</returns>
        private string ConvertCommand(string[] cmd_params)
        {
            // Returns an empty string when the command layer is missing; OnReceiveClient treats
            // that as an unknown command.
            string ret = string.Empty;
            if (_MelvivexCmd != null)
            {
                ret = _MelvivexCmd.Convert(cmd_params);
            }
            return ret;
        }

        #endregion

        #region ﾛｸﾞ関連
        /// <summary>
        /// 操作ﾛｸﾞﾌｫﾙﾀﾞの取得
        /// </summary>
        public string OperationLogPath
        {
            get
            {
                return _OperationLogPath;
            }
            set
            {
                _OperationLogPath = value;
            }
        }

        /// <summary>
        /// 操作ﾛｸﾞﾌｧｲﾙの取得
        /// </summary>
        /// <returns></returns>
        public string ReadOperationLogFile()
        {
            // Reads the log file named after SystemStartTime's date. OutputOperationLog names
            // files by the current date, so a session that runs past midnight reads only the start
            // day's file. The shared lock keeps reads and appends from this object apart.
            string result = string.Empty;

            // 年月日.txt
            string time = Instance.SystemStartTime.ToString("yyyyMMdd");
            string log_filepath = Path.Combine(Instance.OperationLogPath, string.Format("{0}.{1}", time, "txt"));

            lock (_LogOutputLockObject)
            {
                //ﾌｧｲﾙｵｰﾌﾟﾝ
                StreamReader sr1 = new StreamReader(log_filepath, Encoding.GetEncoding("UTF-8"));
                result = sr1.ReadToEnd();
                //ﾌｧｲﾙｸﾛｰｽﾞ
                sr1.Close();
            }
            return result;
        }

        /// <summary>
        /// ログから統計情報を表示
        /// </summary>
        /// <param name="log_data"></param>
        public void AnalyzeLogData(string log_data)
        {
            // プログラム起動回数
            // 総マウスクリック回数
            // 当プログラム操作回数
            // Scratch操作回数

            string[] log_lines = log_data.Replace("\r\n", "\r").Split('\r', '\n');

            // Counts log lines by substring. Clicks are lines containing ": C,", which matches the
            // "time: " prefix added by OutputOperationLog followed by the "C," record from
            // LoggingClick. The totals go to the info log, not back to the caller.
            long num_of_boot = 0;
            long num_of_click = 0;
            long num_of_qumpc_click = 0;
            long num_of_scratch_click = 0;

            // Example: "10:15:02.123: C,0,0,"MelvivexPc","frmMain","OK"" counts one click and one
            // click on this program.
            foreach (string log_line in log_lines)
            {
                if (log_line.Contains("S,\"Program started.\""))
                {
                    num_of_boot++;
                }
                if (log_line.Contains(": C,"))
                {
                    num_of_click++;
                    if (log_line.Contains("\"MelvivexPc\""))
                    {
                        num_of_qumpc_click++;
                    }
                    if (log_line.Contains("\"Scratch 2\""))
                    {
                        num_of_scratch_click++;
                    }
                }
            }

            Program.InfoLog("AnalyzeLogData", "プログラム起動回数={0} 総マウスクリック回数={1} 当プログラム(MelvivexPc)操作回数={2} Scratch操作回数={3}"
                                            , num_of_boot
                                            , num_of_click
                                            , num_of_qumpc_click
                                            , num_of_scratch_click
                                            );
        }

        /// <summary>
        /// 操作ﾛｸﾞへの出力
        /// </summary>
        /// <param name="str">任意文字列</param>
        public void OutputOperationLog(string str)
        {
            // Appends one timestamped line to a file named after today's date, creating the folder
            // on demand. The file is opened and closed for every line, so records survive a crash.
            lock (_LogOutputLockObject)
            {
                string now_ms = string.Format("{0}: {1}", DateTime.Now.ToString("HH:mm:ss.fff"), str);

                Encoding encode = Encoding.GetEncoding("UTF-8");
                string log_path = Instance.OperationLogPath;
                if (false == System.IO.Directory.Exists(log_path))
                {
                    System.IO.Directory.CreateDirectory(log_path);
                }

                // 年月日.txt
                string filename = string.Format("{0}.{1}", DateTime.Now.ToString("yyyyMMdd"), "txt");

                //ﾌｧｲﾙｵｰﾌﾟﾝ
                StreamWriter sw1 = new StreamWriter(Path.Combine(log_path, filename), true, encode);
                //書込み
                sw1.WriteLine(now_ms);
                //ﾌｧｲﾙｸﾛｰｽﾞ
                sw1.Close();
            }
        }

        /// <summary>
        /// Writes a click record naming the form and the control text. sender must be a Control,
        /// otherwise the cast throws InvalidCastException. Both numeric fields are always 0.
        /// </summary>
        public void LoggingClick(Form frm, object sender, EventArgs e)
        {
            Control ctl = (Control)sender;

            string buff = string.Empty;

            int b = 0;
            int i = 0;

            buff = string.Format("C,{0},{1},\"MelvivexPc\",\"{2}\",\"{3}\"", b, i, frm.Name, ctl.Text);

            OutputOperationLog(buff);

            return;
        }

        #endregion

        #region ヘルプ機能
        /// <summary>
        /// ﾍﾙﾌﾟﾌｫｰﾑを表示
        /// </summary>
        /// <param name="url">Help URL</param>
        public void ShowHelpForm(string url)
        {
            // Shows a help URL in the shared browser form. With LocalHelp on, the URL is rewritten
            // to a file path under LocalHelpPath. The page is first loaded in a hidden browser to
            // check its status, and only a status of 0 loads it in the visible browser. An already
            // visible form is only brought to the front without navigating.
            try
            {
                if (url == null)
                {
                    return;
                }

                if (HelpForm == null)
                {
                    HelpForm = new frmBrowser();
                }
                if (LocalHelp == true)
                {
                    // 外部サーバーにアクセスしないバージョンの場合
                    int i = 0;
                    string[] url_pathes = url.Split('/');
                    StringBuilder url_request = new StringBuilder();
                    if (3 <= url_pathes.Length)
                    {
                        url_pathes[0] = @"file://";
                        url_pathes[2] = Instance.LocalHelpPath.Replace('\\', '/');
                    }
                    else
                    {
                        url_request.Append("file:///");
                        url_request.Append(Instance.LocalHelpPath.Replace('\\', '/'));
                        url_request.Append("/");
                    }
                    foreach (string path in url_pathes)
                    {
                        if (path != string.Empty)
                        {
                            if (0 < i)
                            {
                                url_request.Append('/');
                            }
                            url_request.Append(path);
                        }
                        i++;
                    }
                    url = url_request.ToString();
                }

				if (false == HelpForm.Visible)
                {
					HelpForm.WindowState = FormWindowState.Normal;
					try
                    {
                        frmBrowser frm = (frmBrowser)HelpForm;
                        WebBrowser2 browser = frm.HiddenBrowser;
                        // Spaces and similar characters are escaped before building the Uri; file
                        // URIs are navigated by local path.
                        url = Uri.EscapeUriString(url);
                        Uri newUri = new Uri(url);
                        if (true == newUri.IsFile)
                        {
                            browser.Navigate(newUri.LocalPath);
                        }
                        else
                        {
                            browser.Navigate(newUri);
                        }

                        // ナビゲート完了を待つ
                        while (frm.HiddenBrowser.ReadyState == WebBrowserReadyState.Loading)
                        {
                            Application.DoEvents();
                        }

                        // The hidden browser loads the page first, so a missing help file produces
                        // an error dialog instead of a broken page in the visible window.
                        if (0 == frm.StatusCode)
                        {
                            if (true == newUri.IsFile)
                            {
                                frm.Browser.Navigate(newUri.LocalPath);
                            }
                            else
                            {
                                frm.Browser.Navigate(newUri);
                            }
                            HelpForm.Show();
                        }
                        else
                        {
                            Program.ErrorLog("ShowHelpForm", "ヘルプファイルが見つかりませんでした \"{0}\"", url);
                            Program.ShowMessageBox(null, "ヘルプファイルが見つかりませんでした", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        Program.ExceptionLog("ShowHelpForm", ex, string.Empty);
                    }
                }
                // フォーカスが他のアプリケーションが持っていってしまうので見えるようにする
                if (HelpForm.Visible == true)
                {
                    // Briefly toggling TopMost brings the form above other applications that took
                    // the focus.
                    TopMostAMoment(HelpForm);
                }
            }
            catch (System.Exception ex)
            {
                Program.ExceptionLog("ShowHelpForm", ex, string.Empty);
            }
        }

        /// <summary>
        /// ﾍﾙﾌﾟﾌｫｰﾑを閉じる
        /// </summary>
        public void CloseHelpForm()
        {
            // Closes the shared help form when one exists; the reference is kept.
            if (HelpForm == null)
            {
                return;
            }
            HelpForm.Close();
        }
        #endregion

        #region 単元完了
        /// <summary>
        /// 単元完了処理
        /// </summary>
        /// <param name="level"></param>
        /// <param name="unit_no"></param>
        /// <returns></returns>
        public bool CheckCompleteProc(int level, int unit_no)
        {
            // Marks a unit complete only after the teacher password dialog is confirmed;
            // cancelling leaves the unit untouched and returns false.
            if (CheckRequestComplete(level, unit_no) == false)
            {
                return false;
            }
            CompleteUnit(level, unit_no);
            return true;
        }

        /// <summary>
        /// 先生パスワードで単元完了を確認
        /// </summary>
        /// <param name="level"></param>
        /// <param name="unit_no"></param>
        /// <returns></returns>
        public bool CheckRequestComplete(int level, int unit_no)
        {
            // The dialog is given the single accepted password from Passwords; only
            // DialogResult.OK counts as confirmed.
            using (frmTeacherPassword frm = new frmTeacherPassword())
            {
                string teacher_password = Passwords["teacher"];
                frm.TeacherPassword.Add(teacher_password);
                frm.StartPosition = FormStartPosition.CenterScreen;
                if (frm.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 単元の終了日時を記録
        /// </summary>
        /// <param name="level"></param>
        /// <param name="unit_no"></param>
        private void CompleteUnit(int level, int unit_no)
        {
            // Stamps End on the first unit of the current course that matches both level and unit
            // number; later duplicates are not changed.
            foreach (CommonModels.CourseInfo.UnitInfo unit_info in Instance.Course.UnitList)
            {
                if (unit_info.Level == level && unit_info.UnitNo == unit_no)
                {
                    unit_info.End = DateTime.Now;
                    return;
                }
            }
        }
        #endregion

        #region ロボット情報
        /// <summary>
        /// ロボット情報(名前、会社、ファームウェアバージョン、MACアドレス)を取得
        /// </summary>
        /// <returns></returns>
        public int GetRobotInfo()
        {
            // Sends #805 and fills name, company, firmware version and MAC address from reply
            // fields 1 to 4. A closed port, no reply within 1 s, or a reply with no comma sets the
            // placeholders "(Unknown)" and "-.-.-" and returns -1. Only a full success reaches
            // CheckFirmVersion, so the mic flags change only then.
            int ret = 0;
            if (Instance.Arduino.IsOpen() == false)
            {
                RobotName = "(Unknown)";
                Company = "(Unknown)";
                FirmwareVersion = "-.-.-";
                return -1;
            }

            CommReceiveEventArgs commData;
            string request = "#805\r";
            if (Instance.ArduinoSend(request, 1000, out commData) == false)
            {
                RobotName = "(Unknown)";
                Company = "(Unknown)";
                FirmwareVersion = "-.-.-";
                return -1;
            }

            int index = 0;
            string[] items = commData.ReceivedData.Split(',');
            if (items.Length <= 1)
            {
                RobotName = "(Unknown)";
                Company = "(Unknown)";
                FirmwareVersion = "-.-.-";
                return -1;
            }

            foreach (string item in items)
            {
                switch (index)
                {
                    case 1:
                        RobotName = item;
                        break;
                    case 2:
                        Company = item;
                        break;
                    case 3:
                        FirmwareVersion = item;
                        break;
                    case 4:
                        // An empty MAC field never overwrites the remembered address.
                        if (item != string.Empty && LastMacAddress != item)
                        {
                            LastMacAddress = item;
                        }
                        break;
                }
                index++;
            }

            CheckFirmVersion();
            return ret;
        }
        #endregion

        #region イベント

        public delegate void ReceiveAppCommandDelegate(object sender, AppCommandEventArgs e);
        public event ReceiveAppCommandDelegate OnReceiveAppCommand;

        public delegate void ReceiveCommRespDelegate(object sender, CommReceiveEventArgs e);
        public event ReceiveCommRespDelegate OnReceiveCommResp;

        public delegate void DrawEyeDelegate(bool sw);
        public event DrawEyeDelegate OnDrawEye;

        #endregion
        
        #region プロパティ(Arduino, Server以外
        public bool CheckGrammar(int level, int unit_no)
        {
            return true;
        }


        public bool UseCheckGrammar
        {
            get
            {
                return _use_check_grammar;
            }
            set
            {
                _use_check_grammar = value;
            }
        }
        public bool UseCheckTeacher
        {
            get
            {
                return _use_check_teacher;
            }
            set
            {
                _use_check_teacher = value;
            }
        }

        // デバッグ用文字列ファイルを取得する
        public string GetDebugStr(string default_str)
        {
            // A debug.txt next to the executable overrides default_str; its contents are returned
            // with carriage returns removed, so CRLF line breaks become bare newlines.
            string ret = "---";
            string debug_txt = string.Empty;

            string FILE_NAME = System.IO.Path.Combine(Application.StartupPath, "debug.txt");
            if (System.IO.File.Exists(FILE_NAME) == true)
            {
                using (StreamReader sr = new StreamReader(FILE_NAME))
                {
                    debug_txt = sr.ReadToEnd();
                    sr.Close();
                }
                debug_txt = debug_txt.Replace("\r", "");
                ret = debug_txt;
            }
            else
            {
                ret = default_str;
            }
            return ret;
        }

        /// <summary>
        /// Exists only during GetPairedSerialNo and is nulled in its finally block. CheckPort and
        /// Received also use it.
        /// </summary>
        private RN4020SerialObject _serial_obj = null;
        /// <summary>
        /// Finds the first USB serial port that the device manager also lists, opens it at 115200
        /// 8N1, and asks with "GDH\r" for an address. A reply of exactly MAC_ADDRESS_LENGTH
        /// characters is stored as LastMacAddress and as the student Id, and returned. Anything
        /// else returns an empty string. Both stored values are cleared before the port is opened,
        /// so a failure leaves them empty.
        /// </summary>
        public string GetPairedSerialNo()
        {
            string serial_no = string.Empty;
            ComSearcher m_com = new ComSearcher();

            if (_serial_obj != null)
            {
                _serial_obj = null;
            }

            // シリアルオブジェクトの生成
            _serial_obj = new RN4020SerialObject(115200, 1, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One, 500, 500);

            m_com.ContainsKey = "USB"; // USBのキーワードで検索する
            m_com.SerialObject = _serial_obj;
            m_com.Mode = ComSearcher.SearchMode.ListUp;
            m_com.Start();

            // The search runs while this loop pumps UI messages; the method does not return until
            // the search is finished.
            while (m_com.Searching)
            {
                Application.DoEvents();
            }

            List<string> list_ports = new List<string>();
            Dictionary<string, ManagementObject> device_list;
            device_list = SerialPortDetector.Instance.GetComDeciveList();
            // Only ports found by both the search and the device-manager list count, so ports that
            // are listed but stale are skipped.
            foreach (string comport in m_com.ComPorts)
            {
                if (device_list.ContainsKey(comport))
                {
                    list_ports.Add(comport);
                }
            }
            // 先頭がデバイスマネージャで引っかかったもの
            if (0 < list_ports.Count && _serial_obj != null)
            {
                string port_name = list_ports[0];

                _serial_obj.StopRequest = false;
                int baud_rate = 0;
                System.IO.Ports.Parity parity;
                int data_bits = 0;
                System.IO.Ports.StopBits stop_bits;
                int read_time_out = 0;
                int write_time_up = 0;
                baud_rate = _serial_obj.Baudrate;
                parity = _serial_obj.Parity;
                data_bits = _serial_obj.DataBits;
                stop_bits = _serial_obj.StopBits;
                read_time_out = _serial_obj.ReadTimeout;
                write_time_up = _serial_obj.WriteTimeout;
                // Settings are copied from the object created above into the new port, and
                // received data is routed through the object's DataReceived into Received.
                _serial_obj.OnReceived = new RN4020SerialObject.ReceivedDelegate(this.Received);
                _serial_obj.ComPort = new SerialUtility.SafeSerialPort(port_name, baud_rate, parity, data_bits, stop_bits);
                _serial_obj.ComPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(_serial_obj.DataReceived);
                _serial_obj.ComPort.RtsEnable = true;
                _serial_obj.ComPort.ReadTimeout = read_time_out;
                _serial_obj.ComPort.WriteTimeout = write_time_up;
                try
                {
                    Instance.LastMacAddress = string.Empty;
                    if (Instance.CurrentLocalStudentInfo != null)
                    {
                        Instance.CurrentLocalStudentInfo.Id = string.Empty;
                    }
                    _serial_obj.ComPort.Open();
                    if (_serial_obj.ComPort.IsOpen == true)
                    {
                        string resp = string.Empty;
                        if (_serial_obj.SendAndWaitResp("GDH\r", null, 1500, ref resp) == true)
                        {
                            // A wrong-length reply that mentions "Connection" gets a "K\r" before
                            // the port is closed.
                            if (RN4020SerialObject.MAC_ADDRESS_LENGTH != resp.Length)
                            {
                                Console.WriteLine(string.Format("GDH response=\"{0}\"", resp));

                                // 接続中の応答が返った場合は切断する
                                if (resp.Contains("Connection") == true)
                                {
                                    _serial_obj.ComPort.WriteLine("K\r");
                                    _serial_obj.ComPort.Close();
                                }

                                serial_no = string.Empty;
                            }
                            else
                            {
                                serial_no = resp;
                                Instance.LastMacAddress = resp;
                                if (Instance.CurrentLocalStudentInfo != null)
                                {
                                    Instance.CurrentLocalStudentInfo.Id = resp;
                                }
                            }

                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Program.ExceptionLogDummy("GetPairedSerialNo", ex, string.Empty);
                }
                finally
                {
                    // The port is closed and disposed on every path, including after an exception,
                    // and the object is dropped.
                    if (_serial_obj != null)
                    {
                        _serial_obj.ComPort.Close();
                        _serial_obj.ComPort.Dispose();
                        _serial_obj = null;
                    }
                }
            }
            return serial_no;
        }


        /// <summary>
        /// Counts the ports that match key and are also listed by the device manager. It uses the
        /// same filtering as GetPairedSerialNo but opens nothing.
        /// </summary>
        public int CheckPort(string key)
        {
            ComSearcher m_com = new ComSearcher();
            m_com.ContainsKey = key;
            m_com.SerialObject = _serial_obj;

            m_com.Mode = ComSearcher.SearchMode.ListUp;
            m_com.Start();

            while (m_com.Searching)
            {
                Application.DoEvents();
            }

            List<string> list_ports = new List<string>();
            Dictionary<string, ManagementObject> device_list;
            device_list = SerialPortDetector.Instance.GetComDeciveList();
            foreach (string comport in m_com.ComPorts)
            {
                if (device_list.ContainsKey(comport))
                {
                    list_ports.Add(comport);
                }
            }

            return list_ports.Count;
        }

        /// <summary>
        /// Any received data ends search mode on the serial object.
        /// </summary>
        private bool Received(string received_string)
        {
            _serial_obj.SearchMode = false;
            return true;
        }

        /// <summary>
        /// Shows the switch-off notice as a modal dialog, then disconnects the robot if the port is
        /// still open.
        /// </summary>
        public void SwitchOffProc()
        {
            using (frmSwitchOff frm_notice = new frmSwitchOff())
            {
                frm_notice.StartPosition = FormStartPosition.CenterParent;
                frm_notice.ShowDialog();
            }
            Program.InfoLog("SwitchOffProc", "スイッチを切る確認をしました");
            if (Instance.Arduino.IsOpen())
            {
                Instance.Arduino.Disconnect();
            }
        }


        /// <summary>
        /// Pings the "QS" host from the client manager. The first pause is 100 ms, then up to 30
        /// more 100 ms pauses while UI messages are pumped, about 3.1 s in total. Only a Success
        /// status counts; a missing host, a failed start or no reply in time returns false.
        /// </summary>
        public bool ConnectableToInternet()
        {
            bool ret = false;
            string check_uri = string.Empty;
            check_uri = MelvivexClientManager.Instance.GetClientServerInfoHost("QS");
            if(check_uri == string.Empty)
            {
                return false;
            }
            Utility.InternetConnectionChecker checker = new Utility.InternetConnectionChecker(check_uri);
            if(checker.CheckPingAsyc() == true)
            {
                int timeout = 30;// 3秒まつ
                Application.DoEvents();
                Thread.Sleep(100);
                while (checker.PingAsyncEventEnd == false)
                {
                    Thread.Sleep(100);// 0.1s
                    Application.DoEvents();
                    timeout--;
                    if(timeout <= 0)
                    {
                        break;
                    }
                }
                if(checker.PingReplyStatus == IPStatus.Success)
                {
                    ret = true;
                }
            }
            return ret;
        }
        #endregion
        #region ネットワーク

        /// <summary>
        /// "Qumenv_{0}"のフォルダ名をフルパスで取得する
        /// </summary>
        /// <returns></returns>
        public string GetQumenvArchiveFileDir(string user_id)
        {
            // Example: user "u1" gives the folder "Qumenv_u1" under LocalAppDataRoot;
            // UpdateStartableProgram copies Max.dat into this folder.
            return Path.Combine(Program.LocalAppDataRoot, string.Format("Qumenv_{0}", user_id));
        }
        /// <summary>
        /// "Qumenv_{0}.zip"のファイル名をフルパスで取得する
        /// </summary>
        /// <returns></returns>
        public string GetQumenvArchiveFileName(string user_id)
        {
            // Same naming as the folder but with a .zip extension, under LocalAppDataRoot.
            return Path.Combine(Program.LocalAppDataRoot, string.Format("Qumenv_{0}.zip", user_id));
        }

        public string GetQumenvArchiveMasterFileName(string client_id)
        {
            return Path.Combine(Program.LocalAppDataRoot, string.Format("MasterQumenv_{0}.zip", client_id));
        }

        public enum VerCheckResult
        {
            None = 0,
            Latest = 1,//最新版が入っている
            ExistsNewer = 2,//最新版ではない場合
        }

        /// <summary>
        /// 使用しているソフトウェアの最新版かどうか
        /// </summary>
        public bool CheckSoftVersion(ref VerCheckResult app_result, ref VerCheckResult firm_result)
        {
            return true;
        }

        /// <summary>
        /// USB接続を行う
        ///  （検索1+選択ダイアログ1+接続1+結果表示1）
        /// </summary>
        /// <returns></returns>
        public bool ConnectArduino()
        {
            // 現在接続の切断
            Arduino.DisconnectEx();

            // The current link is dropped first, then the user picks a port. A failed connect
            // calls Disconnect as well, and a cancelled dialog returns false.
            frmSearchCom frm = new frmSearchCom();

            if (frm.ShowDialog() == DialogResult.OK)
            {
                if (false == Arduino.Connect(frm.SerialType, frm.ComPort, frm.Baudrate, 3))
                {
                    Arduino.Disconnect();
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Qumcum情報取得
        /// </summary>
        /// <returns></returns>
        public bool CheckRobotInit()
        {
            // The order matters. GetRobotInfo sets FirmwareVersion, which the version checks in
            // GetMotorPowerLimit and CheckFirmVersion need. CheckButtery then fills
            // MotorPowerLevel for CheckAndWarning. The result is true whatever the steps return.
            GetRobotInfo();
            GetMotorPowerLimit();

            // モーターパワー値を取得
            CheckButtery();

            return true;
        }
        /// <summary>
        /// ログインと同時にロボットと接続を行う。
        /// 一通りの初期化を行う
        /// </summary>
        /// <returns></returns>
        public bool LoggedInProc(Form owner)
        {
            // Post-login sequence: connect if needed, read robot info, stop on low battery, then
            // compare firmware. Returns false only when the connection fails or CheckAndWarning
            // refuses; an outdated firmware only shows a warning.
            Program.DebugLog("LoggedInProc", "{0}", "Start");

            // ロボットがなければ接続する
            if (false == Arduino.IsOpen())
            {
                if (false == ConnectArduino())
                {
                    Program.DebugLog("LoggedInProc", "{0}", "ロボットとの通信に失敗");
                    return false;
                }
            }

            Program.DebugLog("LoggedInProc", "{0}", "Proc 1");

            // 本体情報を取得
            CheckRobotInit();

            // パワーが不足なら取りやめ
            if (false == CheckAndWarning(owner))
            {
                Program.DebugLog("LoggedInProc", "{0}", "Exit 2");
                return false;
            }

            // ファームウエアのバージョンチェックを行う。
            Instance.FirmwareVersionCheck(null);

            Program.DebugLog("LoggedInProc", "{0}", "End");

            return true;
        }

        /// <summary>
        /// ファイル移動
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        /// <returns></returns>
        public bool MoveFile(string src, string dst)
        {
            // A copy followed by a delete, not File.Move. Any existing destination is deleted
            // first, and the source is deleted only if the destination exists after the copy.
            // Returns false only when the source is missing.
            if (false == File.Exists(src))
            {
                return false;
            }
            // 移動先ファイルが存在
            if (true == File.Exists(dst))
            {
                File.Delete(dst);
            }
            File.Copy(src, dst);
            if (true == File.Exists(dst))
            {
                File.Delete(src);
            }
            return true;
        }

        /// <summary>
        /// ファームウェアのバージョンチェック
        /// </summary>
        public bool FirmwareVersionCheck(Form owner)
        {
            // Compares the robot's firmware with the "Melvivex_firm" entry in VerInfoItem. When
            // the entry is newer, a download prompt is shown and false is returned. Unknown
            // firmware or a missing entry returns true.
            string message = string.Empty;
            string firmware_version = string.Empty;
            if (Instance.FirmwareVersion != string.Empty)
            {
                if (Instance.VerInfoItem.ContainsKey("Melvivex_firm") == true)
                {
                    string firm_ver = Instance.FirmwareVersion;
                    firmware_version = Instance.VerInfoItem["Melvivex_firm"].Version;
                    Utility.VersionCheck check = new Utility.VersionCheck(firm_ver, firmware_version);
                    if (check.Check() == VersionCheck.CheckResult.NewerB)
                    {
                        // 新しいファームウエアがあります
                        message = string.Format("ファームウェアの新しいバージョン( {0} )\r\nがあります。ダウンロードしてアップデートしましょう", firmware_version);

                        Program.ShowMessageBox(owner, message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // 最新版は入っていない
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 旧システムの利用者かどうか
        /// </summary>
        /// <returns></returns>
        public bool CheckOldSystem()
        {
            // True only for a current student whose PersonType is one of the two Old values; no
            // current student counts as false.
            PersonType person_type = PersonType.None;
            if (CurrentLocalStudentInfo == null)
            {
                return false;
            }
            person_type = CurrentLocalStudentInfo.PersonType;
            if (person_type == PersonType.Old_Facilitator || person_type == PersonType.Old_Student)
            {
                return true;
            }
            return false;
        }
        #endregion
				#region 機能改修

        // ------------------------------------
        // モーター出力に影響のある値を設定
        // ------------------------------------
        public bool MicValueDirect
        {
            get
            {
                return _mic_value_direct;
            }
            set
            {
                _mic_value_direct = value;
            }
        }
        public bool MicValueReleaseTime
        {
            get
            {
                return _mic_value_release_time;
            }
            set
            {
                _mic_value_release_time = value;
            }
        }

        // IDENTIFY FIRMWARE VERSION FUNCTIONS
        public bool CheckFirmVersion()
        {
            // Version check
            string check_firm_ver = Instance.FirmwareVersion;
            // Firmware below 2.01 sets MotorPowerLimit to 0 and turns MicValueDirect off, so
            // UpdateMicValue passes raw values. Firmware up to and including 2.01.03 turns
            // MicValueReleaseTime off, so the configurable offset (default 800) is used. Newer
            // firmware uses the fixed 500.
            Utility.VersionCheck check_v2 = new Utility.VersionCheck(new Utility.VersionData(check_firm_ver), new Utility.VersionData("2.01"));

            // コチラの版の方が番号が若いなら、下位互換として扱う             
            if (check_v2.Check() == VersionCheck.CheckResult.NewerB)
            {
                MotorPowerLimit = 0;
                MicValueDirect = false;
            }
            else
            {
                MicValueDirect = true;
            }

            Utility.VersionCheck check_v21 = new Utility.VersionCheck(new Utility.VersionData(check_firm_ver), new Utility.VersionData("2.01.03"));

            // コチラの版の方が番号が若いか同じなら、下位互換として扱う             
            if (check_v21.Check() == VersionCheck.CheckResult.NewerB ||
                check_v21.Check() == VersionCheck.CheckResult.Same)
            {
                MicValueReleaseTime = false;
            }
            else
            {
                MicValueReleaseTime = true;
            }

            return true;
        }

        /// <summary>
        /// Below firmware 2.01 the limit is 0 and the result is 0. A closed port or no #807 reply
        /// within 2 s sets -1. Otherwise the reply text after its first four characters is parsed.
        /// A reply shorter than four characters stores -1 but still returns 0.
        /// </summary>
        public int GetMotorPowerLimit()
        {
            int ret = 0;

            // Version check
            Utility.VersionCheck check_v2 = new Utility.VersionCheck(new Utility.VersionData(Instance.FirmwareVersion), new Utility.VersionData("2.01"));
            if(check_v2.Check() == VersionCheck.CheckResult.NewerB)
            {
                MotorPowerLimit = 0;
                return ret;
            }

            if (Instance.Arduino.IsOpen() == false)
            {
                MotorPowerLimit = -1;
                return -1;
            }

            CommReceiveEventArgs commData;
            string request = "#807\r";
            // ロボットへ処理送信
            if (Instance.ArduinoSend(request, 2000, out commData) == false)
            {
                MotorPowerLimit = -1;
                return -1;
            }

            // A non-numeric remainder stores -1, which GetMotorPowerLevelRateEx then treats as a
            // limit of 500 or less.
            int i = 4;
            int ret_value = -1;
            if (i <= commData.ReceivedData.Length)
            {
                if (int.TryParse(commData.ReceivedData.Substring(i), out ret_value) == false)
                {
                    MotorPowerLimit = -1;
                    return -1;
                }
            }
            MotorPowerLimit = ret_value;
            
            return ret;
        }
        /// <summary>
        /// Sends "#902," followed by the limit padded to four digits, e.g. 550 becomes "#902,0550",
        /// waiting 500 ms. MotorPowerLimit is not updated; it returns 0 or -1 for a missing reply.
        /// </summary>
        public int SetMotorPowerLimit(int power_limit)
        {
            int ret = 0;
            CommReceiveEventArgs commData;
            string request = string.Empty;
            request = string.Format("#902,{0:D4}", power_limit);
            // ロボットへ処理送信
            if (Instance.ArduinoSend(request, 500, out commData) == false)
            {
                return -1;
            }
            return ret;
        }
        #region 新規追加
        /// <summary>
        /// フォームを一瞬最前面にして前面に持ってくる
        /// </summary>
        /// <param name="frm"></param>
        public void TopMostAMoment(Form frm)
        {
            // The 20 ms sleep runs on the calling thread, normally the UI thread, between raising
            // and lowering TopMost.
            if (frm != null)
            {
                frm.TopMost = true;
                System.Threading.Thread.Sleep(20);
                frm.TopMost = false;
            }
        }
        /// <summary>
        /// ログファイルのメンテナンス
        /// 90日以前のファイルを削除する
        /// </summary>
        public void MaintenanceLogFile()
        {
            // Deletes files under LogPath that fall outside a 90-day period, as FileManager
            // defines it.
            string walk_path = Melvivex.MelvivexMain.Instance.LogPath;
            // 期間指定(90日以前なら削除可能)
            TimeSpan period = FileManager.Instance.GetPeriodByDays(90);
            // 期間外のファイルを削除
            FileManager.Instance.DeleteFileOfPeriod(walk_path, period);
        }

        #endregion
		#endregion
    }
}
