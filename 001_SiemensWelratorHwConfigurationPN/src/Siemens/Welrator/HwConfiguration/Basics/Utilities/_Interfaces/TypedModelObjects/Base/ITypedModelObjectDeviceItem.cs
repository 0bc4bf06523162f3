/*
 * A typed model object that adds no members to those of the base.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base
{
    public interface ITypedModelObjectDeviceItem : ITypedModelObjectBase
    {
    }
}
