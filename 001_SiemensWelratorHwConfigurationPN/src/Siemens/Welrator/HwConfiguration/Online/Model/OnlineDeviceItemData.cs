namespace Siemens.Welrator.HwConfiguration.Online.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and type id of a device item as it was read from a device online (not one of the offline configuration).</summary>
    public static class OnlineDeviceItemData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Online.Model.OnlineDeviceItemData";

        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(221407);
    }
}
