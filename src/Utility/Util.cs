/*
 * Collects unrelated Windows-side helpers. HookMethods installs a WH_CALLWNDPROC hook on one
 * thread and passes each hook call to the OnHookProc delegate before chaining to the next hook.
 * Interlock, when CheckForeground is called repeatedly, reports through OnForeground each change
 * in whether the foreground process is this program or a named one. ProgramUtility wraps
 * command-line, file-name and process-start calls. VersionData splits a dotted version string into
 * major, minor, revision and build numbers, turning a letter suffix on the third part into a build
 * number through AlphaToNum, and VersionCheck compares two of them part by part.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Utility {
    /// <summary>
    /// WH_CALLWNDPROC フックに渡されるメッセージ(lParam の指す構造体)。
    /// </summary>
    [StructLayout( LayoutKind.Sequential )]
    public struct CWPSTRUCT {
        /// <summary>
        /// Fields follow the native structure order, since sequential layout maps them by position;
        /// reordering them would read the wrong values from the lParam pointer.
        /// </summary>
        public IntPtr lParam;
        public IntPtr wParam;
        public int message;
        public IntPtr hwnd;
    }

    /// <summary>
    /// フック用クラス。
    /// 
    /// 2015/07/01(wed) : 新規。
    /// </summary>
    public class HookMethods {
        // ウインドウプロシージャ呼び出しをフックするための種類。
        public const int WH_CALLWNDPROC = 4;
        /// <summary>
        /// Receives the raw arguments of every hook call; it returns nothing, so it cannot change
        /// what is passed on to the next hook.
        /// </summary>
        public delegate void HookProcDelegate( int nCode, IntPtr wParam, IntPtr lParam );
        private HookProcDelegate        _hook_proc;
        public HookProcDelegate OnHookProc {
            get {
                return _hook_proc;
            }
            set {
                _hook_proc = value;
            }
        }

        // フック対象のメソッドの定義。
        public delegate IntPtr HookProcedureDelegate( int nCode, IntPtr wParam, IntPtr lParam );

        // フック中に回収されないよう保持するデリゲート。
        private HookProcedureDelegate   _hook_procedure;

        /// <summary>
        /// SetWindowsHookEx returns the hook handle or zero on failure, and the delegate is
        /// marshalled as a native function pointer that must stay alive until UnhookWindowsHookEx.
        /// </summary>
        [DllImport( "user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall )]
        public static extern IntPtr SetWindowsHookEx( int idHook, HookProcedureDelegate lpfn, IntPtr hInstance, int threadId );
        [DllImport( "user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall )]
        public static extern bool UnhookWindowsHookEx( IntPtr idHook );
        [DllImport( "user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall )]
        public static extern IntPtr CallNextHookEx( IntPtr idHook, int nCode, IntPtr wParam, IntPtr lParam );

        // wm_activateを検出するときのフラグ。
        public const int WM_ACTIVATE = 0x0006;

        // フックしたウインドウ。
        private IntPtr _hookedWindow = IntPtr.Zero;
        
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public HookMethods() {
        }
        /// <summary>
        /// フック設置メソッド。
        /// </summary>
        /// <param name="target_thread_id">　対象のアプリのメインスレッドID。　</param>
        /// <returns></returns>
        public bool Hook( IntPtr target_thread_id ) {
            // A hook set by an earlier call is released first, so no handle is lost.
            Unhook();
            // A new delegate replaces the previous one only after Unhook, so the old function
            // pointer is no longer in use when it becomes collectable.
            _hook_procedure = new HookProcedureDelegate( HookProcedure );
            //ウィンドウに対してフックを設置。
            _hookedWindow = SetWindowsHookEx(
                WH_CALLWNDPROC,                         // フックの種類。 
                _hook_procedure,                            //  呼び出される直前にコールされるメソッド。
                IntPtr.Zero,
                (int)target_thread_id                       // 対象スレッドID。
                );
            // _hookedWindow holds the handle returned by SetWindowsHookEx; on failure it stays
            // zero, so a later Unhook does nothing and HookProcedure skips chaining.
            if( _hookedWindow == IntPtr.Zero ) {
                MessageBox.Show( "SetWindowsHookEx Failed." );
                return false;
            }

            return true;
        }

        /// <summary>
        /// フック解除メソッド。
        /// 
        /// 未解除だったら解除。
        /// </summary>
        public void Unhook() {
            // Only a nonzero handle is released, and it is cleared then, so a second call does
            // nothing.
            if( _hookedWindow != IntPtr.Zero ) {
                // A failed release is only reported; the handle is cleared either way, so it is
                // never retried.
                if( !UnhookWindowsHookEx( _hookedWindow ) ) {
                    MessageBox.Show( "UnhookWindowsHookEx Failed." );
                }
                _hookedWindow = IntPtr.Zero;
            }
        }

        /// <summary>
        /// フック時に呼び出されるメソッド。
        /// </summary>
        /// <param name="nCode">　渡されたメッセージが処理されているかどうか。　</param>
        /// <param name="wParam">　メッセージのパラメータ。　</param>
        /// <param name="lParam">　メッセージのパラメータ。　</param>
        /// <returns>　もし、他にフックが用意されていたらその値。なければIntPtr.Zero。　</returns>
        protected IntPtr HookProcedure( int nCode, IntPtr wParam, IntPtr lParam ) {
            // The callback runs for every nCode, including negative codes, and before the next
            // hook sees the message.
            if( OnHookProc != null ) {
                OnHookProc( nCode, wParam, lParam );
            }
            // Chaining passes the message on to other hooks and returns their result; after Unhook
            // has cleared the handle, zero is returned instead.
            if( _hookedWindow != IntPtr.Zero ) {
                return CallNextHookEx( _hookedWindow, nCode, wParam, lParam );
            }
            return IntPtr.Zero;
        }
    }

    /// <summary>
    /// 他のアプリケーションの状態を取得して
    /// 自分のアプリケーションの状態変更を許可するためのもの。
    /// 
    /// 2016/01/11(mon) ; 新規。
    /// </summary>
    public class Interlock {
        // アクティブのアプリの情報を取得させるためのAPI。
        [DllImport( "user32.dll" )]
        public static extern IntPtr GetForegroundWindow();
        // プロセスIDを取得させるAPI。
        [DllImport( "user32.dll" )]
        public static extern int GetWindowThreadProcessId( IntPtr hWnd, out int lpdwProcessId );

        /// <summary>
        /// フォアグラウンドウィンドウのプロセスを返す。
        /// </summary>
        public static Process GetForegroundWindowProc() {
            // Foreground window handle, then its owning process id, then the process;
            // GetProcessById throws if that process has already exited. The caller owns and must
            // dispose the result.
            IntPtr hWnd = GetForegroundWindow();
            int lpdwProcessId;
            GetWindowThreadProcessId( hWnd, out lpdwProcessId );
            return Process.GetProcessById( lpdwProcessId );
        }

        /// <summary>
        /// Last state reported; it starts false, so the first check calls OnForeground only when
        /// the watched process is in front.
        /// </summary>
        private bool _is_foreground;
        public bool IsForeground {
            get {
                return _is_foreground;
            }
            protected set {
                _is_foreground = value;
            }
        }
        // アクティブになったことを通知するため。
        public delegate void ForegroundDelegate( bool foreground );
        /// <summary>
        /// Called only on a change of IsForeground, with the new value.
        /// </summary>
        private ForegroundDelegate  _on_foreground;
        public ForegroundDelegate OnForeground {
            get {
                return _on_foreground;
            }
            set {
                _on_foreground = value;
            }
        }

        // 名前。
        private string              target_name = string.Empty;
        /// <summary>
        /// Empty means the check tracks this program itself; otherwise the process name to track,
        /// compared exactly and case-sensitively.
        /// </summary>
        public string TargetName {
            get {
                return target_name;
            }
            set {
                target_name = value;
            }
        }
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public Interlock() {
            TargetName = string.Empty;
        }

        /// <summary>
        /// アクティブウィンドウの調査。
        /// </summary>
        public void CheckForeground() {
            // Meant to be polled; processes are matched by ProcessName, so another process with
            // this program's name counts as this program.
            Process fore_proc = GetForegroundWindowProc();
            Process my_proc = Process.GetCurrentProcess();

            // 名前の指定がなければ、自分がアクティブかどうかを通知する。
            if( TargetName == string.Empty ) {
                bool foreground = fore_proc.ProcessName == my_proc.ProcessName;
                if( foreground != IsForeground ) {
                    IsForeground = foreground;
                    if( OnForeground != null ) {
                        OnForeground( IsForeground );
                    }
                }
            } else {
                // アクティブなアプリケーションが自分でないとき。
                if( fore_proc.ProcessName != my_proc.ProcessName ) {
                    // 指定した名前と対象名が等しい場合。
                    bool foreground = fore_proc.ProcessName == TargetName;
                    // While this program itself is in front the state is left as it was: with
                    // TargetName "tool", focusing tool reports true, switching back here keeps
                    // true, and focusing any third program reports false.
                    if( foreground != IsForeground ) {
                        IsForeground = foreground;
                        if( OnForeground != null ) {
                            OnForeground( IsForeground );
                        }
                    }
                }
            }
            fore_proc.Dispose();
            my_proc.Dispose();
        }
    }

    /// <summary>
    /// プログラムに使えそうな機能を提供するクラス。
    /// 実行時の引数リストを返してくれたり。
    /// 
    /// 2014/01/10(火曜) : クラス定義をここへ移動。
    /// </summary>
    public class ProgramUtility {
        /// <summary>
        /// 引数返却。
        /// </summary>
        /// <returns>　引数配列。　</returns>
        public static string[] GetArgs() {
            // Element 0 is the program path, the rest are the arguments.
            return Environment.GetCommandLineArgs();
        }
        /// <summary>
        /// ファイルパスからファイル名を返却。
        /// </summary>
        /// <param name="file_path">　ファイルパス。　</param>
        /// <returns>　ファイル名。　</returns>
        public static string GetFileName( string file_path ) {
            // Name is the last path segment, taken without the file needing to exist.
            System.IO.FileInfo fi = new System.IO.FileInfo( file_path );
            return fi.Name;
        }
        /// <summary>
        /// ファイルパスから現在の実行ファイル名を返却。
        /// </summary>
        /// <returns>　exe名。　</returns>
        public static string GetCurrentExeName() {
            // The name is taken from the path in element 0, as the program was started.
            string[] args = GetArgs();
            System.IO.FileInfo fi = new System.IO.FileInfo( args[0] );
            return fi.Name;
        }
        /// <summary>
        /// プログラムを起動する。
        /// </summary>
        /// <param name="path">　起動するプログラムのパス。　</param>
        public static Process StartProgram( string path ) {
            // Null is returned when path is not an existing file, and Process.Start can also
            // return null.
            Process proc_info = null;
            if( System.IO.File.Exists( path ) ) {
                proc_info = Process.Start( path );
            }
            return proc_info;
        }
    }
    // 数値へ
    public static class AlphaToNum {
        /// <summary>
        /// Index equals alphabet position, A is 1 and Z is 26; the empty strings at both ends never
        /// match, because Convert rejects any string whose length is not 1.
        /// </summary>
        private static string[] _letters = new string[] {
            string.Empty,
            "A",
            "B",
            "C",
            "D",
            "E",
            "F",
            "G",
            "H",
            "I",
            "J",
            "K",
            "L",
            "M",
            "N",
            "O",
            "P",
            "Q",
            "R",
            "S",
            "T",
            "U",
            "V",
            "W",
            "X",
            "Y",
            "Z",
            string.Empty,
        };
        /// <summary>
        /// Case-sensitive: C gives 3 but c gives -1, so callers upper-case first; any other single
        /// character also gives -1.
        /// </summary>
        public static int Convert( string s ) {
            if( s.Length != 1 ) {
                return -1;
            }
            int index = -1;
            for( int n = 0; n < _letters.Length; n++ ) {
                if( _letters[n] == s ) {
                    index = n;
                    break;
                }
            }
            return index;
        }
    }
    // バージョン通知
    public class VersionData {
        // バージョン文字
        private string              _version    = string.Empty;
        /// <summary>
        /// Every number defaults to -1, which marks a part that was absent or not a plain integer
        /// and compares lower than any parsed non-negative part.
        /// </summary>
        public string Version {
            get {
                return _version;
            }
            set {
                _version = value;
            }
        }
        // メジャー
        private int _major = -1;
        public int Major {
            get {
                return _major;
            }
            set {
                _major = value;
            }
        }
        // マイナー
        private int _minor = -1;
        public int Minor {
            get {
                return _minor;
            }
            set {
                _minor = value;
            }
        }
        // リビジョン
        private int _revision = -1;
        public int Revision {
            get {
                return _revision;
            }
            set {
                _revision = value;
            }
        }
        // ビルド
        private int _build = -1;
        public int Build {
            get {
                return _build;
            }
            set {
                _build = value;
            }
        }
        /// <summary>
        /// バージョン用コンストラクタ。
        /// </summary>
        /// <param name="version"></param>
        public VersionData( string version ) {
            // Parsing happens only here; setting Version later leaves the numbers unchanged until
            // ToNumeric is called.
            Version = version;
            if( Version != null ) {
                ToNumeric();
            }
        }
        /// <summary>
        /// 文字列から値に変換。
        /// </summary>
        /// <returns></returns>
        protected int ToValue( string s ) {
            // int.TryParse allows a sign and surrounding white space, so " -3 " yields -3; empty
            // and other text yield -1.
            int value = -1;
            if( s == string.Empty ) {
                return value;
            }
            int t = -1;
            if( !int.TryParse( s, out t ) ) {
                return value;
            }
            value = t;
            return value;
        }
        /// <summary>
        /// 文字列が英数字のみかを検査。
        /// 
        /// 英数字のみならtrue。それ以外が含まれていたらfalse。
        /// </summary>
        /// <param name="s">　対象文字列。　</param>
        /// <returns></returns>
        private bool IsAlNum( string s ) {
            // Tests for any character outside ASCII letters and digits, so an empty string counts
            // as alphanumeric.
            if( System.Text.RegularExpressions.Regex.IsMatch( s, @"[^a-zA-Z0-9]" ) ){
                return false;
            }
            return true;
        }
        /// <summary>
        /// 文字列に数字以外も含まれているかを検査。
        /// 
        /// 含まれていたらfalse。数字のみならtrue。
        /// </summary>
        /// <param name="s">　対象文字列。　</param>
        /// <returns></returns>
        private bool IsNumeric( string s ) {
            // An empty string also passes, so in 1.2. the third part is numeric and ToValue turns
            // it into -1.
            if( System.Text.RegularExpressions.Regex.IsMatch( s, @"[^0-9]" ) ) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Each letter becomes a two-digit field by its alphabet position, then the final division
        /// removes the trailing zeros: b gives 200/100 = 2, and ab gives (1*10000 + 2*100)/100 =
        /// 102.
        /// </summary>
        private int AlToNum( string alpha ) {
            int num = -1;
            if( alpha == string.Empty ) {
                return num;
            }
            num = 0;
            for( int n = 0; n < alpha.Length; n++ ) {
                double pow = Math.Pow( 10, ( alpha.Length - n ) * 2 );
                string a = alpha[n].ToString().ToUpper();
                num += AlphaToNum.Convert( a ) * (int)pow;
            }
            return num / 100;
        }
        /// <summary>
        /// Index of the first non-digit, or -1 if there is none; 3b gives 1.
        /// </summary>
        private int NoNumericPos( string s ) {
            int pos = -1;
            for( int n = 0; n < s.Length; n++ ) {
                string c = s[n].ToString();
                if( !IsNumeric( c ) ) {
                    pos = n;
                    break;
                }
            }
            return pos;
        }
        /// <summary>
        /// メンバ構造を展開。
        /// 
        /// アルファベット表記だった場合は、
        /// 000001..000099まで。
        /// </summary>
        public void ToNumeric() {
            // An empty Version leaves all numbers unchanged, and parts beyond those present keep
            // their previous values.
            if( Version == string.Empty ) {
                return;
            }
            string s = string.Empty;
            string[] a = Version.Split( '.' );
            if( 1 <= a.Length ) {
                Major = ToValue( a[0] );
            }
            if( 2 <= a.Length ) {
                Minor = ToValue( a[1] );
            }
            if( 3 <= a.Length ) {
                // The third part is a revision with an optional letter suffix: 1.2.3b gives
                // Revision 3 and Build 2, and a leading letter as in 1.2.a gives Revision -1 and
                // Build 1.
                s = a[2];
                if( IsNumeric( s ) ) {
                    Revision = ToValue( s );
                    Build = -1;
                } else if( IsAlNum( s ) ) {
                    int no_numeric_pos = NoNumericPos( s );  
                    if( 0 <= no_numeric_pos ) {
                        string n = s.Substring( 0, no_numeric_pos );
                        Revision = ToValue( n );
                        string alpha = s.Substring( n.Length, s.Length - n.Length );
                        Build = AlToNum( alpha );
                    } else {
                        Revision = -1;
                        Build = -1;
                    }
                } else {
                    Revision = -1;
                    Build = -1;
                }
            }
            if( 4 <= a.Length ) {
                // A fourth part overrides any build taken from a suffix, so 1.2.3b.7 has Build 7;
                // a non-numeric fourth part gives -1.
                s = a[3];
                if( IsNumeric( s ) ) {
                    Build = ToValue( s );
                } else {
                    Build = -1;
                }
            }
        }
    }
    public class VersionCheck {
        private VersionData         _ver_a;
        public VersionData VerA {
            get {
                return _ver_a;
            }
            set {
                _ver_a = value;
            }
        }
        private VersionData         _ver_b;
        public VersionData VerB {
            get {
                return _ver_b;
            }
            set {
                _ver_b = value;
            }
        }
        /// <summary>
        /// None is only an initial value; the comparisons return the other three.
        /// </summary>
        public enum CheckResult {
            None    = 0,        // 0。無し。
            NewerA  = 1,        // 1。Aのほうが高いか、新しい。
            NewerB  = 2,        // 2。Bのほうが高いか、新しい。
            Same    = 99,       // 同じか比べられない。
        }
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public VersionCheck() {}
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="ver_a">　バージョン文字列。A　</param>
        /// <param name="ver_b">　バージョン文字列。B　</param>
        public VersionCheck( string ver_a, string ver_b ) {
            VerA = new VersionData( ver_a );
            VerB = new VersionData( ver_b );
        }
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="ver_a">　バージョン構造。A　</param>
        /// <param name="ver_b">　バージョン構造。B　</param>
        public VersionCheck( VersionData ver_a, VersionData ver_b ) {
            VerA = ver_a;
            VerB = ver_b;
        }
        /// <summary>
        /// Plain integer comparison, so 10 beats 9 even though it sorts first as text.
        /// </summary>
        protected CheckResult Check( int a, int b ) {
            if( a > b ) {
                return CheckResult.NewerA;
            } else if( b > a ) {
                return CheckResult.NewerB;
            }
            return CheckResult.Same;
        }
        /// <summary>
        /// 分解したバージョン構造を比較。
        /// 
        /// AのバージョンかBバージョンが大きいか、
        /// 新しいかを取得する。
        /// 
        /// なお、A側にnullは不可です。
        /// B側が前提になります。
        /// </summary>
        /// <returns></returns>
        public CheckResult Check() {
            // nullチェック。
            // A側はnull不可。
            // B側がnullと判定をする。
            if( ( VerA == null ) && ( VerB != null ) ) {
                // A present version beats a missing one, and two missing ones compare as Same.
                return CheckResult.NewerB;
            } else if( ( VerA != null ) && ( VerB == null ) ) {
                return CheckResult.NewerA;
            } else if( VerA == null ) {
                return CheckResult.Same;
            }
            // メンバ比較を行う。
            CheckResult result = CheckResult.None;
            // メジャー判定。
            result = Check( VerA.Major, VerB.Major );
            // Parts are compared in order and the first difference decides: 1.10 against 1.9 gives
            // NewerA at Minor, and 1.2 against 1.2.0 gives NewerB at Revision, since -1 is lower
            // than 0.
            if( result != CheckResult.Same ) {
                return result;
            }
            // マイナー判定。
            result = Check( VerA.Minor, VerB.Minor );
            if( result != CheckResult.Same ) {
                return result;
            }
            // リビジョン判定。
            result = Check( VerA.Revision, VerB.Revision );
            if( result != CheckResult.Same ) {
                return result;
            }
            // ビルド判定。
            result = Check( VerA.Build, VerB.Build );
            if( result != CheckResult.Same ) {
                return result;
            }
            // Reached when all four parts match, including two versions where nothing parsed and
            // every part is -1.
            return CheckResult.Same;
        }
    }
}
