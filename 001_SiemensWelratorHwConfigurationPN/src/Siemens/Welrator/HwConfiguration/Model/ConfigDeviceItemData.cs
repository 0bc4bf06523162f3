namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a configurable device item.</summary>
    public static class ConfigDeviceItemData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.ConfigDeviceItemData";

        public static readonly RelationId DeviceItems = GeneratedCodeHelper.CreateRelationId(221207);

        public static readonly RelationId Elements = GeneratedCodeHelper.CreateRelationId(221208);

        public static readonly RelationId TransferDeviceItems = GeneratedCodeHelper.CreateRelationId(221209);

        public static readonly RelationId TransferredIOData = GeneratedCodeHelper.CreateRelationId(221210);
    }
}
