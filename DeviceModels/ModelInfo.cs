/*
 * An empty class: it declares no fields, properties or methods.
 */
namespace DeviceModels
{
    public class ModelInfo
    {
    }
}
