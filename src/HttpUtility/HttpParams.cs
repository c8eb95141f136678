/*
 * Collects form or query parameters as encoded key=value strings and joins them into one string.
 * The constructor fixes the encoding, AddParam uses it to URL-encode each value, and GetParams
 * concatenates the stored entries with '&' in the order they were added.
 */
using System.Collections.Generic;
using System.Text;

namespace HttpUtility
{
    public class HttpParams
    {
        private Encoding _encode;
        public Encoding Encode {
            set {
                _encode = value;
            }
            get {
                return _encode;
            }
        }

        public List<string> _params;
        public List<string> Params {
            get {
                if (null == _params) {
                    _params = new List<string>();
                }
                return _params;
            }
        }

        public HttpParams(Encoding encode)
        {
            Encode = encode;
            Params.Clear();
        }

        static public string GenerateHttpParameter(string key, string val, System.Text.Encoding enc)
        {
            string param = string.Empty;
            // Only the value is URL-encoded and the key is used as given. With UTF-8, key "q" and
            // value "a b" give "q=a+b".
            param = key + "=" + System.Web.HttpUtility.UrlEncode(val, enc);
            return param;
        }

        public void AddParam(string key, string val)
        {
            Params.Add(GenerateHttpParameter(key, val, this.Encode));
        }

        /// <summary>
        ///     アドレス部分に付加するパラメータを取得
        ///         Parameter1=[ValeON1]&Parameter2=[ValeON2]&... を取得
        /// </summary>
        /// <returns></returns>
        public string GetParams()
        {
            // An empty list gives an empty string. Otherwise, entries "a=1" and "b=2" give
            // "a=1&b=2".
            string param = string.Empty;
            foreach (string p in Params) {
                if (param != string.Empty)
                {
                    param += "&";
                }
                param += p;
            }

            return param;
        }

    }
}
