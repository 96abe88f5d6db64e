/*
 * Holds a master/slave mode entry as a numeric ID paired with its mode text.
 */
namespace SP_DP100.Base
{
   public class MasterSlaveMode
    {
        public int ID { get; set; }
        public string Mode { get; set; }
    }
}
