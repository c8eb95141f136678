/*
 * A borderless message dialog that exposes its label and both buttons, so a caller can set the
 * text, choose which buttons appear and assign their dialog results before showing it. Both
 * buttons start hidden. On load the form is resized to its background image, and a single visible
 * button is centred horizontally. Clicking a button copies that button's DialogResult to the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melvivex
{
    public partial class frmConnectResult : Form
    {
        public Label Message { get { return lblMessage; } }
        public Button Button1 { get { return btnButton1; } }
        public Button Button2 { get { return btnButton2; } }

        public frmConnectResult()
        {
            InitializeComponent();
            MelvivexResource.AddForm(this);
            MelvivexResource.SetControlImageKey(this, null, "confirm_back_new");
            BackgroundImage = Resource.Manager.Instance.GetImage(this, null);

            MelvivexResource.SetControlImageSubKey(this, btnButton1, "BackgroundImage", "empty_p_nor");
            MelvivexResource.SetControlImageSubKey(this, btnButton1, "NormalBackgroundImage", "empty_p_nor");
            MelvivexResource.SetControlImageSubKey(this, btnButton1, "OverBackgroundImage", "empty_p_over");
            btnButton1.BackgroundImage = Resource.Manager.Instance.GetImage(this, btnButton1, "BackgroundImage");
            btnButton1.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btnButton1, "NormalBackgroundImage");
            btnButton1.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btnButton1, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, btnButton2, "BackgroundImage", "empty_n_nor");
            MelvivexResource.SetControlImageSubKey(this, btnButton2, "NormalBackgroundImage", "empty_n_nor");
            MelvivexResource.SetControlImageSubKey(this, btnButton2, "OverBackgroundImage", "empty_n_over");
            btnButton2.BackgroundImage = Resource.Manager.Instance.GetImage(this, btnButton2, "BackgroundImage");
            btnButton2.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, btnButton2, "NormalBackgroundImage");
            btnButton2.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, btnButton2, "OverBackgroundImage");

            // Callers must make the buttons they want visible; if neither is made visible, no
            // button is shown.
            Button1.Visible = false;
            Button2.Visible = false;
        }

        private void FormConnectResult_Load(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);

            ClientSize = new Size(BackgroundImage.Width, BackgroundImage.Height);

            // Example: a 454-pixel-wide client area and a 110-pixel button give half_width 227 and
            // Left = 227 - 55 = 172. When both or neither button is visible, the designer
            // positions are kept.
            int half_width = (ClientSize.Width / 2);

            if (Button1.Visible && (!Button2.Visible))
            {
                Button1.Left = half_width - (Button1.Width / 2);
            }
            else if ((!Button1.Visible) && Button2.Visible)
            {
                Button2.Left = half_width - (Button2.Width / 2);
            }

            TopMost = true;
        }

        private void CloseProc(DialogResult result)
        {
            // Under ShowDialog, any result other than None closes the form. Neither button gets a
            // DialogResult from the designer, so a click leaves the form open unless the caller
            // has assigned one.
            DialogResult = result;
        }

        private void btnButton1_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            CloseProc(btnButton1.DialogResult);
        }

        private void btnButton2_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            CloseProc(btnButton2.DialogResult);
        }
    }
}
