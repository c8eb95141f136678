using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Melvivex.Tests
{
    /// <summary>
    /// Answers the program's message boxes (frmMsgBox, which pumps messages until a button is
    /// clicked) and modal dialogs while a test runs on the UI thread: OK for message boxes and
    /// frmConfirm/frmIncorrect, and the given text typed into frmTeacherPassword.
    /// </summary>
    public sealed class SchoolDialogAnswerer : IDisposable
    {
        private readonly Timer _timer = new Timer();
        public List<string> Messages = new List<string>();
        public string TeacherPassword;

        public SchoolDialogAnswerer()
        {
            _timer.Interval = 100;
            _timer.Tick += (s, e) => Answer();
            _timer.Start();
        }

        private void Answer()
        {
            if (frmMsgBox.Instance != null && frmMsgBox.Instance.Visible)
            {
                Messages.Add(frmMsgBox.Instance.Message);
                frmMsgBox.Instance.DialogResult = DialogResult.OK;
                frmMsgBox.Instance.Visible = false;
                return;
            }
            foreach (Form form in Application.OpenForms)
            {
                if (form is frmTeacherPassword && form.Visible && form.Enabled)
                {
                    Field<TextBox>(form, "txtInput").Text = TeacherPassword;
                    Field<Button>(form, "btOK").PerformClick();
                    return;
                }
                if ((form is frmConfirm || form is frmIncorrect) && form.Visible)
                {
                    Messages.Add(form.GetType().Name);
                    form.DialogResult = DialogResult.OK;
                    return;
                }
            }
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public void Dispose()
        {
            _timer.Stop();
            _timer.Dispose();
        }
    }
}
