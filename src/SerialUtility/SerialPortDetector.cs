/*
 * Watches the set of serial port names and reports changes. UpdatePortList compares
 * SerialPort.GetPortNames with the list kept in _port_list, raises OnDecreasedPort for each name
 * that is gone and OnAddPort for each new one, and then stores the new list. Update runs one such
 * pass, and UpdateProc repeats it every Interval milliseconds until Stop sets the stop flag.
 * lockObject guards the list and the interval setter, and PortList hands out copies.
 * GetComDeciveList separately queries WMI Win32_PnPEntity and maps each COM name found in a device
 * name to its ManagementObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using System.IO.Ports;

namespace SerialUtility
{
    // USBデバイスの検知
    public class SerialPortDetector
    {
        // デバイス差分の通知
        public delegate void ChangePortEventHandler(object sender, ChangePortEventArgs e);

        // シグナル 追加されたポートの通知
        public event ChangePortEventHandler OnAddPort;

        // シグナル 減ったポートの通知
        public event ChangePortEventHandler OnDecreasedPort;

        // 自身のインスタンス
        private static SerialPortDetector _instance = null;

        // クラスインスタンスの取得
        public static SerialPortDetector Instance
        {
            get
            {
                // The object is made on the first read, and the same one is returned afterwards;
                // the public constructor still lets other code build separate detectors.
                if (_instance == null)
                {
                    _instance = new SerialPortDetector();
                }
                return _instance;
            }
        }

        // 排他制御用
        private object lockObject = new object();


        // 何ms毎に更新処理を実行するか
        private int _interval = 500;

        // ポートリスト
        private List<string> _port_list = null;

        // スレッドストップ用のフラグ
        private bool _stop_req = false;

        // デバッグ出力有無
        private bool _debug_out = false;

        // ポートリストの取得
        public List<string> PortList
        {
            get
            {
                List<string> ret = null;
                lock (lockObject)
                {
                    // A copy, so the caller's list does not change under it while UpdatePortList
                    // clears and refills the shared one.
                    ret = (_port_list == null) ? null : new List<string>(_port_list);
                }
                return ret;
            }
        }

        // 実行間隔の指定
        public int Interval
        {
            get
            {
                return _interval;
            }
            set
            {
                // Only the setter takes the lock; UpdateProc reads the value through the getter
                // before each sleep, so a change applies from the next pause.
                lock (lockObject)
                {
                    _interval = value;
                }
            }
        }

        // コンストラクタ
        public SerialPortDetector()
        {
            _port_list = new List<string>();
        }

        // デコンストラクタ
        ~SerialPortDetector()
        {
            Stop();
        }

        // USBデバイス監視のループ処理
        // 別スレッドで走らせる
        protected void UpdateProc()
        {
            // The flag is read only at the top of each pass, so after Stop the current Update and
            // its sleep still finish, up to one Interval later.
            while (!_stop_req)
            {
                // Update passes init as false, so events fire on every pass; on the first pass
                // after construction the list is still empty, and every present port is reported
                // through OnAddPort.
                Update();

                // 指定の間隔で実行
                System.Threading.Thread.Sleep(Interval);
            }
        }

        // デバイス更新
        public void Update()
        {
            // ポート一覧の取得
            UpdatePortList(false);
        }

        // スレッドの停止要求を設定
        // 次に実行された際に停止となる予定
        public void Stop()
        {
            // Nothing resets this flag, so once it is set the loop in UpdateProc stays stopped for
            // this instance.
            _stop_req = true;
        }

        // デバッグ出力の有無指定
        public bool DebugOut
        {
            get
            {
                return _debug_out;
            }
            set
            {
                _debug_out = value;
            }
        }

        // デバッグ出力
        private void WriteLine(string line)
        {
            // Passing the text as an argument rather than as the format keeps any braces in it
            // from being read as placeholders.
            WriteLine("{0}", line);
        }

        // デバッグ出力
        private void WriteLine(string format, params object[] args)
        {
            if (DebugOut)
            {
            }
        }

        // com デバイス一覧の取得
        public Dictionary<string, ManagementObject> GetComDeciveList()
        {
            Dictionary<string, ManagementObject> ret = null;
            try
            {
                // COMポート名を抽出する正規表現
                string pattern = "(COM[1-9][0-9]?[0-9]?)";
                ret = new Dictionary<string, ManagementObject>();

                ArrayList devList = new ArrayList();
                // The pattern takes COM followed by one to three digits with the first not zero,
                // and Match returns the first such place, so a name like "USB Serial Device
                // (COM12)" yields "COM12", while COM0 never matches.
                Regex regex = new Regex(pattern);
                ManagementClass myClass = new ManagementClass("Win32_PnPEntity");

                ManagementObjectCollection moc = null;
                bool retry;
                int tries = 0;
                // Each failed attempt lets DoEvents handle pending Windows Forms messages before
                // the pause.
                do
                {
                    try
                    {
                        retry = false;

                        // The loop ends once GetInstances returns without throwing, or after ten
                        // tries 300 ms apart; then no port is listed.
                        moc = myClass.GetInstances();
                    }
                    catch (Exception exp)
                    {
                        WriteLine("[EXCEPTION] Caught exception 1. {0}", exp.Message);
                        retry = true;
                        System.Windows.Forms.Application.DoEvents();      //表示を更新(再描画)
                        System.Threading.Thread.Sleep(300);
                    }
                }
                while (retry && ++tries < 10);
                // moc stays null only when every attempt threw, and the empty dictionary is
                // returned then.
                if (moc == null)
                {
                    myClass.Dispose();
                    return ret;
                }

                foreach (ManagementObject mo in moc)
                {
                    object prop = mo.GetPropertyValue("Name");
                    if (prop != null)
                    {
                        string name = prop.ToString();
                        if (regex.IsMatch(name))
                        {
                            string comName = regex.Match(name).Value;
                            // リストに含まれなければ、Addを行う
                            if( ! ret.ContainsKey(comName))
                            {
                                // Keys are unique, so when two devices carry the same COM name,
                                // the first one enumerated is kept.
                                ret.Add(comName, mo);
                                // With debug output on, every WMI property of each newly added
                                // device is listed by name and value.
                                if (DebugOut)
                                {
                                    WriteLine("----- [Properties]");
                                    foreach (PropertyData prop_data in mo.Properties)
                                    {
                                        string prop_name = prop_data.Name;
                                        object prop_value = mo.GetPropertyValue(prop_name);
                                        WriteLine("[{0}] = [{1}]", prop_name, prop_value);
                                    }
                                    WriteLine("-----------------");
                                }
                            }
                        }
                    }
                }
                moc.Dispose();
                myClass.Dispose();
            }
            catch (Exception ex)
            {
                // On an exception here the dictionary is returned with whatever entries were added
                // before it, not null.
                WriteLine("[EXCEPTION] Caught exception. {0}", ex.Message);
            }
            return ret;

        }

        // シリアルポート名一覧の更新
        protected void UpdatePortList(bool init = false)
        {
            // ポートリストは排他制御
            lock(lockObject)
            {
                // 新しいリストを列挙
                string[] new_list = SerialPort.GetPortNames();

                // ポート名を比較して
                // 一つでも差分があったらシグナルを送る
                // 減ったポート
                foreach(string old_port_name in _port_list)
                {
                    // 古いリストのポートが存在しないならエラー通知
                    // 初期化時はエラー通知無し
                    if( ! new_list.Contains(old_port_name) && !init)
                    {
                        // Handlers get a null sender and run while lockObject is held; a handler
                        // on this thread can still read PortList because the lock is reentrant,
                        // and at this point it sees the old list.
                        OnDecreasedPort?.Invoke(null, new ChangePortEventArgs(old_port_name));
                    }
                }
                // 増えたポート
                foreach(string new_port_name in new_list)
                {
                    // 古いリストにポートがなければ通知
                    if ( ! _port_list.Contains(new_port_name))
                    {
                        // 初期化時はエラー通知無し
                        if ( ! init )
                        {
                            OnAddPort?.Invoke(null, new ChangePortEventArgs(new_port_name));
                        }

                        // Adding the name here means a name repeated in new_list is reported only
                        // once; the list is replaced right after in any case.
                        _port_list.Add(new_port_name);

                    }
                }
                // 新しいポート名を上書きコピー
                _port_list.Clear();
                // Example: old [COM1, COM3] and new [COM3, COM4] raise OnDecreasedPort for COM1
                // and OnAddPort for COM4, and the list ends as [COM3, COM4] in the order
                // GetPortNames gave.
                _port_list.AddRange(new_list);
            }
        }
    }
}
