/*
 * A domain's typed model object with no members of its own; the sync domain builds on it.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Domains
{
    public interface ITypedModelObjectDomain : ITypedModelObjectBase
    {
    }
}
