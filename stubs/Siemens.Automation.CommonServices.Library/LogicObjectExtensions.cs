// Stands in for the host framework's library service: the extensions of its logic objects (versions, instances) that
// the PLC languages call.
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Automation.CommonServices.Library
{
    public static class LogicObjectExtensions
    {
        /// <summary>Whether the object's library state is "in work" (not yet released).</summary>
        public static bool IsInWork(this ILogicObject logicObject)
        {
            return logicObject.CoreObject.GetAttributeSet<ICoreLibObjectAttributes>()?.State == CoreLibObjectState.InWork;
        }
    }
}
