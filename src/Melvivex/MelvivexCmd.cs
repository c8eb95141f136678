/*
 * Converts a command array coming from Scratch extension blocks into the text line sent to an
 * Arduino: "#", a numeric code, comma-separated arguments and a carriage return. Initialize fills
 * the lookup tables that map block names and spoken or symbolic arguments to numeric strings, and
 * it must run before Convert, because Convert reads those tables. Convert resolves element 0
 * through GetArduinoCommand and then validates and reshapes the remaining elements for that
 * command. It clamps and mirrors angles, turns seconds into milliseconds or GetSpeed values, and
 * often rewrites the code into one of a few generic motor codes. Each call also sets WaitBlock
 * from AllWaitBlock, so that flag describes the last converted command, and an empty string comes
 * back whenever the name or an argument cannot be converted.
 */
namespace Melvivex
{
    /// <summary>
    /// Qumcumコマンド処理クラス
    /// </summary>
    public class MelvivexCmd
    {
        // サーボ位置パーツ番号
        /// <summary>
        /// 右手
        /// </summary>
        public const int PARTS_RIGHT_HAND = 0;
        /// <summary>
        /// 右足つま先
        /// </summary>
        public const int PARTS_RIGHT_FOOT = 1;
        /// <summary>
        /// 右足うら
        /// </summary>
        public const int PARTS_RIGHT_ANKLE = 2;
        /// <summary>
        /// 顔
        /// </summary>
        public const int PARTS_FACE = 3;
        /// <summary>
        /// 左足うら
        /// </summary>
        public const int PARTS_LEFT_ANKLE = 4;
        /// <summary>
        /// 左足つま先
        /// </summary>
        public const int PARTS_LEFT_FOOT = 5;
        /// <summary>
        /// 左手
        /// </summary>
        public const int PARTS_LEFT_HAND = 6;
        /// <summary>
        /// 全部
        /// </summary>
        public const int PARTS_ALL = 9;

        #region フィールド

        /// <summary>
        /// 全コマンドのwait_blockかどうか
        /// </summary>
        private bool _AllWaitBlock;
        /// <summary>
        /// wait_blockするかどうか
        /// </summary>
        private bool _WaitBlock;
        /// <summary>
        /// コマンド変換テーブル
        /// </summary>
        private CommandConvertTable _Command;
        /// <summary>
        /// LED色パラメータ変換テーブル
        /// </summary>
        private ParamConvertTable _LedColor;
        /// <summary>
        /// LEDON/OFFパラメータ変換テーブル
        /// </summary>
        private ParamConvertTable _LedOnOff;
        /// <summary>
        /// 音のオクターブパラメータ変換テーブル
        /// </summary>
        private ParamConvertTable _ToneOct;
        /// <summary>
        /// 音の音階パラメータ変換テーブル
        /// </summary>
        private ParamConvertTable _ToneScale;
        /// <summary>
        /// サーボ位置パーツパラメータ変換テーブル
        /// </summary>
        private ParamConvertTable _SvParts;
        /// <summary>
        /// サーボ位置パーツパラメータ変換テーブル(すべての表記あり)
        /// </summary>
        private ParamConvertTable _SvParts2;
        /// <summary>
        /// サーボ位置パーツのみで使用する左右の変換テーブル(みぎ、ひだり)
        /// </summary>
        private ParamConvertTable _Side2;
        /// <summary>
        /// サーボ角度パーツパラメータ変換テーブル
        /// </summary>
        private ParamConvertTable _SvParts3;
        /// <summary>
        /// サーボ角度パーツのみで使用する左右の変換テーブル
        /// </summary>
        private ParamConvertTable _Side3;
        /// <summary>
        /// サーボ角度関節パーツのみで使用する左右肩上下の変換テーブル
        /// </summary>
        private ParamConvertTable _Updown3;
        /// <summary>
        /// サーボ角度パーツパラメータ変換テーブル(スクエアパーツ)
        /// </summary>
        private ParamConvertTable _SvParts4;
        /// <summary>
        /// はじめ・おわりの変換テーブル
        /// </summary>
        private ParamConvertTable _StartEnd;
        /// <summary>
        /// 音声合成（スピード）パラメータ変換テーブル
        /// </summary>
        private int[] _VoiceSpeed;

        #endregion


        #region プロパティ

