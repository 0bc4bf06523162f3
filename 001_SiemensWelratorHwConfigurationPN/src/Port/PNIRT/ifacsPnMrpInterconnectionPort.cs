/*
 * Provides IRT port views that reuse the PROFINET IO options and MRP interconnection views
 * unchanged, plus a helper that checks a port's signal delay time against its limits. The helper
 * acts only when the port's line delay selection reads as 1. It then compares the stored delay
 * with the minimum and maximum from PortUtility, logging a message and marking the port with an
 * Error return code for each bound it breaks.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNIRT
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.MRPInterconnection.UI;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNIO;
    using System;
    using System.Collections.Generic;

    internal class PnIRTMrpInterconnectionPVC : PnMrpInterconnectionPVC
    {
        public PnIRTMrpInterconnectionPVC(IServiceProvider viewContext, IConfigBase configObject, string coreId, IList<string> treeAnchors)
            : base(viewContext, configObject, coreId, treeAnchors)
        {
        }
    }

    internal class PnIrtPortConsistencyCheckHelper
    {
        public void ConsistencyCheckSignalDelayTimeLimits(ICheckConsistencyMethodData checkData, IConfigBase port, string portInterconnectionSection)
        {
            AttributeAccessCode acc = new AttributeAccessCode();
            var lineDelayPortInterconn = port.AttributeAccess.GetAnyAttribute<uint>("PnIrtLineDelaySelection", acc, 0u);

            // A failed read or any selection other than 1 ends the check without logging anything.
            if (!acc.IsOkay || lineDelayPortInterconn != 1u)
            {
                return;
            }

            acc.Reset();
            var signalDelayTimePortInterconn = port.AttributeAccess.GetAnyAttribute<uint>("PnIrtSignalDelayTime", acc, 0u);

            uint signalDelayMin = PortUtility.GetMinSignalDelayTime(port.CoreObject, null);
            // The lower bound is tested only if the delay attribute was read successfully.
            if (acc.IsOkay && (signalDelayTimePortInterconn < signalDelayMin))
            {
                // The limit is divided by 1000 for the message, so a minimum of 1500 appears as
                // 1.5.
                checkData.Log(port, "PnFunctionsInterfaceSubmodulesFeedback", "CC_Msg_SignalDelayTimeLessThanMinValue",
                   new Siemens.Automation.CommonServices.MessageCellParameters((Siemens.Automation.CommonServices.ILocationNavigator)null, new object[] { (double)signalDelayMin / 1000d }),
                   PortUtility.GetDetailInfoPort(port, "PNPortInterconnectionMenu"));
                checkData.SetReturnCode(port, ActionReturnCode.Error);
            }

            uint signalDelayTimeMax = PortUtility.GetMaxSignalDelayTime(port.CoreObject, null);
            // A maximum of uint.MaxValue skips the upper bound test.
            if ((signalDelayTimeMax != uint.MaxValue) && (signalDelayTimePortInterconn > signalDelayTimeMax))
            {
                // The location given here is the ACC name followed by the caller's section name,
                // not the detail info used for the lower bound.
                checkData.Log(port, "PnFunctionsInterfaceSubmodulesFeedback", "CC_Msg_SignalDelayTimeMoreThanMaxValue",
                   new Siemens.Automation.CommonServices.MessageCellParameters((Siemens.Automation.CommonServices.ILocationNavigator)null, new object[] { (double)signalDelayTimeMax / 1000d }),
                   PortUtility.GetACCName(port) + portInterconnectionSection);
                checkData.SetReturnCode(port, ActionReturnCode.Error);
            }
        }
    }

    internal class PnIRTPortOptionsPVC : PnIOPortOptionsPVC
    {
        public PnIRTPortOptionsPVC(IServiceProvider viewContext, IConfigBase configObject, string coreId, IList<string> treeAnchors)
            : base(viewContext, configObject, coreId, treeAnchors)
        {
        }
    }
}
