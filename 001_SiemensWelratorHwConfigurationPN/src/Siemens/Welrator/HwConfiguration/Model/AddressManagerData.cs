namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of an L-address manager (the logical addresses of a master system).</summary>
    public static class AddressManagerData
    {
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.AddressManagerData";

        /// <summary>The central master system the manager belongs to.</summary>
        public static readonly RelationId CentralMastersystem = GeneratedCodeHelper.CreateRelationId(221423);

        /// <summary>The device items registered at the manager (whose addresses it holds).</summary>
        public static readonly RelationId RegisteredDeviceItems = GeneratedCodeHelper.CreateRelationId(221424);

        /// <summary>The master systems whose addresses the address manager manages.</summary>
        public static readonly RelationId RegisteredMastersystems = GeneratedCodeHelper.CreateRelationId(221426);
    }
}
