// Stands in for the host framework's business logic over the object frame: the controller target (the
// PLC software) that an object lies below. The stand-in marks no object as a controller target, so no
// object lies below one: GetTarget gives null, as for an object outside
// every target, and callers take the object itself.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public static class CoreObjectTargetExtensions
    {
        public static ICoreObject GetTarget(this ICoreObject coreObject)
        {
            return null;
        }
    }
}
