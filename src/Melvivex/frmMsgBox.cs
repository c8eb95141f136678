using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace Melvivex
{
    public partial class frmMsgBox : Form
    {
        /// <summary>
        /// Built in the constructor around this form, with the label and the picture box added as
        /// its target controls.
        /// </summary>
        FormUtility.MovableForm _movable_form;

        MessageBoxIcon _icon = MessageBoxIcon.Information;
        public MessageBoxIcon MsgBoxIcon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        /// <summary>
        /// Read only in the load handler. Any value not matched there, including the default, gets
        /// the single OK button.
        /// </summary>
        MessageBoxButtons _buttons = MessageBoxButtons.OK;
        public MessageBoxButtons MsgBoxButtons
        {
            get { return _buttons; }
            set { _buttons = value; }
        }

        public string Message
        {
            get { return this.lblMessage.Text; }
            // Invalidate only queues a repaint; Show's DoEvents loop is what paints it.
            set { this.lblMessage.Text = value; this.lblMessage.Invalidate(); }
        }

        public frmMsgBox()
        {
            InitializeComponent();

            _movable_form = new FormUtility.MovableForm(this);
            _movable_form.AddTargetControl(this.lblMessage);
            _movable_form.AddTargetControl(this.pictureBox1);

            MelvivexResource.AddForm(this);

            // The key has to be registered before GetImage can resolve the form's image.
            // ClientSize then follows the image size rather than the designer size, and the button
            // centring in the load handler is based on that width.
            MelvivexResource.SetControlImageKey(this, null, "message");
            this.BackgroundImage = Resource.Manager.Instance.GetImage(this, null);
            this.ClientSize = this.BackgroundImage.Size;

            // All three buttons get the same keys: the plain and normal states use
            // "empty_button_nor" and hover uses "empty_button_over". Captions come later from the
            // load handler.
            MelvivexResource.SetControlImageSubKey(this, exButton1, "BackgroundImage", "empty_button_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton1, "NormalBackgroundImage", "empty_button_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton1, "OverBackgroundImage", "empty_button_over");
            this.exButton1.BackgroundImage = Resource.Manager.Instance.GetImage(this, exButton1, "BackgroundImage");
            this.exButton1.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, this.exButton1, "NormalBackgroundImage");
            this.exButton1.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, this.exButton1, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, exButton2, "BackgroundImage", "empty_button_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton2, "NormalBackgroundImage", "empty_button_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton2, "OverBackgroundImage", "empty_button_over");
            this.exButton2.BackgroundImage = Resource.Manager.Instance.GetImage(this, exButton2, "BackgroundImage");
            this.exButton2.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, this.exButton2, "NormalBackgroundImage");
            this.exButton2.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, this.exButton2, "OverBackgroundImage");

            MelvivexResource.SetControlImageSubKey(this, exButton3, "BackgroundImage", "empty_button_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton3, "NormalBackgroundImage", "empty_button_nor");
            MelvivexResource.SetControlImageSubKey(this, exButton3, "OverBackgroundImage", "empty_button_over");
            this.exButton3.BackgroundImage = Resource.Manager.Instance.GetImage(this, exButton3, "BackgroundImage");
            this.exButton3.NormalBackgroundImage = Resource.Manager.Instance.GetImage(this, this.exButton3, "NormalBackgroundImage");
            this.exButton3.OverBackgroundImage = Resource.Manager.Instance.GetImage(this, this.exButton3, "OverBackgroundImage");
        }

        /// <summary>
        /// Runs when Show calls Show() on the form, which happens after MsgBoxButtons is set, so
        /// the layout follows the caller's choice.
        /// </summary>
        private void frmMsgBox_Load(object sender, EventArgs e)
        {
            this.StartPosition = FormStartPosition.CenterScreen;

            List<Controls.ExButton> buttons = new List<Controls.ExButton>();
            buttons.Add(exButton1);
            buttons.Add(exButton2);
            buttons.Add(exButton3);

            string abort_text = string.Empty;
            string retry_text = string.Empty;
            string ignore_text = string.Empty;
            string ok_text = string.Empty;
            string cancel_text = string.Empty;
            string yes_text = string.Empty;
            string no_text = string.Empty;

            abort_text = "Abort";

            retry_text = "Retry";

            ignore_text = "Ignore";

            ok_text = "OK";

            cancel_text = "Cancel";

            yes_text = "Yes";

            no_text = "No";

            // All three buttons are hidden and blanked first, so the designer captions never show;
            // each case below turns on only the buttons it needs.
            exButton1.Visible = false;
            exButton2.Visible = false;
            exButton3.Visible = false;
            exButton1.Text = "";
            exButton2.Text = "";
            exButton3.Text = "";

            // Buttons are used left to right starting at exButton1. Each Tag holds the
            // DialogResult that ButtonClick will return; hidden buttons get no Tag.
            switch (MsgBoxButtons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    exButton1.Visible = true;
                    exButton2.Visible = true;
                    exButton3.Visible = true;
                    exButton1.Text = abort_text; exButton1.Tag = DialogResult.Abort;
                    exButton2.Text = retry_text; exButton2.Tag = DialogResult.Retry;
                    exButton3.Text = ignore_text; exButton3.Tag = DialogResult.Ignore;
                    break;
                case MessageBoxButtons.OK:
                default:
                    exButton1.Visible = true;
                    exButton1.Text = ok_text; exButton1.Tag = DialogResult.OK;
                    break;
                case MessageBoxButtons.OKCancel:
                    exButton1.Visible = true;
                    exButton2.Visible = true;
                    exButton1.Text = ok_text; exButton1.Tag = DialogResult.OK;
                    exButton2.Text = cancel_text; exButton2.Tag = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.RetryCancel:
                    exButton1.Visible = true;
                    exButton2.Visible = true;
                    exButton1.Text = retry_text; exButton1.Tag = DialogResult.Retry;
                    exButton2.Text = cancel_text; exButton2.Tag = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.YesNo:
                    exButton1.Visible = true;
                    exButton2.Visible = true;
                    exButton1.Text = yes_text; exButton1.Tag = DialogResult.Yes;
                    exButton2.Text = no_text; exButton2.Tag = DialogResult.No;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    exButton1.Visible = true;
                    exButton2.Visible = true;
                    exButton3.Visible = true;
                    exButton1.Text = yes_text; exButton1.Tag = DialogResult.Yes;
                    exButton2.Text = no_text; exButton2.Tag = DialogResult.No;
                    exButton3.Text = cancel_text; exButton3.Tag = DialogResult.Cancel;
                    break;
            }

            // The number of visible buttons selects the layout case. Each case then reuses this
            // variable as the index of the button being placed.
            int buttons_visible = 0;

            foreach (Controls.ExButton button in buttons)
            {
                if (button.Visible == true)
                {
                    buttons_visible++;
                }
            }

            int bx = 0;
            int by = 0;
            int margin = 20;
            // Worked example with width 454: basex is 227, and one 110-wide button goes at x = 227
            // - 55 = 172. The Y position is kept from the designer.
            int basex = this.ClientSize.Width / 2;

            switch (buttons_visible)
            {
                case 1:
                    buttons_visible = 0;
                    foreach (Controls.ExButton button in buttons)
                    {
                        if (button.Visible == true)
                        {
                            bx = basex - button.Size.Width / 2;
                            by = button.Location.Y;
                            button.Location = new Point(bx, by);
                            buttons_visible++;
                        }
                    }
                    break;
                case 2:
                    buttons_visible = 0;
                    foreach (Controls.ExButton button in buttons)
                    {
                        if (button.Visible == true)
                        {
                            if (buttons_visible == 0)
                            {
                                // Two buttons sit symmetrically around the centre with a margin
                                // gap. With basex 227 and width 110 they go at 107 and 237,
                                // leaving 20 pixels between them.
                                bx = basex - button.Size.Width / 2 - button.Size.Width / 2 - margin / 2;
                            }
                            else
                            {
                                bx = basex - button.Size.Width / 2 + button.Size.Width / 2 + margin / 2;
                            }
                            by = button.Location.Y;
                            button.Location = new Point(bx, by);
                            buttons_visible++;
                        }
                    }
                    break;
                case 3:
                    buttons_visible = 0;
                    foreach (Controls.ExButton button in buttons)
                    {
                        if (button.Visible == true)
                        {
                            if (buttons_visible == 0)
                            {
                                // Three buttons: the middle one is centred and the others are
                                // offset by one width plus the margin. With basex 227 they go at
                                // 42, 172 and 302.
                                bx = basex - button.Size.Width / 2 - button.Size.Width - margin;
                            }
                            else if (buttons_visible == 1)
                            {
                                bx = basex - button.Size.Width / 2;
                            }
                            else
                            {
                                bx = basex - button.Size.Width / 2 + button.Size.Width + margin;
                            }
                            by = button.Location.Y;
                            button.Location = new Point(bx, by);
                            buttons_visible++;
                        }
                    }
                    break;
                default:
                    break;
            }

            // The box is shown without blocking, so it is brought forward explicitly.
            this.Activate();
        }

        /// <summary>
        /// The form is hidden instead of closed, so Show can still read DialogResult and then close
        /// and dispose the box itself.
        /// </summary>
        private void ButtonClick(object sender, System.EventArgs e)
        {
            if (sender == null)
            {
                return;
            }

            Controls.ExButton button = (Controls.ExButton)sender;

            // Only visible buttons received a Tag in the load handler, and only those can be
            // clicked or chosen through Enter.
            this.DialogResult = (DialogResult)button.Tag;
            this.Visible = false;
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }

        /// <summary>
        /// Holds the most recent box. Show closes and disposes any earlier box before creating a
        /// new one.
        /// </summary>
        public static frmMsgBox Instance = null;
        public static DialogResult Show(Form owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            DialogResult result = DialogResult.None;

            if (Instance != null)
            {
                Instance.Close();
                Instance.Dispose();
                Instance = null;
            }

            Instance = new frmMsgBox();
            // This call's own box: a later call may replace Instance while this one waits below.
            frmMsgBox box = Instance;
            Instance.Text = caption;
            Instance.Message = text;
            Instance.MsgBoxButtons = buttons;
            Instance.MsgBoxIcon = icon;

            // Disabling the owner keeps input on the box while the loop runs. The owner is enabled
            // again and made topmost afterwards.
            if (owner != null)
            {
                owner.Enabled = false;
            }

            Instance.Show();

            // Runs on the caller's thread until ButtonClick hides the box, setting TopMost again
            // on every pass.
            while (box.Visible == true)
            {
                box.TopMost = true;
                Application.DoEvents();
            }

            box.TopMost = false;

            // Read before Close and Dispose, which come next.
            result = box.DialogResult;

            box.Close();
            box.Dispose();
            // Instance is cleared only if no later call has replaced it, so a newer box stays
            // reachable.
            if (Instance == box)
            {
                Instance = null;
            }

            if (owner != null)
            {
                owner.Enabled = true;
                owner.TopMost = true;
            }

            Program.InfoLog("Show", "Clicked '{0}'.", result.ToString());

            return result;
        }

        /// <summary>
        /// Enter acts only when the single OK button is shown. It passes exButton1, so ButtonClick
        /// reads its OK Tag; with other layouts Enter is ignored.
        /// </summary>
        private void frmMsgBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (MsgBoxButtons == MessageBoxButtons.OK)
                {
                    Program.FuncLog(this, true);
                    ButtonClick(this.exButton1, e);
                }
            }
        }
    }
}
