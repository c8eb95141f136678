using System;
using System.Windows.Forms;

namespace Melvivex.Tests
{
    /// <summary>
    /// Answers the program's dialogs of one form type with the given result, from a Windows Forms
    /// timer on the test's UI thread: ShowDialog ends on DialogResult, frmMsgBox.Show when hidden.
    /// </summary>
    public sealed class FormAnswerer : IDisposable
    {
        private readonly Timer _timer = new Timer();

        public FormAnswerer(Type form_type, DialogResult result)
        {
            _timer.Interval = 100;
            _timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.GetType() == form_type && form.Visible)
                    {
                        form.DialogResult = result;
                        if (!form.Modal)
                        {
                            form.Hide();
                        }
                        return;
                    }
                }
            };
            _timer.Start();
        }

        /// <summary>
        /// Pumps messages until the condition holds or the time is up.
        /// </summary>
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
