namespace SP_CAN
{
    /// <summary>
    /// 服务器配置单
    /// </summary>
    public class ServerSettingItemClass
    {
        /// <summary>
        /// ID
        /// </summary>
        public int values { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
    }
}
