namespace CommandHelper
{
    /// <summary>
    /// 装置信息交互类
    /// </summary>
    public class MountClass
    {
        /// <summary>
        /// 协议
        /// </summary>
        public uint Protocol { get; set; }
        /// <summary>
        /// 周期
        /// </summary>
        public float CycleTime { get; set; }
        /// <summary>
        /// 装置标识
        /// </summary>
        public uint EqupmentFlag { get; set; }

        /// <summary>
        /// 装置版本
        /// </summary>
        public uint EqupmentVersion { get; set; }

        /// <summary>
        /// 装置数量
        /// </summary>
        public uint EqupmentNums { get; set; }

        /// <summary>
        /// 通讯接口
        /// </summary>
        public uint CommInterface { get; set; }

        /// <summary>
        /// 通讯模式
        /// </summary>
        public uint CommMothed { get; set; }

        /// <summary>
        /// 轮询延时
        /// </summary>
        public float PollDelay { get; set; }
        /// <summary>
        /// 轮询接收
        /// </summary>
        public float PollReceive { get; set; }
        /// <summary>
        /// 读取波特率信息
        /// </summary>
        public uint BaudRate { get; set; }
        /// <summary>
        /// 校验位
        /// </summary>
        public uint CheckDigit { get; set; }
        /// <summary>
        ///数据位
        /// </summary>
        public uint DataBits { get; set; }
        /// <summary>
        /// 停止为
        /// </summary>
        public uint StopBits { get; set; }
    }
}
