namespace SP_CAN
{
    /// <summary>
    /// 设备标识
    /// </summary>
    public class EqupmentFlagClass
    {


        /// <summary>
        /// ID
        /// </summary>
        public int values { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
    }

    /// <summary>
    /// 设备版本
    /// </summary>
    public class EqupmentVersionClass
    {
        /// <summary>
        /// 标识ID
        /// </summary>
        public int EqupmentFlagId { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public int values { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
    }
}
