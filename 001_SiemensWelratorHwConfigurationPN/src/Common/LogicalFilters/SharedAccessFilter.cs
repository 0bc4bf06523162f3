/*
 * Filter that lets a core object through only when SharedDeviceUtility reports its shared access
 * as SharedIoAssignment.ASSIGNED. Null objects are rejected before the lookup.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.LogicalFilters
{
    public class SharedAccessFilter : ILogicalExpression
    {
        public bool LetsThrough(ICoreObject coreObject)
        {
            return coreObject != null && SharedDeviceUtility.GetSharedAccess(coreObject) == SharedIoAssignment.ASSIGNED;
        }
    }
}
