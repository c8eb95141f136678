namespace Melvivex
{
    partial class frmConnectResult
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConnectResult));
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnButton2 = new Melvivex.Controls.ExButton();
            this.btnButton1 = new Melvivex.Controls.ExButton();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblMessage.Font = new System.Drawing.Font("Meiryo UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblMessage.Location = new System.Drawing.Point(12, 41);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(430, 61);
            this.lblMessage.TabIndex = 2;
            this.lblMessage.Text = "label1";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnButton2
            // 
            this.btnButton2.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnButton2.BackColor = System.Drawing.Color.Gold;
            this.btnButton2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnButton2.FlatAppearance.BorderSize = 0;
            this.btnButton2.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnButton2.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnButton2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnButton2.Font = new System.Drawing.Font("Meiryo UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnButton2.ForeColor = System.Drawing.Color.White;
            this.btnButton2.Location = new System.Drawing.Point(231, 116);
            this.btnButton2.Margin = new System.Windows.Forms.Padding(4);
            this.btnButton2.Name = "btnButton2";
            this.btnButton2.NormalBackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnButton2.NormalBackgroundImage")));
            this.btnButton2.OverBackgroundImage = null;
            this.btnButton2.Size = new System.Drawing.Size(110, 26);
            this.btnButton2.TabIndex = 1;
            this.btnButton2.Text = "Cancel";
            this.btnButton2.UseVisualStyleBackColor = false;
            this.btnButton2.Click += new System.EventHandler(this.btnButton2_Click);
            // 
            // btnButton1
            // 
            this.btnButton1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnButton1.BackColor = System.Drawing.Color.Gold;
            this.btnButton1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnButton1.FlatAppearance.BorderSize = 0;
            this.btnButton1.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnButton1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnButton1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnButton1.Font = new System.Drawing.Font("Meiryo UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnButton1.ForeColor = System.Drawing.Color.White;
            this.btnButton1.Location = new System.Drawing.Point(113, 116);
            this.btnButton1.Margin = new System.Windows.Forms.Padding(4);
            this.btnButton1.Name = "btnButton1";
            this.btnButton1.NormalBackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnButton1.NormalBackgroundImage")));
            this.btnButton1.OverBackgroundImage = null;
            this.btnButton1.Size = new System.Drawing.Size(110, 26);
            this.btnButton1.TabIndex = 0;
            this.btnButton1.Text = "OK";
            this.btnButton1.UseVisualStyleBackColor = false;
            this.btnButton1.Click += new System.EventHandler(this.btnButton1_Click);
            // 
            // frmConnectResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(454, 159);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnButton2);
            this.Controls.Add(this.btnButton1);
            this.Font = new System.Drawing.Font("Meiryo UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FormConnectResult";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FormConnectResult";
            this.Load += new System.EventHandler(this.FormConnectResult_Load);
            this.ResumeLayout(false);
        }

        private Melvivex.Controls.ExButton btnButton1;
        private Melvivex.Controls.ExButton btnButton2;
        private System.Windows.Forms.Label lblMessage;
    }
}
