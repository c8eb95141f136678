using System.Drawing;
using System.Windows.Forms;

namespace FormUtility
{
    /// <summary>
    /// 枠のないフォームを、フォーム自身と登録したコントロールの上で
    /// 左ボタンを押したままドラッグして動かせるようにする
    /// </summary>
    public class MovableForm
    {
        private Form _form;
        private Point _down_point;
        private bool _dragging = false;

        public MovableForm(Form form)
        {
            _form = form;
            AddTargetControl(form);
        }

        public void AddTargetControl(Control c)
        {
            c.MouseDown += Target_MouseDown;
            c.MouseMove += Target_MouseMove;
            c.MouseUp += Target_MouseUp;
        }

        private void Target_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _dragging = true;
                _down_point = Control.MousePosition;
            }
        }

        private void Target_MouseMove(object sender, MouseEventArgs e)
        {
            if (_dragging)
            {
                Point now = Control.MousePosition;
                _form.Location = new Point(_form.Left + now.X - _down_point.X, _form.Top + now.Y - _down_point.Y);
                _down_point = now;
            }
        }

        private void Target_MouseUp(object sender, MouseEventArgs e)
        {
            _dragging = false;
        }
    }
}
