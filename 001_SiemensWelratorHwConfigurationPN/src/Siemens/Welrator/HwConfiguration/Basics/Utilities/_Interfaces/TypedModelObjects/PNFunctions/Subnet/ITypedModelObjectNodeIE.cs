/*
 * Typed view of the node of a PN interface, reached through ITypedModelObjectPNInterface.NodeIE.
 * Its SubnetIE property leads on to the subnet, and besides that it offers only bool getters.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Subnet
{
    public interface ITypedModelObjectNodeIE : ITypedModelObjectBase
    {
        bool IsItIOSystemController { get; }

        ITypedModelObjectSubnetIE SubnetIE { get; }

        /// <summary>
        /// The three ViaOtherPath flags are independent getters, and nothing in this type links
        /// them.
        /// </summary>
        bool PnPnNoSViaOtherPath { get; }

        bool PnPnIpSuiteViaOtherPath { get; }

        bool PnIoIpSuiteViaOtherPath { get; }
    }
}
