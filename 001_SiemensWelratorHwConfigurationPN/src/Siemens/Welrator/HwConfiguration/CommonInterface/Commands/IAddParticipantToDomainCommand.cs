namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Adds participants to domains of the hardware configuration (e.g. an interface to a sync domain).</summary>
    public interface IAddParticipantToDomainCommand : IBaseCommand
    {
        /// <summary>Adds an item that puts the interface submodule into the sync domain.</summary>
        IBaseCommandItem AddInterfaceSubmoduleToSyncDomainCommandItem(ICoreObject interfaceSubmodule, ICoreObject syncDomain);
    }
}
