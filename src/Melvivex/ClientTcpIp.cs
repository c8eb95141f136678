using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Melvivex
{
    /// <summary>
    /// SockServer が受け付けた1接続。HTTP の要求を1つ読み、OnReceive で通知し、
    /// 応答(Send)が済んだら切断する
    /// </summary>
    public class ClientTcpIp
    {
        public int intNo;
        public TcpClient objSck;
        public NetworkStream objStm;

        public event SockServer.OnReceiveClientDelegate OnReceive;

        /// <summary>
        /// 受信スレッド
        /// </summary>
        public void Communicate()
        {
            try
            {
                MemoryStream request = new MemoryStream();
                byte[] buffer = new byte[4096];
                int length;
                // ヘッダーの終わり(空行)まで読む
                while ((length = objStm.Read(buffer, 0, buffer.Length)) > 0)
                {
                    request.Write(buffer, 0, length);
                    if (Encoding.ASCII.GetString(request.ToArray()).Contains("\r\n\r\n"))
                    {
                        break;
                    }
                }
                if (request.Length > 0 && OnReceive != null)
                {
                    ReceiveClientEventArgs e = new ReceiveClientEventArgs();
                    e.Encode = Encoding.UTF8;
                    e.RecvData = request.ToArray();
                    OnReceive(this, e);
                }
            }
            catch (Exception ex)
            {
                Program.ExceptionLogDummy("Communicate", ex);
            }
            finally
            {
                Close();
            }
        }

        public void Close()
        {
            if (objStm != null)
            {
                objStm.Close();
            }
            if (objSck != null)
            {
                objSck.Close();
            }
        }

        public void Send(string message, Encoding encode)
        {
            byte[] data = encode.GetBytes(message);
            objStm.Write(data, 0, data.Length);
            objStm.Flush();
        }
    }
}
