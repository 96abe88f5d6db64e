/*
 * Plain data holder pairing a numeric Id with a Mode string.
 */
namespace SP_CAT_ONE
{
    public class TransfersMode
    {
        public int Id { get; set; }
        public string Mode { get; set; }
    }
}
