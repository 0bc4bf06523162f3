namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface;

    /// <summary>
    /// Hands out the domain-management features of the hardware configuration: creating,
    /// removing, navigating, validating and assigning domains.
    /// </summary>
    public interface IHwcnDomainManagementProvider
    {
        IDomainCreator DomainCreator { get; }

        IDomainRemover DomainRemover { get; }

        IDomainToSubnetNavigator DomainToSubnetNavigator { get; }

        ISubnetToDomainNavigator SubnetToDomainNavigator { get; }

        IDomainValidator DomainValidator { get; }

        ISubnetUtils SubnetUtils { get; }

        IDomainAssignments Assignments { get; }

        IDomainUtils DomainUtils { get; }

        /// <summary>The feature of the given interface type, or default when there is none.</summary>
        T GetDomainManagementFeature<T>();
    }
}
