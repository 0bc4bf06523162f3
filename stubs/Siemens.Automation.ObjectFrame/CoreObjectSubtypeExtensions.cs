// Stand-in for the host framework's object frame: the subtype of an object, as the callers that import the object
// frame alone ask it.
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectSubtypeExtensions
    {
        /// <summary>The object's subtype, as GetCoreSubtype gives it.</summary>
        public static string GetSubtype(this ICoreObject coreObject) => coreObject.GetCoreSubtype();
    }
}
