/*
 * A borderless pop-up menu of six image buttons that places itself beside its owner window and
 * closes as soon as it loses activation. The constructor registers each button's normal and hover
 * image keys with MelvivexResource, reads the images back from Resource.Manager, and sizes the
 * form to its background image. Load takes the owner's location as Pos and calls AssistMove to
 * position the form. Each button handler logs the press and then hands the work to
 * MelvivexMain.Instance, usually closing the menu afterwards.
 */
using System;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Melvivex
{
    public partial class frmAssistConfirm : Form
    {
        /// <summary>
        /// Anchor point for AssistMove. Assigning it through Pos only stores the value; the form
        /// does not move until AssistMove is called.
        /// </summary>
        private Point _Pos;

        public Point Pos
        {
            get { return _Pos; }
            set { SetPos(value); }
        }

        /// <summary>
        /// Read only by the background-click handler, which calls Visible and Activate on it, so
        /// the caller must set it before the form can be clicked.
        /// </summary>
        private frmMain _main_form;

        public frmMain MainForm
        {
            get
            {
                return _main_form;
            }
            set
            {
                _main_form = value;
            }
        }

        public frmAssistConfirm()
        {
            InitializeComponent();
            MelvivexResource.AddForm(this);

            // Registers the form's own background key, with null in the control argument; the
            // image itself is fetched at the end of the constructor.
            MelvivexResource.SetControlImageKey(this, null, "assistmenu_back2");

            // Each button follows the same pattern: three image slots are registered as keys and
            // then read back. The normal image key is reused as the initial BackgroundImage.
            MelvivexResource.SetControlImageSubKey(this, exButton1, "BackgroundImage", "assistmenu_movie_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton1, "NormalBackgroundImage", "assistmenu_movie_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton1, "OverBackgroundImage", "assistmenu_movie_over");
            exButton1.BackgroundImage = Resource.Manager.Instance.GetImage(this, exButton1, "BackgroundImage");
            exButton1.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, exButton1, "NormalBackgroundImage");
            exButton1.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, exButton1, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, exButton2, "BackgroundImage", "assistmenu_set_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton2, "NormalBackgroundImage", "assistmenu_set_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton2, "OverBackgroundImage", "assistmenu_set_over");
            exButton2.BackgroundImage = Resource.Manager.Instance.GetImage(this, exButton2, "BackgroundImage");
            exButton2.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, exButton2, "NormalBackgroundImage");
            exButton2.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, exButton2, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, exButton3, "BackgroundImage", "assistmenu_ret_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton3, "NormalBackgroundImage", "assistmenu_ret_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton3, "OverBackgroundImage", "assistmenu_ret_over");
            exButton3.BackgroundImage = Resource.Manager.Instance.GetImage(this, exButton3, "BackgroundImage");
            exButton3.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, exButton3, "NormalBackgroundImage");
            exButton3.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, exButton3, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, exButton4, "BackgroundImage", "assistmenu_exit_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton4, "NormalBackgroundImage", "assistmenu_exit_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton4, "OverBackgroundImage", "assistmenu_exit_over");
            exButton4.BackgroundImage = Resource.Manager.Instance.GetImage(this, exButton4, "BackgroundImage");
            exButton4.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, exButton4, "NormalBackgroundImage");
            exButton4.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, exButton4, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, exButton5, "BackgroundImage", "assistmenu_reconnect_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton5, "NormalBackgroundImage", "assistmenu_reconnect_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton5, "OverBackgroundImage", "assistmenu_reconnect_over");
            exButton5.BackgroundImage = Resource.Manager.Instance.GetImage(this, exButton5, "BackgroundImage");
            exButton5.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, exButton5, "NormalBackgroundImage");
            exButton5.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, exButton5, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, exButton6, "BackgroundImage", "assistmenu_text_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton6, "NormalBackgroundImage", "assistmenu_text_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton6, "OverBackgroundImage", "assistmenu_text_over");
            exButton6.BackgroundImage = Resource.Manager.Instance.GetImage(this, exButton6, "BackgroundImage");
            exButton6.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, exButton6, "NormalBackgroundImage");
            exButton6.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, exButton6, "OverBackgroundImage");

            BackgroundImage = Resource.Manager.Instance.GetImage(this, null);
            DoubleBuffered = true;
            // The client area takes exactly the background image's size, replacing the designer's
            // 667x178, and AssistMove positions the form from this size.
            ClientSize = BackgroundImage.Size;
        }

        private void FormAssistConfirm_Load(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);

            // Owner must be set, meaning the form was shown with an owner, before Load runs; the
            // owner's top-left corner becomes the anchor point.
            Pos = Owner.Location;
            AssistMove();

            // Activating the menu here means the Deactivate handler closes it as soon as any other
            // window becomes active.
            TopMost = true;
            Activate();
        }

        private void FormAssistConfirm_MouseClick(object sender, MouseEventArgs e)
        {
            // Only left clicks on the form's own background reach this handler; clicks on the
            // buttons raise their own Click events instead.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            Program.FuncLog(this, true);

            // Unless IsDisableScratch(1) returns true, the last MRU directory recorded for Scratch
            // 2.exe is forced to the project work path.
            if (!MelvivexMain.Instance.IsDisableScratch(1))
            {
                MruFileHelper.ForceWriteLastMruDirectory("Scratch 2.exe", ProjectFile.PathWork);
            }

            // Activating a visible main form deactivates this menu, which then closes through the
            // Deactivate handler.
            if (MainForm.Visible)
            {
                MainForm.Activate();
            }
        }

        private void FormAssistConfirm_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape closes the menu only while it is visible, so it is ignored while a button
            // handler has set Visible to false.
            if (Visible && e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        private void SetPos(Point pos)
        {
            _Pos = pos;
        }

        public void AssistMove()
        {
            // The form's right edge goes to Pos.X and the form is centred vertically on Pos.Y,
            // using client size. With Pos (1000, 400) and a 667x178 client area, Left = 1000 - 667
            // = 333 and Top = 400 - 178 / 2 = 311.
            Left = _Pos.X - ClientSize.Width;
            Top = _Pos.Y - ClientSize.Height / 2;
        }

        private void exButton1_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            Program.InfoLog("exButton1_Click", "「どうが」ボタンを押した");

            // In the Home edition the handler shows a notice and stops here, and the menu stays
            // open.
            if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
            {
                Program.ShowWarning(this,
                                    "この機能は個人版では使えません",
                                    "確認",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                return;
            }

            // The URL stays empty when no course is current or the course's HelpUrl is empty. In
            // that case the check below returns without closing the menu.
            string url = string.Empty;

            if (MelvivexMain.Instance.CurrentCourse != null)
            {
                url = MelvivexMain.Instance.CurrentCourse.HelpUrl;
            }

            if (url == string.Empty)
            {
                return;
            }

            // The menu is closed before the help window is opened.
            Close();

            MelvivexMain.Instance.ShowHelpForm(url);
        }

        private bool CmdSelectPort()
        {
            // Any existing connection is dropped first, so a cancelled port dialog leaves the
            // board disconnected and the method returns false.
            MelvivexMain.Instance.Arduino.DisconnectEx();

            using (frmSearchCom frm_search_com = new frmSearchCom())
            {
                if (frm_search_com.ShowDialog() == DialogResult.OK)
                {
                    // Connects with the serial type, port and baud rate picked in the dialog,
                    // passing 3 as the fourth argument. If the connection fails, it is closed
                    // again and the method returns false.
                    if (!MelvivexMain.Instance.Arduino.Connect(frm_search_com.SerialType,
                                                             frm_search_com.ComPort,
                                                             frm_search_com.Baudrate,
                                                             3))
                    {
                        MelvivexMain.Instance.Arduino.Disconnect();
                        return false;
                    }

                    return true;
                }
            }

            // Reached when the dialog closes with any result other than OK; the using block has
            // already disposed the dialog.
            return false;
        }

        private void exButton2_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            Program.InfoLog("exButton2_Click", "「せってい」ボタンを押した");

            // The menu is hidden, not closed; Close runs only after the robot start dialog below
            // returns.
            Visible = false;

            // Port selection runs only when no connection is open. If selection fails or is
            // cancelled, the robot start dialog still opens. The handler ends early only when a
            // new connection succeeds and CheckAndWarning returns false, and then the menu is left
            // hidden but not closed.
            if (!MelvivexMain.Instance.Arduino.IsOpen())
            {
                if (CmdSelectPort())
                {
                    MelvivexMain.Instance.CheckButtery();
                    if (!MelvivexMain.Instance.CheckAndWarning(this))
                    {
                        return;
                    }
                }
            }

            using (frmRobotStart frm_robot_start = new frmRobotStart())
            {
                // The robot start dialog receives this form's Name and is shown modally over the
                // main form, not over this hidden menu.
                frm_robot_start.OwnerName = Name;
                frm_robot_start.StartPosition = FormStartPosition.CenterScreen;
                frm_robot_start.ShowDialog(MelvivexMain.Instance.MainForm);
                Close();
            }
        }

        private void exButton3_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            Program.InfoLog("exButton3_Click", "「もどる」ボタンを押した");

            MelvivexMain.Instance.ScratchChangeWindowState(FormWindowState.Maximized);
            Close();
        }

        private void exButton4_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            Program.InfoLog("exButton4_Click", "「おわる」ボタンを押した");

            Visible = false;

            // Quitting Scratch runs while the menu is hidden; the menu closes after QuitScratch
            // returns.
            MelvivexMain.Instance.QuitScratch();
            Close();
        }

        private void exButton5_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            Program.InfoLog("exButton5_Click", "「せつぞく」ボタンを押した");

            Program.InfoLog("exButton5_Click", "再接続");

            Visible = false;

            // ReconnectProc receives this form while it is hidden; the menu closes once
            // ReconnectProc returns.
            MelvivexMain.Instance.ReconnectProc(this);
            Close();
        }

        private void frmAssistConfirm_Deactivate(object sender, EventArgs e)
        {
            // Closes the menu whenever another window becomes active, including when the main form
            // is activated by the background-click handler.
            Close();
        }

        private void exButton6_Click(object sender, EventArgs e)
        {
            Program.FuncLog(this, true);
            Program.InfoLog("exButton6_Click", "「テキスト」ボタンを押した");

            // Both branches only show a notice: one for the Home edition and a different one for
            // every other edition. In both cases the menu stays open.
            if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
            {
                Program.ShowWarning(this,
                                    "この機能は個人版では使えません",
                                    "確認",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                return;
            }

            Program.ShowWarning(this,
                                "オンラインテキストは使えなくなりました",
                                "確認",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
        }
    }
}
