/*
 * Plain settable record of equipment and communication settings: protocol, cycle time, equipment
 * flag, version and count, interface and method, poll timing, and serial baud rate, check digit,
 * data bits and stop bits. No value is range-checked.
 */
namespace CommandHelper
{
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
}
