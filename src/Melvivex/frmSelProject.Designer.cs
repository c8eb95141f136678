namespace Melvivex {
	partial class frmSelProject {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.label1 = new System.Windows.Forms.Label();
			this.lbProjectInfo = new System.Windows.Forms.Label();
			this.btLoad = new System.Windows.Forms.Button();
			this.btNew = new System.Windows.Forms.Button();
			this.btQuit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(26, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(264, 41);
			this.label1.TabIndex = 0;
			this.label1.Text = "前回やったスクラッチファイルが残っています。\r\n続きからやりますか？";
			// 
			// lbProjectInfo
			// 
			this.lbProjectInfo.AutoSize = true;
			this.lbProjectInfo.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lbProjectInfo.Location = new System.Drawing.Point(-1, 73);
			this.lbProjectInfo.Name = "lbProjectInfo";
			this.lbProjectInfo.Size = new System.Drawing.Size(321, 20);
			this.lbProjectInfo.TabIndex = 1;
			this.lbProjectInfo.Text = "2017年4月10日 15:00～2018年12月11日16:00";
			// 
			// btLoad
			// 
			this.btLoad.Location = new System.Drawing.Point(18, 117);
			this.btLoad.Name = "btLoad";
			this.btLoad.Size = new System.Drawing.Size(75, 27);
			this.btLoad.TabIndex = 0;
			this.btLoad.Text = "続きから";
			this.btLoad.UseVisualStyleBackColor = true;
			this.btLoad.Click += new System.EventHandler(this.btLoad_Click);
			// 
			// btNew
			// 
			this.btNew.Location = new System.Drawing.Point(118, 117);
			this.btNew.Name = "btNew";
			this.btNew.Size = new System.Drawing.Size(75, 27);
			this.btNew.TabIndex = 1;
			this.btNew.Text = "新しく";
			this.btNew.UseVisualStyleBackColor = true;
			this.btNew.Click += new System.EventHandler(this.btNew_Click);
			// 
			// btQuit
			// 
			this.btQuit.Location = new System.Drawing.Point(215, 117);
			this.btQuit.Name = "btQuit";
			this.btQuit.Size = new System.Drawing.Size(75, 27);
			this.btQuit.TabIndex = 2;
			this.btQuit.Text = "もどる";
			this.btQuit.UseVisualStyleBackColor = true;
			this.btQuit.Click += new System.EventHandler(this.btQuit_Click);
			// 
			// fmSelProject
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(320, 161);
			this.ControlBox = false;
			this.Controls.Add(this.btQuit);
			this.Controls.Add(this.btNew);
			this.Controls.Add(this.btLoad);
			this.Controls.Add(this.lbProjectInfo);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "fmSelProject";
			this.Load += new System.EventHandler(this.fmSelProject_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lbProjectInfo;
		private System.Windows.Forms.Button btLoad;
		private System.Windows.Forms.Button btNew;
		private System.Windows.Forms.Button btQuit;
	}
}
