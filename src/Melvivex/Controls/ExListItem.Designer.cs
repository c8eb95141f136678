namespace Melvivex.Controls
{
    partial class ExListItem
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

        #region コンポーネント デザイナーで生成されたコード

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExListItem));
            this.txtSubTitle = new System.Windows.Forms.TextBox();
            this.picTime = new System.Windows.Forms.PictureBox();
            this.lbPassed = new Melvivex.Controls.ExLabel();
            this.btDelete = new Melvivex.Controls.ExButton();
            this.btSlide = new Melvivex.Controls.ExButton();
            this.btAdd = new Melvivex.Controls.ExButton();
            this.btUpload = new Melvivex.Controls.ExButton();
            this.btProgram = new Melvivex.Controls.ExButton();
            this.progressBar = new Melvivex.Controls.ExProgressBar();
            this.lbTime = new Melvivex.Controls.ExLabel();
            this.lbDate = new Melvivex.Controls.ExLabel();
            this.lbTitle = new Melvivex.Controls.ExLabel();
            this.lbUnitNo = new Melvivex.Controls.ExLabel();
            ((System.ComponentModel.ISupportInitialize)(this.picTime)).BeginInit();
            this.SuspendLayout();
            // 
            // txtSubTitle
            // 
            this.txtSubTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.txtSubTitle.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSubTitle.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txtSubTitle.Location = new System.Drawing.Point(57, 35);
            this.txtSubTitle.Multiline = true;
            this.txtSubTitle.Name = "txtSubTitle";
            this.txtSubTitle.ReadOnly = true;
            this.txtSubTitle.Size = new System.Drawing.Size(287, 34);
            this.txtSubTitle.TabIndex = 24;
            this.txtSubTitle.TabStop = false;
            this.txtSubTitle.Text = "subtitle\r\n2行目";
            this.txtSubTitle.DoubleClick += new System.EventHandler(this.Item_Click);
            this.txtSubTitle.Enter += new System.EventHandler(this.txtSubTitle_Enter);
            this.txtSubTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtSubTitle_MouseDown);
            this.txtSubTitle.MouseEnter += new System.EventHandler(this.Item_MouseEnter);
            this.txtSubTitle.MouseLeave += new System.EventHandler(this.Item_MouseLeave);
            // 
            // picTime
            // 
            this.picTime.BackColor = System.Drawing.Color.DarkGray;
            this.picTime.ErrorImage = null;
            this.picTime.InitialImage = null;
            this.picTime.Location = new System.Drawing.Point(242, 14);
            this.picTime.Name = "picTime";
            this.picTime.Size = new System.Drawing.Size(37, 41);
            this.picTime.TabIndex = 7;
            this.picTime.TabStop = false;
            this.picTime.Visible = false;
            this.picTime.DoubleClick += new System.EventHandler(this.Item_Click);
            this.picTime.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbUnitNo_MouseDown);
            this.picTime.MouseEnter += new System.EventHandler(this.Item_MouseEnter);
            this.picTime.MouseLeave += new System.EventHandler(this.Item_MouseLeave);
            // 
            // lbPassed
            // 
            this.lbPassed.BackColor = System.Drawing.Color.Transparent;
            this.lbPassed.Font = new System.Drawing.Font("メイリオ", 7F);
            this.lbPassed.ForeColor = System.Drawing.Color.Black;
            this.lbPassed.Location = new System.Drawing.Point(375, 17);
            this.lbPassed.Name = "lbPassed";
            this.lbPassed.Size = new System.Drawing.Size(32, 32);
            this.lbPassed.TabIndex = 29;
            this.lbPassed.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbPassed.Visible = false;
            this.lbPassed.Click += new System.EventHandler(this.lbPassed_Click);
            this.lbPassed.DoubleClick += new System.EventHandler(this.lbPassed_DoubleClick);
            // 
            // btDelete
            // 
            this.btDelete.BackColor = System.Drawing.Color.Transparent;
            this.btDelete.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btDelete.BackgroundImage")));
            this.btDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btDelete.FlatAppearance.BorderSize = 0;
            this.btDelete.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btDelete.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDelete.Location = new System.Drawing.Point(385, 16);
            this.btDelete.Name = "btDelete";
            this.btDelete.NormalBackgroundImage = ((System.Drawing.Image)(resources.GetObject("btDelete.NormalBackgroundImage")));
            this.btDelete.OverBackgroundImage = null;
            this.btDelete.Size = new System.Drawing.Size(36, 36);
            this.btDelete.TabIndex = 28;
            this.btDelete.UseVisualStyleBackColor = false;
            this.btDelete.Visible = false;
            this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
            // 
            // btSlide
            // 
            this.btSlide.BackColor = System.Drawing.Color.DarkGray;
            this.btSlide.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btSlide.FlatAppearance.BorderSize = 0;
            this.btSlide.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btSlide.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btSlide.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btSlide.Location = new System.Drawing.Point(3, 3);
            this.btSlide.Name = "btSlide";
            this.btSlide.NormalBackgroundImage = null;
            this.btSlide.OverBackgroundImage = null;
            this.btSlide.Size = new System.Drawing.Size(19, 15);
            this.btSlide.TabIndex = 27;
            this.btSlide.UseVisualStyleBackColor = false;
            this.btSlide.Click += new System.EventHandler(this.btSlide_Click);
            // 
            // btAdd
            // 
            this.btAdd.BackColor = System.Drawing.Color.Transparent;
            this.btAdd.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btAdd.FlatAppearance.BorderSize = 0;
            this.btAdd.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btAdd.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btAdd.Location = new System.Drawing.Point(220, 58);
            this.btAdd.Name = "btAdd";
            this.btAdd.NormalBackgroundImage = null;
            this.btAdd.OverBackgroundImage = null;
            this.btAdd.Size = new System.Drawing.Size(202, 36);
            this.btAdd.TabIndex = 26;
            this.btAdd.UseVisualStyleBackColor = false;
            this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
            // 
            // btUpload
            // 
            this.btUpload.BackColor = System.Drawing.Color.DarkGray;
            this.btUpload.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btUpload.FlatAppearance.BorderSize = 0;
            this.btUpload.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btUpload.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btUpload.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btUpload.Location = new System.Drawing.Point(415, 41);
            this.btUpload.Name = "btUpload";
            this.btUpload.NormalBackgroundImage = null;
            this.btUpload.OverBackgroundImage = null;
            this.btUpload.Size = new System.Drawing.Size(34, 36);
            this.btUpload.TabIndex = 25;
            this.btUpload.UseVisualStyleBackColor = false;
            this.btUpload.Visible = false;
            // 
            // btProgram
            // 
            this.btProgram.BackColor = System.Drawing.Color.Transparent;
            this.btProgram.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btProgram.FlatAppearance.BorderSize = 0;
            this.btProgram.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btProgram.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btProgram.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btProgram.Location = new System.Drawing.Point(345, 16);
            this.btProgram.Name = "btProgram";
            this.btProgram.NormalBackgroundImage = null;
            this.btProgram.OverBackgroundImage = null;
            this.btProgram.Size = new System.Drawing.Size(34, 36);
            this.btProgram.TabIndex = 6;
            this.btProgram.UseVisualStyleBackColor = false;
            this.btProgram.DoubleClick += new System.EventHandler(this.btProgram_Click);
            this.btProgram.Click += new System.EventHandler(this.btProgram_Click);
            this.btProgram.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbUnitNo_MouseDown);
            this.btProgram.MouseEnter += new System.EventHandler(this.Item_MouseEnter);
            this.btProgram.MouseLeave += new System.EventHandler(this.Item_MouseLeave);
            // 
            // progressBar
            // 
            this.progressBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.progressBar.BarType = Melvivex.Controls.ExProgressBar.EnumBarType.Mini;
            this.progressBar.CenterColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.progressBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.progressBar.FrameColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.progressBar.Location = new System.Drawing.Point(384, 16);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(42, 36);
            this.progressBar.TabIndex = 23;
            this.progressBar.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))));
            this.progressBar.TextFont = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.progressBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbUnitNo_MouseDown);
            this.progressBar.MouseEnter += new System.EventHandler(this.Item_MouseEnter);
            this.progressBar.MouseLeave += new System.EventHandler(this.Item_MouseLeave);
            // 
            // lbTime
            // 
            this.lbTime.Font = new System.Drawing.Font("メイリオ", 7F);
            this.lbTime.ForeColor = System.Drawing.Color.Black;
            this.lbTime.Location = new System.Drawing.Point(288, 31);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new System.Drawing.Size(56, 15);
            this.lbTime.TabIndex = 22;
            this.lbTime.Text = "342min";
            this.lbTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbTime.Visible = false;
            this.lbTime.DoubleClick += new System.EventHandler(this.Item_Click);
            this.lbTime.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbUnitNo_MouseDown);
            this.lbTime.MouseEnter += new System.EventHandler(this.Item_MouseEnter);
            this.lbTime.MouseLeave += new System.EventHandler(this.Item_MouseLeave);
            // 
            // lbDate
            // 
            this.lbDate.Font = new System.Drawing.Font("メイリオ", 7F);
            this.lbDate.ForeColor = System.Drawing.Color.Black;
            this.lbDate.Location = new System.Drawing.Point(280, 19);
            this.lbDate.Name = "lbDate";
            this.lbDate.Size = new System.Drawing.Size(64, 15);
            this.lbDate.TabIndex = 21;
            this.lbDate.Text = "2017.12.18";
            this.lbDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbDate.Visible = false;
            this.lbDate.DoubleClick += new System.EventHandler(this.Item_Click);
            this.lbDate.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbUnitNo_MouseDown);
            this.lbDate.MouseEnter += new System.EventHandler(this.Item_MouseEnter);
            this.lbDate.MouseLeave += new System.EventHandler(this.Item_MouseLeave);
            // 
            // lbTitle
            // 
            this.lbTitle.AutoSize = true;
            this.lbTitle.BackColor = System.Drawing.Color.Transparent;
            this.lbTitle.Font = new System.Drawing.Font("メイリオ", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbTitle.ForeColor = System.Drawing.Color.Black;
            this.lbTitle.Location = new System.Drawing.Point(57, 13);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(172, 23);
            this.lbTitle.TabIndex = 10;
            this.lbTitle.Text = "タイトル名称12345678";
            this.lbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbTitle.DoubleClick += new System.EventHandler(this.Item_Click);
            this.lbTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbUnitNo_MouseDown);
            this.lbTitle.MouseEnter += new System.EventHandler(this.Item_MouseEnter);
            this.lbTitle.MouseLeave += new System.EventHandler(this.Item_MouseLeave);
            // 
            // lbUnitNo
            // 
            this.lbUnitNo.AutoSize = true;
            this.lbUnitNo.Font = new System.Drawing.Font("メイリオ", 15F);
            this.lbUnitNo.ForeColor = System.Drawing.Color.Black;
            this.lbUnitNo.Location = new System.Drawing.Point(5, 20);
            this.lbUnitNo.Name = "lbUnitNo";
            this.lbUnitNo.Size = new System.Drawing.Size(49, 30);
            this.lbUnitNo.TabIndex = 9;
            this.lbUnitNo.Text = "001";
            this.lbUnitNo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbUnitNo.DoubleClick += new System.EventHandler(this.Item_Click);
            this.lbUnitNo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbUnitNo_MouseDown);
            this.lbUnitNo.MouseEnter += new System.EventHandler(this.Item_MouseEnter);
            this.lbUnitNo.MouseLeave += new System.EventHandler(this.Item_MouseLeave);
            // 
            // ExListItem
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.Controls.Add(this.lbPassed);
            this.Controls.Add(this.btDelete);
            this.Controls.Add(this.btSlide);
            this.Controls.Add(this.btAdd);
            this.Controls.Add(this.btUpload);
            this.Controls.Add(this.btProgram);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.lbDate);
            this.Controls.Add(this.lbTitle);
            this.Controls.Add(this.lbUnitNo);
            this.Controls.Add(this.picTime);
            this.Controls.Add(this.txtSubTitle);
            this.Name = "ExListItem";
            this.Size = new System.Drawing.Size(432, 68);
            this.BackColorChanged += new System.EventHandler(this.ExListItem_BackColorChanged);
            this.DoubleClick += new System.EventHandler(this.Item_Click);
            this.MouseEnter += new System.EventHandler(this.Item_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.Item_MouseLeave);
            ((System.ComponentModel.ISupportInitialize)(this.picTime)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private ExButton btProgram;
        private System.Windows.Forms.PictureBox picTime;
        private ExLabel lbTitle;
        private ExLabel lbUnitNo;
        private ExLabel lbTime;
        private ExLabel lbDate;
        private ExProgressBar progressBar;
        private System.Windows.Forms.TextBox txtSubTitle;
        private ExButton btUpload;
        private ExButton btAdd;
        private ExButton btSlide;
        private ExButton btDelete;
        private ExLabel lbPassed;
    }
}
