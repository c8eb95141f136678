/*
 * Converts Japanese text into a reading string through the native AqKanji2Koe library, then passes
 * the result through KanaEx.ToZenkakuKana and AQKanaConv.Kana2Roman. The static constructor picks
 * the native DLL folder by process bitness before any P/Invoke is resolved. Each instance then
 * opens one dictionary handle from the aq_dic folder next to the entry assembly. Convert uses that
 * handle, and Dispose or the finalizer releases it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using CSharp.Japanese.Kanaxs;

namespace AquesTalk
{
    /// <summary>
    /// AquesTalk Pro の lib の .NETラッパー
    /// </summary>
    public class AQWrap : IDisposable
    {
        /// <summary>
        /// Runs before the class is first used, so before any DllImport resolves.
        /// SetDllDirectory(null) first restores the default search order, then lib64 is added for
        /// 8-byte pointers and lib for 4-byte pointers.
        /// </summary>
        static AQWrap()
        {
            var wd = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            SetDllDirectory(null);
            if (IntPtr.Size == 8)
                SetDllDirectory(wd + @"\lib64");
            else if (IntPtr.Size == 4)
                SetDllDirectory(wd + @"\lib");
            else
                throw new PlatformNotSupportedException();
        }
        public AQWrap()
        {
            // 辞書 API のセットアップ
            int err;
            // err is only read when the returned handle is zero.
            aqKanji2KoeHandle = AqKanji2Koe_Create(AqDicPath, out err);
            // Without the dictionary there is nothing to convert with.
            if (aqKanji2KoeHandle == IntPtr.Zero)
            {
                throw new InvalidOperationException(string.Format("AqKanji2Koe_Create error {0} ({1})", err, AqDicPath));
            }

            AQKanaConv.Init();
        }
        ~AQWrap()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Zeroing the handle after release means a second Dispose, or the finalizer running later,
        /// releases nothing again.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (aqKanji2KoeHandle != IntPtr.Zero)
            {
                AqKanji2Koe_Release(aqKanji2KoeHandle);
                aqKanji2KoeHandle = IntPtr.Zero;
            }
        }
        IntPtr aqKanji2KoeHandle;
        [DllImport("AqKanji2Koe.dll")]
        static extern IntPtr AqKanji2Koe_Create(string pathDic, out int pErr);
        [DllImport("AqKanji2Koe.dll")]
        static extern IntPtr AqKanji2Koe_Create_Ptr(byte[] pSysDic, byte[] pUserDic, out int pErr);
        [DllImport("AqKanji2Koe.dll")]
        static extern void AqKanji2Koe_Release(IntPtr hAqKanji2Koe);
        [DllImport("AqKanji2Koe.dll", EntryPoint = "AqKanji2Koe_Convert")]
        static extern int _AqKanji2Koe_Convert(IntPtr hAqKanji2Koe, string kanji, StringBuilder koe, int nBufKoe);
        [DllImport("AqKanji2Koe.dll", EntryPoint = "AqKanji2Koe_ConvertW", CharSet = CharSet.Unicode)]
        static extern int _AqKanji2Koe_ConvertW(IntPtr hAqKanji2Koe, string kanji, StringBuilder koe, int nBufKoe);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool SetDllDirectory(string lpPathName);

        public static string AqDicPath
        {
            get
            {
                return Path.Combine(
                    Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
                    "aq_dic");
            }
        }
        public static int AqKanji2Koe_Convert(IntPtr hAqKanji2Koe, string kanji, StringBuilder koe)
        {
            // The builder's Capacity is passed as the buffer size, so Convert's 4096-capacity
            // builder sends 4096.
            return _AqKanji2Koe_Convert(hAqKanji2Koe, kanji, koe, koe.Capacity);
        }
        public static int AqKanji2Koe_ConvertW(IntPtr hAqKanji2Koe, string kanji, StringBuilder koe)
        {
            return _AqKanji2Koe_ConvertW(hAqKanji2Koe, kanji, koe, koe.Capacity);
        }
        public string Convert(string text)
        {
            StringBuilder koe = new StringBuilder(4096);
            var ret = AqKanji2Koe_Convert(aqKanji2KoeHandle, text, koe);
            // A failed conversion leaves no reading to return.
            if (ret != 0)
            {
                throw new InvalidOperationException(string.Format("AqKanji2Koe_Convert error {0}", ret));
            }

            // This raw reading is first converted to full-width kana and then handed to
            // Kana2Roman.
            string aqkoe = koe.ToString();

            return AQKanaConv.Kana2Roman(KanaEx.ToZenkakuKana(aqkoe));
        }
    }
}
