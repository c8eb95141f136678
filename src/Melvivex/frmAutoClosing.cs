/*
 * Small always-on-top tool window that shows the text given to Message. Its load and close
 * handlers log the call, and load also sets the window title.
 */
using System;
using System.Windows.Forms;

namespace Melvivex
{
    public partial class frmAutoClosing : Form
    {
        public string Message
        {
            get { return this.lblMessage.Text; }
            // Update repaints the label at once, so new text shows even while the caller keeps the
            // UI thread busy.
            set { this.lblMessage.Text = value; this.lblMessage.Update(); }
        }

        private string _message = string.Empty;

        public frmAutoClosing()
        {
            InitializeComponent();
        }

        private void frmAutoClosing_Load(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            this.TopMost = true;
            Program.SetTitleWithVersion(this, "自動保存");
            this.Focus();
        }

        private void frmAutoClosing_FormClosed(object sender, FormClosedEventArgs e)
        {
            Program.FuncLog(this, true);
        }
    }
}
