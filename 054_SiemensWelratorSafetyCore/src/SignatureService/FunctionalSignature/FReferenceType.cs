/*
 * The explicit values 0 to 5 fix each member's number independently of its position. NoRef is 0
 * and is therefore the value an unset field of this type holds.
 */
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    /// <summary>
    /// Alle möglichen Referenztypen des Signaturbaums
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum FReferenceType
    {
        NoRef = 0,
        Ref2Signature = 1,
        Ref2LocalRef = 2,
        Ref2SLocalSignature = 3,
        Ref2GlobalRef = 4,
        Ref2GlobalSig = 5
    }
}
