// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.ContainerLogic attribute XRefOptimize:
// the optimization a container resolver allows.
using System;

namespace Siemens.Automation.XRef.ExtensionContract.ContainerLogic
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class XRefOptimizeAttribute : Attribute
    {
        public XRefOptimizeAttribute(XRefOptimization optimization)
        {
            Optimization = optimization;
        }

        public XRefOptimization Optimization { get; }
    }
}
