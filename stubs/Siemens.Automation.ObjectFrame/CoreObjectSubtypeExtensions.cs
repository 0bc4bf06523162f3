// Stand-in for the host framework's object frame: the subtype of an object (e.g. of a system folder), as its callers
// ask it (all of them import the object frame; one copy, so that those that import its extensions too find no second one).
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectSubtypeExtensions
    {
        /// <summary>The object's subtype, as GetCoreSubtype gives it.</summary>
        public static string GetSubtype(this ICoreObject coreObject) => coreObject.GetCoreSubtype();

        /// <summary>Sets the object's subtype: the expando attribute "Subtype" GetCoreSubtype reads.</summary>
        public static void SetSubType(this ICoreObject coreObject, string subType)
        {
            (coreObject.GetAttributeSet(typeof(ICoreExpandoAttributes)) as IGenericAttributeSet)?.SetAttribute("Subtype", subType);
        }
    }
}
