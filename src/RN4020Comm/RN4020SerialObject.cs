using System;
using System.IO.Ports;
using System.Threading;
using SerialUtility;

namespace RN4020Comm
{
    /// <summary>
    /// Bluetooth LE シリアルアダプタ(RN4020)との送受信。
    /// 受信は1行ずつ(CR LF 区切り)で、行を受け取るたびに OnReceived を呼ぶ
    /// </summary>
    public class RN4020SerialObject : SerialObject
    {
        public delegate bool ReceivedDelegate(string received_string);

        /// <summary>
        /// アダプタのアドレス(GDH の応答)の桁数
        /// </summary>
        public const int MAC_ADDRESS_LENGTH = 12;

        private ReceivedDelegate _on_received = null;
        private SafeSerialPort _com_port = null;
        private bool _search_mode = false;
        // SendAndWaitResp が待っている応答(null なら次の行)
        private string _expect = null;

        public RN4020SerialObject(int baudrate, int retry_num = 1, Parity parity = Parity.None, int data_bits = 8, StopBits stop_bits = StopBits.One, int read_timeout = 500, int write_timeout = 500)
            : base(baudrate, retry_num, parity, data_bits, stop_bits, read_timeout, write_timeout)
        {
        }

        public ReceivedDelegate OnReceived
        {
            get { return _on_received; }
            set { _on_received = value; }
        }

        public SafeSerialPort ComPort
        {
            get { return _com_port; }
            set { _com_port = value; }
        }

        /// <summary>
        /// 応答を待っている間 true
        /// </summary>
        public bool SearchMode
        {
            get { return _search_mode; }
            set { _search_mode = value; }
        }

        /// <summary>
        /// ComPort にコマンドを送り、expect を含む行(null なら最初の行)を wait_msec まで待つ
        /// </summary>
        public bool SendAndWaitResp(string cmd, string expect, int wait_msec, ref string resp)
        {
            if (ComPort == null || !ComPort.IsOpen)
            {
                return false;
            }
            _expect = expect;
            RespWait = new AutoResetEvent(false);
            try
            {
                Received = false;
                ReceivedString = string.Empty;
                SearchMode = true;
                DebugOutWriteLine(cmd.Replace("\r", ""));
                ComPort.Write(cmd);
                if (!RespWait.WaitOne(wait_msec))
                {
                    return false;
                }
                resp = ReceivedString;
                return true;
            }
            catch (Exception ex)
            {
                Melvivex.Program.ExceptionLogDummy("SendAndWaitResp", ex);
                return false;
            }
            finally
            {
                SearchMode = false;
                RespWait.Dispose();
                RespWait = null;
            }
        }

        /// <summary>
        /// ポート探索: アドレスを問い合わせ(GDH)、12桁の16進数が返ればアダプタ
        /// </summary>
        public override bool StartCommunicate(SerialUtility.SafeSerialPort com)
        {
            _expect = null;
            if (!SendAndWait(com, "GDH\r", 1500))
            {
                return false;
            }
            ulong address;
            return ReceivedString.Length == MAC_ADDRESS_LENGTH
                && ulong.TryParse(ReceivedString, System.Globalization.NumberStyles.HexNumber, null, out address);
        }

        public override void DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort port = (SerialPort)sender;
            try
            {
                while (port.IsOpen && port.BytesToRead > 0)
                {
                    string line = port.ReadLine().Trim('\r', '\n', '\0');
                    if (line == string.Empty)
                    {
                        continue;
                    }
                    DebugOutWriteLine(line);
                    if (OnReceived != null)
                    {
                        OnReceived(line);
                    }
                    if (_expect == null || line.Contains(_expect))
                    {
                        ReceivedString = line;
                        Received = true;
                        AutoResetEvent wait = RespWait;
                        if (wait != null)
                        {
                            wait.Set();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Melvivex.Program.ExceptionLogDummy("DataReceived", ex);
            }
        }
    }
}
