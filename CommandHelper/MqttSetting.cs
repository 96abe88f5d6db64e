namespace CommandHelper
{
    /// <summary>
    /// Mqtt服务器设置
    /// </summary>
    public class MqttClass
    {

        /// <summary>
        ///  账号
        /// </summary>
        public string UserCode
        {
            // No default is set, so this stays null until assigned; nothing here checks it.
            get;
            set;
        }

        /// <summary>
        /// 密码
        /// </summary>
        public string UserPwd
        {
            get;
            set;
        }

        /// <summary>
        /// 数据发送前缀拼接
        /// </summary>
        public string ReleasePrefix
        {
            // Kept apart from the suffix; this class adds no separator and leaves both null until
            // set.
            get;
            set;
        }
        /// <summary>
        /// 数据发送后缀拼接
        /// </summary>
        public string ReleaseSuffix
        {
            get;
            set;
        }
        /// <summary>
        /// 数据接收前缀拼接
        /// </summary>
        public string SubscribePrefix
        {
            get;
            set;
        }
        /// <summary>
        /// 数据接收后缀拼接
        /// </summary>
        public string SubscribeSuffix
        {
            get;
            set;
        }

        /// <summary>
        /// Json节点
        /// </summary>
        public string JsonNode
        {
            get;
            set;
        }
    }
}
