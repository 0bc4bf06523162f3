/*
 * Declares how the rings of a subnet are gathered; each element of the returned sequence is one
 * IConfigObjectCollection holding a ring.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.Interfaces
{
    internal interface IRingCollector
    {
        IEnumerable<IConfigObjectCollection> GetMrpRingsOfSubnet(ICoreObject subnet);
    }
}
