using System;
using System.Windows.Forms;

namespace Melvivex
{
    /// <summary>
    /// 1行の文字を入力してもらう(呼び出し元が Text に題名を入れる)
    /// </summary>
    public partial class frmInputBox : Form
    {
        public ImeMode InputIMEMode
        {
            get { return this.txtInput.ImeMode; }
            set { this.txtInput.ImeMode = value; }
        }

        /// <summary>
        /// 入力された文字
        /// </summary>
        public string Comment
        {
            get { return this.txtInput.Text; }
            set { this.txtInput.Text = value; }
        }

        public frmInputBox()
        {
            InitializeComponent();
        }

        private void frmInputBox_Load(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            this.TopMost = true;
            this.txtInput.Focus();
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
