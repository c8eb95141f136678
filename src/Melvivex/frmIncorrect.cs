using System;
using System.Windows.Forms;

namespace Melvivex
{
    /// <summary>
    /// ログインで USER ID か PASS CODE がちがっていたときのお知らせ
    /// </summary>
    public partial class frmIncorrect : Form
    {
        public frmIncorrect()
        {
            InitializeComponent();
        }

        private void frmIncorrect_Load(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            Program.SetTitleWithVersion(this, "ログインエラー");
            this.TopMost = true;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            this.DialogResult = DialogResult.OK;
        }
    }
}
