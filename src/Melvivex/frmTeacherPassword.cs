using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Melvivex
{
    /// <summary>
    /// 先生のパスワードを確かめる。TeacherPassword のどれかと一致したら OK
    /// </summary>
    public partial class frmTeacherPassword : Form
    {
        private List<string> _teacher_password = new List<string>();

        public List<string> TeacherPassword
        {
            get { return _teacher_password; }
        }

        public frmTeacherPassword()
        {
            InitializeComponent();
        }

        private void frmTeacherPassword_Load(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            Program.SetTitleWithVersion(this, "先生のパスワード");
            this.TopMost = true;
            this.txtInput.Focus();
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            if (!TeacherPassword.Contains(this.txtInput.Text))
            {
                Program.ShowWarning(this, "パスワードがちがいます", "かくにん", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.txtInput.SelectAll();
                this.txtInput.Focus();
                return;
            }
            this.DialogResult = DialogResult.OK;
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
