namespace Melvivex {
    partial class frmLogin {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.edUserId = new System.Windows.Forms.TextBox();
            this.edPassword = new System.Windows.Forms.MaskedTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tmrInterval = new System.Windows.Forms.Timer(this.components);
            this.wbNotice = new System.Windows.Forms.WebBrowser();
            this.lblMailAddress = new Melvivex.Controls.ExLabel();
            this.lblPairedSerialNo = new Melvivex.Controls.ExLabel();
            this.btCancel = new Melvivex.Controls.ExButton();
            this.btOK = new Melvivex.Controls.ExButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // edUserId
            // 
            this.edUserId.BackColor = System.Drawing.Color.White;
            this.edUserId.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.edUserId.Font = new System.Drawing.Font("メイリオ", 16F);
            this.edUserId.ForeColor = System.Drawing.Color.Black;
            this.edUserId.Location = new System.Drawing.Point(178, 98);
            this.edUserId.Margin = new System.Windows.Forms.Padding(4);
            this.edUserId.MaxLength = 16;
            this.edUserId.Name = "edUserId";
            this.edUserId.Size = new System.Drawing.Size(176, 32);
            this.edUserId.TabIndex = 0;
            this.edUserId.Text = "STD00001";
            this.edUserId.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TextKeyUp);
            // 
            // edPassword
            // 
            this.edPassword.BackColor = System.Drawing.Color.White;
            this.edPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.edPassword.Font = new System.Drawing.Font("メイリオ", 17F);
            this.edPassword.ForeColor = System.Drawing.Color.Black;
            this.edPassword.Location = new System.Drawing.Point(178, 146);
            this.edPassword.Margin = new System.Windows.Forms.Padding(4);
            this.edPassword.Name = "edPassword";
            this.edPassword.PasswordChar = '*';
            this.edPassword.Size = new System.Drawing.Size(176, 34);
            this.edPassword.TabIndex = 1;
            this.edPassword.Text = "aaaa";
            this.edPassword.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TextKeyUp);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.lblMailAddress);
            this.panel1.Controls.Add(this.lblPairedSerialNo);
            this.panel1.Location = new System.Drawing.Point(44, 390);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(283, 42);
            this.panel1.TabIndex = 6;
            // 
            // tmrInterval
            // 
            this.tmrInterval.Tick += new System.EventHandler(this.tmrInterval_Tick);
            // 
            // wbNotice
            // 
            this.wbNotice.IsWebBrowserContextMenuEnabled = false;
            this.wbNotice.Location = new System.Drawing.Point(47, 288);
            this.wbNotice.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbNotice.Name = "wbNotice";
            this.wbNotice.Size = new System.Drawing.Size(275, 86);
            this.wbNotice.TabIndex = 9;
            this.wbNotice.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.wbNotice_Navigated);
            this.wbNotice.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.wbNotice_Navigating);
            // 
            // lblMailAddress
            // 
            this.lblMailAddress.BackColor = System.Drawing.Color.Transparent;
            this.lblMailAddress.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblMailAddress.Location = new System.Drawing.Point(111, 21);
            this.lblMailAddress.Name = "lblMailAddress";
            this.lblMailAddress.Size = new System.Drawing.Size(167, 18);
            this.lblMailAddress.TabIndex = 2;
            this.lblMailAddress.Text = "MailAddress";
            this.lblMailAddress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMailAddress.DoubleClick += new System.EventHandler(this.lblMailAddress_DoubleClick);
            // 
            // lblPairedSerialNo
            // 
            this.lblPairedSerialNo.BackColor = System.Drawing.Color.Transparent;
            this.lblPairedSerialNo.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblPairedSerialNo.Location = new System.Drawing.Point(111, 1);
            this.lblPairedSerialNo.Name = "lblPairedSerialNo";
            this.lblPairedSerialNo.Size = new System.Drawing.Size(167, 18);
            this.lblPairedSerialNo.TabIndex = 1;
            this.lblPairedSerialNo.Text = "lblPairedSerialNo";
            this.lblPairedSerialNo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPairedSerialNo.DoubleClick += new System.EventHandler(this.lblPairedSerialNo_DoubleClick);
            // 
            // btCancel
            // 
            this.btCancel.BackColor = System.Drawing.Color.DarkGray;
            this.btCancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btCancel.FlatAppearance.BorderSize = 0;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btCancel.Location = new System.Drawing.Point(178, 212);
            this.btCancel.Name = "btCancel";
            this.btCancel.NormalBackgroundImage = null;
            this.btCancel.OverBackgroundImage = null;
            this.btCancel.Size = new System.Drawing.Size(110, 26);
            this.btCancel.TabIndex = 3;
            this.btCancel.UseVisualStyleBackColor = false;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btOK
            // 
            this.btOK.BackColor = System.Drawing.Color.DarkGray;
            this.btOK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btOK.FlatAppearance.BorderSize = 0;
            this.btOK.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btOK.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btOK.Location = new System.Drawing.Point(44, 212);
            this.btOK.Name = "btOK";
            this.btOK.NormalBackgroundImage = null;
            this.btOK.OverBackgroundImage = null;
            this.btOK.Size = new System.Drawing.Size(110, 26);
            this.btOK.TabIndex = 2;
            this.btOK.UseVisualStyleBackColor = false;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // frmLogin
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(778, 483);
            this.ControlBox = false;
            this.Controls.Add(this.wbNotice);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.edPassword);
            this.Controls.Add(this.edUserId);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("メイリオ", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ログイン";
            this.Load += new System.EventHandler(this.fmLogin_Load);
            this.VisibleChanged += new System.EventHandler(this.frmLogin_VisibleChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.fmLogin_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.fmLogin_MouseMove);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox edUserId;
        private System.Windows.Forms.MaskedTextBox edPassword;
        private Melvivex.Controls.ExButton btOK;
        private Melvivex.Controls.ExButton btCancel;
        private System.Windows.Forms.Panel panel1;
        private Melvivex.Controls.ExLabel lblPairedSerialNo;
        private System.Windows.Forms.Timer tmrInterval;
        private Melvivex.Controls.ExLabel lblMailAddress;
        private System.Windows.Forms.WebBrowser wbNotice;
    }
}
