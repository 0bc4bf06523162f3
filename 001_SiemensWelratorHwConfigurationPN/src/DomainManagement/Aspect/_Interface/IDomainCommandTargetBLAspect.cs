/*
 * A disposable aspect bound to one domain that builds rename and delete ICommand objects and their
 * NameObjectCollection arguments; holders should dispose it when done.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface
{
    internal interface IDomainCommandTargetBLAspect: IBLAspect, IDisposable
    {
        PnDomainType DomainType {get;}
        IConfigObject Domain { get; }
        ICommand RenameDomainCommand(string newDomainName);
        ICommand DeleteDomainCommand();
        /// <summary>
        /// The rename pair both take the new name, but the delete pair differ: DeleteDomainCommand
        /// takes nothing while its arguments need the domain name as a string.
        /// </summary>
        NameObjectCollection RenameDomainCommandArguments(string newDomainName);
        NameObjectCollection DeleteDomainCommandArguments(string domainName);
    }
}
