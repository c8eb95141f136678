using System.IO;
using AquesTalk;
using Xunit;

namespace Melvivex.Tests
{
    public class AquesTalkTests
    {
        /// <summary>
        /// A kana sentence (half-width katakana among it) goes through AqKanji2Koe (the stand-in,
        /// which needs the aq_dic folder beside the entry program) and comes back as the romaji the
        /// robot's voice command (#121) takes.
        /// </summary>
        [Fact]
        public void KanaSentenceComesBackAsRomajiThroughAQWrap()
        {
            string app = TestFiles.NewFolder();
            Directory.CreateDirectory(Path.Combine(app, "aq_dic"));
            string output = CallerProgram.Run(app,
                "using (AquesTalk.AQWrap aq = new AquesTalk.AQWrap()) { System.Console.Write(aq.Convert(" +
                CallerProgram.Literal("ハロー、ﾛﾎﾞｯﾄの マッチです。") + ")); }");
            Assert.Equal("haro-,robottono matchidesu.", output);
        }

        /// <summary>
        /// Without the aq_dic folder AQWrap cannot be made.
        /// </summary>
        [Fact]
        public void MissingDictionaryIsAnError()
        {
            string app = TestFiles.NewFolder();
            string output = CallerProgram.Run(app,
                "try { new AquesTalk.AQWrap(); System.Console.Write(\"made;\"); }" +
                " catch (System.InvalidOperationException) { System.Console.Write(\"no dictionary\"); }");
            Assert.Equal("no dictionary", output);
        }

        [Theory]
        [InlineData("コンニチワ", "konnnichiwa")]
        [InlineData("がっこう", "gakkou")]
        [InlineData("キャッチ", "kyatchi")]
        [InlineData("ラーメン", "ra-menn")]
        [InlineData("ホンヤ", "honnya")]
        [InlineData("シャシン", "shashinn")]
        [InlineData("ティーヴァ", "ti-va")]
        [InlineData("ク'ムクム？", "ku'mukumu?")]
        [InlineData("ア、イ！", "a,i.")]
        [InlineData("ャ", "ya")]
        public void Kana2RomanFollowsTheTable(string kana, string roman)
        {
            AQKanaConv.Init();
            Assert.Equal(roman, AQKanaConv.Kana2Roman(kana));
        }
    }
}
