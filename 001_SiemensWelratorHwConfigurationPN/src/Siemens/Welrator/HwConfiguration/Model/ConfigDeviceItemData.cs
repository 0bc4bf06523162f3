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

        public static readonly RelationId Container = GeneratedCodeHelper.CreateRelationId(221186);

        public static readonly RelationId LogicalContainer = GeneratedCodeHelper.CreateRelationId(221249);

        public static readonly RelationId Publisher2DirectDataExchange = GeneratedCodeHelper.CreateRelationId(221257);

        public static readonly RelationId Consumer2DirectDataExchange = GeneratedCodeHelper.CreateRelationId(221258);
    }
}
