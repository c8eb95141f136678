namespace Melvivex
{
    /// <summary>
    /// ロボットとの接続種別
    /// </summary>
    public enum SERIAL_TYPE
    {
        NONE = 0,
        NOT_OPEN = 1,
        USB = 2,
        BLT = 3,
    }

    /// <summary>
    /// サーボモーター電源の状態
    /// </summary>
    public enum MOTOR_POWER
    {
        NONE = 0,
        ON = 1,
        OFF = 2,
    }

    /// <summary>
    /// 利用者の種別(LocalUsers.txt の16番目の項目の数値)
    /// </summary>
    public enum PersonType
    {
        None = 0,
        Student = 1,
        Facilitator = 2,
        Old_Student = 3,
        Old_Facilitator = 4,
    }
}
