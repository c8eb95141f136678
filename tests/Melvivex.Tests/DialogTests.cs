using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Melvivex.Tests
{
    public class DialogTests
    {
        public DialogTests()
        {
            MelvivexResource.Initialize(Path.Combine(TestFiles.BinFolder, "Skin"));
        }

        /// <summary>
        /// Clicks the named button of the first open form of type T once it is shown.
        /// </summary>
        private static Timer ClickWhenShown<T>(string button_name) where T : Form
        {
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is T && form.Visible)
                    {
                        timer.Stop();
                        ((Button)form.Controls.Find(button_name, true)[0]).PerformClick();
                        return;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// frmConnectResult with one button shown: the button is centred and its result closes
        /// the dialog.
        /// </summary>
        [Fact]
        public void ConnectResultReturnsTheClickedButtonsResult()
        {
            using (frmConnectResult dialog = new frmConnectResult())
            using (ClickWhenShown<frmConnectResult>("btnButton1"))
            {
                dialog.Message.Text = "接続しました";
                dialog.Button1.Visible = true;
                dialog.Button1.DialogResult = DialogResult.OK;
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal(dialog.ClientSize.Width / 2 - dialog.Button1.Width / 2, dialog.Button1.Left);
            }
        }

        [Theory]
        [InlineData(MessageBoxButtons.OK, "exButton1", DialogResult.OK)]
        [InlineData(MessageBoxButtons.OKCancel, "exButton2", DialogResult.Cancel)]
        [InlineData(MessageBoxButtons.YesNo, "exButton1", DialogResult.Yes)]
        [InlineData(MessageBoxButtons.YesNoCancel, "exButton3", DialogResult.Cancel)]
        [InlineData(MessageBoxButtons.AbortRetryIgnore, "exButton2", DialogResult.Retry)]
        [InlineData(MessageBoxButtons.RetryCancel, "exButton1", DialogResult.Retry)]
        public void MessageBoxReturnsTheResultOfTheClickedButton(MessageBoxButtons buttons, string button_name, DialogResult result)
        {
            using (ClickWhenShown<frmMsgBox>(button_name))
            {
                Assert.Equal(result, Program.ShowMessageBox(null, "テスト", "確認", buttons, MessageBoxIcon.Question));
            }
        }

        /// <summary>
        /// A box opened while another still waits takes its place: the earlier call returns and
        /// the new box gets the click.
        /// </summary>
        [Fact]
        public void MessageBoxOpenedOverAnotherTakesItsPlace()
        {
            DialogResult inner = DialogResult.None;
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    using (ClickWhenShown<frmMsgBox>("exButton2"))
                    {
                        inner = Program.ShowMessageBox(null, "2", "確認", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    }
                };
                timer.Start();
                Program.ShowMessageBox(null, "1", "確認", MessageBoxButtons.OK, MessageBoxIcon.Question);
            }
            Assert.Equal(DialogResult.Cancel, inner);
            Assert.Null(frmMsgBox.Instance);
        }

        /// <summary>
        /// The auto-save notice shows its message under its own title.
        /// </summary>
        [Fact]
        public void AutoClosingNoticeShowsItsMessage()
        {
            using (frmAutoClosing notice = new frmAutoClosing())
            {
                notice.Show();
                notice.Message = "保存しています";
                Assert.Equal("保存しています", notice.Controls.Find("lblMessage", true)[0].Text);
                Assert.StartsWith("自動保存", notice.Text);
                Assert.True(notice.TopMost);
                notice.Close();
            }
        }
    }
}
