namespace Utility {
    /// <summary>
    /// ウェブブラウザの内容を消去するためのクラス。
    /// 
    /// 2014/02/05(火曜) : クラス新規作成。
    /// </summary>
    public static class WebBrowserCacheClear {
        /// <summary>
        /// キャッシュのクリア。現在は何も行わない。
        /// </summary>
        public static void ClearChache() {
        }
    }
}
