/*
 * Singleton that fetches a typed attribute set from a core object, reachable only through
 * IAttributeSetHelper because both methods are explicit implementations. Both methods reject a
 * null object and then cast the result with as, so a missing or differently typed set comes back
 * as null.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    internal class AttributeSetHelper : IAttributeSetHelper
    {
        private static IAttributeSetHelper s_Instance;

        public static IAttributeSetHelper Instance => s_Instance ?? (s_Instance = new AttributeSetHelper());


        private AttributeSetHelper()
        {
        }

        TAttributeSet IAttributeSetHelper.GetAttributeSet<TAttributeSet>(ICoreObject coreObject)
        {
            ExceptionHelper.ThrowIfNull(coreObject, nameof(coreObject));

            return coreObject.GetAttributeSet(typeof(TAttributeSet)) as TAttributeSet;
        }

        IGenericAttributeSet IAttributeSetHelper.GetGenericAttributeSet<TAttributeSet>(ICoreObject coreObject)
        {
            ExceptionHelper.ThrowIfNull(coreObject, nameof(coreObject));

            return coreObject.GetAttributeSet(typeof(TAttributeSet)) as IGenericAttributeSet;
        }
    }
}
