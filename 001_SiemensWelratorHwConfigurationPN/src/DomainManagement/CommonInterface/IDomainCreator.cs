namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Services;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
    using Siemens.Automation.Basics;

    /// <summary>Creates MRP, MRP interconnection and sync domains on a subnet.</summary>
    public interface IDomainCreator
    {
        Siemens.Automation.ObjectFrame.ICoreObject CreateMrpDomain(ICoreObject subnet, string name);

        Siemens.Automation.ObjectFrame.ICoreObject CreateMrpInterconnectionDomain(ICoreObject subnet, string name);

        Siemens.Automation.ObjectFrame.ICoreObject CreateSyncDomain(ICoreObject subnet, string name);
    }
}
