/*
 * Searches the serial ports for the device in a modal dialog and leaves the chosen port, link type
 * and baud rate for the caller. Load discards the current link and starts a BackgroundWorker.
 * DoWork raises MelvivexMain.Instance.TryConnect while SearchPort probes the ports, and SearchPort
 * stores a hit in _ComPortBLT or _ComPortUSB. RunWorkerCompleted then prefers BLT over USB,
 * creates the final link and closes with OK. If nothing was found, ConfirmFailSearch uses Mode to
 * choose between a retry prompt, OK or Cancel.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Management;
using System.Threading;

namespace Melvivex {
	public partial class frmSearchCom : Form {
		/// <summary>
		/// SearchPort writes these on the worker thread and RunWorkerCompleted reads them; an empty
		/// string means no port of that kind answered.
		/// </summary>
		string _ComPortBLT;
		string _ComPortUSB;
		string _ComPort;
		private SERIAL_TYPE _SerialType;
		private int    _Baudrate;
		
		public string ComPort {
			get {
				return _ComPort;
			}
		}
		public SERIAL_TYPE SerialType {
			get {
				return _SerialType;
			}
		}
		public int Baudrate {
			get {
				return _Baudrate;
			}
		}
		/// <summary>
		/// Only ConfirmFailSearch reads Mode, to decide what a failed search does.
		/// </summary>
		frmSearchCom.SearchMode _mode;
		public frmSearchCom.SearchMode Mode {
			get {
				return _mode;
			}
			set {
				_mode = value;
			}
		}
		public frmSearchCom() {
			InitializeComponent();
			MelvivexResource.AddForm(this);
			this.Mode = frmSearchCom.SearchMode.None;
		}
		void fmSearchCom_Load(object sender, EventArgs e) {
			this.TopMost = true;
			this.Text = "Qumcumに接続しています";

			MelvivexMain.Instance.Arduino.Discard();
			StartSearch();
		}
		private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
			Program.InfoLog("backgroundWorker_DoWork","COMポートサーチ開始");
			// A flag that is already set is only logged; the search still goes ahead.
			if( MelvivexMain.Instance.TryConnect) {
				Program.InfoLog("backgroundWorker_DoWork","接続試行中の呼び出し");
			}
			MelvivexMain.Instance.TryConnect= true;
			// The finally clears TryConnect even when SearchPort throws, and the exception then
			// reaches RunWorkerCompleted as e.Error.
			try {
				SearchPort();
			} finally {
				MelvivexMain.Instance.TryConnect= false;
			}
		}

		/// <summary>
		/// SearchPort reports 1 for a BLT hit and 2 for a USB hit, and they arrive here.
		/// </summary>
		private void backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e) {
		}

		private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) {
			lbInfo.Text = "";
			if (e.Error != null) {
				Program.ExceptionLog("backgroundWorker_RunWorkerCompleted", e.Error, "");
			}
			// A logged error does not decide the outcome; only the recorded port strings do.
			if (string.IsNullOrEmpty(this._ComPortBLT) && string.IsNullOrEmpty(this._ComPortUSB)) {
				Program.InfoLog("backgroundWorker_RunWorkerCompleted","COMポートサーチ終了(結果:失敗)");
				this.ConfirmFailSearch();
			} else {
				// BLT wins when both were found, e.g. USB on COM3 and BLT on COM5 gives COM5, BLT,
				// 115200.
				if (!string.IsNullOrEmpty(this._ComPortBLT)) {
					Program.InfoLog("backgroundWorker_RunWorkerCompleted","COMポートサーチ終了(結果:BLTが見つかった)");
					_ComPort= _ComPortBLT;
					_SerialType= SERIAL_TYPE.BLT;
					_Baudrate= 115200;
				} else {
					Program.InfoLog("backgroundWorker_RunWorkerCompleted","COMポートサーチ終了(結果:USBが見つかった)");
					_ComPort= _ComPortUSB;
					_SerialType= SERIAL_TYPE.USB;
					_Baudrate= 9600;
				}
				// The link is created before DialogResult is set, which closes the modal dialog.
				MelvivexMain.Instance.Arduino.Create( _SerialType, _ComPort, _Baudrate);
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
			}
		}
		/// <summary>
		/// All results are reset because ConfirmFailSearch calls this again on a retry.
		/// </summary>
		void StartSearchCom() {
			_ComPort = "";
			this._ComPortBLT = "";
			this._ComPortUSB = "";
			lbInfo.Text = "";
			this.backgroundWorker.WorkerReportsProgress = true;
			this.backgroundWorker.RunWorkerAsync();
		}
		void StartSearch() {
			StartSearchCom();
		}
		private delegate void InfoLabelDelegate(string text);

		/// <summary>
		/// Calls from the worker thread are re-sent to the UI thread with Invoke, because lbInfo
		/// belongs to that thread.
		/// </summary>
		internal void InfoLabel(string text){
			if (this.InvokeRequired){
				this.Invoke(new InfoLabelDelegate(InfoLabel), new object[] { text });
			}else{
				lbInfo.Text = text;
			}
		}
		/// <summary>
		/// Bluetooth/USBのポートを探す
		/// </summary>
		void SearchPort() {
			CommReceiveEventArgs e;
			bool b;
			bool foundBLT = false; //BLTが見つかった

			//接続できるシリアルポートのリスト
			// => Bulueoth/USBなどのシリアルポートのリスト取得
			Dictionary<string,ManagementObject> comPortDict = SerialUtility.SerialPortDetector.Instance.GetComDeciveList();
			//優先順で整列し直し
			Dictionary<string,ManagementObject> sortPortDict= new Dictionary<string, ManagementObject>();
			//前回使用したUSBポート
			string lastComUSB="";
			// The saved ports are read and then cleared, so each is written back only if its port
			// answers again in this search.
			if (!string.IsNullOrEmpty(Melvivex.Properties.Settings.Default.ComUSB)) {
				lastComUSB= Melvivex.Properties.Settings.Default.ComUSB;
			}
			//でも前回のUSBポートかどうかはわからないので一度クリア
			Melvivex.Properties.Settings.Default.ComUSB = "";
			//前回使用したBLTポート
			string lastComBLT= "";
			if( ! string.IsNullOrEmpty(Melvivex.Properties.Settings.Default.ComBLT )){
				lastComBLT= Melvivex.Properties.Settings.Default.ComBLT;
			}
			//でも前回のBLTポートかどうかはわからないので一度クリア
			Melvivex.Properties.Settings.Default.ComBLT = "";
			// Probe order is the last BLT port, then the last USB port, then the rest; e.g. COM3,
			// COM5, COM7 with last BLT COM7 and last USB COM3 gives COM7, COM3, COM5.
			foreach (string p in comPortDict.Keys) {
				if( p==lastComBLT){
					sortPortDict.Add(p,comPortDict[p]);
					break;
				}
			}
			foreach( string p in comPortDict.Keys){
				if( p==lastComUSB){
					sortPortDict.Add(p,comPortDict[p]);
					break;
				}
			}
			//残りのポート
			foreach( string p in comPortDict.Keys){
				// Leaving out both saved ports keeps each port to a single probe.
				if( p!=lastComBLT && p!=lastComUSB ){
					sortPortDict.Add(p,comPortDict[p]);
				}
			}

			foreach (string p in sortPortDict.Keys) {
				InfoLabel(string.Format("{0} で接続中...", p));
				Application.DoEvents();
				b = false;
				// Every port is opened as BLT at 115200, and a port that fails to open is skipped.
				if (MelvivexMain.Instance.Arduino.Connect(SERIAL_TYPE.BLT, p, 115200, 1)) {
					//true => シリアルポートは開けた (パスしても接続中/不通状態だったりすることもある)
					b = MelvivexMain.Instance.ArduinoSend("GDH\r", 1500, out e, true, true);
					// Only a 12-character MAC that is not all zeros leads to E,0,<mac> and, after
					// 750 ms, I. If GDH succeeds but the MAC check fails, b stays true and the
					// code goes straight to #800.
					if (b && e.RN4020_MAC.Length==12 && e.RN4020_MAC !="000000000000" ){
						string inputMac= e.RN4020_MAC;
						MelvivexMain.Instance.LastMacAddress = inputMac;
						b = MelvivexMain.Instance.ArduinoSend(string.Format("E,0,{0}\r",inputMac), 2500, out e, true, true);
						if( b ){
							System.Threading.Thread.Sleep(750);
							b=MelvivexMain.Instance.ArduinoSend("I\r", 1500, out e, true, true);
						}
					}

					// The #800 reply's ConnectSerial decides the port type, not the parameters
					// used to open it.
					if (b) {
						System.Threading.Thread.Sleep(1000);
						b=MelvivexMain.Instance.ArduinoSend("#800\r", 1500, out e, true, true);
						if( b ){
							if (e.ConnectSerial == SERIAL_TYPE.BLT) {
								_ComPortBLT = p;
								//見つかった
								foundBLT = true;
								Melvivex.Properties.Settings.Default.ComBLT= p;
								backgroundWorker.ReportProgress(1);
							} else {
								// A USB hit does not end the loop, so a later BLT port can still
								// win, and a later USB hit replaces this one.
								_ComPortUSB = p;
								Melvivex.Properties.Settings.Default.ComUSB = p;
								backgroundWorker.ReportProgress(2);
							}
							Application.DoEvents();
						}
					}
					// The probe link is closed on every opened port; the working link is created
					// later in RunWorkerCompleted.
					MelvivexMain.Instance.Arduino.Disconnect();
					if (foundBLT) {                    //終了
						break;
					}
				}
			}
			// Settings are saved only here, after a BLT hit.
			if( foundBLT){
				Melvivex.Properties.Settings.Default.Save();
				Program.InfoLog("SearchPort","BLT接続が見つかったから残りは探さない(_ComPortBLT=\"{0}\")",_ComPortBLT);
			}
		}
		/// <summary>
		/// Init and StartScratch ask whether to retry and restart the worker on Retry. Ignore
		/// closes with OK although ComPort is empty, and every other mode closes with Cancel.
		/// </summary>
		void ConfirmFailSearch() {
			frmSearchCom.SearchMode searchMode = this.Mode;
			if (searchMode != frmSearchCom.SearchMode.Init && searchMode != frmSearchCom.SearchMode.StartScratch) {
				if (searchMode != frmSearchCom.SearchMode.Ignore) {
					if (searchMode != frmSearchCom.SearchMode.CheckConnect) {
						base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
					} else {
						base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
					}
				} else {
					base.DialogResult = System.Windows.Forms.DialogResult.OK;
				}
			} else {
				if (Program.ShowMessageBox( this, "くむくむが見つかりません。\rリトライしますか？", "エラー", MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Retry) {
					this.StartSearchCom();
				} else {
					base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				}
			}
		}
		/// <summary>
		/// Init and StartScratch are 1 and 2, and CheckConnect and Ignore have the fixed values 80
		/// and 99.
		/// </summary>
		public enum SearchMode {
			None = 0,
			Init,
			StartScratch,
			CheckConnect = 80,
			Ignore = 99
		}
	}
}
