/*
 * Wraps a serial port so that opening and disposing do not throw to the caller, and raises
 * received-data notifications on the Mono runtime by polling. Open records that the user opened
 * the port and keeps the base stream of that moment, and Dispose uses both to close that stream
 * itself once the port reports closed. Handlers added to DataReceived go both to the base event
 * and to a private delegate, which the watcher thread started by Open calls every 10 ms while
 * bytes are waiting.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace SerialUtility {
    /// <summary>
    /// ポート解放時に例外を出さないためのシリアルポートクラス。
    /// 
    /// 2014/04/02(水曜) : 新規。
    /// </summary>
    public class SafeSerialPort : SerialPort {
        /// <summary>
        /// Set only after a successful base Open and cleared in Dispose, so the stream close there
        /// runs at most once.
        /// </summary>
        protected bool                      _userOpen;
        protected System.IO.Stream          _safeBaseStream;
        private SerialDataReceivedEventHandler _dataReceived;
        private Thread                      _receiveWatcher;
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="portName"></param>
        /// <param name="baudRate"></param>
        /// <param name="parity"></param>
        /// <param name="dataBits"></param>
        /// <param name="stopBits"></param>
        public SafeSerialPort( string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits )
            : base( portName, baudRate, parity, dataBits, stopBits ) {
        }
        /// <summary>
        /// シリアルポートオープン！
        /// 
        /// 開いた時点のベースストリームを保持し、解放時に閉じられるようにする。
        /// 例外が出た場合はログに残して続行する。
        /// </summary>
        public new void Open() {
            // Any exception from opening is only logged, so the caller sees no error and must
            // check IsOpen to learn whether opening worked.
            try {
                base.Open();
                this._userOpen = true;
                this._safeBaseStream = base.BaseStream;
                // Mono の SerialPort は DataReceived を発生させないので、受信を見張って呼び出す。
                if( Type.GetType( "Mono.Runtime" ) != null ) {
                    this._receiveWatcher = new Thread( this.WatchReceive );
                    this._receiveWatcher.IsBackground = true;
                    this._receiveWatcher.Start();
                }
            } catch( Exception ex ) {
                Melvivex.Program.ExceptionLogDummy( "Open", ex, "" );
            }
        }

        /// <summary>
        /// 受信データの通知。
        /// </summary>
        public new event SerialDataReceivedEventHandler DataReceived {
            add {
                base.DataReceived += value;
                this._dataReceived += value;
            }
            remove {
                base.DataReceived -= value;
                this._dataReceived -= value;
            }
        }

        /// <summary>
        /// 受信の見張り(Mono)。ポートが開いている間、受信データがあれば DataReceived を呼ぶ。
        /// </summary>
        private void WatchReceive() {
            // The loop ends when the port closes or when a later Open replaces the watcher thread,
            // since only the current watcher passes the identity test.
            while( this._receiveWatcher == Thread.CurrentThread && this.IsOpen ) {
                try {
                    // Reading the delegate once into a local keeps a concurrent remove from
                    // leaving a null between the test and the call; handlers receive null event
                    // arguments.
                    SerialDataReceivedEventHandler handler = this._dataReceived;
                    if( handler != null && this.BytesToRead > 0 ) {
                        handler( this, null );
                    }
                } catch( InvalidOperationException ) {
                    // 見張りの途中で閉じられた
                } catch( IOException ) {
                }
                Thread.Sleep( 10 );
            }
        }

        /// <summary>
        /// 開放。
        /// </summary>
        /// <param name="disposing">　マネージリソースも破棄するかどうか。　</param>
        protected override void Dispose( bool disposing ) {
            if( this._userOpen && !this.IsOpen ) {
                try {
                    this._userOpen = false;
                    if( disposing ) {
                        this._safeBaseStream.Close();
                    }
                } catch( System.UnauthorizedAccessException ex )  {
                    Melvivex.Program.ExceptionLogDummy( "Dispose", ex, "" );
                }
            }
            base.Dispose( disposing );
        }
    }
}