        /// <summary>
        /// 全部のコマンドをwait_blockする(MOTORPOWER ONの場合)
        /// </summary>
        public bool AllWaitBlock
        {
            // Only Convert reads this value. It decides the starting WaitBlock value and whether
            // the element at index 1 of the incoming array is skipped before the arguments are
            // read.
            get { return _AllWaitBlock; }
            set { _AllWaitBlock = value; }
        }
        /// <summary>
        /// wait_blockする
        /// </summary>
        public bool WaitBlock
        {
            // Convert resets this from AllWaitBlock on every call, then the reset code forces it
            // to false and the motor start code forces it to true, so read it after Convert to
            // learn how the converted line should be sent.
            get { return _WaitBlock; }
            set { _WaitBlock = value; }
        }

        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        public bool Initialize()
        {
            // Each call builds fresh table objects, so calling Initialize again replaces every
            // mapping instead of adding to the existing tables. Keys are the block names that
            // Convert receives in element 0. Values are the three-digit codes written after "#" in
            // the output, though many Convert branches replace that code with another one.
            _Command = new CommandConvertTable();
            // "999" is the one code for which Convert keeps every incoming element even when
            // AllWaitBlock is set, and the one code that always clears WaitBlock.
            _Command.Items.Add("RESET_ALL", "999");
            _Command.Items.Add("QUM_LEDON", "100");
            _Command.Items.Add("QUM_LEDOFF", "101");
            _Command.Items.Add("QUM_SOUND", "110");
            _Command.Items.Add("QUM_SOUNDNOTE", "111");
            _Command.Items.Add("QUM_VOICESPEED", "120");
            _Command.Items.Add("QUM_VOICETALK", "121");
            // Codes 130 and 131 are sent with no arguments at all; a line carrying 131 also makes
            // Convert pause for one second before it returns.
            _Command.Items.Add("QUM_MOTORPOWERON", "130");
            _Command.Items.Add("QUM_MOTORPOWEROFF", "131");
            _Command.Items.Add("QUM_MOTORANGLE", "132");
            _Command.Items.Add("QUM_MOTORTIME", "133");
            _Command.Items.Add("QUM_MOTORSTART", "134");
            _Command.Items.Add("QUM_MOTORGETANGLE", "135");
            // Relative moves carry a signed angle with an explicit sign and three digits, such as
            // "+020" or "-015", instead of an unsigned one.
            _Command.Items.Add("QUM_MOTORANGLEREL", "137");
            _Command.Items.Add("QUM_RIP", "140");
            _Command.Items.Add("QUM_MIC", "141");
            _Command.Items.Add("QUM_POSITION", "142");
            _Command.Items.Add("QUM_RIPSTARTEND", "143");
            _Command.Items.Add("QUM_MICSTARTEND", "144");
            // Codes 200 to 242 are convenience forms. Convert rewrites each of them to 130, 131,
            // 132 or 133 after filling in a fixed part, a fixed rest angle or a mirrored angle.
            _Command.Items.Add("QUM_MOTORPOWER", "200");
            _Command.Items.Add("QUM_MOTORALLTIME", "201");
            _Command.Items.Add("QUM_MOTORFACEINIT", "210");
            _Command.Items.Add("QUM_MOTORFACE", "211");
            _Command.Items.Add("QUM_MOTORFACETIME", "212");
            _Command.Items.Add("QUM_MOTORHANDINIT", "220");
            _Command.Items.Add("QUM_MOTORHAND", "221");
            _Command.Items.Add("QUM_MOTORHANDTIME", "222");
            _Command.Items.Add("QUM_MOTORFOOTURAINIT", "230");
            _Command.Items.Add("QUM_MOTORFOOTURA", "231");
            _Command.Items.Add("QUM_MOTORFOOTURATIME", "232");
            _Command.Items.Add("QUM_MOTORFOOTTUMAINIT", "240");
            _Command.Items.Add("QUM_MOTORFOOTTUMA", "241");
            _Command.Items.Add("QUM_MOTORFOOTTUMATIME", "242");
            // Convert never sends the QUM2 and Qum3 codes as they stand. Each branch rewrites them
            // to one of the generic codes 132, 133, 136, 137, 150, 151 or 152.
            _Command.Items.Add("QUM2_MOTORTIME", "300");
            _Command.Items.Add("QUM2_MOTORINIT", "301");
            _Command.Items.Add("QUM2_MOTORFACE", "302");
            _Command.Items.Add("QUM2_MOTORRIGHTFOOT", "303");
            _Command.Items.Add("QUM2_MOTORRIGHTANKLE", "304");
            _Command.Items.Add("QUM2_MOTORRIGHTHAND", "305");
            _Command.Items.Add("QUM2_MOTORLEFTFOOT", "306");
            _Command.Items.Add("QUM2_MOTORLEFTANKLE", "307");
            _Command.Items.Add("QUM2_MOTORLEFTHAND", "308");
            _Command.Items.Add("QUM2_MOTORFACEREL", "309");
            _Command.Items.Add("Qum3_MotorTime", "400");
            _Command.Items.Add("Qum3_MotorInit", "401");
            _Command.Items.Add("Qum3_MotorFaceRel", "410");
            _Command.Items.Add("Qum3_MotorFootRel", "411");
            _Command.Items.Add("Qum3_MotorAnkleRel", "412");
            _Command.Items.Add("Qum3_MotorHandRel", "413");
            _Command.Items.Add("Qum3_MotorFaceAbs", "420");
            _Command.Items.Add("Qum3_MotorFootAbs", "421");
            _Command.Items.Add("Qum3_MotorAnkleAbs", "422");
            _Command.Items.Add("Qum3_MotorHandAbs", "423");
            _Command.Items.Add("Qum3_MotorFacePos", "430");
            _Command.Items.Add("Qum3_MotorFootPos", "431");
            _Command.Items.Add("Qum3_MotorAnklePos", "432");
            _Command.Items.Add("Qum3_MotorHandPos", "433");
            // Convert replaces each Qum4 code with a fixed multi-line sequence of motor steps, and
            // none of these codes takes any parameters from the caller.
            _Command.Items.Add("Qum4_LeftFootUp", "500");
            _Command.Items.Add("Qum4_RightFootUp", "501");
            _Command.Items.Add("Qum4_LeftFootAhead", "502");
            _Command.Items.Add("Qum4_RightFootAhead", "503");
            _Command.Items.Add("Qum4_FootDown", "504");
            _Command.Items.Add("Qum4_LeftSwing", "505");
            _Command.Items.Add("Qum4_RightSwing", "506");
            _Command.Items.Add("Qum4_Nobi", "507");
            _Command.Items.Add("Qum4_LeftFootBehind", "508");
            _Command.Items.Add("Qum4_RightFootBehind", "509");
            _Command.Items.Add("Qum4_LeftTurn", "510");
            _Command.Items.Add("Qum4_RightTurn", "511");

            // The colour table has only the keys R, B and G. Any other colour, or a missing colour
            // element, makes both LED branches return an empty string.
            _LedColor = new ParamConvertTable();
            _LedColor.Items.Add("R", "1");  // 赤
            _LedColor.Items.Add("B", "2");  // 青
            _LedColor.Items.Add("G", "3");  // 緑

            // The octave table maps "1" to "7" onto themselves, so it works purely as a whitelist.
            // An octave outside that set, such as "0" or "8", makes the note branch fail.
            _ToneOct = new ParamConvertTable();
            _ToneOct.Items.Add("1", "1");  // 音のオクターブ(1)
            _ToneOct.Items.Add("2", "2");  // 音のオクターブ(2)
            _ToneOct.Items.Add("3", "3");  // 音のオクターブ(3)
            _ToneOct.Items.Add("4", "4");  // 音のオクターブ(4)
            _ToneOct.Items.Add("5", "5");  // 音のオクターブ(5)
            _ToneOct.Items.Add("6", "6");  // 音のオクターブ(6)
            _ToneOct.Items.Add("7", "7");  // 音のオクターブ(7)

            // Scale names become two-digit, 1-based semitone indexes starting at ド, so ラ becomes
            // "10". The fixed width keeps the scale field two characters long.
            _ToneScale = new ParamConvertTable();
            _ToneScale.Items.Add("ド", "01");    // 音階ド
            _ToneScale.Items.Add("ド#", "02");   // 音階ド#
            _ToneScale.Items.Add("レ", "03");    // 音階レ
            _ToneScale.Items.Add("レ#", "04");   // 音階レ#
            _ToneScale.Items.Add("ミ", "05");    // 音階ミ
            _ToneScale.Items.Add("ファ", "06");  // 音階ファ
            _ToneScale.Items.Add("ファ#", "07"); // 音階ファ#
            _ToneScale.Items.Add("ソ", "08");    // 音階ソ
            _ToneScale.Items.Add("ソ#", "09");   // 音階ソ#
            _ToneScale.Items.Add("ラ", "10");    // 音階ラ
            _ToneScale.Items.Add("ラ#", "11");   // 音階ラ#
            _ToneScale.Items.Add("シ", "12");    // 音階シ

            // 音声合成（スピード）パラメータ変換テーブル
            _VoiceSpeed = new int[10] { 50, 70, 80, 90, 100, 125, 150, 175, 200, 225 };

            // サーボ位置パーツパラメータ変換テーブル
            _SvParts = new ParamConvertTable();
            // Four part tables follow. Each maps a different wording of the same body parts to the
            // PARTS_ constants rendered as decimal strings: "0" to "6" for single parts and "9"
            // for all parts. This first table serves the first-generation motor codes and the
            // fixed names that the 2xx branches pass in.
            _SvParts.Items.Add("すべて", MelvivexCmd.PARTS_ALL.ToString());  // サーボ位置パーツ
            _SvParts.Items.Add("左手", MelvivexCmd.PARTS_LEFT_HAND.ToString());  // サーボ位置パーツ
            _SvParts.Items.Add("右手", MelvivexCmd.PARTS_RIGHT_HAND.ToString());  // サーボ位置パーツ
            _SvParts.Items.Add("左つま先", MelvivexCmd.PARTS_LEFT_FOOT.ToString());  // サーボ位置パーツ
            _SvParts.Items.Add("右つま先", MelvivexCmd.PARTS_RIGHT_FOOT.ToString());  // サーボ位置パーツ
            _SvParts.Items.Add("左足うら", MelvivexCmd.PARTS_LEFT_ANKLE.ToString());  // サーボ位置パーツ
            _SvParts.Items.Add("右足うら", MelvivexCmd.PARTS_RIGHT_ANKLE.ToString());  // サーボ位置パーツ
            _SvParts.Items.Add("顔", MelvivexCmd.PARTS_FACE.ToString());  // サーボ位置パーツ

            // The QUM2 branches use this table, either with literal keys such as "みぎ足" or with the
            // part name received from the block.
            _SvParts2 = new ParamConvertTable();
            _SvParts2.Items.Add("すべて", MelvivexCmd.PARTS_ALL.ToString());  // サーボ位置パーツ
            _SvParts2.Items.Add("顔", MelvivexCmd.PARTS_FACE.ToString());  // サーボ位置パーツ
            _SvParts2.Items.Add("みぎ足", MelvivexCmd.PARTS_RIGHT_FOOT.ToString());  // サーボ位置パーツ
            _SvParts2.Items.Add("みぎ足首", MelvivexCmd.PARTS_RIGHT_ANKLE.ToString());  // サーボ位置パーツ
            _SvParts2.Items.Add("みぎ手", MelvivexCmd.PARTS_RIGHT_HAND.ToString());  // サーボ位置パーツ
            _SvParts2.Items.Add("ひだり足", MelvivexCmd.PARTS_LEFT_FOOT.ToString());  // サーボ位置パーツ
            _SvParts2.Items.Add("ひだり足首", MelvivexCmd.PARTS_LEFT_ANKLE.ToString());  // サーボ位置パーツ
            _SvParts2.Items.Add("ひだり手", MelvivexCmd.PARTS_LEFT_HAND.ToString());  // サーボ位置パーツ

            _Side2 = new ParamConvertTable();
            _Side2.Items.Add("みぎ", "1");
            _Side2.Items.Add("ひだり", "2");

            // サーボ角度パーツパラメータ変換テーブル
            _SvParts3 = new ParamConvertTable();
            // The Qum3 branches use this table. In it, the 足 names map to the ANKLE constants (右足
            // to "2", 左足 to "4") and the ふともも names map to the FOOT constants, and the Qum3 foot,
            // ankle and position branches resolve their parts through it.
            _SvParts3.Items.Add("ぜんぶ", MelvivexCmd.PARTS_ALL.ToString());  // サーボ位置パーツ
            _SvParts3.Items.Add("顔", MelvivexCmd.PARTS_FACE.ToString());  // サーボ位置パーツ
            _SvParts3.Items.Add("右ふともも", MelvivexCmd.PARTS_RIGHT_FOOT.ToString());  // サーボ位置パーツ
            _SvParts3.Items.Add("左ふともも", MelvivexCmd.PARTS_LEFT_FOOT.ToString());  // サーボ位置パーツ
            _SvParts3.Items.Add("右足", MelvivexCmd.PARTS_RIGHT_ANKLE.ToString());  // サーボ位置パーツ
            _SvParts3.Items.Add("左足", MelvivexCmd.PARTS_LEFT_ANKLE.ToString());  // サーボ位置パーツ
            _SvParts3.Items.Add("右うで", MelvivexCmd.PARTS_RIGHT_HAND.ToString());  // サーボ位置パーツ
            _SvParts3.Items.Add("左うで", MelvivexCmd.PARTS_LEFT_HAND.ToString());  // サーボ位置パーツ

            _Side3 = new ParamConvertTable();
            _Side3.Items.Add("右", "1");
            _Side3.Items.Add("左", "2");

            _Updown3 = new ParamConvertTable();
            _Updown3.Items.Add("上", "1");
            _Updown3.Items.Add("下", "2");

            // Only the lip and microphone start/end codes 143 and 144 read this table.
            _StartEnd = new ParamConvertTable();
            _StartEnd.Items.Add("はじめ", "1");
            _StartEnd.Items.Add("おわり", "2");

            // Only the home-edition LED path consults this table, and there a result of "2"
            // switches the output code to LED off.
            _LedOnOff = new ParamConvertTable();
            _LedOnOff.Items.Add("ON", "1");
            _LedOnOff.Items.Add("OFF", "2");

            // サーボ角度パーツパラメータ変換テーブル(スクエアパーツ)
            _SvParts4 = new ParamConvertTable();
            // Codes 132 and 300 try these short symbolic names as a second chance, only in the
            // home edition and only after the first part table has failed to match.
            _SvParts4.Items.Add("F", MelvivexCmd.PARTS_FACE.ToString());
            _SvParts4.Items.Add("H-L", MelvivexCmd.PARTS_LEFT_HAND.ToString());
            _SvParts4.Items.Add("H-R", MelvivexCmd.PARTS_RIGHT_HAND.ToString());
            _SvParts4.Items.Add("T-L", MelvivexCmd.PARTS_LEFT_FOOT.ToString());
            _SvParts4.Items.Add("T-R", MelvivexCmd.PARTS_RIGHT_FOOT.ToString());
            _SvParts4.Items.Add("A-R", MelvivexCmd.PARTS_RIGHT_ANKLE.ToString());
            _SvParts4.Items.Add("A-L", MelvivexCmd.PARTS_LEFT_ANKLE.ToString());
            _SvParts4.Items.Add("ALL", MelvivexCmd.PARTS_ALL.ToString());

            // Always returns true; no step here reports a failure.
            return (true);
        }

