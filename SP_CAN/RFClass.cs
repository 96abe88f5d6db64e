/*
 * Plain data holders: value/name integer pairs, numbered entries with a display name, and a
 * version entry that groups a list of those entries.
 */
using System.Collections.Generic;

namespace SP_CAN
{
    public class RFClass
    {
        public int value { get; set; }
        public int name { get; set; }
    }

    public class WuxianXin
    {
        public int xh { get; set; }
        public string xhName { get; set; }
    }
    public class WuxianVersion
    {
        public int xh { get; set; }
        public string xhName { get; set; }

        /// <summary>
        /// Null until assigned.
        /// </summary>
        public List<WuxianXin> WuxianXinList { get; set; }
    }

}
