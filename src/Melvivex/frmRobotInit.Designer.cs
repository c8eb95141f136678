namespace Melvivex {
    partial class frmRobotInit
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region デザイナーで作成されたコード
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.NumericUpDown numericUpDown2;
        private System.Windows.Forms.NumericUpDown numericUpDown3;
        private System.Windows.Forms.NumericUpDown numericUpDown4;
        private System.Windows.Forms.NumericUpDown numericUpDown5;
        private System.Windows.Forms.NumericUpDown numericUpDown6;
        private System.Windows.Forms.NumericUpDown numericUpDown7;
        private Melvivex.Controls.ExButton bnAll90;
        private Melvivex.Controls.ExButton bnExit;
        private Melvivex.Controls.ExButton btReconnect;
        private System.Windows.Forms.Timer tmrCheck;
        private Melvivex.Controls.ExButton btnOneFootLeft;
        private Melvivex.Controls.ExButton btnOneFootRight;
        private Melvivex.Controls.ExButton btnStand;
        private System.Windows.Forms.Panel pnlMicSettings;
        private System.Windows.Forms.CheckBox chkMicCheck;
        private System.Windows.Forms.NumericUpDown nudMicNum;
        private System.Windows.Forms.NumericUpDown nudMicReleaseTime;
        private Melvivex.Controls.ExLabel lblMicValue;
        private System.Windows.Forms.Label lblTitleMic;
        private System.Windows.Forms.Panel pnlUSonicMonitor;
        private System.Windows.Forms.CheckBox chkUSonicCheck;
        private Melvivex.Controls.ExLabel lblUSonicValue;
        private System.Windows.Forms.Label lblTitleUSonic;
        private System.Windows.Forms.Label lblUnitUSonic;
        private System.Windows.Forms.Timer tmrMoveCheck;
        private System.Windows.Forms.Label lblFirmVersion;
        private System.Windows.Forms.Label lblTitleFirmVersion;
        private System.Windows.Forms.Label lblTitleMicReleaseTime;
        private Melvivex.Controls.NumericTextBox ntbOffsetPulse1;
        private Melvivex.Controls.NumericTextBox ntbOffsetPulse3;
        private Melvivex.Controls.NumericTextBox ntbOffsetPulse2;
        private Melvivex.Controls.NumericTextBox ntbOffsetPulse5;
        private Melvivex.Controls.NumericTextBox ntbOffsetPulse4;
        private Melvivex.Controls.NumericTextBox ntbOffsetPulse7;
        private Melvivex.Controls.NumericTextBox ntbOffsetPulse6;
        private Melvivex.Controls.ExButton btnUpdate;



        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown3 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown4 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown5 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown6 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown7 = new System.Windows.Forms.NumericUpDown();
            this.bnAll90 = new Melvivex.Controls.ExButton();
            this.bnExit = new Melvivex.Controls.ExButton();
            this.btReconnect = new Melvivex.Controls.ExButton();
            this.tmrCheck = new System.Windows.Forms.Timer(this.components);
            this.btnOneFootLeft = new Melvivex.Controls.ExButton();
            this.btnOneFootRight = new Melvivex.Controls.ExButton();
            this.btnStand = new Melvivex.Controls.ExButton();
            this.pnlMicSettings = new System.Windows.Forms.Panel();
            this.chkMicCheck = new System.Windows.Forms.CheckBox();
            this.nudMicNum = new System.Windows.Forms.NumericUpDown();
            this.nudMicReleaseTime = new System.Windows.Forms.NumericUpDown();
            this.lblMicValue = new Melvivex.Controls.ExLabel();
            this.lblTitleMic = new System.Windows.Forms.Label();
            this.pnlUSonicMonitor = new System.Windows.Forms.Panel();
            this.lblUnitUSonic = new System.Windows.Forms.Label();
            this.chkUSonicCheck = new System.Windows.Forms.CheckBox();
            this.lblUSonicValue = new Melvivex.Controls.ExLabel();
            this.lblTitleUSonic = new System.Windows.Forms.Label();
            this.tmrMoveCheck = new System.Windows.Forms.Timer(this.components);
            this.lblFirmVersion = new System.Windows.Forms.Label();
            this.lblTitleFirmVersion = new System.Windows.Forms.Label();
            this.lblTitleMicReleaseTime = new System.Windows.Forms.Label();
            this.ntbOffsetPulse1 = new Melvivex.Controls.NumericTextBox();
            this.ntbOffsetPulse3 = new Melvivex.Controls.NumericTextBox();
            this.ntbOffsetPulse2 = new Melvivex.Controls.NumericTextBox();
            this.ntbOffsetPulse5 = new Melvivex.Controls.NumericTextBox();
            this.ntbOffsetPulse4 = new Melvivex.Controls.NumericTextBox();
            this.ntbOffsetPulse7 = new Melvivex.Controls.NumericTextBox();
            this.ntbOffsetPulse6 = new Melvivex.Controls.NumericTextBox();
            this.btnUpdate = new Melvivex.Controls.ExButton();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown7)).BeginInit();
            this.pnlMicSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMicNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMicReleaseTime)).BeginInit();
            this.pnlUSonicMonitor.SuspendLayout();
            this.SuspendLayout();
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(305, 114);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            95,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            95,
            0,
            0,
            -2147483648});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(57, 27);
            this.numericUpDown1.TabIndex = 1;
            this.numericUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.NumUpDown_ValueChanged);
            this.numericUpDown1.Validated += new System.EventHandler(this.NumUpDown_Validated);
            // 
            // numericUpDown2
            // 
            this.numericUpDown2.Location = new System.Drawing.Point(453, 277);
            this.numericUpDown2.Maximum = new decimal(new int[] {
            95,
            0,
            0,
            0});
            this.numericUpDown2.Minimum = new decimal(new int[] {
            95,
            0,
            0,
            -2147483648});
            this.numericUpDown2.Name = "numericUpDown2";
            this.numericUpDown2.Size = new System.Drawing.Size(57, 27);
            this.numericUpDown2.TabIndex = 2;
            this.numericUpDown2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // numericUpDown3
            // 
            this.numericUpDown3.Location = new System.Drawing.Point(149, 277);
            this.numericUpDown3.Maximum = new decimal(new int[] {
            95,
            0,
            0,
            0});
            this.numericUpDown3.Minimum = new decimal(new int[] {
            95,
            0,
            0,
            -2147483648});
            this.numericUpDown3.Name = "numericUpDown3";
            this.numericUpDown3.Size = new System.Drawing.Size(57, 27);
            this.numericUpDown3.TabIndex = 3;
            this.numericUpDown3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // numericUpDown4
            // 
            this.numericUpDown4.Location = new System.Drawing.Point(453, 386);
            this.numericUpDown4.Maximum = new decimal(new int[] {
            95,
            0,
            0,
            0});
            this.numericUpDown4.Minimum = new decimal(new int[] {
            95,
            0,
            0,
            -2147483648});
            this.numericUpDown4.Name = "numericUpDown4";
            this.numericUpDown4.Size = new System.Drawing.Size(57, 27);
            this.numericUpDown4.TabIndex = 4;
            this.numericUpDown4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // numericUpDown5
            // 
            this.numericUpDown5.Location = new System.Drawing.Point(149, 386);
            this.numericUpDown5.Maximum = new decimal(new int[] {
            95,
            0,
            0,
            0});
            this.numericUpDown5.Minimum = new decimal(new int[] {
            95,
            0,
            0,
            -2147483648});
            this.numericUpDown5.Name = "numericUpDown5";
            this.numericUpDown5.Size = new System.Drawing.Size(57, 27);
            this.numericUpDown5.TabIndex = 5;
            this.numericUpDown5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // numericUpDown6
            // 
            this.numericUpDown6.Location = new System.Drawing.Point(362, 436);
            this.numericUpDown6.Maximum = new decimal(new int[] {
            95,
            0,
            0,
            0});
            this.numericUpDown6.Minimum = new decimal(new int[] {
            95,
            0,
            0,
            -2147483648});
            this.numericUpDown6.Name = "numericUpDown6";
            this.numericUpDown6.Size = new System.Drawing.Size(57, 27);
            this.numericUpDown6.TabIndex = 6;
            this.numericUpDown6.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // numericUpDown7
            // 
            this.numericUpDown7.Location = new System.Drawing.Point(241, 436);
            this.numericUpDown7.Maximum = new decimal(new int[] {
            95,
            0,
            0,
            0});
            this.numericUpDown7.Minimum = new decimal(new int[] {
            95,
            0,
            0,
            -2147483648});
            this.numericUpDown7.Name = "numericUpDown7";
            this.numericUpDown7.Size = new System.Drawing.Size(57, 27);
            this.numericUpDown7.TabIndex = 7;
            this.numericUpDown7.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // bnAll90
            // 
            this.bnAll90.BackColor = System.Drawing.Color.DarkGray;
            this.bnAll90.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.bnAll90.FlatAppearance.BorderSize = 0;
            this.bnAll90.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.bnAll90.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.bnAll90.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bnAll90.Location = new System.Drawing.Point(620, 246);
            this.bnAll90.Name = "bnAll90";
            this.bnAll90.NormalBackgroundImage = null;
            this.bnAll90.OverBackgroundImage = null;
            this.bnAll90.Size = new System.Drawing.Size(120, 25);
            this.bnAll90.TabIndex = 11;
            this.bnAll90.UseVisualStyleBackColor = false;
            this.bnAll90.Click += new System.EventHandler(this.bnAll90_Click);
            // 
            // bnExit
            // 
            this.bnExit.BackColor = System.Drawing.Color.DarkGray;
            this.bnExit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.bnExit.FlatAppearance.BorderSize = 0;
            this.bnExit.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.bnExit.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.bnExit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bnExit.Location = new System.Drawing.Point(620, 435);
            this.bnExit.Name = "bnExit";
            this.bnExit.NormalBackgroundImage = null;
            this.bnExit.OverBackgroundImage = null;
            this.bnExit.Size = new System.Drawing.Size(120, 25);
            this.bnExit.TabIndex = 14;
            this.bnExit.UseVisualStyleBackColor = false;
            this.bnExit.Click += new System.EventHandler(this.bnExit_Click);
            // 
            // btReconnect
            // 
            this.btReconnect.BackColor = System.Drawing.Color.DarkGray;
            this.btReconnect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btReconnect.FlatAppearance.BorderSize = 0;
            this.btReconnect.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btReconnect.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btReconnect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btReconnect.Location = new System.Drawing.Point(562, 51);
            this.btReconnect.Name = "btReconnect";
            this.btReconnect.NormalBackgroundImage = null;
            this.btReconnect.OverBackgroundImage = null;
            this.btReconnect.Size = new System.Drawing.Size(22, 22);
            this.btReconnect.TabIndex = 19;
            this.btReconnect.UseVisualStyleBackColor = false;
            this.btReconnect.Click += new System.EventHandler(this.btReconnect_Click);
            // 
            // tmrCheck
            // 
            this.tmrCheck.Interval = 300;
            this.tmrCheck.Tick += new System.EventHandler(this.tmrMicCheck_Tick);
            // 
            // btnOneFootLeft
            // 
            this.btnOneFootLeft.BackColor = System.Drawing.Color.DarkGray;
            this.btnOneFootLeft.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnOneFootLeft.FlatAppearance.BorderSize = 0;
            this.btnOneFootLeft.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnOneFootLeft.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnOneFootLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOneFootLeft.ForeColor = System.Drawing.Color.White;
            this.btnOneFootLeft.Location = new System.Drawing.Point(425, 436);
            this.btnOneFootLeft.Name = "btnOneFootLeft";
            this.btnOneFootLeft.NormalBackgroundImage = null;
            this.btnOneFootLeft.OverBackgroundImage = null;
            this.btnOneFootLeft.Size = new System.Drawing.Size(120, 25);
            this.btnOneFootLeft.TabIndex = 27;
            this.btnOneFootLeft.Text = "btnOneFootLeft";
            this.btnOneFootLeft.UseVisualStyleBackColor = false;
            this.btnOneFootLeft.Click += new System.EventHandler(this.btnOneFootLeft_Click);
            // 
            // btnOneFootRight
            // 
            this.btnOneFootRight.BackColor = System.Drawing.Color.DarkGray;
            this.btnOneFootRight.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnOneFootRight.FlatAppearance.BorderSize = 0;
            this.btnOneFootRight.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnOneFootRight.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnOneFootRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOneFootRight.ForeColor = System.Drawing.Color.White;
            this.btnOneFootRight.Location = new System.Drawing.Point(115, 435);
            this.btnOneFootRight.Name = "btnOneFootRight";
            this.btnOneFootRight.NormalBackgroundImage = null;
            this.btnOneFootRight.OverBackgroundImage = null;
            this.btnOneFootRight.Size = new System.Drawing.Size(120, 25);
            this.btnOneFootRight.TabIndex = 26;
            this.btnOneFootRight.Text = "btnOneFootRight";
            this.btnOneFootRight.UseVisualStyleBackColor = false;
            this.btnOneFootRight.Click += new System.EventHandler(this.btnOneFootRight_Click);
            // 
            // btnStand
            // 
            this.btnStand.BackColor = System.Drawing.Color.DarkGray;
            this.btnStand.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnStand.FlatAppearance.BorderSize = 0;
            this.btnStand.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnStand.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnStand.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStand.ForeColor = System.Drawing.Color.White;
            this.btnStand.Location = new System.Drawing.Point(620, 370);
            this.btnStand.Name = "btnStand";
            this.btnStand.NormalBackgroundImage = null;
            this.btnStand.OverBackgroundImage = null;
            this.btnStand.Size = new System.Drawing.Size(120, 25);
            this.btnStand.TabIndex = 28;
            this.btnStand.Text = "btnStand";
            this.btnStand.UseVisualStyleBackColor = false;
            this.btnStand.Click += new System.EventHandler(this.btnStand_Click);
            // 
            // pnlMicSettings
            // 
            this.pnlMicSettings.BackColor = System.Drawing.Color.Transparent;
            this.pnlMicSettings.Controls.Add(this.lblTitleMicReleaseTime);
            this.pnlMicSettings.Controls.Add(this.chkMicCheck);
            this.pnlMicSettings.Controls.Add(this.nudMicNum);
            this.pnlMicSettings.Controls.Add(this.nudMicReleaseTime);
            this.pnlMicSettings.Controls.Add(this.lblMicValue);
            this.pnlMicSettings.Controls.Add(this.lblTitleMic);
            this.pnlMicSettings.Location = new System.Drawing.Point(32, 88);
            this.pnlMicSettings.Name = "pnlMicSettings";
            this.pnlMicSettings.Size = new System.Drawing.Size(208, 132);
            this.pnlMicSettings.TabIndex = 29;
            // 
            // chkMicCheck
            // 
            this.chkMicCheck.AutoSize = true;
            this.chkMicCheck.Location = new System.Drawing.Point(75, 101);
            this.chkMicCheck.Name = "chkMicCheck";
            this.chkMicCheck.Size = new System.Drawing.Size(15, 14);
            this.chkMicCheck.TabIndex = 28;
            this.chkMicCheck.UseVisualStyleBackColor = true;
            // 
            // nudMicNum
            // 
            this.nudMicNum.Location = new System.Drawing.Point(229, 33);
            this.nudMicNum.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this.nudMicNum.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMicNum.Name = "nudMicNum";
            this.nudMicNum.Size = new System.Drawing.Size(62, 27);
            this.nudMicNum.TabIndex = 27;
            this.nudMicNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudMicNum.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.nudMicNum.Visible = false;
            // 
            // nudMicReleaseTime
            // 
            this.nudMicReleaseTime.Location = new System.Drawing.Point(132, 63);
            this.nudMicReleaseTime.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudMicReleaseTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMicReleaseTime.Name = "nudMicReleaseTime";
            this.nudMicReleaseTime.Size = new System.Drawing.Size(62, 27);
            this.nudMicReleaseTime.TabIndex = 26;
            this.nudMicReleaseTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudMicReleaseTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMicReleaseTime.ValueChanged += new System.EventHandler(this.nudMicReleaseTime_ValueChanged);
            // 
            // lblMicValue
            // 
            this.lblMicValue.BackColor = System.Drawing.Color.Transparent;
            this.lblMicValue.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblMicValue.Location = new System.Drawing.Point(132, 95);
            this.lblMicValue.Name = "lblMicValue";
            this.lblMicValue.Size = new System.Drawing.Size(62, 27);
            this.lblMicValue.TabIndex = 23;
            this.lblMicValue.Text = "lblMicValue";
            this.lblMicValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTitleMic
            // 
            this.lblTitleMic.BackColor = System.Drawing.Color.Transparent;
            this.lblTitleMic.Location = new System.Drawing.Point(92, 95);
            this.lblTitleMic.Name = "lblTitleMic";
            this.lblTitleMic.Size = new System.Drawing.Size(34, 27);
            this.lblTitleMic.TabIndex = 0;
            this.lblTitleMic.Text = "lblTitleMic";
            this.lblTitleMic.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlUSonicMonitor
            // 
            this.pnlUSonicMonitor.BackColor = System.Drawing.Color.Transparent;
            this.pnlUSonicMonitor.Controls.Add(this.lblUnitUSonic);
            this.pnlUSonicMonitor.Controls.Add(this.chkUSonicCheck);
            this.pnlUSonicMonitor.Controls.Add(this.lblUSonicValue);
            this.pnlUSonicMonitor.Controls.Add(this.lblTitleUSonic);
            this.pnlUSonicMonitor.Location = new System.Drawing.Point(419, 176);
            this.pnlUSonicMonitor.Name = "pnlUSonicMonitor";
            this.pnlUSonicMonitor.Size = new System.Drawing.Size(224, 44);
            this.pnlUSonicMonitor.TabIndex = 30;
            this.pnlUSonicMonitor.Visible = false;
            // 
            // lblUnitUSonic
            // 
            this.lblUnitUSonic.BackColor = System.Drawing.Color.Transparent;
            this.lblUnitUSonic.Location = new System.Drawing.Point(78, 7);
            this.lblUnitUSonic.Name = "lblUnitUSonic";
            this.lblUnitUSonic.Size = new System.Drawing.Size(40, 27);
            this.lblUnitUSonic.TabIndex = 29;
            this.lblUnitUSonic.Text = "(cm)";
            this.lblUnitUSonic.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkUSonicCheck
            // 
            this.chkUSonicCheck.AutoSize = true;
            this.chkUSonicCheck.Location = new System.Drawing.Point(184, 13);
            this.chkUSonicCheck.Name = "chkUSonicCheck";
            this.chkUSonicCheck.Size = new System.Drawing.Size(15, 14);
            this.chkUSonicCheck.TabIndex = 28;
            this.chkUSonicCheck.UseVisualStyleBackColor = true;
            // 
            // lblUSonicValue
            // 
            this.lblUSonicValue.BackColor = System.Drawing.Color.Transparent;
            this.lblUSonicValue.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblUSonicValue.Location = new System.Drawing.Point(12, 7);
            this.lblUSonicValue.Name = "lblUSonicValue";
            this.lblUSonicValue.Size = new System.Drawing.Size(62, 27);
            this.lblUSonicValue.TabIndex = 23;
            this.lblUSonicValue.Text = "lblRipValue";
            this.lblUSonicValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTitleUSonic
            // 
            this.lblTitleUSonic.BackColor = System.Drawing.Color.Transparent;
            this.lblTitleUSonic.Location = new System.Drawing.Point(115, 7);
            this.lblTitleUSonic.Name = "lblTitleUSonic";
            this.lblTitleUSonic.Size = new System.Drawing.Size(73, 27);
            this.lblTitleUSonic.TabIndex = 0;
            this.lblTitleUSonic.Text = "lblTitleRip";
            this.lblTitleUSonic.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tmrMoveCheck
            // 
            this.tmrMoveCheck.Tick += new System.EventHandler(this.tmrMoveCheck_Tick);
            // 
            // lblFirmVersion
            // 
            this.lblFirmVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblFirmVersion.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblFirmVersion.Location = new System.Drawing.Point(599, 8);
            this.lblFirmVersion.Name = "lblFirmVersion";
            this.lblFirmVersion.Size = new System.Drawing.Size(100, 22);
            this.lblFirmVersion.TabIndex = 32;
            this.lblFirmVersion.Text = "-.-.-";
            this.lblFirmVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTitleFirmVersion
            // 
            this.lblTitleFirmVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblTitleFirmVersion.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitleFirmVersion.Location = new System.Drawing.Point(447, 8);
            this.lblTitleFirmVersion.Name = "lblTitleFirmVersion";
            this.lblTitleFirmVersion.Size = new System.Drawing.Size(146, 22);
            this.lblTitleFirmVersion.TabIndex = 31;
            this.lblTitleFirmVersion.Text = "Firmware version:";
            this.lblTitleFirmVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTitleMicReleaseTime
            // 
            this.lblTitleMicReleaseTime.BackColor = System.Drawing.Color.Transparent;
            this.lblTitleMicReleaseTime.Location = new System.Drawing.Point(4, 62);
            this.lblTitleMicReleaseTime.Name = "lblTitleMicReleaseTime";
            this.lblTitleMicReleaseTime.Size = new System.Drawing.Size(122, 27);
            this.lblTitleMicReleaseTime.TabIndex = 30;
            this.lblTitleMicReleaseTime.Text = "lblTitleMicReleaseTime";
            this.lblTitleMicReleaseTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ntbOffsetPulse1
            // 
            this.ntbOffsetPulse1.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.ntbOffsetPulse1.Location = new System.Drawing.Point(368, 113);
            this.ntbOffsetPulse1.Name = "ntbOffsetPulse1";
            this.ntbOffsetPulse1.Size = new System.Drawing.Size(57, 27);
            this.ntbOffsetPulse1.TabIndex = 33;
            this.ntbOffsetPulse1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ntbOffsetPulse1.Visible = false;
            this.ntbOffsetPulse1.TextChanged += new System.EventHandler(this.OffsetPulse_TextChanged);
            // 
            // ntbOffsetPulse3
            // 
            this.ntbOffsetPulse3.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.ntbOffsetPulse3.Location = new System.Drawing.Point(149, 244);
            this.ntbOffsetPulse3.Name = "ntbOffsetPulse3";
            this.ntbOffsetPulse3.Size = new System.Drawing.Size(57, 27);
            this.ntbOffsetPulse3.TabIndex = 34;
            this.ntbOffsetPulse3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ntbOffsetPulse3.Visible = false;
            this.ntbOffsetPulse3.TextChanged += new System.EventHandler(this.OffsetPulse_TextChanged);
            // 
            // ntbOffsetPulse2
            // 
            this.ntbOffsetPulse2.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.ntbOffsetPulse2.Location = new System.Drawing.Point(453, 244);
            this.ntbOffsetPulse2.Name = "ntbOffsetPulse2";
            this.ntbOffsetPulse2.Size = new System.Drawing.Size(57, 27);
            this.ntbOffsetPulse2.TabIndex = 35;
            this.ntbOffsetPulse2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ntbOffsetPulse2.Visible = false;
            this.ntbOffsetPulse2.TextChanged += new System.EventHandler(this.OffsetPulse_TextChanged);
            // 
            // ntbOffsetPulse5
            // 
            this.ntbOffsetPulse5.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.ntbOffsetPulse5.Location = new System.Drawing.Point(149, 353);
            this.ntbOffsetPulse5.Name = "ntbOffsetPulse5";
            this.ntbOffsetPulse5.Size = new System.Drawing.Size(57, 27);
            this.ntbOffsetPulse5.TabIndex = 36;
            this.ntbOffsetPulse5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ntbOffsetPulse5.Visible = false;
            this.ntbOffsetPulse5.TextChanged += new System.EventHandler(this.OffsetPulse_TextChanged);
            // 
            // ntbOffsetPulse4
            // 
            this.ntbOffsetPulse4.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.ntbOffsetPulse4.Location = new System.Drawing.Point(453, 353);
            this.ntbOffsetPulse4.Name = "ntbOffsetPulse4";
            this.ntbOffsetPulse4.Size = new System.Drawing.Size(57, 27);
            this.ntbOffsetPulse4.TabIndex = 37;
            this.ntbOffsetPulse4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ntbOffsetPulse4.Visible = false;
            this.ntbOffsetPulse4.TextChanged += new System.EventHandler(this.OffsetPulse_TextChanged);
            // 
            // ntbOffsetPulse7
            // 
            this.ntbOffsetPulse7.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.ntbOffsetPulse7.Location = new System.Drawing.Point(52, 434);
            this.ntbOffsetPulse7.Name = "ntbOffsetPulse7";
            this.ntbOffsetPulse7.Size = new System.Drawing.Size(57, 27);
            this.ntbOffsetPulse7.TabIndex = 38;
            this.ntbOffsetPulse7.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ntbOffsetPulse7.Visible = false;
            this.ntbOffsetPulse7.TextChanged += new System.EventHandler(this.OffsetPulse_TextChanged);
            // 
            // ntbOffsetPulse6
            // 
            this.ntbOffsetPulse6.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.ntbOffsetPulse6.Location = new System.Drawing.Point(550, 435);
            this.ntbOffsetPulse6.Name = "ntbOffsetPulse6";
            this.ntbOffsetPulse6.Size = new System.Drawing.Size(57, 27);
            this.ntbOffsetPulse6.TabIndex = 39;
            this.ntbOffsetPulse6.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ntbOffsetPulse6.Visible = false;
            this.ntbOffsetPulse6.TextChanged += new System.EventHandler(this.OffsetPulse_TextChanged);
            // 
            // btnUpdate
            // 
            this.btnUpdate.BackColor = System.Drawing.Color.DarkGray;
            this.btnUpdate.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnUpdate.FlatAppearance.BorderSize = 0;
            this.btnUpdate.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnUpdate.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnUpdate.ForeColor = System.Drawing.Color.White;
            this.btnUpdate.Location = new System.Drawing.Point(620, 307);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.NormalBackgroundImage = null;
            this.btnUpdate.OverBackgroundImage = null;
            this.btnUpdate.Size = new System.Drawing.Size(120, 25);
            this.btnUpdate.TabIndex = 40;
            this.btnUpdate.Text = "Update";
            this.btnUpdate.UseVisualStyleBackColor = false;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // frmRobotInit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(780, 497);
            this.ControlBox = false;
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.ntbOffsetPulse6);
            this.Controls.Add(this.ntbOffsetPulse7);
            this.Controls.Add(this.ntbOffsetPulse4);
            this.Controls.Add(this.ntbOffsetPulse5);
            this.Controls.Add(this.ntbOffsetPulse2);
            this.Controls.Add(this.ntbOffsetPulse3);
            this.Controls.Add(this.ntbOffsetPulse1);
            this.Controls.Add(this.lblFirmVersion);
            this.Controls.Add(this.lblTitleFirmVersion);
            this.Controls.Add(this.pnlUSonicMonitor);
            this.Controls.Add(this.pnlMicSettings);
            this.Controls.Add(this.btnStand);
            this.Controls.Add(this.btnOneFootLeft);
            this.Controls.Add(this.btnOneFootRight);
            this.Controls.Add(this.btReconnect);
            this.Controls.Add(this.bnExit);
            this.Controls.Add(this.bnAll90);
            this.Controls.Add(this.numericUpDown7);
            this.Controls.Add(this.numericUpDown6);
            this.Controls.Add(this.numericUpDown5);
            this.Controls.Add(this.numericUpDown4);
            this.Controls.Add(this.numericUpDown3);
            this.Controls.Add(this.numericUpDown2);
            this.Controls.Add(this.numericUpDown1);
            this.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRobotInit";
            this.Text = "ロボットの初期設定";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.fmRobotInit_FormClosed);
            this.Load += new System.EventHandler(this.fmRobotInit_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown7)).EndInit();
            this.pnlMicSettings.ResumeLayout(false);
            this.pnlMicSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMicNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMicReleaseTime)).EndInit();
            this.pnlUSonicMonitor.ResumeLayout(false);
            this.pnlUSonicMonitor.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
