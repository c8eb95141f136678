/*
 * Searches serial ports on a background thread. ComSearcher.Start launches a BackgroundWorker that
 * takes the port list from SerialPortDetector and filters it by matching ContainsKey against each
 * port's Caption. In ListUp mode it only records the names. Otherwise it opens each port in turn
 * with the settings of the attached SerialObject and asks that object to confirm a conversation,
 * stopping at the first success. SerialObject is the abstract base for that conversation, holding
 * the port settings, the Searching and StopRequest flags, and the send, send-and-wait and receive
 * hooks. TestSerialObject is a subclass whose check always fails.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
namespace SerialUtility
{
    public class ComSearcher
    {
        /// <summary>
        /// ListUp only collects the matching port names. Any other value, None included, makes
        /// SearchPort probe ports for a connection.
        /// </summary>
        public enum SearchMode {
            None,
            Search,
            ListUp,
        };

        /// <summary>
        /// Text that a port's WMI Caption must contain for the port to be considered. An empty
        /// string accepts every port.
        /// </summary>
        private string _containskey = string.Empty;
        public string ContainsKey {
            set {
                _containskey = value;
            }
            get {
                return _containskey;
            }
        }

        /// <summary>
        /// Name of the port whose check succeeded. Start clears it, and it stays empty when nothing
        /// was found or when the mode is ListUp.
        /// </summary>
        private string _ComPort;
        public string ComPort {
            get {
                return _ComPort;
            }
        }

        /// <summary>
        /// Filled only in ListUp mode, and cleared by Start.
        /// </summary>
        private List<string> _ComPorts;
        public List<string> ComPorts {
            get {
                if (null == _ComPorts) {
                    _ComPorts = new List<string>();
                }
                return _ComPorts;
            }
        }

        /// <summary>
        /// SearchPort sets this through the backing field when a probe succeeds, and Start resets
        /// it.
        /// </summary>
        private bool _found;
        public bool Found {
            protected set {
                _found = value;
            }
            get {
                return _found;
            }
        }

        private SearchMode _mode;
        /// <summary>
        ///     動作モード
        /// </summary>
        public SearchMode Mode {
            set {
                _mode = value;
            }
            get {
                return _mode;
            }
        }

        /// <summary>
        /// True from Start until RunWorkerCompleted, and Start refuses to begin a new search while
        /// it is set.
        /// </summary>
        private bool _searching;
        public bool Searching {
            protected set {
                _searching = value;
            }
            get {
                return _searching;
            }
        }

        /// <summary>
        ///     シリアルの実装
        /// </summary>
        private SerialObject _serial_object;
        /// <summary>
        /// SearchPort reads the port settings from this object, so it must be set before Start.
        /// StartCommunicate returns false and com_DataReceived does nothing when it is null.
        /// </summary>
        public SerialObject SerialObject {
            get {
                return _serial_object;
            }
            set {
                _serial_object = value;
            }
        }

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public ComSearcher()
        {
        }

        /// <summary>
        ///     バックグラウンドワーカーの初期化
        /// </summary>
        /// <returns></returns>
        private bool InitBackgroundWorker()
        {
            // A new worker with the three handlers attached is made on every Start, so a finished
            // worker is never run again.
            backgroundWorker = new System.ComponentModel.BackgroundWorker();
            if (backgroundWorker != null) {
                backgroundWorker.DoWork += DoWork;
                backgroundWorker.ProgressChanged += ProgressChanged;
                backgroundWorker.RunWorkerCompleted += RunWorkerCompleted;
            }
            return true;
        }

        /// <summary>
        ///     ワーカスレッドの実装
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs on the worker thread, and the whole search happens synchronously inside
            // SearchPort.
            Searching = true;
            SearchPort();
        }

        private void ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
        }

        private void RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // BackgroundWorker raises this after DoWork ends, whether it returned or threw, so
            // Searching is cleared in both cases.
            Searching = false;
        }

        private System.ComponentModel.BackgroundWorker backgroundWorker = null;
        /// <summary>
        ///     COMポートの探索
        /// </summary>
        public bool Start()
        {
            // A search still running keeps its worker and results.
            if (Searching)
            {
                return false;
            }
            // Results of any earlier search are cleared before the new worker starts.
            _ComPort = string.Empty;
            ComPorts.Clear();
            Found = false;
            Searching = false;

            if (!InitBackgroundWorker())
            {
                return false;
            }

            // Set here, before the worker runs, so that a second Start arriving before DoWork
            // executes still sees a search in progress.
            Searching = true;

            this.backgroundWorker.WorkerReportsProgress = true;
            // Returns at once. Found, ComPort and ComPorts are final only once Searching is false
            // again.
            this.backgroundWorker.RunWorkerAsync();

            return true;
        }

        /// <summary>
        ///     COMポートの探索
        /// </summary>
        /// <returns></returns>
        private void SearchPort()
        {
            // COMポートの一覧を取得する
            Dictionary<string, ManagementObject> com_ports = SerialPortDetector.Instance.GetComDeciveList();

            // 思案中リストにコピー
            Dictionary<string, ManagementObject> port_names = new Dictionary<string, ManagementObject>();
            foreach (string key in com_ports.Keys) {
                port_names.Add(key, com_ports[key]);
            }

            int baudrate = 0;
            // Fixed at one, so TryConnect makes a single open attempt per port.
            int retry_num = 1;
            Parity parity;
            int data_bits = 0;
            StopBits stop_bits;
            int read_timeout = 0;
            int write_timeout = 0;

            SerialObject.Searching = true;
            // The settings are copied once before the loop, so every port is tried with the same
            // values.
            baudrate = SerialObject.Baudrate;
            parity = SerialObject.Parity;
            data_bits = SerialObject.DataBits;
            stop_bits = SerialObject.StopBits;
            read_timeout = SerialObject.ReadTimeout;
            write_timeout = SerialObject.WriteTimeout;

            foreach (string port_name in port_names.Keys) {
                System.Windows.Forms.Application.DoEvents();

                ManagementObject moPort = port_names[port_name];
                if (ContainsKey != string.Empty) {
                    // A port is skipped when its Caption lacks ContainsKey. For example, with
                    // ContainsKey "USB", a port captioned "USB Serial Device (COM3)" is kept.
                    if (!moPort.Properties["Caption"].Value.ToString().Contains(ContainsKey)) {
                        continue;
                    }
                }

                // In ListUp mode no port is opened, and every port that passes the filter is
                // added.
                if (ComSearcher.SearchMode.ListUp == Mode) {

                    // COMポートのリストアップ
                    ComPorts.Add(port_name);

                } else {

                    // COMポートの接続確認
                    if (TryConnect(port_name, baudrate, parity, data_bits, stop_bits, read_timeout, write_timeout, retry_num)) {

                        // The first port that passes the check ends the loop, so later ports are
                        // not probed.
                        _found = true;
                        _ComPort = port_name;
                        break;
                    }

                }

            }

            // SerialObject.Searching is true only while the loop runs.
            SerialObject.Searching = false;
        }

        /// <summary>
        ///     COMポート切断
        /// </summary>
        /// <param name="com"></param>
        private void Disconnect(ref SafeSerialPort com)
        {
            // The port is taken by reference so the caller's variable becomes null once the port
            // is closed and disposed.
            if (null != com) {
                // A new delegate for the same method and instance compares equal, so this removes
                // the handler added in TryConnect.
                com.DataReceived -= new SerialDataReceivedEventHandler(com_DataReceived);

                if (com.IsOpen) {
                    com.Close();
                }
                com.Dispose();
                com = null;
            }
        }

        /// <summary>
        ///     COMポートへの接続確認
        /// </summary>
        /// <param name="port"></param>
        /// <param name="baudrate"></param>
        /// <param name="parity"></param>
        /// <param name="data_bits"></param>
        /// <param name="stop_bits"></param>
        /// <param name="read_timeout"></param>
        /// <param name="write_timeout"></param>
        /// <param name="retry_num"></param>
        /// <returns></returns>
        private bool TryConnect(string port, int baudrate, Parity parity, int data_bits, StopBits stop_bits, int read_timeout, int write_timeout, int retry_num)
        {
            bool result = false;
            SafeSerialPort com = null;
            try {
                // Serail Communication初期化
                com = new SafeSerialPort(port, baudrate, parity, data_bits, stop_bits);
                // Data that arrives while the port is open is forwarded to
                // SerialObject.DataReceived through com_DataReceived.
                com.DataReceived += new SerialDataReceivedEventHandler(com_DataReceived);
                com.RtsEnable = true;
                com.ReadTimeout = read_timeout;
                com.WriteTimeout = write_timeout;

                int i = 0;
                // A successful Open breaks out with i still below retry_num. Each failed attempt
                // is logged and followed by a 100 ms pause, and after the last failure i equals
                // retry_num.
                for (i = 0; i < retry_num; i++) {
                    try {
                        com.Open();
                        if (com.IsOpen) {
                            break;
                        }
                    } catch(Exception ex) {
                        Melvivex.Program.ExceptionLogDummy("TryConnect", ex);
                    } finally {
                    }
                    System.Threading.Thread.Sleep(100);
                }
                // True only when some attempt opened the port.
                if (i < retry_num) {

                    // 接続先との同期待ち受け
                    result = StartCommunicate(com);

                }

            } catch (Exception ex) {
                // Any exception while creating the port or checking it is logged, and the result
                // stays false.
                Melvivex.Program.ExceptionLogDummy("TryConnect", ex);
            } finally {

                // The port is closed and disposed even after a successful check, so probing never
                // leaves a port open and only its name is kept in ComPort.
                Disconnect(ref com);

            }

            return result;
        }

        /// <summary>
        ///     送受信確認
        /// </summary>
        /// <param name="com"></param>
        public bool StartCommunicate(SafeSerialPort com)
        {
            // Hands the conversation check to the attached SerialObject, and without one no port
            // can be confirmed.
            if (null != this.SerialObject) {
                return this.SerialObject.StartCommunicate(com);
            }
            return false;
        }

        /// <summary>
        ///     データ受信処理
        /// </summary>
        private void com_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Called on the serial port's event thread, and forwards the event unchanged.
            if (null != this.SerialObject) {
                this.SerialObject.DataReceived(sender, e);
            }
        }
    }

    /// <summary>
    /// Base for a conversation over a SafeSerialPort. It holds the port settings that ComSearcher
    /// reads, plus receive state that derived classes can set in DataReceived and that Send clears
    /// before each write.
    /// </summary>
    public abstract class SerialObject
    {
        private string _port = string.Empty;
        public string Port {
            get {
                return _port;
            }
            set {
                _port = value;
            }
        }

        private int _baudrate;
        public int Baudrate {
            get {
                return _baudrate;
            }
            set {
                _baudrate = value;
            }
        }

        private int _retry_num = 1;
        public int RetryNum {
            set {
                _retry_num = value;
            }
            get {
                return _retry_num;
            }
        }

        private Parity _parity;
        public Parity Parity {
            get  {
                return _parity;
            }
            set {
                _parity = value;
            }
        }

        private int _data_bits;
        public int DataBits {
            get {
                return _data_bits;
            }
            set {
                _data_bits = value;
            }
        }

        private StopBits _stop_bits;
        public StopBits StopBits {
            get {
                return _stop_bits;
            }
            set {
                _stop_bits = value;
            }
        }

        private int _read_timeout;
        public int ReadTimeout {
            get {
                return _read_timeout;
            }
            set {
                _read_timeout = value;
            }
        }

        private int _write_timeout;
        public int WriteTimeout {
            get {
                return _write_timeout;
            }
            set {
                _write_timeout = value;
            }
        }

        private bool _debug_out;
        public bool DebugOut {
            get {
                return _debug_out;
            }
            set {
                _debug_out = value;
            }
        }

        /// <summary>
        /// Exists only during a SendAndWait call. It is created before the command is sent and then
        /// disposed and set to null, so a derived class that signals it after the call returns
        /// finds null.
        /// </summary>
        private AutoResetEvent _resp_wait = null;
        protected AutoResetEvent RespWait {
            get {
                return _resp_wait;
            }
            set {
                _resp_wait = value;
            }
        }

        /// <summary>
        /// ComSearcher.SearchPort sets this for the length of a search loop.
        /// </summary>
        private bool _searching = false;
        /// <summary>
        ///     通信処理中かどうかのフラグ
        /// </summary>
        public bool Searching {
            set {
                _searching = value;
            }
            get {
                return _searching;
            }
        }

        private bool _received = false;
        /// <summary>
        ///     受信完了かどうかのフラグ
        /// </summary>
        public bool Received {
            protected set {
                _received = value;
            }
            get {
                return _received;
            }
        }

        private string _received_string = string.Empty;
        /// <summary>
        ///     受信文字列(汎用)
        /// </summary>
        public string ReceivedString {
            protected set {
                _received_string = value;
            }
            get {
                return _received_string;
            }
        }

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        /// <param name="baudrate"></param>
        /// <param name="retry_num"></param>
        /// <param name="parity"></param>
        /// <param name="data_bits"></param>
        /// <param name="stop_bits"></param>
        /// <param name="read_timeout"></param>
        /// <param name="write_timeout"></param>
        public SerialObject(int baudrate, int retry_num = 1, Parity parity = System.IO.Ports.Parity.None, int data_bits = 8, StopBits stop_bits = System.IO.Ports.StopBits.One, int read_timeout = 500, int write_timeout = 500)
        {
            // The defaults give 8 data bits, no parity, one stop bit and 500 ms read and write
            // timeouts, so only the baud rate must be given.
            this.Baudrate = baudrate;
            this.RetryNum = retry_num;
            this.Parity = parity;
            this.DataBits = data_bits;
            this.StopBits = stop_bits;
            this.ReadTimeout = read_timeout;
            this.WriteTimeout = write_timeout;
        }

        /// <summary>
        ///     デバッグ出力
        /// </summary>
        /// <param name="line"></param>
        protected void DebugOutWriteLine(string line)
        {
            if (DebugOut) {
                // Each line is prefixed with the local time to the millisecond, and nothing is
                // written unless DebugOut is true.
                System.Console.WriteLine("[DEBUG] {0},{1}", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"), line);
            }
        }

        /// <summary>
        ///     データ送信
        /// </summary>
        /// <param name="com"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public bool Send(SafeSerialPort com, string cmd)
        {
            try {
                // The previous reply is cleared before writing, so Received and ReceivedString
                // afterwards reflect only a reply to this command.
                this.Received = false;
                this.ReceivedString = string.Empty;

                if (!com.IsOpen) {
                    return false;
                }

                // Carriage returns are removed only from the logged copy, and the command is
                // written unchanged.
                DebugOutWriteLine(cmd.Replace("\r", ""));
                com.Write(cmd);

            } catch (Exception ex) {
                Melvivex.Program.ExceptionLogDummy("Send", ex);
                // A closed port or a failed write returns false, and only the write failure is
                // logged.
                return false;

            } finally {

            }
            return true;
        }

        /// <summary>
        ///     ストップリクエスト
        /// </summary>
        private bool _stop_reqest = false;
        /// <summary>
        /// When true, SendAndWait returns false without sending, and this class never resets it.
        /// </summary>
        public bool StopRequest {
            get {
                return _stop_reqest;
            }
            set {
                _stop_reqest = value;
            }
        }

        /// <summary>
        ///     データ送受信
        /// </summary>
        /// <param name="com"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public bool SendAndWait(SafeSerialPort com, string cmd, int wait_msec)
        {
            try {

                if (StopRequest) {

                    DebugOutWriteLine(string.Format("[INFO ] Detect stop request no send command (cmd={0}).", cmd.Replace("\r", "")));
                    return false;

                }

                // Created before Send, so a reply handled during or right after the write leaves
                // the event signalled until WaitOne takes it.
                this.RespWait = new System.Threading.AutoResetEvent(false);

                if (!Send(com, cmd)) {

                    DebugOutWriteLine("[ERROR] Send failure.");
                    return false;

                }
                // Waits up to wait_msec milliseconds. RespWait is protected and this class never
                // signals it, so only a derived class can end the wait early.
                if (!this.RespWait.WaitOne(wait_msec)) {

                    DebugOutWriteLine("[ERROR] Detect timeout.");
                    return false;

                }

            } catch (Exception ex) {
                Melvivex.Program.ExceptionLogDummy("SendAndWait", ex);

            } finally {
                // The event is released on every path, including the early returns above.
                if (null != this.RespWait) {
                    this.RespWait.Dispose();
                    this.RespWait = null;
                }
            }
            return true;
        }

        /// <summary>
        ///     データ受信処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public abstract void DataReceived(object sender, SerialDataReceivedEventArgs e);

        /// <summary>
        ///     送受信確認
        /// </summary>
        public abstract bool StartCommunicate(SafeSerialPort com);

    }// SerialObject

    public class ChangePortEventArgs
    {
        /// <summary>
        /// Name of the port the event refers to, empty when the parameterless constructor is used.
        /// </summary>
        private string _port_name = string.Empty;
        public string PortName {
            get {
                return _port_name;
            }
            set {
                _port_name = value;
            }
        }

        public ChangePortEventArgs()
        {
            this.PortName = string.Empty;
        }

        public ChangePortEventArgs(string port_name)
        {
            this.PortName = port_name;
        }
    }

    /// <summary>
    /// StartCommunicate always returns false, so with this object a search never finds a port,
    /// while ListUp mode still lists names.
    /// </summary>
    public class TestSerialObject : SerialObject
    {
        public TestSerialObject(int baudrate, int retry_num = 1, Parity parity = System.IO.Ports.Parity.None, int data_bits = 8, StopBits stop_bits = System.IO.Ports.StopBits.One, int read_timeout = 500, int write_timeout = 500) : base(baudrate, retry_num, parity, data_bits, stop_bits, read_timeout, write_timeout)
        {
        }

        public override bool StartCommunicate(SafeSerialPort com)
        {
            return false;
        }

        public override void DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
        }

    }
}
