/*
 * Supplies fixed text keys: each property defaults to a string equal to its own name, so a new
 * instance yields labels such as "Dian" or "Commod" without any setup. The values can be set per
 * instance, and changing one affects only that object.
 */
namespace CommandHelper
{
    public class SensorParameter
    {
        public string BothwayPeople { get; set; } = "BothwayPeople";
        public string ToiletSensor { get; set; } = "ToiletSensor";
        public string WuSensor { get; set; } = "WuSensor";
        public string SanSensor { get; set; } = "SanSensor";
        public string ElectricDoorLock { get; set; } = "ElectricDoorLock";
        public string JGSensor { get; set; } = "JGSensor";
        public string ToiletStateScreen { get; set; } = "ToiletStateScreen";
        public string CollectionBox { get; set; } = "CollectionBox";
        public string Shui { get; set; } = "Shui";
        public string Dian { get; set; } = "Dian";
        public string BinPeopleCounter { get; set; } = "BinPeopleCounter";
        public string DianAddress { get; set; } = "DianAddress";
        public string Commod { get; set; } = "Commod";
    }
}
