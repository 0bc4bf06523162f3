using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>The filter the submodules of a module pass by default: every object that is a submodule.</summary>
    internal class DefaultSubmoduleFilter : ILogicalExpression
    {
        public bool LetsThrough(ICoreObject coreObject)
        {
            return coreObject != null && DeviceItemType.IsSubModule(coreObject);
        }
    }
}
