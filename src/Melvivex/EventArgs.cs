using System;
using System.Text;

namespace Melvivex
{
    /// <summary>
    /// 無操作時間の通知
    /// </summary>
    public class IdleCheckerEventArgs : EventArgs
    {
        /// <summary>
        /// 無操作の経過秒数
        /// </summary>
        public double TimeSec;
    }

    /// <summary>
    /// ソケットサーバーがクライアントから受け取ったデータ
    /// </summary>
    public class ReceiveClientEventArgs : EventArgs
    {
        public Encoding Encode;
        public byte[] RecvData;
    }

    /// <summary>
    /// 外部アプリケーションからのコマンド(/command...)
    /// </summary>
    public class AppCommandEventArgs : EventArgs
    {
        public string Msg;
    }
}
