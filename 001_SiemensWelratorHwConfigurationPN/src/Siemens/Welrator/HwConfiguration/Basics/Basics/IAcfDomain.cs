/*
 * Declares what a domain offers: its configuration object, name and participants, and calls that
 * add or remove interface submodules or add an IO system, each returning a bool.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public interface IAcfDomain
    {
        IConfigBase ConfigObject { get; }

        IConfigObjectCollection Participants { get; }

        bool AddInterfaceSubmodule(IConfigBase submodule);

        bool RemoveInterfaceSubmodule(IConfigBase submodule);

        string DomainName { get; }

        bool AddIoSystem(IConfigBase iOSystem);
    }
}
