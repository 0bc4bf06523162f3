namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a device.</summary>
    public static class DeviceData
    {
        /// <summary>The id of the object type.</summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(221406);

        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.DeviceData";

        public static readonly RelationId LogicalElements = GeneratedCodeHelper.CreateRelationId(221217);
    }
}
