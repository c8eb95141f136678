/*
 * Event data for a receive: the received text, the serial connection type, the motor power state,
 * seven initial angles and an RN4020_MAC string, each resettable to an empty or zero default.
 */
namespace Melvivex
{
    public class CommReceiveEventArgs : System.EventArgs
    {
        public string ReceivedData;
        public SERIAL_TYPE ConnectSerial;
        public MOTOR_POWER MotorPower;
        public int[] InitAngle;
        public string RN4020_MAC;

        public CommReceiveEventArgs()
        {
            // The array is allocated before Clear runs, because Clear zeroes every element up to
            // InitAngle.Length.
            InitAngle = new int[7];
            Clear();
        }

        public void Clear()
        {
            ReceivedData = "";
            ConnectSerial = SERIAL_TYPE.NONE;
            MotorPower = MOTOR_POWER.NONE;

            for (int i = 0; i < InitAngle.Length; i++)
            {
                InitAngle[i] = 0;
            }
            RN4020_MAC = "";
        }
    }
}
