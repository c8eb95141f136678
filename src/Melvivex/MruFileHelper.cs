using System.Text;
using Microsoft.Win32;

namespace Melvivex
{
    /// <summary>
    /// ファイルを開く/保存ダイアログが最後に使ったフォルダ(アプリ別の履歴)を書き換える
    /// </summary>
    public static class MruFileHelper
    {
        private const string LastVisitedMruKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\ComDlg32\LastVisitedMRU";

        /// <summary>
        /// exe_name のダイアログが次に directory を開くよう、履歴の先頭に置く。
        /// 値は "実行ファイル名\0フォルダ\0"(UTF-16)、MRUList は新しい順の値名
        /// </summary>
        public static void ForceWriteLastMruDirectory(string exe_name, string directory)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LastVisitedMruKey))
            {
                string mru_list = (key.GetValue("MRUList") as string) ?? string.Empty;
                string name = null;
                foreach (char c in mru_list)
                {
                    byte[] value = key.GetValue(c.ToString()) as byte[];
                    if (value != null && Encoding.Unicode.GetString(value).Split('\0')[0].ToLower() == exe_name.ToLower())
                    {
                        name = c.ToString();
                        break;
                    }
                }
                if (name == null)
                {
                    // 未使用の値名(a～z)を割り当てる
                    for (char c = 'a'; c <= 'z' && name == null; c++)
                    {
                        if (mru_list.IndexOf(c) < 0)
                        {
                            name = c.ToString();
                        }
                    }
                    if (name == null)
                    {
                        name = mru_list.Substring(mru_list.Length - 1);
                    }
                }
                key.SetValue(name, Encoding.Unicode.GetBytes(exe_name + "\0" + directory + "\0"), RegistryValueKind.Binary);
                key.SetValue("MRUList", name + mru_list.Replace(name, string.Empty), RegistryValueKind.String);
            }
        }
    }
}
