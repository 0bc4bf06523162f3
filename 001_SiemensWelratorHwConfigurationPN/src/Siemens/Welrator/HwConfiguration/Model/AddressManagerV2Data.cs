namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of an L-address manager of the second kind, which domain objects own.</summary>
    public static class AddressManagerV2Data
    {
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.AddressManagerV2Data";

        /// <summary>The domain objects that own the manager.</summary>
        public static readonly RelationId AddressManagerOwners = GeneratedCodeHelper.CreateRelationId(221425);
    }
}
