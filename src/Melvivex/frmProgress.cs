using System;
using System.Windows.Forms;

namespace Melvivex
{
    /// <summary>
    /// ログイン・ログアウトの処理中に表示する(呼び出し元が Show して Close する)
    /// </summary>
    public partial class frmProgress : Form
    {
        public frmProgress()
        {
            InitializeComponent();
        }

        private void frmProgress_Load(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            Program.SetTitleWithVersion(this, "処理中");
            this.TopMost = true;
            // 呼び出し元が UI スレッドを止める前に描画しておく
            this.Update();
        }
    }
}
