namespace Melvivex
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lbName = new System.Windows.Forms.Label();
            this.lbID = new System.Windows.Forms.Label();
            this.lbCourse = new System.Windows.Forms.Label();
            this.lbLevel = new System.Windows.Forms.Label();
            this.lbBefLogin = new System.Windows.Forms.Label();
            this.lbTotalTime = new System.Windows.Forms.Label();
            this.lbLoginTime = new System.Windows.Forms.Label();
            this.lbNowTime = new System.Windows.Forms.Label();
            this.timerMain = new System.Windows.Forms.Timer(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.lItemScroll = new System.Windows.Forms.VScrollBar();
            this.lbTab4 = new System.Windows.Forms.Label();
            this.lbTab3 = new System.Windows.Forms.Label();
            this.lbTab2 = new System.Windows.Forms.Label();
            this.lbTab1 = new System.Windows.Forms.Label();
            this.picTab = new System.Windows.Forms.PictureBox();
            this.lblHidden = new System.Windows.Forms.Label();
            this.pnlAnswerMode = new System.Windows.Forms.Panel();
            this.cmsMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuItem1On = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuItem1Off = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuItem2On = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuItem2Off = new System.Windows.Forms.ToolStripMenuItem();
            this.tmrCheckForeground = new System.Windows.Forms.Timer(this.components);
            this.lblBattery = new System.Windows.Forms.Label();
            this.btnTyping = new Melvivex.Controls.ExButton();
            this.btSetting = new Melvivex.Controls.ExButton();
            this.exProgressBar = new Melvivex.Controls.ExProgressBar();
            this.lItem6 = new Melvivex.Controls.ExListItem();
            this.lItem5 = new Melvivex.Controls.ExListItem();
            this.lItem4 = new Melvivex.Controls.ExListItem();
            this.lItem3 = new Melvivex.Controls.ExListItem();
            this.lItem1 = new Melvivex.Controls.ExListItem();
            this.lItem2 = new Melvivex.Controls.ExListItem();
            this.btLogout = new Melvivex.Controls.ExButton();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picTab)).BeginInit();
            this.cmsMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.BackColor = System.Drawing.Color.Transparent;
            this.lbName.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbName.ForeColor = System.Drawing.Color.Black;
            this.lbName.Location = new System.Drawing.Point(100, 128);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(152, 20);
            this.lbName.TabIndex = 21;
            this.lbName.Text = "TARO SAMPLE";
            // 
            // lbID
            // 
            this.lbID.AutoSize = true;
            this.lbID.BackColor = System.Drawing.Color.Transparent;
            this.lbID.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbID.ForeColor = System.Drawing.Color.Black;
            this.lbID.Location = new System.Drawing.Point(100, 156);
            this.lbID.Name = "lbID";
            this.lbID.Size = new System.Drawing.Size(60, 20);
            this.lbID.TabIndex = 22;
            this.lbID.Text = "IDIDID";
            // 
            // lbCourse
            // 
            this.lbCourse.AutoSize = true;
            this.lbCourse.BackColor = System.Drawing.Color.Transparent;
            this.lbCourse.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbCourse.ForeColor = System.Drawing.Color.Black;
            this.lbCourse.Location = new System.Drawing.Point(100, 98);
            this.lbCourse.Name = "lbCourse";
            this.lbCourse.Size = new System.Drawing.Size(54, 20);
            this.lbCourse.TabIndex = 23;
            this.lbCourse.Text = "BASIC";
            // 
            // lbLevel
            // 
            this.lbLevel.AutoSize = true;
            this.lbLevel.BackColor = System.Drawing.Color.Transparent;
            this.lbLevel.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbLevel.ForeColor = System.Drawing.Color.White;
            this.lbLevel.Location = new System.Drawing.Point(237, 300);
            this.lbLevel.Name = "lbLevel";
            this.lbLevel.Size = new System.Drawing.Size(21, 13);
            this.lbLevel.TabIndex = 24;
            this.lbLevel.Text = "★";
            // 
            // lbBefLogin
            // 
            this.lbBefLogin.AutoSize = true;
            this.lbBefLogin.BackColor = System.Drawing.Color.Transparent;
            this.lbBefLogin.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbBefLogin.ForeColor = System.Drawing.Color.Black;
            this.lbBefLogin.Location = new System.Drawing.Point(90, 245);
            this.lbBefLogin.Name = "lbBefLogin";
            this.lbBefLogin.Size = new System.Drawing.Size(174, 20);
            this.lbBefLogin.TabIndex = 25;
            this.lbBefLogin.Text = "2017.5.10 14:00-15:30";
            // 
            // lbTotalTime
            // 
            this.lbTotalTime.BackColor = System.Drawing.Color.Transparent;
            this.lbTotalTime.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbTotalTime.ForeColor = System.Drawing.Color.Black;
            this.lbTotalTime.Location = new System.Drawing.Point(91, 293);
            this.lbTotalTime.Name = "lbTotalTime";
            this.lbTotalTime.Size = new System.Drawing.Size(140, 20);
            this.lbTotalTime.TabIndex = 26;
            this.lbTotalTime.Text = "15(hr) 30(min)";
            this.lbTotalTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbLoginTime
            // 
            this.lbLoginTime.AutoSize = true;
            this.lbLoginTime.BackColor = System.Drawing.Color.Transparent;
            this.lbLoginTime.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbLoginTime.ForeColor = System.Drawing.Color.Black;
            this.lbLoginTime.Location = new System.Drawing.Point(89, 320);
            this.lbLoginTime.Name = "lbLoginTime";
            this.lbLoginTime.Size = new System.Drawing.Size(71, 20);
            this.lbLoginTime.TabIndex = 27;
            this.lbLoginTime.Text = "14:00  ～";
            // 
            // lbNowTime
            // 
            this.lbNowTime.BackColor = System.Drawing.Color.Transparent;
            this.lbNowTime.Font = new System.Drawing.Font("メイリオ", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbNowTime.ForeColor = System.Drawing.Color.Black;
            this.lbNowTime.Location = new System.Drawing.Point(69, 342);
            this.lbNowTime.Name = "lbNowTime";
            this.lbNowTime.Size = new System.Drawing.Size(178, 57);
            this.lbNowTime.TabIndex = 28;
            this.lbNowTime.Text = "14:56";
            this.lbNowTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timerMain
            // 
            this.timerMain.Tick += new System.EventHandler(this.timerMain_Tick);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lItemScroll);
            this.panel1.Location = new System.Drawing.Point(739, 49);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(23, 421);
            this.panel1.TabIndex = 41;
            // 
            // lItemScroll
            // 
            this.lItemScroll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lItemScroll.LargeChange = 6;
            this.lItemScroll.Location = new System.Drawing.Point(0, 0);
            this.lItemScroll.Maximum = 11;
            this.lItemScroll.Name = "lItemScroll";
            this.lItemScroll.Size = new System.Drawing.Size(21, 419);
            this.lItemScroll.TabIndex = 0;
            this.lItemScroll.ValueChanged += new System.EventHandler(this.lItemScroll_ValueChanged);
            // 
            // lbTab4
            // 
            this.lbTab4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.lbTab4.Font = new System.Drawing.Font("メイリオ", 14F);
            this.lbTab4.ForeColor = System.Drawing.Color.Black;
            this.lbTab4.Location = new System.Drawing.Point(651, 19);
            this.lbTab4.Name = "lbTab4";
            this.lbTab4.Size = new System.Drawing.Size(77, 26);
            this.lbTab4.TabIndex = 40;
            this.lbTab4.Text = "Me!";
            this.lbTab4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbTab4.Click += new System.EventHandler(this.lbTab1_Click);
            // 
            // lbTab3
            // 
            this.lbTab3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.lbTab3.Font = new System.Drawing.Font("メイリオ", 14F);
            this.lbTab3.ForeColor = System.Drawing.Color.Black;
            this.lbTab3.Location = new System.Drawing.Point(521, 19);
            this.lbTab3.Name = "lbTab3";
            this.lbTab3.Size = new System.Drawing.Size(81, 26);
            this.lbTab3.TabIndex = 39;
            this.lbTab3.Text = "★★★";
            this.lbTab3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbTab3.Click += new System.EventHandler(this.lbTab1_Click);
            // 
            // lbTab2
            // 
            this.lbTab2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.lbTab2.Font = new System.Drawing.Font("メイリオ", 14F);
            this.lbTab2.ForeColor = System.Drawing.Color.Black;
            this.lbTab2.Location = new System.Drawing.Point(420, 19);
            this.lbTab2.Name = "lbTab2";
            this.lbTab2.Size = new System.Drawing.Size(81, 26);
            this.lbTab2.TabIndex = 38;
            this.lbTab2.Text = "★★";
            this.lbTab2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbTab2.Click += new System.EventHandler(this.lbTab1_Click);
            // 
            // lbTab1
            // 
            this.lbTab1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.lbTab1.Font = new System.Drawing.Font("メイリオ", 14F);
            this.lbTab1.ForeColor = System.Drawing.Color.Black;
            this.lbTab1.Location = new System.Drawing.Point(320, 19);
            this.lbTab1.Name = "lbTab1";
            this.lbTab1.Size = new System.Drawing.Size(81, 26);
            this.lbTab1.TabIndex = 37;
            this.lbTab1.Text = "★";
            this.lbTab1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbTab1.Click += new System.EventHandler(this.lbTab1_Click);
            // 
            // picTab
            // 
            this.picTab.Location = new System.Drawing.Point(307, 16);
            this.picTab.Name = "picTab";
            this.picTab.Size = new System.Drawing.Size(433, 34);
            this.picTab.TabIndex = 32;
            this.picTab.TabStop = false;
            // 
            // lblHidden
            // 
            this.lblHidden.BackColor = System.Drawing.Color.Transparent;
            this.lblHidden.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHidden.Location = new System.Drawing.Point(19, 18);
            this.lblHidden.Name = "lblHidden";
            this.lblHidden.Size = new System.Drawing.Size(265, 65);
            this.lblHidden.TabIndex = 44;
            this.lblHidden.Click += new System.EventHandler(this.lblHidden_Click);
            // 
            // pnlAnswerMode
            // 
            this.pnlAnswerMode.Location = new System.Drawing.Point(4, 4);
            this.pnlAnswerMode.Name = "pnlAnswerMode";
            this.pnlAnswerMode.Size = new System.Drawing.Size(10, 10);
            this.pnlAnswerMode.TabIndex = 45;
            // 
            // cmsMenu
            // 
            this.cmsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuItem1,
            this.mnuItem2});
            this.cmsMenu.Name = "cmsMenu";
            this.cmsMenu.Size = new System.Drawing.Size(161, 48);
            // 
            // mnuItem1
            // 
            this.mnuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuItem1On,
            this.mnuItem1Off});
            this.mnuItem1.Name = "mnuItem1";
            this.mnuItem1.Size = new System.Drawing.Size(160, 22);
            this.mnuItem1.Text = "解答モード";
            // 
            // mnuItem1On
            // 
            this.mnuItem1On.Name = "mnuItem1On";
            this.mnuItem1On.Size = new System.Drawing.Size(95, 22);
            this.mnuItem1On.Text = "ON";
            this.mnuItem1On.Click += new System.EventHandler(this.mnuItem1On_Click);
            // 
            // mnuItem1Off
            // 
            this.mnuItem1Off.Name = "mnuItem1Off";
            this.mnuItem1Off.Size = new System.Drawing.Size(95, 22);
            this.mnuItem1Off.Text = "OFF";
            this.mnuItem1Off.Click += new System.EventHandler(this.mnuItem1Off_Click);
            // 
            // mnuItem2
            // 
            this.mnuItem2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuItem2On,
            this.mnuItem2Off});
            this.mnuItem2.Name = "mnuItem2";
            this.mnuItem2.Size = new System.Drawing.Size(160, 22);
            this.mnuItem2.Text = "ステップアップモード";
            // 
            // mnuItem2On
            // 
            this.mnuItem2On.Name = "mnuItem2On";
            this.mnuItem2On.Size = new System.Drawing.Size(95, 22);
            this.mnuItem2On.Text = "ON";
            this.mnuItem2On.Click += new System.EventHandler(this.mnuItem2On_Click);
            // 
            // mnuItem2Off
            // 
            this.mnuItem2Off.Name = "mnuItem2Off";
            this.mnuItem2Off.Size = new System.Drawing.Size(95, 22);
            this.mnuItem2Off.Text = "OFF";
            this.mnuItem2Off.Click += new System.EventHandler(this.mnuItem2Off_Click);
            // 
            // tmrCheckForeground
            // 
            this.tmrCheckForeground.Interval = 150;
            this.tmrCheckForeground.Tick += new System.EventHandler(this.tmrCheckForeground_Tick);
            // 
            // lblBattery
            // 
            this.lblBattery.BackColor = System.Drawing.Color.Transparent;
            this.lblBattery.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblBattery.ForeColor = System.Drawing.Color.Black;
            this.lblBattery.Location = new System.Drawing.Point(154, 434);
            this.lblBattery.Name = "lblBattery";
            this.lblBattery.Size = new System.Drawing.Size(66, 26);
            this.lblBattery.TabIndex = 46;
            this.lblBattery.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnTyping
            // 
            this.btnTyping.BackColor = System.Drawing.Color.Transparent;
            this.btnTyping.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnTyping.FlatAppearance.BorderSize = 0;
            this.btnTyping.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnTyping.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnTyping.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTyping.Font = new System.Drawing.Font("Meiryo UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnTyping.ForeColor = System.Drawing.Color.Black;
            this.btnTyping.Location = new System.Drawing.Point(243, 394);
            this.btnTyping.Name = "btnTyping";
            this.btnTyping.NormalBackgroundImage = null;
            this.btnTyping.OverBackgroundImage = null;
            this.btnTyping.Size = new System.Drawing.Size(36, 30);
            this.btnTyping.TabIndex = 47;
            this.btnTyping.UseVisualStyleBackColor = false;
            this.btnTyping.Click += new System.EventHandler(this.btnTyping_Click);
            // 
            // btSetting
            // 
            this.btSetting.BackColor = System.Drawing.Color.Transparent;
            this.btSetting.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btSetting.FlatAppearance.BorderSize = 0;
            this.btSetting.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btSetting.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btSetting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btSetting.Location = new System.Drawing.Point(243, 430);
            this.btSetting.Name = "btSetting";
            this.btSetting.NormalBackgroundImage = null;
            this.btSetting.OverBackgroundImage = null;
            this.btSetting.Size = new System.Drawing.Size(36, 35);
            this.btSetting.TabIndex = 43;
            this.btSetting.UseVisualStyleBackColor = false;
            this.btSetting.Click += new System.EventHandler(this.btSetting_Click);
            // 
            // exProgressBar
            // 
            this.exProgressBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.exProgressBar.BarType = Melvivex.Controls.ExProgressBar.EnumBarType.Normal;
            this.exProgressBar.CenterColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.exProgressBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.exProgressBar.FrameColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.exProgressBar.Location = new System.Drawing.Point(101, 180);
            this.exProgressBar.Name = "exProgressBar";
            this.exProgressBar.Size = new System.Drawing.Size(157, 19);
            this.exProgressBar.TabIndex = 42;
            this.exProgressBar.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))));
            this.exProgressBar.TextFont = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            // 
            // lItem6
            // 
            this.lItem6.AddMode = false;
            this.lItem6.BackColor = System.Drawing.Color.White;
            this.lItem6.CurrentUnit = false;
            this.lItem6.Data = null;
            this.lItem6.EmptyItem = false;
            this.lItem6.FirstLine = false;
            this.lItem6.ForeColor = System.Drawing.Color.LightGray;
            this.lItem6.Location = new System.Drawing.Point(307, 400);
            this.lItem6.Me = false;
            this.lItem6.Name = "lItem6";
            this.lItem6.Passed = false;
            this.lItem6.Progress = 0;
            this.lItem6.SeqNo = 0;
            this.lItem6.Size = new System.Drawing.Size(432, 69);
            this.lItem6.Startable = false;
            this.lItem6.SubTitle = "ほえええええ";
            this.lItem6.TabIndex = 36;
            this.lItem6.Title = "タイトル名称なはは";
            this.lItem6.UnitNo = "002";
            this.lItem6.UnitNoFont = null;
            this.lItem6.UploadDate = "2017.12.18";
            this.lItem6.UploadTime = "342min";
            this.lItem6.UseProgress = true;
            // 
            // lItem5
            // 
            this.lItem5.AddMode = false;
            this.lItem5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.lItem5.CurrentUnit = false;
            this.lItem5.Data = null;
            this.lItem5.EmptyItem = false;
            this.lItem5.FirstLine = false;
            this.lItem5.ForeColor = System.Drawing.Color.LightGray;
            this.lItem5.Location = new System.Drawing.Point(307, 330);
            this.lItem5.Me = false;
            this.lItem5.Name = "lItem5";
            this.lItem5.Passed = false;
            this.lItem5.Progress = 0;
            this.lItem5.SeqNo = 0;
            this.lItem5.Size = new System.Drawing.Size(432, 69);
            this.lItem5.Startable = false;
            this.lItem5.SubTitle = "説明文章あ～だのこ～だのそうだのそう";
            this.lItem5.TabIndex = 35;
            this.lItem5.Title = "タイトル名称12345678";
            this.lItem5.UnitNo = "001";
            this.lItem5.UnitNoFont = null;
            this.lItem5.UploadDate = "2017.12.18";
            this.lItem5.UploadTime = "342min";
            this.lItem5.UseProgress = true;
            // 
            // lItem4
            // 
            this.lItem4.AddMode = false;
            this.lItem4.BackColor = System.Drawing.Color.White;
            this.lItem4.CurrentUnit = false;
            this.lItem4.Data = null;
            this.lItem4.EmptyItem = false;
            this.lItem4.FirstLine = false;
            this.lItem4.ForeColor = System.Drawing.Color.LightGray;
            this.lItem4.Location = new System.Drawing.Point(307, 260);
            this.lItem4.Me = false;
            this.lItem4.Name = "lItem4";
            this.lItem4.Passed = false;
            this.lItem4.Progress = 0;
            this.lItem4.SeqNo = 0;
            this.lItem4.Size = new System.Drawing.Size(432, 69);
            this.lItem4.Startable = false;
            this.lItem4.SubTitle = "ほえええええ";
            this.lItem4.TabIndex = 34;
            this.lItem4.Title = "タイトル名称なはは";
            this.lItem4.UnitNo = "002";
            this.lItem4.UnitNoFont = null;
            this.lItem4.UploadDate = "2017.12.18";
            this.lItem4.UploadTime = "342min";
            this.lItem4.UseProgress = true;
            // 
            // lItem3
            // 
            this.lItem3.AddMode = false;
            this.lItem3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.lItem3.CurrentUnit = false;
            this.lItem3.Data = null;
            this.lItem3.EmptyItem = false;
            this.lItem3.FirstLine = false;
            this.lItem3.ForeColor = System.Drawing.Color.LightGray;
            this.lItem3.Location = new System.Drawing.Point(307, 190);
            this.lItem3.Me = false;
            this.lItem3.Name = "lItem3";
            this.lItem3.Passed = false;
            this.lItem3.Progress = 0;
            this.lItem3.SeqNo = 0;
            this.lItem3.Size = new System.Drawing.Size(432, 69);
            this.lItem3.Startable = false;
            this.lItem3.SubTitle = "説明文章あ～だのこ～だのそうだのそう";
            this.lItem3.TabIndex = 33;
            this.lItem3.Title = "タイトル名称12345678";
            this.lItem3.UnitNo = "001";
            this.lItem3.UnitNoFont = null;
            this.lItem3.UploadDate = "2017.12.18";
            this.lItem3.UploadTime = "342min";
            this.lItem3.UseProgress = true;
            // 
            // lItem1
            // 
            this.lItem1.AddMode = false;
            this.lItem1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.lItem1.CurrentUnit = false;
            this.lItem1.Data = null;
            this.lItem1.EmptyItem = false;
            this.lItem1.FirstLine = false;
            this.lItem1.ForeColor = System.Drawing.Color.LightGray;
            this.lItem1.Location = new System.Drawing.Point(307, 50);
            this.lItem1.Me = false;
            this.lItem1.Name = "lItem1";
            this.lItem1.Passed = false;
            this.lItem1.Progress = 0;
            this.lItem1.SeqNo = 0;
            this.lItem1.Size = new System.Drawing.Size(432, 69);
            this.lItem1.Startable = false;
            this.lItem1.SubTitle = "説明文章あ～だのこ～だのそうだのそう";
            this.lItem1.TabIndex = 31;
            this.lItem1.Title = "タイトル名称12345678";
            this.lItem1.UnitNo = "001";
            this.lItem1.UnitNoFont = null;
            this.lItem1.UploadDate = "2017.12.18";
            this.lItem1.UploadTime = "342min";
            this.lItem1.UseProgress = true;
            this.lItem1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lItem1_MouseDown);
            // 
            // lItem2
            // 
            this.lItem2.AddMode = false;
            this.lItem2.BackColor = System.Drawing.Color.White;
            this.lItem2.CurrentUnit = false;
            this.lItem2.Data = null;
            this.lItem2.EmptyItem = false;
            this.lItem2.FirstLine = false;
            this.lItem2.ForeColor = System.Drawing.Color.LightGray;
            this.lItem2.Location = new System.Drawing.Point(307, 120);
            this.lItem2.Me = false;
            this.lItem2.Name = "lItem2";
            this.lItem2.Passed = false;
            this.lItem2.Progress = 0;
            this.lItem2.SeqNo = 0;
            this.lItem2.Size = new System.Drawing.Size(432, 69);
            this.lItem2.Startable = false;
            this.lItem2.SubTitle = "ほえええええ";
            this.lItem2.TabIndex = 30;
            this.lItem2.Title = "タイトル名称なはは";
            this.lItem2.UnitNo = "002";
            this.lItem2.UnitNoFont = null;
            this.lItem2.UploadDate = "2017.12.18";
            this.lItem2.UploadTime = "342min";
            this.lItem2.UseProgress = true;
            // 
            // btLogout
            // 
            this.btLogout.BackColor = System.Drawing.Color.White;
            this.btLogout.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btLogout.FlatAppearance.BorderSize = 0;
            this.btLogout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btLogout.Location = new System.Drawing.Point(23, 434);
            this.btLogout.Name = "btLogout";
            this.btLogout.NormalBackgroundImage = null;
            this.btLogout.OverBackgroundImage = null;
            this.btLogout.Size = new System.Drawing.Size(110, 26);
            this.btLogout.TabIndex = 18;
            this.btLogout.UseVisualStyleBackColor = false;
            this.btLogout.Click += new System.EventHandler(this.btLogout_Click);
            // 
            // frmMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(779, 482);
            this.ControlBox = false;
            this.Controls.Add(this.btnTyping);
            this.Controls.Add(this.lblBattery);
            this.Controls.Add(this.pnlAnswerMode);
            this.Controls.Add(this.lblHidden);
            this.Controls.Add(this.btSetting);
            this.Controls.Add(this.exProgressBar);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lbTab4);
            this.Controls.Add(this.lbTab3);
            this.Controls.Add(this.lbTab2);
            this.Controls.Add(this.lbTab1);
            this.Controls.Add(this.lItem6);
            this.Controls.Add(this.lItem5);
            this.Controls.Add(this.lItem4);
            this.Controls.Add(this.lItem3);
            this.Controls.Add(this.picTab);
            this.Controls.Add(this.lItem1);
            this.Controls.Add(this.lItem2);
            this.Controls.Add(this.lbNowTime);
            this.Controls.Add(this.lbLoginTime);
            this.Controls.Add(this.lbTotalTime);
            this.Controls.Add(this.lbBefLogin);
            this.Controls.Add(this.lbLevel);
            this.Controls.Add(this.lbCourse);
            this.Controls.Add(this.lbID);
            this.Controls.Add(this.lbName);
            this.Controls.Add(this.btLogout);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "メインメニュー";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.Load += new System.EventHandler(this.fmMain_Load);
            this.VisibleChanged += new System.EventHandler(this.fmMain_VisibleChanged);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyUp);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmMain_MouseDown);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picTab)).EndInit();
            this.cmsMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Melvivex.Controls.ExButton btLogout;
        private System.Windows.Forms.Label lbName;
        private System.Windows.Forms.Label lbID;
        private System.Windows.Forms.Label lbCourse;
        private System.Windows.Forms.Label lbLevel;
        private System.Windows.Forms.Label lbBefLogin;
        private System.Windows.Forms.Label lbTotalTime;
        private System.Windows.Forms.Label lbLoginTime;
        private System.Windows.Forms.Label lbNowTime;
        private System.Windows.Forms.Timer timerMain;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.VScrollBar lItemScroll;
        private System.Windows.Forms.Label lbTab4;
        private System.Windows.Forms.Label lbTab3;
        private System.Windows.Forms.Label lbTab2;
        private System.Windows.Forms.Label lbTab1;
        private Melvivex.Controls.ExListItem lItem6;
        private Melvivex.Controls.ExListItem lItem5;
        private Melvivex.Controls.ExListItem lItem4;
        private Melvivex.Controls.ExListItem lItem3;
        private System.Windows.Forms.PictureBox picTab;
        private Melvivex.Controls.ExListItem lItem1;
        private Melvivex.Controls.ExListItem lItem2;
        private Melvivex.Controls.ExProgressBar exProgressBar;
        private Melvivex.Controls.ExButton btSetting;
        private System.Windows.Forms.Label lblHidden;
        private System.Windows.Forms.Panel pnlAnswerMode;
        private System.Windows.Forms.ContextMenuStrip cmsMenu;
        private System.Windows.Forms.ToolStripMenuItem mnuItem1;
        private System.Windows.Forms.ToolStripMenuItem mnuItem1On;
        private System.Windows.Forms.ToolStripMenuItem mnuItem1Off;
        private System.Windows.Forms.ToolStripMenuItem mnuItem2;
        private System.Windows.Forms.ToolStripMenuItem mnuItem2On;
        private System.Windows.Forms.ToolStripMenuItem mnuItem2Off;
        private System.Windows.Forms.Timer tmrCheckForeground;
        private System.Windows.Forms.Label lblBattery;
        private Melvivex.Controls.ExButton btnTyping;
    }
}
