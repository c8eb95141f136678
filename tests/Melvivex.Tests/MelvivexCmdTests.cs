using Xunit;

namespace Melvivex.Tests
{
    public class MelvivexCmdTests
    {
        private static string Convert(string request)
        {
            MelvivexCmd cmd = new MelvivexCmd();
            cmd.Initialize();
            cmd.AllWaitBlock = true;
            return cmd.Convert(request.Split('|'));
        }

        /// <summary>
        /// Each conversion table, the argument checks and range limits (a block as Scratch sends
        /// it with every block a wait block: the job id at index 1, reset without one).
        /// </summary>
        [Theory]
        [InlineData("RESET_ALL", "#999\r")]
        [InlineData("QUM_LEDOFF|1|B", "#101,2\r")]
        [InlineData("QUM_SOUNDNOTE|1|4|ド#|0.5", "#111,4,02,0500\r")]
        [InlineData("QUM_SOUND|1|500|0.44", "#110,00500,0440\r")]
        [InlineData("QUM_SOUND|1|long|0.44", "")]
        [InlineData("QUM_VOICESPEED|1|12", "#120,225\r")]
        [InlineData("QUM_VOICETALK|1|Konnichiwa", "#121,konnichiwa\r")]
        [InlineData("QUM_MOTORPOWER|1|ON", "#130\r")]
        [InlineData("QUM_MOTORTIME|1|右手|1.2", "#133,0,1200\r")]
        [InlineData("QUM_MOTORANGLE|1|顔|30", "#132,3,030\r")]
        [InlineData("QUM_MOTORANGLE|1|右つま先|59", "")]
        [InlineData("QUM_MOTORANGLE|1|右つま先|120", "#132,1,120\r")]
        [InlineData("QUM_MOTORANGLEREL|1|左手|-15", "#137,6,-015\r")]
        [InlineData("QUM_RIPSTARTEND|1|おわり", "#143,2\r")]
        [InlineData("QUM2_MOTORFACE|1|ひだり|30", "#132,3,120\r")]
        [InlineData("QUM2_MOTORINIT|1|すべて", "#136,000,090,090,090,090,090,180\r")]
        [InlineData("Qum3_MotorTime|1|左うで|2", "#133,6,2000\r")]
        [InlineData("Qum3_MotorAnkleRel|1|左|右|30|1", "#152,4,+030,1000\r")]
        [InlineData("QUM_DANCE|1|2", "")]
        public void ConvertTurnsBlocksIntoSerialCommands(string request, string serial)
        {
            MelvivexMain.Instance.Edition = MelvivexMain.MelvivexEdition.Home;
            Assert.Equal(serial, Convert(request));
        }

        /// <summary>
        /// Only the Home edition takes the short part names.
        /// </summary>
        [Theory]
        [InlineData(MelvivexMain.MelvivexEdition.Home, "#132,6,090\r")]
        [InlineData(MelvivexMain.MelvivexEdition.School, "")]
        public void ShortPartNamesDependOnTheEdition(MelvivexMain.MelvivexEdition edition, string serial)
        {
            MelvivexMain.Instance.Edition = edition;
            try
            {
                Assert.Equal(serial, Convert("QUM_MOTORANGLE|1|H-L|90"));
            }
            finally
            {
                MelvivexMain.Instance.Edition = MelvivexMain.MelvivexEdition.Home;
            }
        }

        /// <summary>
        /// The poll answer: Scratch 2's "name value" lines, then the busy job ids.
        /// </summary>
        [Fact]
        public void PollAnswerListsTheValuesAndTheBusyBlocks()
        {
            MelvivexResponse response = new MelvivexResponse();
            response.Rip = 12;
            response.Mic = 34;
            response.SvPos[3] = 120;
            response.MotorPowerLevel = 640;
            response.MotorPower = 1;
            response.BusyBlock.Add("5");
            response.BusyBlock.Add("9");

            Assert.Equal("rip 12\nmic 34\nsvpos/0 0\nsvpos/1 0\nsvpos/2 0\nsvpos/3 120\nsvpos/4 0\nsvpos/5 0\nsvpos/6 0\n" +
                "motorpowerlevel 640\nmotorpower 1\n_busy 5 9\n", response.GetResponseStrings());
        }
    }
}
