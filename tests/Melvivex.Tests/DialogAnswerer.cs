using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Melvivex.Tests
{
    /// <summary>
    /// Answers the dialogs that a test's call opens, from a WinForms timer that ticks inside the
    /// dialogs' own message loops (ShowDialog, frmMsgBox.Show). Steps (On, Message) are answered
    /// once each, in order; standing answers (Answer, Always) take every message box or form.
    /// Form actions are posted (BeginInvoke), so a dialog an action opens does not hold up the timer.
    /// </summary>
    public sealed class DialogAnswerer : IDisposable
    {
        private readonly Timer _timer = new Timer { Interval = 50 };
        private readonly Queue<Func<bool>> _steps = new Queue<Func<bool>>();
        private readonly List<Func<bool>> _always = new List<Func<bool>>();
        private readonly HashSet<Form> _seen = new HashSet<Form>();
        private DialogResult[] _answers;
        private DateTime _deadline = DateTime.Now.AddSeconds(30);
        private bool _timed_out;

        /// <summary>The texts of the message boxes answered, in order.</summary>
        public readonly List<string> Messages;

        public DialogAnswerer(List<string> messages = null)
        {
            Messages = messages ?? new List<string>();
            _timer.Tick += Tick;
            _timer.Start();
        }

        /// <summary>All expected steps have been answered.</summary>
        public bool Done
        {
            get { return _steps.Count == 0 && !_timed_out; }
        }

        /// <summary>Next, a visible form of type T (once no message box is up) gets the action.</summary>
        public DialogAnswerer On<T>(Action<T> action) where T : Form
        {
            _steps.Enqueue(() => Post(action, f => true));
            return this;
        }

        /// <summary>Next, a message box (frmMsgBox) is answered by clicking the given button.</summary>
        public DialogAnswerer Message(DialogResult button)
        {
            _steps.Enqueue(() => AnswerBox(button, false));
            return this;
        }

        /// <summary>
        /// Every message box is answered with the buttons in turn (the last repeats; a box without
        /// the button, or no buttons given, gets its first visible one), and nothing times out.
        /// </summary>
        public DialogAnswerer Answer(params DialogResult[] buttons)
        {
            _answers = buttons;
            _deadline = DateTime.MaxValue;
            return this;
        }

        /// <summary>Every form of type T gets the action once, when first seen visible and loaded.</summary>
        public DialogAnswerer Always<T>(Action<T> action) where T : Form
        {
            // A form shown is visible already while its Load runs (which may pump messages).
            _always.Add(() => Post(action, f => !_seen.Contains(f)
                && !new System.Diagnostics.StackTrace().GetFrames().Any(s => s.GetMethod().Name == "OnLoad") && _seen.Add(f)));
            return this;
        }

        private bool Post<T>(Action<T> action, Func<T, bool> take) where T : Form
        {
            if (frmMsgBox.Instance != null)
            {
                return false;
            }
            T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && take(f));
            if (form == null)
            {
                return false;
            }
            form.BeginInvoke((MethodInvoker)(() => action(form)));
            return true;
        }

        private bool AnswerBox(DialogResult? button, bool or_first)
        {
            frmMsgBox box = frmMsgBox.Instance;
            if (box == null || !box.Visible)
            {
                return false;
            }
            Messages.Add(box.Message);
            Button[] buttons = box.Controls.OfType<Button>().Where(b => b.Visible).ToArray();
            buttons.Where(b => Equals(b.Tag, button)).Concat(or_first ? buttons : new Button[0]).First().PerformClick();
            return true;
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
            else if (_answers == null || !AnswerBox(_answers.Length == 0 ? (DialogResult?)null : _answers[Math.Min(Messages.Count, _answers.Length - 1)], true))
            {
                _always.Any(rule => rule());
            }
        }

        /// <summary>Clicks a button the form keeps in a private field.</summary>
        public static void Click(Form form, string field)
        {
            Field<Button>(form, field).PerformClick();
        }

        /// <summary>A value the object keeps in a private field.</summary>
        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>Pumps messages until the condition holds or the time is up.</summary>
        public static bool WaitFor(Func<bool> condition, int timeout_ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeout_ms);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        public void Dispose()
        {
            _timer.Stop();
            _timer.Dispose();
        }
    }
}
