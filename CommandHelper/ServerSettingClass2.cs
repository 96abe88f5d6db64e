/*
 * Plain record of network settings. The transmission, attended and allot modes are numbers, while
 * the server, client, mask, gateway and Wi-Fi values, the server port included, are unparsed
 * strings that stay null until set.
 */
namespace CommandHelper
{
    public class ServerSettingClass2
    {
        public uint TransmissionMode { get; set; }
        public string ServerIp { get; set; }
        public string ServerSport { get; set; }
        public uint AttendedMode { get; set; }
        public uint AllotMode { get; set; }
        public string ClientIp { get; set; }
        public string SubnetMask { get; set; }
        public string GatewayAddress { get; set; }
        public string WifiId { get; set; }
        public string WifiPwd { get; set; }


    }
}
