/*
 * Plain settings containers with public get/set properties and no logic of their own. Values are
 * only stored, never checked or converted, so numbers default to zero, strings to null and bools
 * to false until assigned. The one exception is SensorParameter, whose strings start out equal to
 * their own property names.
 */
using System.Xml.Serialization;

namespace CommandHelper
{
    /// <summary>
    /// Numeric settings kept as uint or float, with CycleTime, PollDelay and PollReceive as float.
    /// BaudRate, DataBits, StopBits and CheckDigit hold whatever number is assigned, with no range
    /// check.
    /// </summary>
    public class MountClass2
    {
        public uint Protocol { get; set; }
        public float CycleTime { get; set; }
        public uint EqupmentFlag { get; set; }
        public uint EqupmentVersion { get; set; }
        public uint EqupmentNums { get; set; }
        public uint CommInterface { get; set; }
        public uint CommMothed { get; set; }
        public float PollDelay { get; set; }
        public float PollReceive { get; set; }
        public uint BaudRate { get; set; }
        public uint CheckDigit { get; set; }
        public uint DataBits { get; set; }
        public uint StopBits { get; set; }
    }

    /// <summary>
    /// TransmissionMode, AttendedMode and AllotMode hold raw uint codes, and nothing here rejects a
    /// code outside the listed ones. A new instance holds 0 in each, which is not among the
    /// AttendedMode or AllotMode codes.
    /// </summary>
    public class ServerSettingClass2
    {
        /// <summary>
        /// 传输模式：0：关闭；1 串口；2 TCP Server；3 TCP Client；4 UDP Server；5 UDP Client
        /// </summary>
        public uint TransmissionMode { get; set; }
        /// <summary>
        /// Addresses are kept as strings, so no IP format check happens in this class.
        /// </summary>
        public string ServerIp { get; set; }
        /// <summary>
        /// The port is a string too and can hold any text.
        /// </summary>
        public string ServerSport { get; set; }
        /// <summary>
        /// 模块连接服务器模式，1 全被动，2 被动不轮询 3被动+轮询 4 全主动 5 被动轮询
        /// </summary>
        public uint AttendedMode { get; set; }
        /// <summary>
        /// 模块分配地址模式 1静态模式 2动态模式 3二次静态模式
        /// </summary>
        public uint AllotMode { get; set; }
        public string ClientIp { get; set; }
        public string SubnetMask { get; set; }
        public string GatewayAddress { get; set; }
        /// <summary>
        /// Wifi credentials are stored as given, with no encoding.
        /// </summary>
        public string WifiId { get; set; }
        public string WifiPwd { get; set; }
    }

    /// <summary>
    /// All MQTT values are strings that stay null until assigned.
    /// </summary>
    public class MqttClass2
    {
        public string UserCode { get; set; }
        public string UserPwd { get; set; }
        public string ReleasePrefix { get; set; }
        public string ReleaseSuffix { get; set; }
        public string SubscribePrefix { get; set; }
        public string SubscribeSuffix { get; set; }
        public string JsonNode { get; set; }
    }

    /// <summary>
    /// Each default string matches its property name, so a fresh instance maps every entry to its
    /// own name. A setter can replace any entry with other text.
    /// </summary>
    public class SensorParameter
    {
        /// <summary>
        /// 双向客流
        /// </summary>
        public string BothwayPeople { get; set; } = "BothwayPeople";

        /// <summary>
        /// 坐便
        /// </summary>
        public string ToiletSensor { get; set; } = "ToiletSensor";

        /// <summary>
        /// 速池
        /// </summary>
        public string WuSensor { get; set; } = "WuSensor";

        /// <summary>
        /// 壁挂
        /// </summary>
        public string SanSensor { get; set; } = "SanSensor";

        /// <summary>
        /// 电子门锁
        /// </summary>
        public string ElectricDoorLock { get; set; } = "ElectricDoorLock";

        /// <summary>
        /// 基感
        /// </summary>
        public string JGSensor { get; set; } = "JGSensor";

        /// <summary>
        /// 显示屏
        /// </summary>
        public string ToiletStateScreen { get; set; } = "ToiletStateScreen";

        /// <summary>
        /// 触发盒通用
        /// </summary>
        public string CollectionBox { get; set; } = "CollectionBox";

        /// <summary>
        /// 水探头
        /// </summary>
        public string Shui { get; set; } = "Shui";

        /// <summary>
        /// 电探头
        /// </summary>
        public string Dian { get; set; } = "Dian";

        /// <summary>
        /// BIN统计仪
        /// </summary>
        public string BinPeopleCounter { get; set; } = "BinPeopleCounter";

        /// <summary>
        /// Follows the same default-equals-name pattern as the entries above it.
        /// </summary>
        public string DianAddress { get; set; } = "DianAddress";

        /// <summary>
        /// 蝶阀
        /// </summary>
        public string Commod { get; set; } = "Commod";
    }

    /// <summary>
    /// The address range is held as long values, and nothing checks that ChildStartAddress is not
    /// greater than ChildEndAddress.
    /// </summary>
    public class DistChild
    {
      public long idNumber { get; set; }
      /// <summary>
      /// PollMode is false until set.
      /// </summary>
      public bool PollMode { get; set; }
      public long ChildStartAddress { get; set; }
      public long ChildEndAddress { get; set; }
      public long DianAddress4 { get; set; }
      public long DianAddress5 { get; set; }
      public string Name { get; set; }

    }
}
