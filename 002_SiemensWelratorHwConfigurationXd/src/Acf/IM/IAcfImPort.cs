/*
 * Describes the IM port service of a port: the device it belongs to, whether it receives or sends,
 * its neighbor and partner ports, and connecting to or disconnecting from a partner port.
 */
using System.Collections.Generic;
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.IM;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Openness;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    public interface IAcfImPort
    {
        IConfigBase ImPortOwner { get; }

        bool IsImReceiver { get; }

        bool IsImSender { get; }

        IConfigBase NeighborImPort { get; }

        IConfigBase PartnerImPort { get; }

        bool ConnectToImPort(IConfigBase partner, bool checkOnly);

        void DisconnectImPort();
    }
}
