namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a master system (IO system).</summary>
    public static class MastersystemData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.MastersystemData";

        public static readonly RelationId HeadModules = GeneratedCodeHelper.CreateRelationId(221205);

        public static readonly RelationId Master = GeneratedCodeHelper.CreateRelationId(221206);

        /// <summary>The L-address manager of the master system.</summary>
        public static readonly RelationId AddressManager = GeneratedCodeHelper.CreateRelationId(221420);

        /// <summary>The subnet the master system runs on.</summary>
        public static readonly RelationId Subnet = GeneratedCodeHelper.CreateRelationId(221421);

        /// <summary>The address managers local to the master system.</summary>
        public static readonly RelationId LocalAddressManagers = GeneratedCodeHelper.CreateRelationId(221427);
    }
}
