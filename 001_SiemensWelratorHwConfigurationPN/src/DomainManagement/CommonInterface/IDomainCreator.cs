namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Creates MRP, MRP interconnection and sync domains on a subnet.</summary>
    public interface IDomainCreator
    {
        ICoreObject CreateMrpDomain(ICoreObject subnet, string name);

        ICoreObject CreateMrpInterconnectionDomain(ICoreObject subnet, string name);

        ICoreObject CreateSyncDomain(ICoreObject subnet, string name);
    }
}
