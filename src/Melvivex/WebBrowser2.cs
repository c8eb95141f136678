using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Melvivex
{
    public delegate void WebBrowserNavigateErrorEventHandler(object sender, WebBrowserNavigateErrorEventArgs e);

    /// <summary>
    /// 表示できなかったページの状態コード
    /// </summary>
    public class WebBrowserNavigateErrorEventArgs : EventArgs
    {
        private int _status_code;
        public int StatusCode { get { return _status_code; } }

        public WebBrowserNavigateErrorEventArgs(int status_code)
        {
            _status_code = status_code;
        }
    }

    /// <summary>
    /// ページが表示できなかったときに NavigateError を通知する WebBrowser。
    /// Internet Explorer の DWebBrowserEvents2.NavigateError を受け、
    /// ローカルファイルは開く前に存在を確かめる
    /// </summary>
    public class WebBrowser2 : WebBrowser
    {
        /// <summary>
        /// ファイルが見つからない(INET_E_RESOURCE_NOT_FOUND)
        /// </summary>
        public const int INET_E_RESOURCE_NOT_FOUND = unchecked((int)0x800C0005);

        public event WebBrowserNavigateErrorEventHandler NavigateError;

        private AxHost.ConnectionPointCookie _cookie;

        public new void Navigate(string url)
        {
            if (!url.Contains("://") && !File.Exists(url))
            {
                OnNavigateError(INET_E_RESOURCE_NOT_FOUND);
                return;
            }
            base.Navigate(url);
        }

        public new void Navigate(Uri url)
        {
            if (url.IsFile && !File.Exists(url.LocalPath))
            {
                OnNavigateError(INET_E_RESOURCE_NOT_FOUND);
                return;
            }
            base.Navigate(url);
        }

        protected void OnNavigateError(int status_code)
        {
            if (NavigateError != null)
            {
                NavigateError(this, new WebBrowserNavigateErrorEventArgs(status_code));
            }
        }

        protected override void CreateSink()
        {
            base.CreateSink();
            _cookie = new AxHost.ConnectionPointCookie(ActiveXInstance, new WebBrowser2EventSink(this), typeof(DWebBrowserEvents2));
        }

        protected override void DetachSink()
        {
            if (_cookie != null)
            {
                _cookie.Disconnect();
                _cookie = null;
            }
            base.DetachSink();
        }

        [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
        public interface DWebBrowserEvents2
        {
            [DispId(271)]
            void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object URL,
                [In] ref object frame, [In] ref object statusCode, [In, Out] ref bool cancel);
        }

        private class WebBrowser2EventSink : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private WebBrowser2 _browser;

            public WebBrowser2EventSink(WebBrowser2 browser)
            {
                _browser = browser;
            }

            public void NavigateError(object pDisp, ref object url, ref object frame, ref object statusCode, ref bool cancel)
            {
                _browser.OnNavigateError((int)statusCode);
            }
        }
    }
}
