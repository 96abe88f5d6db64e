/*
 * Plain record of MQTT user credentials, release and subscribe topic prefixes and suffixes, and a
 * JSON node name. All are strings that stay null until set.
 */
namespace CommandHelper
{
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
}
