/*
 * Any IHmiObject is rebound to the DisplayName member of its base object, taken as
 * IHmiTagInternal; other objects keep the member given.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    public class DisplayNameObjectAttribute : ObjectAttribute
    {
        public DisplayNameObjectAttribute(object obj, string memberName)
            : base(obj, memberName)
        {
            if (obj is IHmiObject)
            {
                this.memberName = "DisplayName";
                this.referringObject = ((IHmiObject)obj).BaseHmiObject as IHmiTagInternal;
            }
        }
    }
}
