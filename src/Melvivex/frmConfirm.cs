using System;
using System.Windows.Forms;

namespace Melvivex
{
    /// <summary>
    /// ログインした人の名前と ID を見せて本人か確かめる。
    /// 「はい」で OK、「ちがう」で Cancel
    /// </summary>
    public partial class frmConfirm : Form
    {
        public frmConfirm()
        {
            InitializeComponent();
        }

        private void frmConfirm_Load(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            Program.SetTitleWithVersion(this, "本人確認");
            LocalStudentInfo info = MelvivexMain.Instance.CurrentLocalStudentInfo;
            if (info != null)
            {
                this.lblName.Text = string.Format("{0} さん (ID: {1})", info.StudentName, info.Id);
            }
            this.TopMost = true;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            this.DialogResult = DialogResult.OK;
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
