using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melvivex
{
    /// <summary>
    /// Scratch の実行中に画面右下に出すアシスタント(ミニクム)。
    /// ロボットへのコマンド送信中は目を光らせ、接続状態と電池の残りを表示する。
    /// クリックでメニュー(frmAssistConfirm)を開く
    /// </summary>
    public partial class frmAssist : Form
    {
        private bool _no_com = false;
        private frmMain _main_form = null;
        private SERIAL_TYPE _serial_type = SERIAL_TYPE.NONE;

        /// <summary>
        /// ロボットなしで続けているとき true
        /// </summary>
        public bool NoCom
        {
            get { return _no_com; }
            set { _no_com = value; }
        }

        /// <summary>
        /// メインウィンドウから開いたときのメインウィンドウ(タイピングからは null)
        /// </summary>
        public frmMain fmMainInstance
        {
            get { return _main_form; }
            set { _main_form = value; }
        }

        public SERIAL_TYPE SerialType
        {
            get { return _serial_type; }
            set { _serial_type = value; }
        }

        public frmAssist()
        {
            InitializeComponent();

            MelvivexResource.AddForm(this);
            MelvivexResource.SetControlImageKey(this, null, "assist_back");
            MelvivexResource.SetControlImageSubKey(this, picEye, "On", "assist_eye_on");
            MelvivexResource.SetControlImageSubKey(this, picEye, "Off", "assist_eye_off");
            this.BackgroundImage = Resource.Manager.Instance.GetImage(this);
            this.picEye.Image = Resource.Manager.Instance.GetImage(this, picEye, "Off");
        }

        private void frmAssist_Load(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            this.ClientSize = new Size(this.BackgroundImage.Width, this.BackgroundImage.Height);
            // 画面右下に置く
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            this.Location = new Point(area.Right - this.Width, area.Bottom - this.Height);
            this.TopMost = true;
            ChangeCommState();
            OnChangeMinute();
        }

        /// <summary>
        /// コマンド送信中(sw = true)は目を光らせる。ソケットのスレッドからも呼ばれる
        /// </summary>
        public void DrawEye(bool sw)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MelvivexMain.DrawEyeDelegate(DrawEye), sw);
                return;
            }
            this.picEye.Image = Resource.Manager.Instance.GetImage(this, picEye, sw ? "On" : "Off");
            this.picEye.Update();
        }

        public void ChangeCommState()
        {
            if (this.NoCom)
            {
                this.lblComm.Text = "つながっていません";
            }
            else if (this.SerialType == SERIAL_TYPE.BLT)
            {
                this.lblComm.Text = "Bluetooth";
            }
            else if (this.SerialType == SERIAL_TYPE.USB)
            {
                this.lblComm.Text = "USB";
            }
            else
            {
                this.lblComm.Text = "---";
            }
        }

        /// <summary>
        /// 1分ごと: 時刻を更新し、つながっていれば電池を調べる。
        /// シリアルのスレッド(ロボットの応答ごと)からは電池の表示だけ更新する(調べるとその応答でまた呼ばれる)
        /// </summary>
        public void OnChangeMinute()
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(ExecCheckButtery));
                return;
            }
            this.lblTime.Text = DateTime.Now.ToString("HH:mm");
            if (!this.NoCom && MelvivexMain.Instance.Arduino.IsOpen())
            {
                MelvivexMain.Instance.CheckButtery();
            }
            ExecCheckButtery();
        }

        /// <summary>
        /// 電池の残り(%)を表示する
        /// </summary>
        public void ExecCheckButtery()
        {
            string rate = "---";
            if (MelvivexMain.Instance.Arduino.IsOpen())
            {
                int battery = MelvivexMain.Instance.GetMotorPowerLevelRate();
                if (0 <= battery)
                {
                    rate = battery.ToString();
                }
            }
            this.lblBattery.Text = string.Format("でんち {0} %", rate);
        }

        /// <summary>
        /// Scratch が終わったらアシスタントも閉じる
        /// </summary>
        public void ScratchExited(object sender, EventArgs e)
        {
            DrawEye(false);
            this.Close();
        }

        private void frmAssist_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            Program.FuncLog(this, true);
            frmAssistConfirm frm = new frmAssistConfirm();
            frm.Owner = this;
            frm.MainForm = (this.fmMainInstance != null) ? this.fmMainInstance : MelvivexMain.Instance.MainForm;
            frm.Show();
        }
    }
}
