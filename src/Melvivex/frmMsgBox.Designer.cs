namespace Melvivex
{
    partial class frmMsgBox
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
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.exButton3 = new Melvivex.Controls.ExButton();
            this.exButton2 = new Melvivex.Controls.ExButton();
            this.exButton1 = new Melvivex.Controls.ExButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Location = new System.Drawing.Point(12, 43);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(50, 52);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblMessage.Font = new System.Drawing.Font("Meiryo UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblMessage.Location = new System.Drawing.Point(65, 43);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(325, 48);
            this.lblMessage.TabIndex = 4;
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // exButton3
            // 
            this.exButton3.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.exButton3.BackColor = System.Drawing.Color.DarkGray;
            this.exButton3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.exButton3.FlatAppearance.BorderSize = 0;
            this.exButton3.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.exButton3.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.exButton3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exButton3.Font = new System.Drawing.Font("Meiryo UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.exButton3.ForeColor = System.Drawing.Color.White;
            this.exButton3.Location = new System.Drawing.Point(308, 107);
            this.exButton3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.exButton3.Name = "exButton3";
            this.exButton3.NormalBackgroundImage = null;
            this.exButton3.OverBackgroundImage = null;
            this.exButton3.Size = new System.Drawing.Size(110, 32);
            this.exButton3.TabIndex = 2;
            this.exButton3.Text = "exButton3";
            this.exButton3.UseVisualStyleBackColor = false;
            this.exButton3.Click += new System.EventHandler(this.ButtonClick);
            // 
            // exButton2
            // 
            this.exButton2.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.exButton2.BackColor = System.Drawing.Color.DarkGray;
            this.exButton2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.exButton2.FlatAppearance.BorderSize = 0;
            this.exButton2.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.exButton2.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.exButton2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exButton2.Font = new System.Drawing.Font("Meiryo UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.exButton2.ForeColor = System.Drawing.Color.White;
            this.exButton2.Location = new System.Drawing.Point(171, 107);
            this.exButton2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.exButton2.Name = "exButton2";
            this.exButton2.NormalBackgroundImage = null;
            this.exButton2.OverBackgroundImage = null;
            this.exButton2.Size = new System.Drawing.Size(110, 32);
            this.exButton2.TabIndex = 1;
            this.exButton2.Text = "exButton2";
            this.exButton2.UseVisualStyleBackColor = false;
            this.exButton2.Click += new System.EventHandler(this.ButtonClick);
            // 
            // exButton1
            // 
            this.exButton1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.exButton1.BackColor = System.Drawing.Color.DarkGray;
            this.exButton1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.exButton1.FlatAppearance.BorderSize = 0;
            this.exButton1.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.exButton1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.exButton1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exButton1.Font = new System.Drawing.Font("Meiryo UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.exButton1.ForeColor = System.Drawing.Color.White;
            this.exButton1.Location = new System.Drawing.Point(33, 107);
            this.exButton1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.exButton1.Name = "exButton1";
            this.exButton1.NormalBackgroundImage = null;
            this.exButton1.OverBackgroundImage = null;
            this.exButton1.Size = new System.Drawing.Size(110, 32);
            this.exButton1.TabIndex = 0;
            this.exButton1.Text = "exButton1";
            this.exButton1.UseVisualStyleBackColor = false;
            this.exButton1.Click += new System.EventHandler(this.ButtonClick);
            // 
            // frmMsgBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 19F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(454, 158);
            this.ControlBox = false;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.exButton3);
            this.Controls.Add(this.exButton2);
            this.Controls.Add(this.exButton1);
            this.Font = new System.Drawing.Font("Meiryo UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "frmMsgBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmMsgBox";
            this.Load += new System.EventHandler(this.frmMsgBox_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmMsgBox_KeyUp);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        private Melvivex.Controls.ExButton exButton1;
        private Melvivex.Controls.ExButton exButton2;
        private Melvivex.Controls.ExButton exButton3;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblMessage;
    }
}
