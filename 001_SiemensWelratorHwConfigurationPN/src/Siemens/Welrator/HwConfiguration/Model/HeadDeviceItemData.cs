namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>Type name of a head device item (a head module, which has no AR of its own).</summary>
    public static class HeadDeviceItemData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.HeadDeviceItemData";
    }
}
