namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.SysRed;

    /// <summary>Assigns interface submodules and IO systems to the domains of a subnet.</summary>
    public interface IDomainAssignments
    {
        bool AddParticipantToMrpDomain(ICoreObject interfaceSubmodule, ICoreObject domain);

        bool AddInterfaceSubmoduleToSyncDomain(ICoreObject interfaceSubmodule, ICoreObject domain);

        bool AddIOSystemToSyncDomain(ICoreObject ioSystem, ICoreObject domain);
    }
}
