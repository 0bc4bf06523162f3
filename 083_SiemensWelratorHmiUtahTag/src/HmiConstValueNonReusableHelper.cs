/*
 * Copies the internal value from the object behind the new handle onto the object behind the old
 * handle, resolving both handles through the context given at construction.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    public class HmiConstValueNonReusableHelper : NonReusableHelper
    {
        public HmiConstValueNonReusableHelper(IContext context, HmiObjectHandle parent) : base(context, parent)
        {
        }

        protected override void ModifyNonReusable(HmiObjectHandle oldHandle, HmiObjectHandle newHandle)
        {
            IHmiConstValue oldValue = oldHandle.GetHmiBaseObject(Context) as IHmiConstValue;
            IHmiConstValue newValue = newHandle.GetHmiBaseObject(Context) as IHmiConstValue;
            // If either handle does not resolve to an IHmiConstValue, the as-cast yields null and
            // nothing is copied.
            if (oldValue != null && newValue != null)
                oldValue.InternalValue = newValue.InternalValue;
        }
    }
}
