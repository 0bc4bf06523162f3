using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer
{
    /// <summary>
    /// Creates access proxies for the Plus (OMS) path and for the classic (S7) path.
    /// </summary>
    internal interface IProxysFactory
    {
        /// <summary>
        /// Plus path: builds a proxy from an OMS object.
        /// </summary>
        IFOnlineAccessProxy CreateFOnlineBlockAccessPlus(IConnection connection, Siemens.Automation.OMSPlus.Managed.Object proxyBlock, IProgrammableDevice device);

        /// <summary>
        /// Classic path: the operands are built by the given operand factory.
        /// </summary>
        IFOnlineAccessProxy CreateFOnlineBlockAccessClassic(IOamBlock oamBlock, ISPS7Connection sps7Connection, IEpromS7BlocksDrive epromS7BlocksDrive, IOnlineOperandFactory onlineOperandFactory, IProgrammableDevice device);

        /// <summary>
        /// Try to create a failsafe connection access proxy.
        /// </summary>
        /// <param name="connection">the online connection</param>
        /// <param name="onlineCpu">the online device, with access function</param>
        /// <param name="offlineCpu">the offline device, with access function</param>
        /// <param name="proxysFactory">the factory to create the fonline block accesses</param>
        /// <param name="fConnectionAccessProxy">the output connection access proxy</param>
        /// <returns>true, if we could create an access proxy</returns>
        bool TryCreateFConnectionAccessProxy(IConnection connection, Func<IProgrammableDevice> onlineCpu, Func<IUnspecificCpu> offlineCpu, IProxysFactory proxysFactory, out IFConnectionAccessProxy fConnectionAccessProxy);

        /// <summary>
        /// Creates access to version service.
        /// </summary>
        IEsVersionAccess CreateEsVersionAccess();

        /// <summary>
        /// Same access as the one offered by IOnlineServiceFactory.
        /// </summary>
        IDirectSplHookOmsAccess GetDirectSplHookOmsAccess(IOMSConnection omsConnection);
    }
}
