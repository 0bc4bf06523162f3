namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    /// <summary>Removes domains from a subnet.</summary>
    public interface IDomainRemover
    {
        CommandReturnCodes DeleteMrpDomain(ICoreObject mrpDomain);

        CommandReturnCodes DeleteSyncDomain(ICoreObject syncDomain);
    }
}
