/*
 * Typed view of a subnet, reached from a node through ITypedModelObjectNodeIE.SubnetIE; its only
 * own member is NetSubnetId, a long getter.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Domains;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Subnet
{
    public interface ITypedModelObjectSubnetIE : ITypedModelObjectBase
    {
        long NetSubnetId { get; }
    }
}
