namespace Siemens.Welrator.HwConfiguration.IODeviceModule.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of an IO device module (the IO device connector of a shared device).</summary>
    public static class IODeviceModuleData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.IODeviceModule.Model.IODeviceModuleData";

        /// <summary>The device items the AR of the connector is assigned to.</summary>
        public static readonly RelationId ArToAssignedDeviceItems = GeneratedCodeHelper.CreateRelationId(221401);

        /// <summary>The device items the connector's second AR (of a shared I-device) is assigned to.</summary>
        public static readonly RelationId ArToAssignedDeviceItemsTwo = GeneratedCodeHelper.CreateRelationId(221402);
    }
}
