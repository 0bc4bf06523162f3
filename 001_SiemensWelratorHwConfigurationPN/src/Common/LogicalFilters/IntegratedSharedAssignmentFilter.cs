/*
 * Filter that lets a core object through only when its SharedIoAssignment attribute, read from the
 * persistent expando data, equals zero. A null object is rejected.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.LogicalFilters
{
    internal class IntegratedSharedAssignmentFilter : ILogicalExpression
    {
        private const uint s_ModuleIsAssigned = 0u;

        public bool LetsThrough(ICoreObject coreObject)
        {
            if (coreObject is null)
            {
                return false;
            }

            // The same constant is passed as the default value, so an object that lacks the
            // attribute reads as zero and is let through.
            CoreAttributeAccess.GetAttributeFast(coreObject, "SharedIoAssignment", typeof(IPersistentExpandoData), out uint sharedIoAssignment, s_ModuleIsAssigned, false);
            return sharedIoAssignment == s_ModuleIsAssigned;
        }
    }
}
