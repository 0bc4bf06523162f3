/*
 * Declares the factory for command items that connect one decentral interface to an IO system.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command
{
    /// <summary>
    /// Factory inteface for <see cref="IConnectInterfaceToIoSystemCommandItem" />.
    /// </summary>
    internal interface IConnectInterfaceToIoSystemCommandItemFactory
    {
        /// <summary>
        /// Takes the owning base command, one decentral interface and any number of controller
        /// interfaces as an IEnumerable, and returns the new item.
        /// </summary>
        IConnectInterfaceToIoSystemCommandItem CreateCommandItem(IBaseCommand baseCommand, ICoreObject decentralInterface,
            IEnumerable<ICoreObject> controllerInterfaceCollection);
    }
}
