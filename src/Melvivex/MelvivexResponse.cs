using System.Collections.Generic;
using System.Text;

namespace Melvivex
{
    /// <summary>
    /// Scratch の HTTP 拡張の /poll に返すロボットの現在値
    /// </summary>
    public class MelvivexResponse
    {
        private List<string> _busy_block = new List<string>();
        private int[] _sv_pos = new int[7];

        /// <summary>
        /// 応答待ちのブロック(Scratch のジョブID)
        /// </summary>
        public List<string> BusyBlock { get { return _busy_block; } }
        /// <summary>
        /// マイク値
        /// </summary>
        public int Mic { get; set; }
        /// <summary>
        /// 超音波センサー値
        /// </summary>
        public int Rip { get; set; }
        /// <summary>
        /// サーボ位置(パーツ番号順)
        /// </summary>
        public int[] SvPos { get { return _sv_pos; } }
        /// <summary>
        /// 電池の電圧[mV]
        /// </summary>
        public int MotorPowerLevel { get; set; }
        public int MotorPower { get; set; }

        /// <summary>
        /// "名前 値" の行と、応答待ちがあれば "_busy ID ..." の行
        /// </summary>
        public string GetResponseStrings()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("rip {0}\n", Rip);
            sb.AppendFormat("mic {0}\n", Mic);
            for (int i = 0; i < SvPos.Length; i++)
            {
                sb.AppendFormat("svpos/{0} {1}\n", i, SvPos[i]);
            }
            sb.AppendFormat("motorpowerlevel {0}\n", MotorPowerLevel);
            sb.AppendFormat("motorpower {0}\n", MotorPower);
            lock (BusyBlock)
            {
                if (BusyBlock.Count > 0)
                {
                    sb.AppendFormat("_busy {0}\n", string.Join(" ", BusyBlock));
                }
            }
            return sb.ToString();
        }
    }
}
