/*
 * Declares an internal business-logic aspect, derived from IBLAspect, with a single operation. The
 * operation takes a domain as an ICoreObject and reports the outcome as a bool.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PnDomain.Actions.DataTransfer;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Properties;
using Siemens.Welrator.HwConfiguration.PNFunctions.Constants.Common;
using Siemens.Welrator.Hwcn.Basics.Utilities.Extensions;
using Siemens.Automation.FrameApplication.ApplicationFramework;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface
{
    /// <summary>
    /// Internal, so only code in this assembly can implement or consume the aspect.
    /// </summary>
    internal interface IIOSystemBLAspect : IBLAspect
    {
        bool AddIoSystem(ICoreObject domain);
    }
}
