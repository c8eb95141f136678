/*
 * A resizable tool window whose visible browser fills the form. On load it marks itself as the
 * current "help" window, it reasserts top-most state whenever it is deactivated, and it clears
 * MelvivexMain's HelpForm reference when closed.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Melvivex
{
    public partial class frmBrowser : Form
    {
        /// <summary>
        /// Created in code and never added to Controls, so it never appears on screen; only its
        /// navigation errors are observed.
        /// </summary>
        private WebBrowser2 _hidden_browser;
        /// <summary>
        /// Zero until the hidden browser reports a navigation error, then the status code of the
        /// most recent error.
        /// </summary>
        private int _status_code;
        private WebBrowser webBrowser1;
        public WebBrowser Browser { get { return webBrowser1; } }
        public WebBrowser2 HiddenBrowser
        {
            get { return _hidden_browser; }
            protected set { _hidden_browser = value; }
        }

        public int StatusCode
        {
            get { return _status_code; }
            protected set { _status_code = value; }
        }

        public frmBrowser()
        {
            InitializeComponent();
            MelvivexResource.AddForm(this);
            Browser.ScriptErrorsSuppressed = true;
            HiddenBrowser = new WebBrowser2();
            HiddenBrowser.ScriptErrorsSuppressed = true;
            HiddenBrowser.NavigateError += new WebBrowserNavigateErrorEventHandler(Browser_NavigateError);
        }

        private void FormBrowser_Load(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);

            MelvivexMain.Instance.CurrentWindowName = "help";

            TopMost = true;
            Activate();
        }

        private void Browser_NavigateError(object sender, WebBrowserNavigateErrorEventArgs e)
        {
            Program.FuncLog(this, true);

            StatusCode = e.StatusCode;
        }

        private void FormBrowser_FormClosed(object sender, FormClosedEventArgs e)
        {
            Program.FuncLog(this, true);

            // Clears the reference MelvivexMain holds to this window.
            MelvivexMain.Instance.HelpForm = null;
        }

        private void frmBrowser_Deactivate(object sender, EventArgs e)
        {
            // Regains top-most state and activation each time another window is activated.
            TopMost = true;
            Activate();
        }
    }
}
