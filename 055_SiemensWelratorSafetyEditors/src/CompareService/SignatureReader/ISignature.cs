/*
 * Exposes a signature as a string through one read-only property.
 */
namespace Siemens.Welrator.Safety.Editors.CompareService.SignatureReader
{
    internal interface ISignature
    {
        string Signature { get; }
    }
}
