namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Assigns interface submodules and IO systems to the domains of a subnet.</summary>
    public interface IDomainAssignments
    {
        bool AddParticipantToMrpDomain(ICoreObject interfaceSubmodule, ICoreObject domain);

        bool AddInterfaceSubmoduleToSyncDomain(ICoreObject interfaceSubmodule, ICoreObject domain);

        bool AddIOSystemToSyncDomain(ICoreObject ioSystem, ICoreObject domain);
    }
}
