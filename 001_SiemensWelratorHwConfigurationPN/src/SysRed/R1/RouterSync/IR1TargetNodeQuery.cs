/*
 * From one Ethernet node, yields the nodes that are its R1 targets; the sequence may be empty.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync
{
    internal interface IR1TargetNodeQuery
    {
        IEnumerable<INodeIE> QueryR1TargetNodes(INodeIE source);
    }
}
