namespace Melvivex.Properties
{
    /// <summary>
    /// アプリケーション設定(Melvivex.exe.config)。
    /// 利用者の設定(ポート、デモ進捗、単元の管理方法)は Save で保存される
    /// </summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// 1: 個人版(Home), 2: 塾版(School)
        /// </summary>
        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("1")]
        public int Edition
        {
            get { return ((int)(this["Edition"])); }
        }

        /// <summary>
        /// MelvivexMain.LevelManagementMethodType (0:なし 1:自由 2:順番 3:レベル別)
        /// </summary>
        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("2")]
        public int LevelManageMethod
        {
            get { return ((int)(this["LevelManageMethod"])); }
        }

        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("True")]
        public bool UseCheckTeacher
        {
            get { return ((bool)(this["UseCheckTeacher"])); }
        }

        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("False")]
        public bool UseCheckGrammar
        {
            get { return ((bool)(this["UseCheckGrammar"])); }
        }

        /// <summary>
        /// ヘルプを外部サーバーではなく LocalHelpPath(実行ファイルからの相対)から表示する
        /// </summary>
        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("False")]
        public bool LocalHelp
        {
            get { return ((bool)(this["LocalHelp"])); }
        }

        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("Help")]
        public string LocalHelpPath
        {
            get { return ((string)(this["LocalHelpPath"])); }
        }

        [System.Configuration.UserScopedSetting()]
        [System.Configuration.DefaultSettingValue("")]
        public string ComBLT
        {
            get { return ((string)(this["ComBLT"])); }
            set { this["ComBLT"] = value; }
        }

        [System.Configuration.UserScopedSetting()]
        [System.Configuration.DefaultSettingValue("")]
        public string ComUSB
        {
            get { return ((string)(this["ComUSB"])); }
            set { this["ComUSB"] = value; }
        }

        [System.Configuration.UserScopedSetting()]
        [System.Configuration.DefaultSettingValue("False")]
        public bool DemoProgress
        {
            get { return ((bool)(this["DemoProgress"])); }
            set { this["DemoProgress"] = value; }
        }

        /// <summary>
        /// レベル1～4の単元の管理方法(MelvivexMain.UnitManagementMethodType、カンマ区切り)
        /// </summary>
        [System.Configuration.UserScopedSetting()]
        [System.Configuration.DefaultSettingValue("2,2,2,2")]
        public string UnitManageByLevel
        {
            get { return ((string)(this["UnitManageByLevel"])); }
            set { this["UnitManageByLevel"] = value; }
        }

        /// <summary>
        /// MelvivexMain.UnitManagementMethodType (1:自由 2:順番)
        /// </summary>
        [System.Configuration.UserScopedSetting()]
        [System.Configuration.DefaultSettingValue("2")]
        public int UnitManageMethod
        {
            get { return ((int)(this["UnitManageMethod"])); }
            set { this["UnitManageMethod"] = value; }
        }
    }
}
