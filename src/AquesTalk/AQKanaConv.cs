using System.Collections.Generic;
using System.Text;

namespace AquesTalk
{
    /// <summary>
    /// 読み(カナ)をロボットの音声合成が受け付けるローマ字に変換する。
    /// ッ は次の子音を重ね、ー は "-"(長音)、ン は "nn"、、 は "," にする
    /// </summary>
    public static class AQKanaConv
    {
        private static Dictionary<string, string> _table = null;

        private const string Kana =
            "ア,a,イ,i,ウ,u,エ,e,オ,o,カ,ka,キ,ki,ク,ku,ケ,ke,コ,ko,サ,sa,シ,shi,ス,su,セ,se,ソ,so," +
            "タ,ta,チ,chi,ツ,tsu,テ,te,ト,to,ナ,na,ニ,ni,ヌ,nu,ネ,ne,ノ,no,ハ,ha,ヒ,hi,フ,fu,ヘ,he,ホ,ho," +
            "マ,ma,ミ,mi,ム,mu,メ,me,モ,mo,ヤ,ya,ユ,yu,ヨ,yo,ラ,ra,リ,ri,ル,ru,レ,re,ロ,ro,ワ,wa,ヲ,o,ン,nn," +
            "ガ,ga,ギ,gi,グ,gu,ゲ,ge,ゴ,go,ザ,za,ジ,ji,ズ,zu,ゼ,ze,ゾ,zo,ダ,da,ヂ,ji,ヅ,zu,デ,de,ド,do," +
            "バ,ba,ビ,bi,ブ,bu,ベ,be,ボ,bo,パ,pa,ピ,pi,プ,pu,ペ,pe,ポ,po,ヴ,vu," +
            "ァ,a,ィ,i,ゥ,u,ェ,e,ォ,o,ャ,ya,ュ,yu,ョ,yo,ヮ,wa," +
            "キャ,kya,キュ,kyu,キョ,kyo,シャ,sha,シュ,shu,ショ,sho,チャ,cha,チュ,chu,チョ,cho," +
            "ニャ,nya,ニュ,nyu,ニョ,nyo,ヒャ,hya,ヒュ,hyu,ヒョ,hyo,ミャ,mya,ミュ,myu,ミョ,myo," +
            "リャ,rya,リュ,ryu,リョ,ryo,ギャ,gya,ギュ,gyu,ギョ,gyo,ジャ,ja,ジュ,ju,ジョ,jo," +
            "ビャ,bya,ビュ,byu,ビョ,byo,ピャ,pya,ピュ,pyu,ピョ,pyo,シェ,she,ジェ,je,チェ,che," +
            "ティ,ti,ディ,di,トゥ,tu,ドゥ,du,ファ,fa,フィ,fi,フェ,fe,フォ,fo,ウィ,wi,ウェ,we,ウォ,wo," +
            "ヴァ,va,ヴィ,vi,ヴェ,ve,ヴォ,vo,ー,-,。,.,？,?,！,.,　, ";

        /// <summary>
        /// 変換表を作る
        /// </summary>
        public static void Init()
        {
            _table = new Dictionary<string, string>();
            string[] items = Kana.Split(',');
            for (int i = 0; i + 1 < items.Length; i += 2)
            {
                _table[items[i]] = items[i + 1];
            }
            // 読点は表の区切り(,)と同じ文字になるので別に登録する
            _table["、"] = ",";
        }

        public static string Kana2Roman(string kana)
        {
            if (_table == null)
            {
                Init();
            }
            StringBuilder sb = new StringBuilder();
            bool double_consonant = false;
            for (int i = 0; i < kana.Length; i++)
            {
                // ひらがなはカタカナとして扱う
                char c = ('ぁ' <= kana[i] && kana[i] <= 'ゖ') ? (char)(kana[i] + 0x60) : kana[i];
                if (c == 'ッ')
                {
                    double_consonant = true;
                    continue;
                }
                string roman = null;
                if (i + 1 < kana.Length)
                {
                    char n = ('ぁ' <= kana[i + 1] && kana[i + 1] <= 'ゖ') ? (char)(kana[i + 1] + 0x60) : kana[i + 1];
                    if (_table.TryGetValue(c.ToString() + n, out roman))
                    {
                        i++;
                    }
                }
                if (roman == null && !_table.TryGetValue(c.ToString(), out roman))
                {
                    roman = c.ToString();
                }
                if (double_consonant && roman.Length > 0 && "aiueon".IndexOf(roman[0]) < 0 && char.IsLetter(roman[0]))
                {
                    // "ch" は "tch" にする
                    sb.Append(roman.StartsWith("ch") ? 't' : roman[0]);
                }
                double_consonant = false;
                sb.Append(roman);
            }
            return sb.ToString();
        }
    }
}
