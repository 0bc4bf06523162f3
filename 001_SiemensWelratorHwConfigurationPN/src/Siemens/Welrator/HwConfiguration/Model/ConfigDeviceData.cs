namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>Type name and a configurable device.</summary>
    public static class ConfigDeviceData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.ConfigDeviceData";
    }
}
