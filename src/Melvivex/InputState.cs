using System.Windows.Forms;

namespace Melvivex
{
    /// <summary>
    /// マウスボタンと修飾キーの状態。Check/CheckModifierKeys で現在の状態を取り込み、
    /// Check...State で調べる
    /// </summary>
    public static class InputState
    {
        public enum MouseButtonState
        {
            Left,
            Right,
        }

        public enum ModifierKeyState
        {
            None,
            Shift,
        }

        private static MouseButtons _mouse_buttons = MouseButtons.None;
        private static Keys _modifier_keys = Keys.None;
        private static ModifierKeyState _modifier_key_state = ModifierKeyState.None;

        public static ModifierKeyState ModifierKeys
        {
            get { return _modifier_key_state; }
        }

        /// <summary>
        /// マウスボタンと修飾キーの状態を取り込む。ボタンが押されていれば true
        /// </summary>
        public static bool Check()
        {
            _mouse_buttons = Control.MouseButtons;
            _modifier_keys = Control.ModifierKeys;
            return _mouse_buttons != MouseButtons.None;
        }

        public static void CheckModifierKeys()
        {
            _modifier_keys = Control.ModifierKeys;
            _modifier_key_state = ((_modifier_keys & Keys.Shift) == Keys.Shift) ? ModifierKeyState.Shift : ModifierKeyState.None;
        }

        public static bool CheckMouseButtonState(MouseButtonState state)
        {
            MouseButtons button = (state == MouseButtonState.Right) ? MouseButtons.Right : MouseButtons.Left;
            return (_mouse_buttons & button) == button;
        }

        public static bool CheckModifierKeysState(ModifierKeyState state)
        {
            if (state == ModifierKeyState.Shift)
            {
                return (_modifier_keys & Keys.Shift) == Keys.Shift;
            }
            return (_modifier_keys & Keys.Modifiers) == Keys.None;
        }
    }
}