        /// <summary>
        /// Arduino命令文字列を取得
        /// </summary>
        /// <param name="scratch_cmd"></param>
        /// <returns></returns>
        private string GetArduinoCommand(string scratch_cmd)
        {
            // The empty string doubles as the "unknown command" result that Convert checks for
            // right after the lookup.
            string cmd_str = string.Empty;
            string key = scratch_cmd;

            // Arduino命令文字列変換テーブルなし
            if (_Command.Items.ContainsKey(key) == false)
            {
                // An unknown block name returns an empty string instead of throwing, so Convert
                // can log the raw elements and give up.
                return (cmd_str);
            }
            cmd_str = _Command.Items[key];

            return (cmd_str);
        }

        /// <summary>
        /// Scratch拡張機能呼び出し時のソースのコマンドからArduinoに送信する文字列に変換する
        /// </summary>
        /// <param name="cmd_param"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        private string ConvertParam(string cmd_param, ParamConvertTable table)
        {
            // A null argument is treated like an unknown key and yields an empty string, which
            // most callers treat as a reason to abandon the whole conversion.
            if (cmd_param == null)
            {
                return (string.Empty);
            }

            // The lookup uses the table's own key comparison and does no trimming or normalising
            // here, so " R" or a different spelling of a part name does not match.
            if (table.Items.ContainsKey(cmd_param) == false)
            {
                return (string.Empty);
            }

            return (table.Items[cmd_param]);
        }

        /// <summary>
        /// 一秒間に可動する角度を求める
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        private int GetSpeed(double v)
        {
            // 最小速度
            if (v < 0.5)
            {
                // Values below 0.5, including zero and negative input, become 0.5, so the smallest
                // result is 500.
                v = 0.5;
            }
            // 最大速度
            if (v > 5.0)
            {
                // The cap makes 5000 the largest result, which fits the four-digit fields the
                // callers format. For example, 2.5 gives 2500, 7 gives 5000 and 0.2 gives 500.
                v = 5.0;
            }
            // 一秒当たりの移動速度を求めて１０００倍する
            return (int)(v * 1000.0);
        }

        /// <summary>
        /// Scratch拡張機能呼び出し時のソースのコマンドからArduinoに送信する文字列に変換する
        /// </summary>
        /// <param name="cmd_params"></param>
        /// <returns></returns>
        public string Convert(string[] cmd_params)
        {
            // There are up to eight formatted argument slots. Empty slots are skipped when the
            // output line is assembled, so each branch fills only the slots its command needs.
            string cmd_str = string.Empty;
            string arduino_cmd = string.Empty;
            string arg1 = string.Empty;
            string arg2 = string.Empty;
            string arg3 = string.Empty;
            string arg4 = string.Empty;
            string arg5 = string.Empty;
            string arg6 = string.Empty;
            string arg7 = string.Empty;
            string arg8 = string.Empty;
            // Every branch reuses these parse buffers, and int_buf often passes through several
            // steps (parse, clamp, mirror) before it is formatted.
            double num_buf = 0.0;
            int int_buf = 0;

            // 同時に送信するかどうか
            // 下記以外は、接続ポートを１つにして使用する場合は、シリアル通信を初期化する必要があるため
            // パルス長が終了するまで待つ必要がある
            // 接続ポートを複数使用する場合や、LED、音を出すものだけなら、待たずに送信しても良い
            if (AllWaitBlock == true)
            {
                // WaitBlock starts each call equal to AllWaitBlock; later, only the reset branch
                // and the motor start branch override it.
                WaitBlock = true;
            }
            else
            {
                WaitBlock = false;
            }

            // Arduinoに送信する値を作成
            arduino_cmd = GetArduinoCommand(cmd_params[0]);
            // 変換された命令文字列にコピー
            string arduino_cmd_changed = arduino_cmd;

            // コマンドの引数をコピー
            string[] argcpy = new string[cmd_params.Length];
            // With AllWaitBlock set and any code other than reset, the element at index 1 is
            // dropped and later elements shift down by one. For example,
            // {"QUM_LEDON","x","R","ON"} becomes {"QUM_LEDON","R","ON",null}. The last slot stays
            // null: ConvertParam returns empty for it and int.TryParse or double.TryParse fail on
            // it. Every index read below refers to argcpy, not to the incoming array, and the code
            // was already looked up from the unshifted element 0.
            if ((AllWaitBlock == true) && (arduino_cmd != "999"))
            {
                argcpy[0] = cmd_params[0];
                for (int i = 2; i < cmd_params.Length; i++)
                {
                    argcpy[i - 1] = cmd_params[i];
                }
            }
            else
            {
                // Without AllWaitBlock, the elements are copied one to one.
                for (int i = 0; i < cmd_params.Length; i++)
                {
                    argcpy[i] = cmd_params[i];
                }
            }

            // 命令ではない文字列が渡されてきた場合は送信する文字列を返さない
            if (arduino_cmd == string.Empty)
            {
                // The elements, possibly shifted, are joined with commas only for the error log,
                // and a null slot appends nothing.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (string param in argcpy)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append(param);
                }
                Program.ErrorLog("Convert", "Can not convert Arduino command: \"{0}\"", sb.ToString());
                // An unknown block name returns the same empty string as a bad argument would;
                // only the log entry tells the two cases apart.
                return (cmd_str);
            }

