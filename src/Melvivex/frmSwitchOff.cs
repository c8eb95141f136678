using System;
using System.Windows.Forms;

namespace Melvivex
{
    /// <summary>
    /// ロボットのスイッチを切るようにうながす
    /// </summary>
    public partial class frmSwitchOff : Form
    {
        public frmSwitchOff()
        {
            InitializeComponent();
        }

        private void frmSwitchOff_Load(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            Program.SetTitleWithVersion(this, "スイッチを切る");
            this.TopMost = true;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            this.DialogResult = DialogResult.OK;
        }
    }
}
