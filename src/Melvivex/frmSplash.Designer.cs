namespace Melvivex {
	partial class frmSplash {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.lbSchool = new System.Windows.Forms.Label();
			this.timerClose = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// lbSchool
			// 
			this.lbSchool.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lbSchool.BackColor = System.Drawing.Color.Transparent;
			this.lbSchool.Location = new System.Drawing.Point(87, 303);
			this.lbSchool.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lbSchool.Name = "lbSchool";
			this.lbSchool.Size = new System.Drawing.Size(580, 28);
			this.lbSchool.TabIndex = 0;
			this.lbSchool.Text = "xxxx";
			this.lbSchool.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// timerClose
			// 
			this.timerClose.Tick += new System.EventHandler(this.timerClose_Tick);
			// 
			// fmSplash
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ClientSize = new System.Drawing.Size(740, 460);
			this.Controls.Add(this.lbSchool);
			this.DoubleBuffered = true;
			this.Font = new System.Drawing.Font("メイリオ", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
			this.Name = "fmSplash";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FormSplash";
			this.Load += new System.EventHandler(this.FormSplash_Load);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Label lbSchool;
		private System.Windows.Forms.Timer timerClose;
	}
}
