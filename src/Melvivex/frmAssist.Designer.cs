namespace Melvivex
{
    partial class frmAssist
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
            this.picEye = new System.Windows.Forms.PictureBox();
            this.lblComm = new System.Windows.Forms.Label();
            this.lblBattery = new System.Windows.Forms.Label();
            this.lblTime = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picEye)).BeginInit();
            this.SuspendLayout();
            // 
            // picEye
            // 
            this.picEye.BackColor = System.Drawing.Color.Transparent;
            this.picEye.Location = new System.Drawing.Point(60, 40);
            this.picEye.Name = "picEye";
            this.picEye.Size = new System.Drawing.Size(40, 16);
            this.picEye.TabIndex = 0;
            this.picEye.TabStop = false;
            this.picEye.MouseClick += new System.Windows.Forms.MouseEventHandler(this.frmAssist_MouseClick);
            // 
            // lblComm
            // 
            this.lblComm.BackColor = System.Drawing.Color.Transparent;
            this.lblComm.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblComm.Location = new System.Drawing.Point(4, 100);
            this.lblComm.Name = "lblComm";
            this.lblComm.Size = new System.Drawing.Size(152, 18);
            this.lblComm.TabIndex = 1;
            this.lblComm.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblComm.MouseClick += new System.Windows.Forms.MouseEventHandler(this.frmAssist_MouseClick);
            // 
            // lblBattery
            // 
            this.lblBattery.BackColor = System.Drawing.Color.Transparent;
            this.lblBattery.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblBattery.Location = new System.Drawing.Point(4, 118);
            this.lblBattery.Name = "lblBattery";
            this.lblBattery.Size = new System.Drawing.Size(152, 18);
            this.lblBattery.TabIndex = 2;
            this.lblBattery.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblBattery.MouseClick += new System.Windows.Forms.MouseEventHandler(this.frmAssist_MouseClick);
            // 
            // lblTime
            // 
            this.lblTime.BackColor = System.Drawing.Color.Transparent;
            this.lblTime.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTime.Location = new System.Drawing.Point(4, 136);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(152, 18);
            this.lblTime.TabIndex = 3;
            this.lblTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTime.MouseClick += new System.Windows.Forms.MouseEventHandler(this.frmAssist_MouseClick);
            // 
            // frmAssist
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(160, 160);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.lblBattery);
            this.Controls.Add(this.lblComm);
            this.Controls.Add(this.picEye);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmAssist";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "frmAssist";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmAssist_Load);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.frmAssist_MouseClick);
            ((System.ComponentModel.ISupportInitialize)(this.picEye)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox picEye;
        private System.Windows.Forms.Label lblComm;
        private System.Windows.Forms.Label lblBattery;
        private System.Windows.Forms.Label lblTime;
    }
}
