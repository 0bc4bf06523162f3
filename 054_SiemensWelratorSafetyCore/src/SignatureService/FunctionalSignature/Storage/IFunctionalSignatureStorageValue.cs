/*
 * Exposes one read-only Value; out T makes the interface covariant, so a wrapper of a derived type
 * converts to one of its base.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
    internal interface IFunctionalSignatureStorageValue<out T>
    {
        T Value { get; }
    }
}
