using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Melvivex.Tests
{
    /// <summary>
    /// Answers the program's message boxes (frmMsgBox, which pumps messages until a button is
    /// clicked) and hands every other newly shown form to OnForm, from a UI timer that runs while
    /// the test waits in the program's code.
    /// </summary>
    public sealed class FormDriver : IDisposable
    {
        private readonly Timer _timer = new Timer();
        private readonly HashSet<Form> _seen = new HashSet<Form>();
        private bool _in_form = false;

        /// <summary>The texts of the message boxes answered, in order.</summary>
        public readonly List<string> Messages = new List<string>();

        /// <summary>The answers to give to the message boxes in turn; the last one repeats.</summary>
        public DialogResult[] Answers = { DialogResult.OK };

        /// <summary>Called once for each other form when it is first seen visible and loaded.</summary>
        public Action<Form> OnForm;

        public FormDriver()
        {
            _timer.Interval = 50;
            _timer.Tick += Tick;
            _timer.Start();
        }

        private void Tick(object sender, EventArgs e)
        {
            frmMsgBox box = frmMsgBox.Instance;
            if (box != null && box.Visible)
            {
                Messages.Add(box.Message);
                DialogResult answer = Answers[Math.Min(Messages.Count, Answers.Length) - 1];
                Control button = box.Controls.OfType<Controls.ExButton>()
                    .FirstOrDefault(b => b.Visible && answer.Equals(b.Tag));
                ((Controls.ExButton)(button ?? box.Controls.OfType<Controls.ExButton>().First(b => b.Visible))).PerformClick();
                return;
            }
            // A form shown is visible already while its Load runs (which may pump messages).
            if (_in_form || OnForm == null || new System.Diagnostics.StackTrace().GetFrames().Any(f => f.GetMethod().Name == "OnLoad"))
            {
                return;
            }
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form.Visible && !(form is frmMsgBox) && _seen.Add(form))
                {
                    _in_form = true;
                    try
                    {
                        OnForm(form);
                    }
                    finally
                    {
                        _in_form = false;
                    }
                    return;
                }
            }
        }

        /// <summary>Clicks a button the form keeps in a private field.</summary>
        public static void Click(Form form, string field)
        {
            Field<Button>(form, field).PerformClick();
        }

        /// <summary>A control the form keeps in a private field.</summary>
        public static T Field<T>(Form form, string field)
        {
            return (T)form.GetType().GetField(field,
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
        }

        public void Dispose()
        {
            _timer.Stop();
            _timer.Dispose();
        }
    }
}
