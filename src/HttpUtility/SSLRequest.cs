/*
 * Sends one HTTP or HTTPS request to a URL and returns the whole response body as a string.
 * Request builds the HttpWebRequest and switches to a form-urlencoded POST when post text is
 * given. It reads the response stream in chunks through ReadBytes and AppendBuffer, then decodes
 * the bytes with Encode, which the constructor sets to UTF-8. Failures are written to the console
 * and rethrown, not turned into an empty result.
 */
using System;
using System.Text;
using System.Net.Security;

using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace HttpUtility
{
    /// <summary>
    ///     Description : Secure Sockets Layer 通信要求
    /// </summary>
    public class SSLRequest : IDisposable
    {
        #region IDisposable メンバ

        #region 定数および変数の定義

        private Encoding _encode;
        public Encoding Encode {
            set {
                _encode = value;
            }
            get {
                return _encode;
            }
        }

        #endregion

        #region コンストラクタ

        public SSLRequest()
        {
            this.Encode = System.Text.Encoding.UTF8;
        }

        #endregion

        #region パブリックメソッド
        #region デストラクタ
        private bool disposedValue = false;        // 重複する呼び出しを検出するには

        /// <summary>
        /// Only records that Dispose has run. Each response is closed inside Request, so nothing is
        /// held between calls.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion


        #endregion

        /// <summary>
        /// この文字列中にCHARSET=があれば、その文字コードを返します。
        /// </summary>
        private static string GetCharset(string str)
        {
            // The search is case-sensitive, so only the upper-case form "CHARSET" is found.
            int i = str.IndexOf("CHARSET");
            if (i == -1)
            {
                //見つからなければ空文字を返す
                return "";
            }
            //=を探す
            int n;
            for (int i2 = i; ; i2++)
            {
                if (str[i2] == '=')
                {
                    i = i2 + 1;
                    break;
                }
            }
            //終了"を探す
            n = 0;
            // The value starts just after '=' and ends before the next '"', '>', space or ';'. For
            // example, 'CONTENT="TEXT/HTML; CHARSET=SHIFT_JIS"' yields "SHIFT_JIS".
            for (int i2 = i + 1; ; i2++)
            {
                if (str[i2] == '"' || str[i2] == '>' || str[i2] == ' ' || str[i2] == ';')
                {
                    n = i2;
                    break;
                }
            }
            if (n == 0)
            {
                //見つからなければ空文字を返す
                return "";
            }

            return str.Substring(i, n - i);
        }

        /// <summary>
        /// ストリームから、すべてを読み取ります。
        /// </summary>
        private static byte[] ReadBytes(Stream stream)
        {
            byte[] res = new byte[0];
            byte[] temp = new byte[1024];

            while (true)
            {
                // Reads up to 1024 bytes per pass, and a return of zero marks the end of the
                // stream.
                int len = stream.Read(temp, 0, 1024);
                if (len <= 0)
                {
                    break;
                }
                res = AppendBuffer(res, temp, len);
            }

            return res;
        }


        /// <summary>
        /// バイト配列に指定計追記します。
        /// </summary>
        private static byte[] AppendBuffer(byte[] buf, byte[] tmp, int len)
        {
            // A new array is built on every call, holding the existing bytes first and then only
            // the first len bytes of tmp. The rest of the 1024-byte buffer may still hold data
            // from an earlier read.
            byte[] res = new byte[buf.Length + len];
            Buffer.BlockCopy(buf, 0, res, 0, buf.Length);
            Buffer.BlockCopy(tmp, 0, res, buf.Length, len);
            return res;
        }

        /// <summary>
        /// 文字列を指定して、POSTリクエストで使うバイト列を生成します。
        /// </summary>
        public static byte[] GeneratePostParams(string str)
        {
            // ASCII is enough for URL-encoded text such as the output of HttpParams.GetParams.
            // Other characters do not survive this conversion.
            return System.Text.Encoding.ASCII.GetBytes(str);
        }

        /// <summary>
        ///    アドレスはhttps://～、Postのデータを送る場合はpostに入力し、pMethodにPOSTを指定
        ///                                                   送らない場合はpostは空白で問題なし
        /// </summary>
        /// <param name="url">送信アドレス</param>
        /// <param name="post_parameter">パラメータ</param>
        /// <returns></returns>
        public string Request(string url, string post_parameter)
        {
            String stRes = string.Empty;
            byte[] pPostData = null;
            // An empty string leaves pPostData null, so the request keeps its default method and
            // sends no body.
            if (post_parameter != string.Empty)
            {
                pPostData = GeneratePostParams(post_parameter);
            }

            // Webサーバにリクエストを送信し、指定した文字コードで、応答結果を受け取る。
            // https通信の場合は内部にAuthenticateAsClientを含んだGetResponseが実行されている
            // SSLサーバ証明書が内部で検証される
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);
            req.Timeout = 5000; //5秒
            if (pPostData != null)
            {
                if (0 != pPostData.Length)
                {
                    // POSTでリクエストを送信
                    req.Method = "POST";
                    req.ContentType = "application/x-www-form-urlencoded";
                    // The content length is set before the request stream is opened, and the body
                    // is written in full before GetResponse is called.
                    req.ContentLength = pPostData.Length;

                    using (Stream reqStream = req.GetRequestStream())
                    {
                        reqStream.Write(pPostData, 0, pPostData.Length);
                        reqStream.Close();
                    }
                }
            }

            try
            {
                // 応答を閉じて接続を返す(閉じないと同じホストへの次の要求が接続待ちになる)
                byte[] stResponse;
                using (WebResponse res = req.GetResponse())
                {
                    stResponse = ReadBytes(res.GetResponseStream());
                }
                // Decoding happens after the response has been disposed. It always uses the
                // encoding in Encode, whatever charset the server reports.
                stRes = _encode.GetString(stResponse);
            }
            catch (Exception ex)
            {
                // Failures are written to the console and thrown again, so the caller can tell
                // them from an empty response.
                System.Console.WriteLine("{0} url:\"{1}\"", ex.Message, url);
                throw;
            }

            return stRes;
        }
        #endregion

    }
}
