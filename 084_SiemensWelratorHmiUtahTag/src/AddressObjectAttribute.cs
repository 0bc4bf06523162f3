/*
 * Binds a grid value to a member of an object. When the object's base object is a tag of core type
 * HmiProxy, the binding moves to that tag's AddressString member.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    public class AddressObjectAttribute : ObjectAttribute
    {
        private bool isProxy;

        public AddressObjectAttribute(object obj, string memberName)
            : base(obj, memberName)
        {
            if (obj is IHmiObject)
            {
                IHmiTagInternal tag = ((IHmiObject)obj).BaseHmiObject as IHmiTagInternal;
                // Any other object, or a base object that is not an IHmiTagInternal, keeps the
                // member name and object passed to the base constructor.
                this.isProxy = tag != null && TagCoreTypes.HmiProxy == tag.CoreType;
                if (this.isProxy)
                {
                    this.memberName = "AddressString";
                    this.referringObject = tag;
                }
            }
        }
    }
}
