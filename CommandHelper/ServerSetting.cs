namespace CommandHelper
{
    /// <summary>
    /// 服务器设置
    /// </summary>
    public class ServerSettingClass
    {
        /// <summary>
        /// 0：连接外网     1：连接内网
        /// </summary>
        public uint TransmissionMode
        {
            // Any uint is accepted and nothing rejects values other than 0 or 1; an unset value
            // reads as 0.
            get;
            set;
        }

        /// <summary>
        /// 服务器IP
        /// </summary>
        public string ServerIp
        {
            get;
            set;
        }

        /// <summary>
        /// 端口
        /// </summary>
        public string ServerSport
        {
            // Held as text, so no number or port-range check happens here.
            get;
            set;
        }
        /// <summary>
        /// 0：人工模式   1：数据监测
        /// </summary>
        public uint AttendedMode
        {
            // Also 0 when unset, which is the manual mode.
            get;
            set;
        }
        /// <summary>
        /// IP获取方式      0：人工分配    1：自动分配
        /// </summary>
        public uint AllotMode
        {
            // An unset value reads as 0, the manual option.
            get;
            set;
        }

        /// <summary>
        /// 本机Ip
        /// </summary>
        public string ClientIp
        {
            get;
            set;
        }

        /// <summary>
        /// 子网掩码
        /// </summary>
        public string SubnetMask
        {
            get;
            set;
        }

        /// <summary>
        /// 网关地址
        /// </summary>
        public string GatewayAddress
        {
            get;
            set;
        }

        /// <summary>
        /// wifi账户
        /// </summary>
        public string WifiId
        {
            get;
            set;
        }
        /// <summary>
        /// wifi密码
        /// </summary>
        public string WifiPwd
        {
            get;
            set;
        }
    }
}
