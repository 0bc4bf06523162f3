using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir
{
    /// <summary>
    /// The reference of a configuration change in run (CiR): the SDBs a controller was last loaded with, and the
    /// plausibility check of a download in run against them. The controller gives both through its methods
    /// ("GetCirReferenceSdbs", "CirPlausibilityCheck").
    /// </summary>
    internal static class RCirUtilities
    {
        /// <summary>The SDBs of the controller's CiR reference; none when the controller keeps none.</summary>
        internal static IList<ISystemDataBlock> GetCirReferenceSdbs(ICoreObject controller)
        {
            IConfigObject controllerObject = controller?.GetConfigObject();
            if (controllerObject == null)
            {
                return new List<ISystemDataBlock>();
            }
            IMethodData methodData = controllerObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetCirReferenceSdbs";
            return controllerObject.BaseActions.CallMethod(methodData) && methodData.ReturnValue is IEnumerable<ISystemDataBlock> sdbs
                ? sdbs.ToList()
                : new List<ISystemDataBlock>();
        }

        /// <summary>The SDBs whose number is one of the given ones, in their order.</summary>
        internal static IList<ISystemDataBlock> GetFilteredSdbs(IList<ISystemDataBlock> sdbs, IList<int> sdbTypeList)
        {
            return (sdbs ?? new List<ISystemDataBlock>()).Where(sdb => sdb != null && sdbTypeList.Contains(sdb.Number)).ToList();
        }

        /// <summary>
        /// Whether the controller's compiled configuration can be downloaded in run against its CiR reference; the
        /// controller's check logs its findings below the parent message. False when the controller has no such check.
        /// </summary>
        internal static bool PlausibilityCheck(ICoreObject controller, IFeedbackContext feedbackContext, DisplayStrategy displayStrategy, IMessageCell parentMessageCell, object reserved)
        {
            IConfigObject controllerObject = controller?.GetConfigObject();
            if (controllerObject == null)
            {
                return false;
            }
            IMethodData methodData = controllerObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "CirPlausibilityCheck";
            methodData.Arguments["FeedbackContext"] = feedbackContext;
            methodData.Arguments["DisplayStrategy"] = displayStrategy;
            methodData.Arguments["ParentMessageCell"] = parentMessageCell;
            return controllerObject.BaseActions.CallMethod(methodData) && methodData.ReturnValue is bool plausible && plausible;
        }
    }
}
