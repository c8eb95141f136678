namespace Melvivex
{
    partial class frmAssistConfirm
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
            this.exButton4 = new Melvivex.Controls.ExButton();
            this.exButton3 = new Melvivex.Controls.ExButton();
            this.exButton2 = new Melvivex.Controls.ExButton();
            this.exButton1 = new Melvivex.Controls.ExButton();
            this.exButton5 = new Melvivex.Controls.ExButton();
            this.exButton6 = new Melvivex.Controls.ExButton();
            this.SuspendLayout();
            // 
            // exButton4
            // 
            this.exButton4.BackColor = System.Drawing.Color.DarkGray;
            this.exButton4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.exButton4.FlatAppearance.BorderSize = 0;
            this.exButton4.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.exButton4.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.exButton4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exButton4.Location = new System.Drawing.Point(561, 54);
            this.exButton4.Name = "exButton4";
            this.exButton4.NormalBackgroundImage = null;
            this.exButton4.OverBackgroundImage = null;
            this.exButton4.Size = new System.Drawing.Size(82, 82);
            this.exButton4.TabIndex = 3;
            this.exButton4.UseVisualStyleBackColor = false;
            this.exButton4.Click += new System.EventHandler(this.exButton4_Click);
            // 
            // exButton3
            // 
            this.exButton3.BackColor = System.Drawing.Color.DarkGray;
            this.exButton3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.exButton3.FlatAppearance.BorderSize = 0;
            this.exButton3.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.exButton3.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.exButton3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exButton3.Location = new System.Drawing.Point(457, 54);
            this.exButton3.Name = "exButton3";
            this.exButton3.NormalBackgroundImage = null;
            this.exButton3.OverBackgroundImage = null;
            this.exButton3.Size = new System.Drawing.Size(82, 82);
            this.exButton3.TabIndex = 2;
            this.exButton3.UseVisualStyleBackColor = false;
            this.exButton3.Click += new System.EventHandler(this.exButton3_Click);
            // 
            // exButton2
            // 
            this.exButton2.BackColor = System.Drawing.Color.DarkGray;
            this.exButton2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.exButton2.FlatAppearance.BorderSize = 0;
            this.exButton2.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.exButton2.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.exButton2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exButton2.Location = new System.Drawing.Point(353, 54);
            this.exButton2.Name = "exButton2";
            this.exButton2.NormalBackgroundImage = null;
            this.exButton2.OverBackgroundImage = null;
            this.exButton2.Size = new System.Drawing.Size(82, 82);
            this.exButton2.TabIndex = 1;
            this.exButton2.UseVisualStyleBackColor = false;
            this.exButton2.Click += new System.EventHandler(this.exButton2_Click);
            // 
            // exButton1
            // 
            this.exButton1.BackColor = System.Drawing.Color.DarkGray;
            this.exButton1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.exButton1.FlatAppearance.BorderSize = 0;
            this.exButton1.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.exButton1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.exButton1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exButton1.Location = new System.Drawing.Point(249, 54);
            this.exButton1.Name = "exButton1";
            this.exButton1.NormalBackgroundImage = null;
            this.exButton1.OverBackgroundImage = null;
            this.exButton1.Size = new System.Drawing.Size(82, 82);
            this.exButton1.TabIndex = 0;
            this.exButton1.UseVisualStyleBackColor = false;
            this.exButton1.Click += new System.EventHandler(this.exButton1_Click);
            // 
            // exButton5
            // 
            this.exButton5.BackColor = System.Drawing.Color.DarkGray;
            this.exButton5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.exButton5.FlatAppearance.BorderSize = 0;
            this.exButton5.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.exButton5.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.exButton5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exButton5.Location = new System.Drawing.Point(145, 54);
            this.exButton5.Name = "exButton5";
            this.exButton5.NormalBackgroundImage = null;
            this.exButton5.OverBackgroundImage = null;
            this.exButton5.Size = new System.Drawing.Size(82, 82);
            this.exButton5.TabIndex = 4;
            this.exButton5.UseVisualStyleBackColor = false;
            this.exButton5.Click += new System.EventHandler(this.exButton5_Click);
            // 
            // exButton6
            // 
            this.exButton6.BackColor = System.Drawing.Color.DarkGray;
            this.exButton6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.exButton6.FlatAppearance.BorderSize = 0;
            this.exButton6.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.exButton6.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.exButton6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exButton6.Location = new System.Drawing.Point(41, 54);
            this.exButton6.Name = "exButton6";
            this.exButton6.NormalBackgroundImage = null;
            this.exButton6.OverBackgroundImage = null;
            this.exButton6.Size = new System.Drawing.Size(82, 82);
            this.exButton6.TabIndex = 5;
            this.exButton6.UseVisualStyleBackColor = false;
            this.exButton6.Click += new System.EventHandler(this.exButton6_Click);
            // 
            // frmAssistConfirm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(667, 178);
            this.Controls.Add(this.exButton6);
            this.Controls.Add(this.exButton5);
            this.Controls.Add(this.exButton4);
            this.Controls.Add(this.exButton3);
            this.Controls.Add(this.exButton2);
            this.Controls.Add(this.exButton1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAssistConfirm";
            this.Text = "frmAssistConfirm";
            this.Deactivate += new System.EventHandler(this.frmAssistConfirm_Deactivate);
            this.Load += new System.EventHandler(this.FormAssistConfirm_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormAssistConfirm_KeyUp);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.FormAssistConfirm_MouseClick);
            this.ResumeLayout(false);
        }

        private Melvivex.Controls.ExButton exButton1;
        private Melvivex.Controls.ExButton exButton2;
        private Melvivex.Controls.ExButton exButton3;
        private Melvivex.Controls.ExButton exButton4;
        private Melvivex.Controls.ExButton exButton5;
        private Melvivex.Controls.ExButton exButton6;
    }
}
