using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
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
