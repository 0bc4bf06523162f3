// Stands in for the host framework's object frame helper: the common attributes (name, type ...) of an object.
namespace Siemens.Automation.ObjectFrame
{
    public static class ObjectFrameHelper
    {
        public static ICoreAttributes GetCoreAttributes(ICoreObject coreObject)
        {
            return coreObject?.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
        }
    }
}
