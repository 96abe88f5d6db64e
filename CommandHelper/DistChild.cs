/*
 * Plain settable record for a child entry: a numeric id, a poll mode flag, start and end
 * addresses, two more address values and a name. Nothing here checks that the start address is not
 * above the end address.
 */
namespace CommandHelper
{
    public class DistChild
    {
        public long idNumber { get; set; }
        public bool PollMode { get; set; }
        public long ChildStartAddress { get; set; }
        public long ChildEndAddress { get; set; }
        public long DianAddress4 { get; set; }
        public long DianAddress5 { get; set; }
        public string Name { get; set; }
    }
}
