/*
 * Declares deletion of MRP and sync domains, each call reporting its outcome as a
 * CommandReturnCodes value from the common services.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;

    /// <summary>Removes domains from a subnet.</summary>
    public interface IDomainRemover
    {
        CommandReturnCodes DeleteMrpDomain(ICoreObject mrpDomain);

        CommandReturnCodes DeleteSyncDomain(ICoreObject syncDomain);
    }
}