            // リセット
            if (arduino_cmd == "999")
            {
                // Reset never blocks, even when AllWaitBlock is set, and it carries no arguments,
                // so its output is exactly "#999\r".
                WaitBlock = false;
            }
            // LED
            else if (arduino_cmd == "100")
            {
                // 家庭用以外
                if (MelvivexMain.Instance.Edition != MelvivexMain.MelvivexEdition.Home)
                {
                    // LEDの色
                    arg1 = ConvertParam(argcpy[1], _LedColor);
                    // Other editions validate only the colour. Any ON/OFF element is ignored and
                    // the code stays 100, so {"QUM_LEDON","G"} gives "#100,3\r".
                    if (arg1 == string.Empty)
                    {
                        return (string.Empty);
                    }
                }
                // 家庭用
                else
                {
                    // LEDの色
                    arg1 = ConvertParam(argcpy[1], _LedColor);
                    if (arg1 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    // バージョンチェック
                    Utility.VersionCheck vcheck = new Utility.VersionCheck(new Utility.VersionData(System.Windows.Forms.Application.ProductVersion), new Utility.VersionData("3.0.4.8"));
                    // バージョンが3.0.4.8より後のバージョンならArduino側で対応しているのでチェックしない
                    if ((vcheck.Check() != Utility.VersionCheck.CheckResult.NewerB))
                    {
                        // LEDのON/OFF
                        arg2 = ConvertParam(argcpy[2], _LedOnOff);
                        // LED_OFFにArduinoコマンドを変更する
                        if (arg2 == "2")
                        {
                            // OFF ("2") switches the line to the LED-off code and keeps both the
                            // colour and the on/off field, so R with OFF gives "#101,1,2\r". ON
                            // keeps code 100. An unrecognised value also keeps 100 but leaves arg2
                            // empty, so that line carries only the colour.
                            arduino_cmd = "101";
                        }
                        else
                        {
                            arduino_cmd = "100";
                        }
                        // Arduinoコマンド置き換え
                        arduino_cmd_changed = arduino_cmd;
                    }
                }
            }
            else if (arduino_cmd == "101")
            {
                // LEDの色
                arg1 = ConvertParam(argcpy[1], _LedColor);
                // The LED-off code gets the same colour validation as LED on, and any further
                // elements are ignored.
                if (arg1 == string.Empty)
                {
                    return (string.Empty);
                }
            }
            // 音
            else if (arduino_cmd == "110")
            {
                // 音長
                if (int.TryParse(argcpy[1], out int_buf) == false)
                {
                    // The first value must be an integer and is zero-padded to at least five
                    // digits, so 440 becomes "00440"; no range check is applied. An array too
                    // short to hold elements 1 and 2 throws IndexOutOfRangeException instead of
                    // returning empty.
                    return (string.Empty);
                }
                arg1 = string.Format("{0:D5}", int_buf);
                if (arg1 == string.Empty)
                {
                    return (string.Empty);
                }
                // 音程
                if (double.TryParse(argcpy[2], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // Seconds become whole milliseconds by truncation: 0.25 gives "0250" and 1.2345
                // gives "1234". Values of ten seconds or more produce five or more digits, because
                // D4 only sets a minimum width.
                int_buf = (int)(num_buf * 1000.0);
                arg2 = string.Format("{0:D4}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
            }
            else if (arduino_cmd == "111")
            {
                // 音のオクターブ
                arg1 = ConvertParam(argcpy[1], _ToneOct);
                // Octave, scale and length must all be valid. For example, 4, ラ and 0.5 give
                // "#111,4,10,0500\r".
                if (arg1 == string.Empty)
                {
                    return (string.Empty);
                }
                // 音階
                arg2 = ConvertParam(argcpy[2], _ToneScale);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // 音長
                if (double.TryParse(argcpy[3], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // The length uses the same truncating seconds-to-milliseconds step as code 110.
                int_buf = (int)(num_buf * 1000.0);
                arg3 = string.Format("{0:D4}", int_buf);
                if (arg3 == string.Empty)
                {
                    return (string.Empty);
                }
            }
            // 音声合成（スピード）
            else if (arduino_cmd == "120")
            {
                // スピード
                if (int.TryParse(argcpy[1], out int_buf) == false)
                {
                    // A non-integer level is rejected, but integers outside 1 to 10 are clamped
                    // rather than rejected, so 0 behaves like 1 and 15 behaves like 10.
                    return (string.Empty);
                }
                // 最小値取得
                if (int_buf < 1)
                {
                    int_buf = 1;
                }
                // 最大値取得
                if (int_buf > 10)
                {
                    int_buf = 10;
                }
                // パラメータ変換
                int_buf = _VoiceSpeed[int_buf - 1];
                // The clamped level indexes _VoiceSpeed from 1: level 1 gives 50, sent as "050";
                // level 5 gives 100; level 10 gives 225.
                arg1 = string.Format("{0:D3}", int_buf);
                if (arg1 == string.Empty)
                {
                    return (string.Empty);
                }
            }
            // 音声合成（会話）
            else if (arduino_cmd == "121")
            {
                // Shift_JISにエンコーディング
                System.Text.Encoding utf8 = System.Text.Encoding.UTF8;
                System.Text.Encoding sjis = System.Text.Encoding.GetEncoding("Shift_JIS");

                // The text round-trips through Shift_JIS bytes, so characters that encoding cannot
                // represent are replaced by its fallback character, and the result is then
                // lower-cased. A null text element throws inside GetBytes instead of returning
                // empty.
                arg1 = sjis.GetString(System.Text.Encoding.Convert(utf8, sjis, utf8.GetBytes(argcpy[1]))).ToLower();
                if (arg1 == string.Empty)
                {
                    return (string.Empty);
                }
                // The limit counts characters after conversion. Text of 41 or more characters
                // makes the whole conversion fail instead of being truncated.
                if (40 < arg1.Length)
                {
                    return (string.Empty);
                }
                Program.InfoLog("Convert", "VoiceTalk [{0}]", arg1);
            }
            // モータトルクオン
            // モータトルクオフ
            else if ((arduino_cmd == "130") || (arduino_cmd == "131"))
            {
            }
            // モータサーボ角度
            else if (arduino_cmd == "132")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam(argcpy[1], _SvParts);
                // A name missing from the first part table is retried in the short symbolic table
                // only in the home edition; other editions fail immediately.
                if (arg1 == string.Empty)
                {
                    // 家庭用以外
                    if (MelvivexMain.Instance.Edition != MelvivexMain.MelvivexEdition.Home)
                    {
                        return (string.Empty);
                    }
                    else
                    {
                        arg1 = ConvertParam(argcpy[1], _SvParts4);
                        if (arg1 == string.Empty)
                        {
                            return (string.Empty);
                        }
                    }
                }
                // 角度を取得
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // 以下のパーツは角度に制限をつける
                bool isLimitAngle = false;
                // Codes not listed here, the hands (0 and 6) and the face (3), skip the limit and
                // accept any parsed integer, negative ones included.
                switch (arg1)
                {
                    case "1":   // 右足
                    case "2":   // 右足首
                    case "4":   // 左足首
                    case "5":   // 左足
                    case "9":   // ぜんぶ
                        isLimitAngle = true;
                        break;
                }
                // 角度に制限をつける
                switch (isLimitAngle)
                {
                    case true:
                        // Limited parts accept 60 to 120 inclusive and reject anything else
                        // instead of clamping it: ("右つま先", 130) returns empty, while ("顔", 150)
                        // gives "#132,3,150\r".
                        if ((int_buf < 60) || (120 < int_buf))
                        {
                            return (string.Empty);
                        }
                        break;
                }
                // D3 pads to at least three digits, so 75 becomes "075" and a negative value keeps
                // its minus sign, as in "-005".
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
            }
            // モータサーボ角度(相対値)
            else if (arduino_cmd == "137")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam(argcpy[1], _SvParts);
                if (arg1 == string.Empty)
                {
                    return (string.Empty);
                }
                // 角度を取得
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // マイナス値
                if (int_buf < 0)
                {
                    // The sign is always written explicitly, so -15 becomes "-015" and 20 becomes
                    // "+020". No clamping is done, so magnitudes of 1000 or more grow beyond three
                    // digits.
                    arg2 = string.Format("-{0:D3}", -int_buf);
                }
                // プラス値
                else
                {
                    arg2 = string.Format("+{0:D3}", int_buf);
                }
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
            }
            // モータサーボ時間
            else if (arduino_cmd == "133")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam(argcpy[1], _SvParts);
                if (arg1 == string.Empty)
                {
                    return (string.Empty);
                }
                // 時間を取得
                if (double.TryParse(argcpy[2], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // The time arrives in seconds and is sent in milliseconds, so 1.5 seconds on part
                // "顔" gives "#133,3,1500\r".
                int_buf = (int)(num_buf * 1000.0);
                arg2 = string.Format("{0:D4}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
            }
            // モータリップ
            // モータマイク
            else if ((arduino_cmd == "140")
                || (arduino_cmd == "141"))
            {
            }
            // モータリップスタート
            // モータマイクスタート
            else if ((arduino_cmd == "143")
                || (arduino_cmd == "144"))
            {
                // はじめ・おわり
                arg1 = ConvertParam(argcpy[1], _StartEnd);
                // Both the lip code 143 and the microphone code 144 require はじめ or おわり; any other
                // value yields an empty string.
                if (arg1 == string.Empty)
                {
                    return (string.Empty);
                }
            }
            // モータスタート
            else if (arduino_cmd == "134")
            {
                // Motor start is the one command that always requests blocking, whatever
                // AllWaitBlock holds.
                WaitBlock = true;
            }
            // モータ角度取得
            else if (arduino_cmd == "135")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam(argcpy[1], _SvParts);
                // Only the part is sent, for example "#135,0\r" for the right hand.
                if (arg1 == string.Empty)
                {
                    return (string.Empty);
                }
            }

            // モータパワー
            else if (arduino_cmd == "200")
            {
                // Any value other than the exact string "ON" turns the motors off, and the off
                // code then waits a second before Convert returns.
                if (argcpy[1] == "ON")
                {
                    arduino_cmd_changed = "130";
                }
                else
                {
                    arduino_cmd_changed = "131";
                }
            }
            // モータ全部一緒時間
            else if (arduino_cmd == "201")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("すべて", _SvParts);
                // 時間を取得
                if (double.TryParse(argcpy[1], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // This works like code 133 for all parts at once: 2 seconds gives "#133,9,2000\r".
                int_buf = (int)(num_buf * 1000.0);
                arg2 = string.Format("{0:D4}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "133";
            }
            // モータ顔初期化
            else if (arduino_cmd == "210")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("顔", _SvParts);
                // Face initialisation needs no arguments and always produces "#132,3,090\r".
                int_buf = 90;
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                arduino_cmd_changed = "132";
            }
            // モータ顔
            else if (arduino_cmd == "211")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("顔", _SvParts);
                // 角度を取得
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    // The angle comes from element 2 and the direction from element 1, so at least
                    // three elements are required.
                    return (string.Empty);
                }
                // 向きを求める
                if (int_buf > 90)
                {
                    int_buf = 90;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // The angle, already clamped to 0–90, is placed around a 90-degree centre: "左"
                // adds it and any other direction subtracts it. So ("左", 30) gives 120 and ("右",
                // 30) gives 60, and an input of 200 behaves like 90.
                switch (argcpy[1])
                {
                    case "左":
                        int_buf = int_buf + 90;
                        break;
                    default:
                        int_buf = 90 - int_buf;
                        break;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "132";
            }
            // モータ顔時間
            else if (arduino_cmd == "212")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("顔", _SvParts);
                // 時間を取得
                if (double.TryParse(argcpy[1], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // The face time uses the same seconds-to-milliseconds conversion as code 133,
                // always for part 3.
                int_buf = (int)(num_buf * 1000.0);
                arg2 = string.Format("{0:D4}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "133";
            }
            // モータ手初期化
            else if (arduino_cmd == "220")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                if (argcpy[1] == "左")
                {
                    // The two hands rest at opposite extremes, left at 180 and right at 0, so the
                    // left output is "#132,6,180\r" and any other side gives "#132,0,000\r".
                    arg1 = ConvertParam("左手", _SvParts);
                    int_buf = 180;
                }
                else
                {
                    arg1 = ConvertParam("右手", _SvParts);
                    int_buf = 0;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "132";
            }
            // モータ手
            else if (arduino_cmd == "221")
            {
                // 角度を取得
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // 向きを求める
                if (int_buf > 180)
                {
                    int_buf = 180;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 動くパーツを取得(サーボ位置パーツ)
                switch (argcpy[1])
                {
                    // After clamping to 0–180, the left hand is mirrored around 180, so 30 becomes
                    // 150 for "左", while any other side sends 30 to the right hand. This matches
                    // the 0 and 180 rest positions set by code 220.
                    case "左":
                        arg1 = ConvertParam("左手", _SvParts);
                        int_buf = 180 - int_buf;
                        break;
                    default:
                        arg1 = ConvertParam("右手", _SvParts);
                        break;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "132";
            }
            // モータ手時間
            else if (arduino_cmd == "222")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                switch (argcpy[1])
                {
                    // Any side other than "左" selects the right hand, and element 2 holds the time
                    // in seconds.
                    case "左":
                        arg1 = ConvertParam("左手", _SvParts);
                        break;
                    default:
                        arg1 = ConvertParam("右手", _SvParts);
                        break;
                }
                // 時間を取得
                if (double.TryParse(argcpy[2], out num_buf) == false)
                {
                    return (string.Empty);
                }
                int_buf = (int)(num_buf * 1000.0);
                arg2 = string.Format("{0:D4}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "133";
            }
            // モータ足裏初期化
            else if (arduino_cmd == "230")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                switch (argcpy[1])
                {
                    // Both soles rest at 90, the centre of the mirrored range that code 231 uses.
                    case "左":
                        arg1 = ConvertParam("左足うら", _SvParts);
                        break;
                    default:
                        arg1 = ConvertParam("右足うら", _SvParts);
                        break;
                }
                int_buf = 90;
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "132";
            }
            // モータ足裏
            else if (arduino_cmd == "231")
            {
                // 角度を取得
                if (int.TryParse(argcpy[3], out int_buf) == false)
                {
                    // Codes 231 and 241 read side, direction and angle from elements 1 to 3, so a
                    // shorter array throws IndexOutOfRangeException when element 3 is read.
                    return (string.Empty);
                }
                // 向きを求める
                if (int_buf > 90)
                {
                    int_buf = 90;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 動くパーツを取得(サーボ位置パーツ)
                switch (argcpy[1])
                {
                    // The clamped 0–90 angle is turned into a servo angle around 90, mirrored
                    // between the sides. On the left, "外" subtracts and any other value adds; on
                    // the right it is the reverse. For 30 degrees, left 外 gives 60 and right 外
                    // gives 120.
                    case "左":
                        arg1 = ConvertParam("左足うら", _SvParts);
                        switch (argcpy[2])
                        {
                            case "外":
                                int_buf = 90 - int_buf;
                                break;
                            default:
                                int_buf = int_buf + 90;
                                break;
                        }
                        break;
                    default:
                        arg1 = ConvertParam("右足うら", _SvParts);
                        switch (argcpy[2])
                        {
                            case "外":
                                int_buf = int_buf + 90;
                                break;
                            default:
                                int_buf = 90 - int_buf;
                                break;
                        }
                        break;
                }
                // A second clamp narrows the result to 20–160, so a 90-degree input becomes 20 or
                // 160 instead of 0 or 180.
                if (int_buf > 160)
                {
                    int_buf = 160;
                }
                if (int_buf < 20)
                {
                    int_buf = 20;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "132";
            }
            // モータ足裏時間
            else if (arduino_cmd == "232")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                switch (argcpy[1])
                {
                    // Sole time: as in the other time codes, element 2 holds seconds and is
                    // truncated to milliseconds.
                    case "左":
                        arg1 = ConvertParam("左足うら", _SvParts);
                        break;
                    default:
                        arg1 = ConvertParam("右足うら", _SvParts);
                        break;
                }
                // 時間を取得
                if (double.TryParse(argcpy[2], out num_buf) == false)
                {
                    return (string.Empty);
                }
                int_buf = (int)(num_buf * 1000.0);
                arg2 = string.Format("{0:D4}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "133";
            }
            // モータつま先初期化
            else if (arduino_cmd == "240")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                switch (argcpy[1])
                {
                    // The toes also start at 90, for part 5 on the left and part 1 otherwise.
                    case "左":
                        arg1 = ConvertParam("左つま先", _SvParts);
                        break;
                    default:
                        arg1 = ConvertParam("右つま先", _SvParts);
                        break;
                }
                int_buf = 90;
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "132";
            }
            // モータつま先
            else if (arduino_cmd == "241")
            {
                // 角度を取得
                if (int.TryParse(argcpy[3], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // 向きを求める
                if (int_buf > 90)
                {
                    int_buf = 90;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 動くパーツを取得(サーボ位置パーツ)
                switch (argcpy[1])
                {
                    // The same mirroring and 20–160 clamp as sole code 231 apply here, to the toe
                    // servos 5 and 1.
                    case "左":
                        arg1 = ConvertParam("左つま先", _SvParts);
                        switch (argcpy[2])
                        {
                            case "外":
                                int_buf = 90 - int_buf;
                                break;
                            default:
                                int_buf = int_buf + 90;
                                break;
                        }
                        break;
                    default:
                        arg1 = ConvertParam("右つま先", _SvParts);
                        switch (argcpy[2])
                        {
                            case "外":
                                int_buf = int_buf + 90;
                                break;
                            default:
                                int_buf = 90 - int_buf;
                                break;
                        }
                        break;
                }
                // With the right toe and a value other than 外, 50 gives 90 - 50 = 40 and passes
                // unchanged, while 80 gives 10 and is raised to 20.
                if (int_buf > 160)
                {
                    int_buf = 160;
                }
                if (int_buf < 20)
                {
                    int_buf = 20;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "132";
            }
            // モータ足裏つま先時間
            else if (arduino_cmd == "242")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                switch (argcpy[1])
                {
                    // Toe time is converted exactly as for code 232, with element 2 in seconds.
                    case "左":
                        arg1 = ConvertParam("左つま先", _SvParts);
                        break;
                    default:
                        arg1 = ConvertParam("右つま先", _SvParts);
                        break;
                }
                // 時間を取得
                if (double.TryParse(argcpy[2], out num_buf) == false)
                {
                    return (string.Empty);
                }
                int_buf = (int)(num_buf * 1000.0);
                arg2 = string.Format("{0:D4}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "133";
            }

            // モータ角速度2
            else if (arduino_cmd == "300")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam(argcpy[1], _SvParts2);
                // The QUM2 part names are tried first, and only the home edition falls back to the
                // short symbolic names.
                if (arg1 == string.Empty)
                {
                    // 家庭用以外
                    if (MelvivexMain.Instance.Edition != MelvivexMain.MelvivexEdition.Home)
                    {
                        return (string.Empty);
                    }
                    else
                    {
                        arg1 = ConvertParam(argcpy[1], _SvParts4);
                        if (arg1 == string.Empty)
                        {
                            return (string.Empty);
                        }
                    }
                }
                // スピードを求める
                if (double.TryParse(argcpy[2], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // Element 2 is a speed from 1 to 100, clamped rather than rejected, and it is
                // turned into the inverse value 10000 / speed for code 133. So 50 gives "0200",
                // 100 gives "0100" and 1 gives "10000".
                if (num_buf < 1.0)
                {
                    num_buf = 1;
                }
                if (num_buf > 100.0)
                {
                    num_buf = 100;
                }
                // The integer cast truncates, so a speed of 3 gives 3333.
                int_buf = (int)(10000.0 / num_buf);
                arg2 = string.Format("{0:D4}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "133";
            }
            // モータ角度初期化2
            else if (arduino_cmd == "301")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam(argcpy[1], _SvParts2);
                if (argcpy[1] == "すべて")
                {
                    // Seven fixed angles, 0, then five 90s, then 180, are sent on one line under
                    // code 136 with no part field, giving "#136,000,090,090,090,090,090,180\r".
                    // Reading index i as part number i puts the right hand (0) at 0 and the left
                    // hand (6) at 180, as code 220 does.
                    int[] angle = { 0, 90, 90, 90, 90, 90, 180 };
                    arg1 = string.Format("{0:D3}", angle[0]);
                    if (arg1 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    arg2 = string.Format("{0:D3}", angle[1]);
                    if (arg2 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    arg3 = string.Format("{0:D3}", angle[2]);
                    if (arg3 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    arg4 = string.Format("{0:D3}", angle[3]);
                    if (arg4 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    arg5 = string.Format("{0:D3}", angle[4]);
                    if (arg5 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    arg6 = string.Format("{0:D3}", angle[5]);
                    if (arg6 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    arg7 = string.Format("{0:D3}", angle[6]);
                    if (arg7 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    // Arduinoコマンド置き換え
                    arduino_cmd_changed = "136";
                }
                else
                {
                    // For a single part, the QUM2 name selects a fixed rest angle, and code 132 is
                    // sent with that part and angle.
                    arg1 = ConvertParam(argcpy[1], _SvParts2);
                    // 向きを求める
                    if (argcpy[1] == "顔")
                    {
                        int_buf = 90;
                    }
                    else if (argcpy[1] == "みぎ足")
                    {
                        int_buf = 90;
                    }
                    else if (argcpy[1] == "みぎ足首")
                    {
                        int_buf = 90;
                    }
                    if (argcpy[1] == "みぎ手")
                    {
                        int_buf = 0;
                    }
                    else if (argcpy[1] == "ひだり足")
                    {
                        int_buf = 90;
                    }
                    else if (argcpy[1] == "ひだり足首")
                    {
                        int_buf = 90;
                    }
                    else if (argcpy[1] == "ひだり手")
                    {
                        int_buf = 180;
                    }
                    arg2 = string.Format("{0:D3}", int_buf);
                    if (arg2 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    // Arduinoコマンド置き換え
                    arduino_cmd_changed = "132";
                }
            }
            // モータ顔角度2
            else if (arduino_cmd == "302")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("顔", _SvParts2);
                // 角度を求める
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    return (string.Empty);
                }
                if (int_buf > 90)
                {
                    int_buf = 90;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                switch (argcpy[1])
                {
                    // After clamping to 0–90, "ひだり" adds the angle to 90 and any other direction
                    // subtracts it, so ("ひだり", 45) gives 135.
                    case "ひだり":
                        int_buf = int_buf + 90;
                        break;
                    default:
                        int_buf = 90 - int_buf;
                        break;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "132";
            }
            // モータ顔角度2(相対値)
            else if (arduino_cmd == "309")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("顔", _SvParts2);
                // 角度を求める
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // The relative face move accepts 0–180 and sends it signed through code 137. "ひだり"
                // keeps it positive and any other direction negates it, so ("みぎ", 30) gives
                // "#137,3,-030\r".
                if (int_buf > 180)
                {
                    int_buf = 180;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                switch (argcpy[1])
                {
                    case "ひだり":
                        break;
                    default:
                        int_buf = -int_buf;
                        break;
                }
                // マイナス値
                if (int_buf < 0)
                {
                    arg2 = string.Format("-{0:D3}", -int_buf);
                }
                // プラス値
                else
                {
                    arg2 = string.Format("+{0:D3}", int_buf);
                }
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "137";
            }
            // モータみぎあし角度2
            else if (arduino_cmd == "303")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("みぎ足", _SvParts2);
                // 角度を求める
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // The leg swing is clamped to 0–40 and placed around 90: "みぎ" adds and anything
                // else subtracts. So ("みぎ", 25) gives "#132,1,115\r", and a request of 60 behaves
                // like 40.
                if (int_buf > 40)
                {
                    int_buf = 40;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                switch (argcpy[1])
                {
                    case "みぎ":
                        int_buf = int_buf + 90;
                        break;
                    default:
                        int_buf = 90 - int_buf;
                        break;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "132";
            }
            // モータみぎ足首角度2
            else if (arduino_cmd == "304")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("みぎ足首", _SvParts2);
                // 角度を求める
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // Ankles get a tighter 0–30 range with the same placement rule, so the sent angle
                // stays between 60 and 120 for part 2.
                if (int_buf > 30)
                {
                    int_buf = 30;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                switch (argcpy[1])
                {
                    case "みぎ":
                        int_buf = int_buf + 90;
                        break;
                    default:
                        int_buf = 90 - int_buf;
                        break;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "132";
            }
            // モータみぎ手角度2
            else if (arduino_cmd == "305")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("みぎ手", _SvParts2);
                // 角度を求める
                if (int.TryParse(argcpy[1], out int_buf) == false)
                {
                    // Here the angle is element 1, since there is no direction element. It is
                    // clamped to 0–180 and sent unchanged for part 0.
                    return (string.Empty);
                }
                if (int_buf > 180)
                {
                    int_buf = 180;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "132";
            }
            // モータひだりあし角度2
            else if (arduino_cmd == "306")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("ひだり足", _SvParts2);
                // 角度を求める
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // The same 0–40 clamp and "みぎ" rule as the right leg apply here, to part 5.
                if (int_buf > 40)
                {
                    int_buf = 40;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                switch (argcpy[1])
                {
                    case "みぎ":
                        int_buf = int_buf + 90;
                        break;
                    default:
                        int_buf = 90 - int_buf;
                        break;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "132";
            }
            // モータひだり足首角度2
            else if (arduino_cmd == "307")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("ひだり足首", _SvParts2);
                // 角度を求める
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // The same 0–30 ankle range applies to part 4, so the sent angle stays between 60
                // and 120.
                if (int_buf > 30)
                {
                    int_buf = 30;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                switch (argcpy[1])
                {
                    case "みぎ":
                        int_buf = int_buf + 90;
                        break;
                    default:
                        int_buf = 90 - int_buf;
                        break;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "132";
            }
            // モータひだり手角度2
            else if (arduino_cmd == "308")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("ひだり手", _SvParts2);
                // 角度を取得
                if (int.TryParse(argcpy[1], out int_buf) == false)
                {
                    return (string.Empty);
                }
                if (int_buf > 180)
                {
                    int_buf = 180;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 方向に合わせて角度を求める
                int_buf = 180 - int_buf;
                // The left hand's angle is mirrored after clamping, so an input of 30 reaches part
                // 6 as 150, consistent with the 180 rest angle that code 220 sets for that hand.
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "132";
            }


            // モータ全部一緒時間3
            else if (arduino_cmd == "400")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam(argcpy[1], _SvParts3);
                // 時間を取得
                if (double.TryParse(argcpy[2], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // スピードを求める
                arg2 = string.Format("{0:D4}", GetSpeed(num_buf));
                // Element 2 goes through GetSpeed rather than a plain multiplication, so it is
                // limited to 0.5–5 before scaling by 1000: ("ぜんぶ", 3) gives "#133,9,3000\r" and 8
                // gives 5000.
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "133";
            }
            // モータ角度初期化3
            else if (arduino_cmd == "401")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam(argcpy[1], _SvParts3);
                if (argcpy[1] == "ぜんぶ")
                {
                    // For "ぜんぶ", seven fixed angles and a speed are sent under code 151; with 2
                    // seconds the line is "#151,000,090,090,090,090,090,180,2000\r".
                    int[] angle = { 0, 90, 90, 90, 90, 90, 180 };
                    arg1 = string.Format("{0:D3}", angle[0]);
                    if (arg1 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    arg2 = string.Format("{0:D3}", angle[1]);
                    if (arg2 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    arg3 = string.Format("{0:D3}", angle[2]);
                    if (arg3 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    arg4 = string.Format("{0:D3}", angle[3]);
                    if (arg4 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    arg5 = string.Format("{0:D3}", angle[4]);
                    if (arg5 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    arg6 = string.Format("{0:D3}", angle[5]);
                    if (arg6 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    arg7 = string.Format("{0:D3}", angle[6]);
                    if (arg7 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    // 時間を取得
                    if (double.TryParse(argcpy[2], out num_buf) == false)
                    {
                        return (string.Empty);
                    }
                    arg8 = string.Format("{0:D4}", GetSpeed(num_buf));
                    if (arg8 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    // Arduinoコマンド置き換え
                    arduino_cmd_changed = "151";
                }
                else
                {
                    arg1 = ConvertParam(argcpy[1], _SvParts3);
                    // 向きを求める
                    int_buf = 90;
                    // Single parts get a rest angle chosen by the resolved part code: "0" gives 0,
                    // "6" gives 180 and every other code gives 90. A GetSpeed field follows under
                    // code 150, so the face with 1 second gives "#150,3,090,1000\r".
                    switch (arg1)
                    {
                        // 右うで
                        case "0":
                            int_buf = 0;
                            break;
                        // 左うで
                        case "6":
                            int_buf = 180;
                            break;
                    }
                    arg2 = string.Format("{0:D3}", int_buf);
                    if (arg2 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    // 時間を取得
                    if (double.TryParse(argcpy[2], out num_buf) == false)
                    {
                        return (string.Empty);
                    }
                    arg3 = string.Format("{0:D4}", GetSpeed(num_buf));
                    if (arg3 == string.Empty)
                    {
                        return (string.Empty);
                    }
                    // Arduinoコマンド置き換え
                    arduino_cmd_changed = "150";
                }
            }
            // モータ顔角度3
            else if (arduino_cmd == "410")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("顔", _SvParts3);
                // 角度を求める
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // The relative face move clamps to 0–180, negates for any direction other than
                // "左", and adds a third GetSpeed field under code 152: ("右", 20, 1.5) gives
                // "#152,3,-020,1500\r".
                if (int_buf > 180)
                {
                    int_buf = 180;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                if (argcpy[1] != "左")
                {
                    int_buf = -int_buf;
                }
                // マイナス値
                if (int_buf < 0)
                {
                    arg2 = string.Format("-{0:D3}", -int_buf);
                }
                // プラス値
                else
                {
                    arg2 = string.Format("+{0:D3}", int_buf);
                }
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // 時間を取得
                if (double.TryParse(argcpy[3], out num_buf) == false)
                {
                    return (string.Empty);
                }
                arg3 = string.Format("{0:D4}", GetSpeed(num_buf));
                if (arg3 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "152";
            }
            // モータ足角度3
            else if (arduino_cmd == "411")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                switch (argcpy[1])
                {
                    // Left or right picks part 4 or 2 through the Qum3 table, and elements 2, 3
                    // and 4 hold direction, angle and time, so five elements are needed.
                    case "左":
                        arg1 = ConvertParam("左足", _SvParts3);
                        break;
                    default:
                        arg1 = ConvertParam("右足", _SvParts3);
                        break;
                }
                // 角度を求める
                if (int.TryParse(argcpy[3], out int_buf) == false)
                {
                    return (string.Empty);
                }
                if (int_buf > 180)
                {
                    int_buf = 180;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                switch (argcpy[2])
                {
                    // Only "左" makes the move negative; any other direction keeps it positive.
                    case "左":
                        int_buf = -int_buf;
                        break;
                }
                // マイナス値
                if (int_buf < 0)
                {
                    arg2 = string.Format("-{0:D3}", -int_buf);
                }
                // プラス値
                else
                {
                    arg2 = string.Format("+{0:D3}", int_buf);
                }
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // 時間を取得
                if (double.TryParse(argcpy[4], out num_buf) == false)
                {
                    return (string.Empty);
                }
                arg3 = string.Format("{0:D4}", GetSpeed(num_buf));
                if (arg3 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "152";
            }
            // モータ足首角度3
            else if (arduino_cmd == "412")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                switch (argcpy[1])
                {
                    // This uses the same part choice (4 or 2) and the same element layout as code
                    // 411.
                    case "左":
                        arg1 = ConvertParam("左足", _SvParts3);
                        break;
                    default:
                        arg1 = ConvertParam("右足", _SvParts3);
                        break;
                }
                // 角度を求める
                if (int.TryParse(argcpy[3], out int_buf) == false)
                {
                    return (string.Empty);
                }
                if (int_buf > 180)
                {
                    int_buf = 180;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                switch (argcpy[2])
                {
                    // "左" negates the move, so ("右", "左", 40, 1) gives "#152,2,-040,1000\r".
                    case "左":
                        int_buf = -int_buf;
                        break;
                }
                // マイナス値
                if (int_buf < 0)
                {
                    arg2 = string.Format("-{0:D3}", -int_buf);
                }
                // プラス値
                else
                {
                    arg2 = string.Format("+{0:D3}", int_buf);
                }
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // 時間を取得
                if (double.TryParse(argcpy[4], out num_buf) == false)
                {
                    return (string.Empty);
                }
                arg3 = string.Format("{0:D4}", GetSpeed(num_buf));
                if (arg3 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "152";
            }
            // モータ手角度3
            else if (arduino_cmd == "413")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                bool isLeft = false;
                // isLeft records which arm was chosen, because the sign rule below depends on both
                // the side and the direction.
                switch (argcpy[1])
                {
                    case "左":
                        arg1 = ConvertParam("左うで", _SvParts3);
                        isLeft = true;
                        break;
                    default:
                        arg1 = ConvertParam("右うで", _SvParts3);
                        isLeft = false;
                        break;
                }
                // 角度を求める
                if (int.TryParse(argcpy[3], out int_buf) == false)
                {
                    return (string.Empty);
                }
                if (int_buf > 180)
                {
                    int_buf = 180;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                switch (argcpy[2])
                {
                    // "上" is negative on the left arm and positive on the right, and any other
                    // direction is the reverse. So ("右", "下", 45) gives -45 and ("左", "下", 45)
                    // gives +45.
                    case "上":
                        if (isLeft == true)
                        {
                            int_buf = -int_buf;
                        }
                        break;
                    default:
                        if (isLeft == false)
                        {
                            int_buf = -int_buf;
                        }
                        break;
                }
                // マイナス値
                if (int_buf < 0)
                {
                    arg2 = string.Format("-{0:D3}", -int_buf);
                }
                // プラス値
                else
                {
                    arg2 = string.Format("+{0:D3}", int_buf);
                }
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // 時間を取得
                if (double.TryParse(argcpy[4], out num_buf) == false)
                {
                    return (string.Empty);
                }
                arg3 = string.Format("{0:D4}", GetSpeed(num_buf));
                if (arg3 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "152";
            }

            // モータ顔角度絶対値3
            else if (arduino_cmd == "420")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("顔", _SvParts3);
                // 角度を求める
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // For the absolute face angle, the input is clamped to 0–90, "左" adds it to 90 and
                // other directions subtract it, and GetSpeed follows: ("左", 30, 2) gives
                // "#150,3,120,2000\r".
                if (int_buf > 90)
                {
                    int_buf = 90;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                switch (argcpy[1])
                {
                    case "左":
                        int_buf = int_buf + 90;
                        break;
                    default:
                        int_buf = 90 - int_buf;
                        break;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // 時間を取得
                if (double.TryParse(argcpy[3], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // スピードを求める
                arg3 = string.Format("{0:D4}", GetSpeed(num_buf));
                if (arg3 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "150";
            }
            // モータ足角度絶対値3
            else if (arduino_cmd == "421")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                switch (argcpy[1])
                {
                    case "左":
                        arg1 = ConvertParam("左足", _SvParts3);
                        break;
                    default:
                        arg1 = ConvertParam("右足", _SvParts3);
                        break;
                }
                // 角度を求める
                if (int.TryParse(argcpy[3], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // For the absolute leg angle, the input is clamped to 0–40, a "左" direction
                // subtracts it from 90 and any other direction adds it, so the sent angle stays
                // within 50–130.
                if (int_buf > 40)
                {
                    int_buf = 40;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                switch (argcpy[2])
                {
                    case "左":
                        int_buf = 90 - int_buf;
                        break;
                    default:
                        int_buf = 90 + int_buf;
                        break;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // 時間を取得
                if (double.TryParse(argcpy[4], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // スピードを求める
                arg3 = string.Format("{0:D4}", GetSpeed(num_buf));
                if (arg3 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "150";
            }
            // モータ足首角度絶対値3
            else if (arduino_cmd == "422")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                switch (argcpy[1])
                {
                    case "左":
                        arg1 = ConvertParam("左足", _SvParts3);
                        break;
                    default:
                        arg1 = ConvertParam("右足", _SvParts3);
                        break;
                }
                // 角度を求める
                if (int.TryParse(argcpy[3], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // The ankle range is 0–30, so the sent angle stays within 60–120 for part 4 or 2.
                if (int_buf > 30)
                {
                    int_buf = 30;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                switch (argcpy[2])
                {
                    case "左":
                        int_buf = 90 - int_buf;
                        break;
                    default:
                        int_buf = 90 + int_buf;
                        break;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // 時間を取得
                if (double.TryParse(argcpy[4], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // スピードを求める
                arg3 = string.Format("{0:D4}", GetSpeed(num_buf));
                if (arg3 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "150";
            }
            // モータ手角度絶対値3
            else if (arduino_cmd == "423")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                bool isLeft = false;
                switch (argcpy[1])
                {
                    case "左":
                        arg1 = ConvertParam("左うで", _SvParts3);
                        isLeft = true;
                        break;
                    default:
                        arg1 = ConvertParam("右うで", _SvParts3);
                        isLeft = false;
                        break;
                }
                // 角度を求める
                if (int.TryParse(argcpy[3], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // Arm offsets are clamped to 0–90, so adding them to or subtracting them from 90
                // keeps the sent angle within 0–180.
                if (int_buf > 90)
                {
                    int_buf = 90;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                switch (argcpy[2])
                {
                    // "上" lowers the left arm's angle and raises the right arm's, and any other
                    // direction does the opposite. So ("右", "上", 30) gives 120 and ("左", "上", 30)
                    // gives 60.
                    case "上":
                        if (isLeft == true)
                        {
                            int_buf = 90 - int_buf;
                        }
                        else
                        {
                            int_buf = 90 + int_buf;
                        }
                        break;
                    default:
                        if (isLeft == true)
                        {
                            int_buf = 90 + int_buf;
                        }
                        else
                        {
                            int_buf = 90 - int_buf;
                        }
                        break;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // 時間を取得
                if (double.TryParse(argcpy[4], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // スピードを求める
                arg3 = string.Format("{0:D4}", GetSpeed(num_buf));
                if (arg3 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "150";
            }

            // モータ顔位置3
            else if (arduino_cmd == "430")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                arg1 = ConvertParam("顔", _SvParts3);
                // 角度を求める
                if (int.TryParse(argcpy[1], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // The position codes take an absolute angle directly. Here element 1 is the angle
                // and element 2 the time, with no direction element, and a value of 200 is sent as
                // 180.
                if (int_buf > 180)
                {
                    int_buf = 180;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // 時間を取得
                if (double.TryParse(argcpy[2], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // スピードを求める
                arg3 = string.Format("{0:D4}", GetSpeed(num_buf));
                if (arg3 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "150";
            }
            // モータ足位置3
            else if (arduino_cmd == "431")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                switch (argcpy[1])
                {
                    case "左":
                        arg1 = ConvertParam("左足", _SvParts3);
                        break;
                    default:
                        arg1 = ConvertParam("右足", _SvParts3);
                        break;
                }
                // 角度を求める
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // The angle (0–180) comes from element 2 and the time from element 3, for part 4
                // or 2.
                if (int_buf > 180)
                {
                    int_buf = 180;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // 時間を取得
                if (double.TryParse(argcpy[3], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // スピードを求める
                arg3 = string.Format("{0:D4}", GetSpeed(num_buf));
                if (arg3 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "150";
            }
            // モータ足首位置3
            else if (arduino_cmd == "432")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                switch (argcpy[1])
                {
                    case "左":
                        arg1 = ConvertParam("左足", _SvParts3);
                        break;
                    default:
                        arg1 = ConvertParam("右足", _SvParts3);
                        break;
                }
                // 角度を求める
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    return (string.Empty);
                }
                // This uses the same layout as code 431 and also resolves to part 4 or 2.
                if (int_buf > 180)
                {
                    int_buf = 180;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // 時間を取得
                if (double.TryParse(argcpy[3], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // スピードを求める
                arg3 = string.Format("{0:D4}", GetSpeed(num_buf));
                if (arg3 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "150";
            }
            // モータ手位置3
            else if (arduino_cmd == "433")
            {
                // 動くパーツを取得(サーボ位置パーツ)
                bool isLeft = false;
                switch (argcpy[1])
                {
                    case "左":
                        arg1 = ConvertParam("左うで", _SvParts3);
                        isLeft = true;
                        break;
                    default:
                        arg1 = ConvertParam("右うで", _SvParts3);
                        isLeft = false;
                        break;
                }
                // 角度を求める
                if (int.TryParse(argcpy[2], out int_buf) == false)
                {
                    return (string.Empty);
                }
                if (int_buf > 180)
                {
                    int_buf = 180;
                }
                if (int_buf < 0)
                {
                    int_buf = 0;
                }
                // 向きを求める
                if (isLeft == true)
                {
                    // Only the left arm is mirrored, so an input of 45 reaches part 6 as 135,
                    // while the right arm receives 45 unchanged.
                    int_buf = 180 - int_buf;
                }
                arg2 = string.Format("{0:D3}", int_buf);
                if (arg2 == string.Empty)
                {
                    return (string.Empty);
                }
                // 時間を取得
                if (double.TryParse(argcpy[3], out num_buf) == false)
                {
                    return (string.Empty);
                }
                // スピードを求める
                arg3 = string.Format("{0:D4}", GetSpeed(num_buf));
                if (arg3 == string.Empty)
                {
                    return (string.Empty);
                }
                // Arduinoコマンド置き換え
                arduino_cmd_changed = "150";
            }
            // 左足あげ
            else if (arduino_cmd == "500")
            {
                // Each fixed sequence from 500 to 511 is sent as one string. The "#" added below
                // gives a first line "#200", followed by several "#150,part,angle,field" lines in
                // the layout the Qum3 absolute codes produce, then a closing "#201", all separated
                // by carriage returns. No arguments are appended, because arg1 to arg8 stay empty,
                // and the final "\r" is added once after the last line.
                arduino_cmd_changed = "200\r#150,2,115,1300\r#150,4,060,0600\r#201";
            }
            // 右足あげ
            else if (arduino_cmd == "501")
            {
                arduino_cmd_changed = "200\r#150,4,068,1300\r#150,2,120,0600\r#201";
            }
            // 左足前進
            else if (arduino_cmd == "502")
            {
                arduino_cmd_changed = "200\r#150,1,070,1000\r#150,5,070,1000\r#150,4,115,1000\r#201";
            }
            // 右足前進
            else if (arduino_cmd == "503")
            {
                arduino_cmd_changed = "200\r#150,5,110,1000\r#150,1,110,1000\r#150,2,065,1000\r#201";
            }
            // 足の土踏まず立て
            else if (arduino_cmd == "504")
            {
                arduino_cmd_changed = "200\r#150,2,090,1000\r#150,4,090,1000\r#201";
            }
            // 左に揺れる
            else if (arduino_cmd == "505")
            {
                // The steps run in the listed order. Changing a number here changes the movement
                // without any validation, since these literals bypass the clamps applied to user
                // input.
                arduino_cmd_changed = "200\r#150,5,075,0500\r#150,4,075,0500\r#150,1,075,0500\r#150,2,075,0500\r#201";
            }
            // 右に揺れる
            else if (arduino_cmd == "506")
            {
                arduino_cmd_changed = "200\r#150,1,105,0600\r#150,2,105,0600\r#150,5,105,0600\r#150,4,105,0600\r#201";
            }
            // のび
            else if (arduino_cmd == "507")
            {
                arduino_cmd_changed = "200\r#150,2,070,0500\r#150,4,110,0500\r#201";
            }
            // 左足後ろに引く
            else if (arduino_cmd == "508")
            {
                arduino_cmd_changed = "200\r#150,2,115,1300\r#150,4,120,0600\r#150,1,110,1000\r#150,5,120,1000\r#201";
            }
            // 右足後ろに引く
            else if (arduino_cmd == "509")
            {
                arduino_cmd_changed = "200\r#150,2,060,0600\r#150,4,068,1300\r#150,1,070,1000\r#150,5,070,1000\r#201";
            }
            // 左へ回る
            else if (arduino_cmd == "510")
            {
                arduino_cmd_changed = "200\r#150,4,068,1300\r#150,2,120,0600\r#150,5,110,1000\r#150,1,110,1000\r#150,2,065,1000\r#201";
            }
            // 右へ回る
            else if (arduino_cmd == "511")
            {
                arduino_cmd_changed = "200\r#150,2,115,1300\r#150,4,060,0600\r#150,1,070,1000\r#150,5,070,1000\r#150,4,115,1000\r#201";
            }

            // モータトルクオフの場合は待つ
            if (arduino_cmd_changed == "131")
            {
                // Any line carrying the off code blocks the calling thread for one second before
                // the string is returned, whether it was requested directly (131) or through the
                // motor power code with a value other than "ON".
                System.Threading.Thread.Sleep(1000);
            }

            // Fields are appended in slot order, each preceded by a comma, and only when the slot
            // is not empty.
            cmd_str = "#" + arduino_cmd_changed;
            if (arg1 != string.Empty)
            {
                cmd_str += ",";
                cmd_str += arg1;
            }
            if (arg2 != string.Empty)
            {
                // When arg1 is empty but arg2 is not, an extra comma keeps arg2 in the second
                // field position, as in "#133,,3000". Later slots get no such padding, so an empty
                // slot after arg2 shifts the following fields left.
                if (arg1 == string.Empty)
                {
                    cmd_str += ",";
                }
                cmd_str += ",";
                cmd_str += arg2;
            }
            if (arg3 != string.Empty)
            {
                cmd_str += ",";
                cmd_str += arg3;
            }
            if (arg4 != string.Empty)
            {
                cmd_str += ",";
                cmd_str += arg4;
            }
            if (arg5 != string.Empty)
            {
                cmd_str += ",";
                cmd_str += arg5;
            }
            if (arg6 != string.Empty)
            {
                cmd_str += ",";
                cmd_str += arg6;
            }
            if (arg7 != string.Empty)
            {
                cmd_str += ",";
                cmd_str += arg7;
            }
            if (arg8 != string.Empty)
            {
                cmd_str += ",";
                cmd_str += arg8;
            }
            // The log shows the line without its terminator.
            Program.InfoLog("Convert", "ret=\"{0}\"", cmd_str);

            // 終端文字を付加
            cmd_str += "\r";

            // A successful result always ends with a single "\r", while every failure path returns
            // an empty string instead.
            return (cmd_str);
        }
    }
}
