using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Melvivex.Tests
{
    /// <summary>
    /// Answers, in order, the dialogs that a test's call opens. A WinForms timer ticks inside the
    /// dialogs' own message loops (ShowDialog, frmMsgBox.Show), finds the next expected form and
    /// acts on it. Form actions are posted (BeginInvoke), so a dialog the action opens in turn does
    /// not hold up the timer.
    /// </summary>
    public sealed class DialogAnswerer : IDisposable
    {
        private readonly Timer _timer = new Timer();
        private readonly Queue<Func<bool>> _steps = new Queue<Func<bool>>();
        private readonly DateTime _deadline = DateTime.Now.AddSeconds(30);
        private bool _timed_out;

        /// <summary>The texts of the message boxes answered, in order.</summary>
        public readonly List<string> Messages = new List<string>();

        public DialogAnswerer()
        {
            _timer.Interval = 50;
            _timer.Tick += Tick;
            _timer.Start();
        }

        /// <summary>All expected dialogs have been answered.</summary>
        public bool Done
        {
            get { return _steps.Count == 0 && !_timed_out; }
        }

        /// <summary>Next, a visible form of type T (once no message box is up) gets the action.</summary>
        public DialogAnswerer On<T>(Action<T> action) where T : Form
        {
            _steps.Enqueue(() =>
            {
                if (frmMsgBox.Instance != null)
                {
                    return false;
                }
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                {
                    return false;
                }
                form.BeginInvoke((MethodInvoker)(() => action(form)));
                return true;
            });
            return this;
        }

        /// <summary>Next, a message box (frmMsgBox) is answered by clicking the given button.</summary>
        public DialogAnswerer Message(DialogResult button)
        {
            _steps.Enqueue(() =>
            {
                frmMsgBox box = frmMsgBox.Instance;
                if (box == null || !box.Visible)
                {
                    return false;
                }
                Messages.Add(box.Message);
                box.Controls.OfType<Button>().First(b => b.Visible && Equals(b.Tag, button)).PerformClick();
                return true;
            });
            return this;
        }

        private void Tick(object sender, EventArgs e)
        {
            // A dialog nobody expected would wait for ever: after the deadline every open dialog
            // is dismissed and the answers count as not done.
            if (DateTime.Now > _deadline)
            {
                _timed_out = true;
                if (frmMsgBox.Instance != null && frmMsgBox.Instance.Visible)
                {
                    frmMsgBox.Instance.Controls.OfType<Button>().First(b => b.Visible).PerformClick();
                }
                foreach (Form form in Application.OpenForms.OfType<Form>().Where(f => f.Modal).ToList())
                {
                    form.DialogResult = DialogResult.Cancel;
                }
                return;
            }
            if (_steps.Count > 0 && _steps.Peek()())
            {
                _steps.Dequeue();
            }
        }

        public void Dispose()
        {
            _timer.Stop();
            _timer.Dispose();
        }
    }
}
