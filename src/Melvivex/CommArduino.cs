/*
 * Keeps one serial link to a device: Connect builds an 8N1 port with RTS on, attaches the receive
 * handler and opens it with retries. Send writes text, and a reply arrives on the port's event
 * thread, where _com_DataReceived reads one line and routes it by its first three characters or by
 * the whole line to OnReceiveCommResp, OnReceiveComm and the state fields. _lockobj serializes
 * port access across these paths, and WaitResponse, ReceivedData and DataReceived are shared with
 * callers. Initialize must run before Create or Connect for its timeouts to reach the port, and
 * both disconnect methods send "K\r" before closing.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;
using Melvivex;
using System.Net.Sockets;

namespace Melvivex
{
	/// <summary>
	/// シリアル通信クラス
	/// </summary>
	public class CommArduino
	{
		/// <summary>
		/// Replaced by Create and Connect, set to null by Discard, Disconnect and DisconnectEx;
		/// every method checks it for null before use.
		/// </summary>
		private SerialUtility.SafeSerialPort _Com = null;	// シリアルポートオブジェクト
		private SERIAL_TYPE _SerialType;

		private MOTOR_POWER _motorPower;

		/// <summary>
		/// Set true only when an S...E line is accepted while IgnoreScratch is false;
		/// ClearReceiveInfo resets it, and Send calls that before each write.
		/// </summary>
		private bool _data_received = false;

		/// <summary>
		/// When true, End and S...E lines leave WaitResponse and BusyBlock alone, and S...E lines
		/// reach only OnReceiveCommResp, not ReceivedData or OnReceiveComm.
		/// </summary>
		private bool _IgnoreScratch = false;
		
		// シリアルポート経由で送信したデータに対して、HTMLエディトのスクラッチが応答中であることを示すフラグ
		private bool _wait_response = false;

		/// <summary>
		/// Serializes Connect, both disconnects, IsOpen, the Write in Send and the ReadLine in the
		/// receive handler, so a line read and a write never overlap.
		/// </summary>
		private object _lockobj = new object();

		public SERIAL_TYPE SerialType
		{
			get { return _SerialType; }
			set { _SerialType = value; }
		}

		public MOTOR_POWER MotorPower
		{
			get { return _motorPower; }
			set { _motorPower = value; }
		}

		public bool DataReceived
		{
			get { return _data_received; }
			set { _data_received = value; }
		}

		// 受信データ
		private string _received_data = string.Empty;
		public string ReceivedData
		{
			get { return _received_data; }
			set { _received_data = value; }
		}
		// 通信用文字列
		private string _com_str = string.Empty;
		public string ComStr
		{
			get { return _com_str; }
			set { _com_str = value; }
		}

		// 通信タイムアウト(ms)
		private int _WriteTimeout = 500;
		public int WriteTimeout
		{
			get { return _WriteTimeout; }
			set { _WriteTimeout = value; }
		}
		private int _ReadTimeout = 500;
		public int ReadTimeout
		{
			get { return _ReadTimeout; }
			set { _ReadTimeout = value; }
		}

		public bool IgnoreScratch
		{
			get { return _IgnoreScratch; }
			set { _IgnoreScratch = value; }
		}

		/// <summary>
		/// シリアル通信で送信フォーマットで送信したデータに対して、HTMLエディトのスクラッチが応答中であることを示す
		/// </summary>
		public bool WaitResponse
		{
			get { return _wait_response; }
			set { _wait_response = value; }
		}

		private ConnectedDelegate _on_connected = null;
		public ConnectedDelegate OnConnected
		{
			get { return _on_connected; }
			set { _on_connected = value; }
		}

		private DisconnectedDelegate _on_disconnected = null;
		public DisconnectedDelegate OnDisconnected
		{
			get { return _on_disconnected; }
			set { _on_disconnected = value; }
		}

		// コンストラクタ
		public CommArduino()
		{
		}

		// 初期化する
		public bool Initialize()
		{
			// These values reach a port only when Create or Connect copies them into it.
			this.ReadTimeout = 2000;
			this.WriteTimeout = 1000;

			return true;
		}

		public bool Create(
			  SERIAL_TYPE type
			, string portName
			, int baud)
		{
			// Returns false when the port name is empty or the type is neither BLT nor USB; the
			// exception is thrown only to reach the logging catch. Unlike Connect, this neither
			// attaches the receive handler nor opens the port.
			bool ret = false;
			try
			{
				if (portName == string.Empty)
				{
					throw new Exception(string.Format("Invalid argument 'portName' {0}", portName));
				}

				if (
					(type != SERIAL_TYPE.BLT)
					&& (type != SERIAL_TYPE.USB)
					)
				{
					throw new Exception(string.Format("Invalid serial type 'type' {0}", type));
				}

				this._Com = new SerialUtility.SafeSerialPort(
					portName		// COM1, COM2, COM3, ...
					, baud			//ボーレート
					, Parity.None	//パリティ
					, 8				//データビット
					, StopBits.One	//ストップビット
				);

				this._Com.RtsEnable = true;
				this._Com.ReadTimeout = this._ReadTimeout;
				this._Com.WriteTimeout = this._WriteTimeout;

				ret = true;
			}
			catch (Exception ex)
			{
				Program.ExceptionLog("Create", ex, "");
			}
			return ret;
		}

		public bool Discard()
		{
			// Returns true only when there was no port; after closing and disposing an existing
			// one it returns false.
			bool ret = false;
			if (this._Com != null)
			{
				if (this._Com.IsOpen)
				{
					this._ComClose();
				}

				this._Com.Dispose();
				this._Com = null;

			}
			else
			{
				ret = true;
			}

			return ret;
		}

		/// <summary>
		/// Arduinoとシリアル通信で接続する
		/// </summary>
		/// <param name="type">接続確認するやつの識別子</param>
		/// <param name="port_str">接続先COMポート</param>
		/// <param name="baud">通信速度</param>
		/// <param name="retry">リトライ回数</param>
		/// <returns></returns>
		public bool Connect(
			  SERIAL_TYPE type
			, string port_str
			, int baud
			, int retry = 3
		)
		{
			// An empty port string returns false before any state is touched, so the previous port
			// stays in place.
			if (port_str.Length == 0)
			{
				return false;
			}

			lock (this._lockobj)
			{
				this.ComStr = port_str;
				int baudrate = baud;
				Parity parity = Parity.None;
				int databits = 8;
				StopBits stopbits = StopBits.One;
				// Fixed at 8 data bits, no parity and one stop bit; after Initialize the timeouts
				// are 2000 ms read and 1000 ms write.
				_Com = new SerialUtility.SafeSerialPort(port_str, baudrate, parity, databits, stopbits);
				// The handler is attached before Open so lines that arrive right after opening are
				// dispatched.
				_Com.DataReceived += _com_DataReceived;
				_Com.RtsEnable = true;
				_Com.ReadTimeout = this.ReadTimeout;
				_Com.WriteTimeout = this.WriteTimeout;

				// Clearing before the open keeps reply data from an earlier session out of the new
				// one.
				this.ClearReceiveInfo();

				if (this.Open(retry) == false)
				{
					return false;
				}

				Program.InfoLog("Connect", "[   Connect]--");
			}

			return true;
		}

		public bool Reconnect()
		{
			// Works on the Arduino instance held by MelvivexMain rather than on this object; only
			// an OK result from the search dialog leads to Connect with the chosen type, port and
			// baud, using three retries.
			MelvivexMain.Instance.Arduino.Disconnect();

			frmSearchCom f = new frmSearchCom();
			f.Mode = frmSearchCom.SearchMode.CheckConnect;
			if (f.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				Program.ErrorLog("Reconnect", "Search com failure.");
				return false;
			}
			else
			{
				if (MelvivexMain.Instance.Arduino.Connect(f.SerialType, f.ComPort, f.Baudrate, 3) == false)
				{
					Program.ErrorLog("Reconnect", "Connect com failure.");
					return false;
				}
				else
				{
					Program.InfoLog("Reconnect", "Connect success.");
				}
			}
			return true;
		}


		/// <summary>
		/// シリアル通信の「open」
		/// </summary>
		private void _ComOpen()
		{
			if (this._Com != null)
			{
				this._Com.Open();
			}
		}
		
		/// <summary>
		/// シリアル通信の「close」
		/// </summary>
		private void _ComClose()
		{
			if (this._Com != null)
			{
				if (this._Com.IsOpen)
				{
					// "K\r" is the last line written before the port closes.
					this.Send("K\r");
					this._Com.Close();
				}
			}
		}

		/// <summary>
		/// Arduinoとの通信を切断する
		/// </summary>
		/// <returns></returns>
		public bool DisconnectEx()
		{
			// Closes the port and detaches the handler but does not dispose it, while Disconnect
			// disposes but does not detach; OnDisconnected fires only when a port existed.
			lock (this._lockobj)
			{
				if (this._Com != null)
				{
					if (this._Com.IsOpen)
					{
						this._ComClose();
					}
					this._Com.DataReceived -= _com_DataReceived;
					this._Com = null;

					Program.InfoLog("DisconnectEx", "Disconnected...");
					if (OnDisconnected != null) OnDisconnected();
				}
				this.ClearReceiveInfo();
			}
			return true;
		}

		/// <summary>
		/// Arduinoとの通信を切断する
		/// </summary>
		/// <returns></returns>
		public bool Disconnect()
		{
			lock (this._lockobj)
			{
				if (this._Com != null)
				{
					Program.InfoLog("Disconnect", "[Disconnect]--");
					this._ComClose();
					this._Com.Dispose();
					this._Com = null;

					if (OnDisconnected != null) OnDisconnected();
				}
			}
			this.ClearReceiveInfo();

			return true;
		}

		// オープンリトライ
		protected bool Open(int retry = 3)
		{
			// A sleep of 100 ms follows only an exception. With retry 3 and the third attempt
			// opening, the loop breaks at i 2 and returns true; with all three failing, i ends at
			// 3 and returns false. A retry of 0 or less returns false without trying.
			int i = 0;
			for (i = 0; i < retry; i++)
			{
				try
				{
					this._ComOpen();
					if (this._Com.IsOpen == true)
					{
						break;
					}
				}
				catch (Exception ex)
				{
					Program.ExceptionLog("Open", ex, "");
					System.Threading.Thread.Sleep(100);
				}
			}

			if (retry <= i)
			{
				Program.ErrorLog("Open", "COMポートオープン失敗");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Holds the state IsOpen last saw, so ChangeOpenState runs only on a change; starting
		/// false, the first open port seen raises OnConnected(true).
		/// </summary>
		private bool _last_result = false;
		private void ChangeOpenState(bool changed_state)
		{
			if (changed_state)
			{
				Program.InfoLog("ChangeOpenState", "Connected...");
				if (this.OnConnected != null) this.OnConnected(true);
			}
			else
			{
				Program.InfoLog("ChangeOpenState", "Not connected...");
				if (this.OnConnected != null) this.OnConnected(false);
			}
		}

		public bool IsOpen()
		{
			bool ret = false;
			lock (this._lockobj)
			{
				// With no port it returns false and leaves _last_result unchanged.
				if (this._Com != null)
				{
					ret = this._Com.IsOpen;
					if (ret != this._last_result) this.ChangeOpenState(ret);
					this._last_result = ret;
				}
			}
			return ret;
		}

		/// <summary>
		/// 送信処理
		/// </summary>
		/// <param name="data">送信データ</param>
		public bool Send(string data)
		{
			// Send never creates a port; if one exists but is closed it makes one open attempt,
			// and a failure returns false.
			if (_Com == null)
			{
				Program.ErrorLog("Send", "_Comがまだないのでオープンする");
				return false;
			}

			if (_Com.IsOpen == false)
			{
				try
				{
					this._ComOpen();
				}
				catch (Exception ex)
				{
					Program.ExceptionLog("Send", ex, "");
				}

				if (_Com.IsOpen == false)
				{
					return false;
				}
			}
			//受信データクリア
			ClearReceiveInfo();

			// 送信文字列
			byte[] bytes = Encoding.GetEncoding("shift-jis").GetBytes(data);
			// The round trip through Shift-JIS replaces characters that encoding cannot hold, so
			// only representable text is written.
			var str = Encoding.GetEncoding("shift-jis").GetString(bytes);

			bool send_completed = false;
			try
			{
				lock (this._lockobj)
				{
					// Only the write holds the lock; the open check and the clearing above run
					// outside it.
					this._Com.Write(str);
				}
				send_completed = true;
			}
			catch (Exception ex)
			{
				Program.ExceptionLog("Send", ex, "");
			}
			return send_completed;
		}

		public void ClearReceiveInfo()
		{
			this.DataReceived = false;
			this.ReceivedData = string.Empty;
		}

		private void _com_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			// A disconnect on another thread may null _Com at any time, so the checks use one copy.
			SerialUtility.SafeSerialPort com = this._Com;
			// The port can be null, closed or empty when the event fires; each case returns
			// without reading.
			if (com == null)
			{
				return;
			}

			if (!com.IsOpen)
			{
				return;
			}

			if (com.BytesToRead <= 0)
			{
				return;
			}

			string rData = string.Empty;

			try
			{
				bool bSkip = false;

				lock (this._lockobj)
				{
					try
					{
						// ReadLine waits up to ReadTimeout for a full line; NUL characters at
						// either end are trimmed.
						rData = this._Com.ReadLine();
						rData = rData.Trim('\0');
					}
					catch (TimeoutException tex)
					{
						// On timeout the busy state is cleared and OnReceiveCommResp gets rData,
						// still empty because the read never returned; the empty line then skips
						// all routing below.
						Program.ExceptionLog("_com_DataReceived", tex, string.Format("タイムアウト rData=\"{0}\"", rData));

						this.WaitResponse = false;
						MelvivexMain.Instance.MelvivexResponse.BusyBlock.Clear();

						// タイムアウト時に OnReceiveCommRespイベントを呼び出す
						if (this.OnReceiveCommResp != null)
						{
							CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
							cmrev.ReceivedData = rData;
							this.OnReceiveCommResp(this, cmrev);
						}
					}
				}

				//受信データあり
				if (0 < rData.Length)
				{
					//受信データ先頭判定
					string headerStr = string.Empty;
					// The header is taken only from lines of four or more characters, so a
					// three-character line such as "AOK" gets no header and is matched whole in
					// the final else branch.
					if (4 <= rData.Length)
					{
						headerStr = rData.Substring(0, 3);
					}

					//CR削除
					rData = rData.Replace("\r", "");

					// When set, the S...E and hex checks below are skipped for this line.
					bool skipRest = false;	// this.OnReceiveCommResp に行を渡すときの Skip 指令

					//
					// 受信文字列に応じて分岐する
					//
					if (headerStr == "End")
					{
						// 受信完了
						if (this.IgnoreScratch == false)
						{
							// スクラッチから要求された時は、判定を返さない。

							this.WaitResponse = false;
							MelvivexMain.Instance.MelvivexResponse.BusyBlock.Clear();
						}


						string rdata_wk = string.Empty;
						// With several fields, rData keeps everything from the last "S" on;
						// "End,1,S,10,20,E" becomes "S,10,20,E" and goes on to the S...E handling
						// below. Without an "S", rData becomes empty and nothing more happens.
						string[] sp = rData.Split(',');
						if (1 < sp.Length)
						{
							// "S" 以降の項目だけにして返す

							int i = 0;
							int chan_s = -1;
							int chan_e = -1;
							foreach (string item in sp)
							{
								if ("S" == item)
								{
									chan_s = i;
								}
								else if ("E" == item)
								{
									chan_e = i;
								}

								if (0 <= chan_s)
								{
									if (i != chan_s)
									{
										rdata_wk += ",";
									}
									rdata_wk += item;
								}

								++i;
							}

							rData = rdata_wk;
						}
						else
						{
							// A bare "End" with no commas is passed on whole, together with the
							// current serial type.
							if (this.OnReceiveCommResp != null)
							{
								CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
								cmrev.ReceivedData = rData;
								cmrev.ConnectSerial = this._SerialType;
								this.OnReceiveCommResp(this, cmrev);
							}
						}
					}
					else if (headerStr == "USB")
					{
						//接続USB認識
						this._SerialType = SERIAL_TYPE.USB;

						Program.InfoLog("_com_DataReceived", "Connect USB");

						if (this.OnReceiveCommResp != null)
						{
							CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
							cmrev.ReceivedData = rData;
							cmrev.ConnectSerial = this._SerialType;
							this.OnReceiveCommResp(this, cmrev);
						}
					}
					else if (headerStr == "BLT")
					{
						//接続BT認識
						this._SerialType = SERIAL_TYPE.BLT;

						Program.InfoLog("_com_DataReceived", "Connect BLT");

						if (this.OnReceiveCommResp != null)
						{
							CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
							cmrev.ReceivedData = rData;
							cmrev.ConnectSerial = this._SerialType;
							this.OnReceiveCommResp(this, cmrev);
						}
					}
					else if (headerStr == "MON")
					{
						// サーボモータ 電源ON
						MotorPower = MOTOR_POWER.ON;

						if (this.OnReceiveCommResp != null)
						{
							CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
							cmrev.ReceivedData = rData;
							cmrev.MotorPower = MotorPower;
							this.OnReceiveCommResp(this, cmrev);
						}
					}
					else if (headerStr == "MOF")
					{
						// サーボモータ 電源OFF
						MotorPower = MOTOR_POWER.OFF;

						if (this.OnReceiveCommResp != null)
						{
							CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
							cmrev.ReceivedData = rData;
							cmrev.MotorPower = MotorPower;
							this.OnReceiveCommResp(this, cmrev);
						}
					}
					else if (headerStr == "INI")
					{
						//INIだったら初期動作か判断する
						//INI,0,1,2,3,4,5,6
						if (this.OnReceiveCommResp != null)
						{
							CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
							cmrev.ReceivedData = rData;

							// Needs at least eight fields, for example "INI,90,90,90,90,90,90,90",
							// whose fields 1 to 7 fill InitAngle[0] to InitAngle[6]; a field that
							// does not parse is set to 0 by TryParse, and shorter lines leave
							// InitAngle unset.
							string[] splits = rData.Split(',');
							if (splits.Length >= 8)
							{
								for (int i = 1; i < 8; i++)
								{
									int.TryParse(splits[i], out cmrev.InitAngle[i - 1]);
								}
							}


							this.OnReceiveCommResp(this, cmrev);
						}
					}
					else if (headerStr == "INF" || headerStr == "INM")
					{
						// 初期ポジションがセットされたブロックが見つからない場合、INF をArduinoが返す
						if (this.OnReceiveCommResp != null)
						{
							CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
							cmrev.ReceivedData = rData;
							this.OnReceiveCommResp(this, cmrev);
						}
					}
					else if (headerStr == "MPL")
					{
						if (this.OnReceiveCommResp != null)
						{
							CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
							cmrev.ReceivedData = rData;
							this.OnReceiveCommResp(this, cmrev);
						}
					}
					else if (headerStr == "LOG")
					{
						// LOG lines go only to Log.Write and skip all later checks.
						Log.Write(rData);
						return;
					}
					else
					{
						// "SDH," may appear anywhere; only the part from it onward is passed on,
						// so "xxSDH,1,2" is delivered as "SDH,1,2".
						if (rData.IndexOf("SDH,") >= 0)
						{
							skipRest = true;

							Program.InfoLog("_com_DataReceived", "[SDH] rData={0}", rData.Substring(rData.IndexOf("SDH,")));
							if (this.OnReceiveCommResp != null)
							{
								CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
								cmrev.ReceivedData = rData.Substring(rData.IndexOf("SDH,"));
								this.OnReceiveCommResp(this, cmrev);
							}
						}
						else if (rData == "AOK")
						{
							skipRest = true;

							Program.InfoLog("_com_DataReceived", "rData={0}", rData);
							if (this.OnReceiveCommResp != null)
							{
								CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
								cmrev.ReceivedData = rData;
								this.OnReceiveCommResp(this, cmrev);
							}
						}
						else if (rData == "Connected")
						{
							// BLT 通信開始時に受け取る
							skipRest = true;

							Program.InfoLog("_com_DataReceived", "rData={0}", rData);
							if (this.OnReceiveCommResp != null)
							{
								CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
								cmrev.ReceivedData = rData;
								this.OnReceiveCommResp(this, cmrev);
							}
						}
						else if (rData == "Connection End")
						{
							// BLT 通信終了時に受け取る
							skipRest = true;

							Program.InfoLog("_com_DataReceived", "rData={0}", rData);
							// The port is closed and disposed from the handler thread before
							// listeners hear of the end.
							this.Disconnect();
							if (this.OnReceiveCommResp != null)
							{
								CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
								cmrev.ReceivedData = rData;
								this.OnReceiveCommResp(this, cmrev);
							}

							return;
						}
						else if (rData == "MLDP")
						{
							skipRest = true;

							Program.InfoLog("_com_DataReceived", "rData={0}", rData);
							if (this.OnReceiveCommResp != null)
							{
								CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
								cmrev.ReceivedData = rData;
								this.OnReceiveCommResp(this, cmrev);
							}
						}
						else if ((rData.IndexOf("E,0,") == 0) || (rData == "K") || (rData == "I"))
						{
							skipRest = true;

							Program.InfoLog("_com_DataReceived", "rData={0}", rData);
							if (this.OnReceiveCommResp != null)
							{
								CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
								cmrev.ReceivedData = rData;
								this.OnReceiveCommResp(this, cmrev);
							}
						}
					}

					if (skipRest)
					{
						// フラグが立っている文字列については、後続の処理を無視する。
						return;
					}

					//
					// “S”スタートで “E”を含む単語の場合、判定値を返すようにする。
					//

					if (rData.IndexOf('S') != 0)
					{
						// Ｓスタートではないもの
						bSkip = true;
					}

					// Catches both a missing 'E' (-1) and an 'E' at position 0.
					if (rData.IndexOf('E') <= 0)
					{
						bSkip = true;
					}

					if (bSkip == false)
					{
						if (this.IgnoreScratch == false)
						{
							this.WaitResponse = false;
							MelvivexMain.Instance.MelvivexResponse.BusyBlock.Clear();

							// ReceivedData is cut after the first 'E': "S,10,20,E,x" becomes
							// "S,10,20,E". OnReceiveComm gets the cut text, and OnReceiveCommResp
							// gets the whole line.
							if (rData.Length > rData.IndexOf('E') + 1)
							{
								this.ReceivedData = rData.Remove(rData.IndexOf('E') + 1);
							}
							else
							{
								this.ReceivedData = rData;
							}

							this.DataReceived = true;

							if (this.OnReceiveComm != null)
							{
								CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
								cmrev.ReceivedData = this.ReceivedData;
								this.OnReceiveComm(this, cmrev);
							}

							if (this.OnReceiveCommResp != null)
							{
								CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
								cmrev.ReceivedData = rData;
								this.OnReceiveCommResp(this, cmrev);
							}
						}
						else if (this.OnReceiveCommResp != null)
						{
							CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
							cmrev.ReceivedData = rData;
							this.OnReceiveCommResp(this, cmrev);
						}
					}
					else if (rData.Length >= 12)
					{
						Program.InfoLog("_com_DataReceived", "[Address]={0}", rData);
						// MACアドレス
						if (this.OnReceiveCommResp != null)
						{
							try
							{
								// A 12-character line must parse as hex in full, and a
								// 13-character line is checked from its second character on. The
								// parsed value is discarded; a parse failure is logged and no
								// callback follows, and other lengths return.
								if (rData.Length == 12)
								{
									Convert.ToUInt64(rData, 16);
								}
								else if (rData.Length == 13)
								{
									Convert.ToUInt64(rData.Substring(1, 12), 16);
								}
								else
								{
									return;
								}

								CommReceiveEventArgs cmrev = new CommReceiveEventArgs();
								cmrev.ReceivedData = rData;
								cmrev.RN4020_MAC = rData;
								this.OnReceiveCommResp(this, cmrev);
							}
							catch (Exception ex)
							{
								Program.ExceptionLog("_com_DataReceived", ex, "");
							}
						}
					}

				}
			}
			catch (Exception ex)
			{
				// Any other failure while routing a line is logged and ends the connection.
				Program.ExceptionLog("_com_DataReceived", ex, "");
				this.Disconnect();
			}
		}
		/// <summary>
		/// ChangeOpenState passes true or false to match the new port state.
		/// </summary>
		public delegate void ConnectedDelegate(bool connect);
		public delegate void DisconnectedDelegate();

		//通常通信で受信したらコールバックする
		public event ReceiveCommDelegate OnReceiveComm;
		/// <summary>
		/// Raised only for accepted S...E lines while IgnoreScratch is false, carrying the text cut
		/// after its first 'E'.
		/// </summary>
		public delegate void ReceiveCommDelegate(object sender, CommReceiveEventArgs e);

		//Respから通信で受信したらコールバックする
		public event ReceiveCommRespDelegate OnReceiveCommResp;
		/// <summary>
		/// Raised for nearly every recognized line, and also on a read timeout.
		/// </summary>
		public delegate void ReceiveCommRespDelegate(object sender, CommReceiveEventArgs e);
	}
}
