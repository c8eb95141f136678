// Stand-in for the Kanaxs C# library (class CSharp.Japanese.Kanaxs.KanaEx), which no package
// registry serves. Only the member the program calls is here: ToZenkakuKana, which turns
// half-width katakana (with their voiced/semi-voiced marks) into full-width katakana and leaves
// every other character as it is.
using System.Text;

namespace CSharp.Japanese.Kanaxs
{
    public sealed class KanaEx
    {
        private const string Hankaku = "｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ";
        private const string Zenkaku = "。「」、・ヲァィゥェォャュョッーアイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワン゛゜";

        public static string ToZenkakuKana(string str)
        {
            StringBuilder sb = new StringBuilder(str.Length);
            for (int i = 0; i < str.Length; i++)
            {
                int index = Hankaku.IndexOf(str[i]);
                if (index < 0)
                {
                    sb.Append(str[i]);
                    continue;
                }
                char c = Zenkaku[index];
                char next = (i + 1 < str.Length) ? str[i + 1] : '\0';
                // 濁点(ﾞ)・半濁点(ﾟ)は前の文字と合わせて1文字にする
                if (next == 'ﾞ' && ("カキクケコサシスセソタチツテトハヒフヘホ".IndexOf(c) >= 0 || c == 'ウ'))
                {
                    c = (c == 'ウ') ? 'ヴ' : (char)(c + 1);
                    i++;
                }
                else if (next == 'ﾟ' && "ハヒフヘホ".IndexOf(c) >= 0)
                {
                    c = (char)(c + 2);
                    i++;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
