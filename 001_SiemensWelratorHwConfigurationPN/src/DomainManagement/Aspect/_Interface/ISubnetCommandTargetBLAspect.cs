/*
 * Declares a disposable business-logic aspect bound to a subnet configuration object. It exposes
 * that subnet and two methods that take a new domain name: one builds an ICommand and the other
 * builds the NameObjectCollection of arguments for such a command. Because the aspect also extends
 * IDisposable, whoever holds an instance must dispose it.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PnDomain.Actions.DataTransfer;
using Siemens.Welrator.Hwcn.Basics.NetPro;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Constants;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface
{
    interface ISubnetCommandTargetBLAspect : IBLAspect, IDisposable
    {
        /// <summary>
        /// Read-only here, so the subnet is fixed by the implementation and cannot be swapped
        /// through this contract.
        /// </summary>
        IConfigObject Subnet { get; }

        // Create a command.
        ICommand CreateDomainCommand(string newDomainName);

        /// <summary>
        /// create DomainName and PnDomainType for command.
        /// </summary>
        NameObjectCollection CreateDomainCommandArguments(string newDomainName);
    }
}
