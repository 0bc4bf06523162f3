/*
 * Declares no members, so implementing it gives callers nothing to invoke.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base
{
    public interface ITypedModelObjectVisitable
    {
    }
}
