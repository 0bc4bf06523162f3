/*
 * Gives the two allowed signature widths; Bits32 is implicitly 0, so an unset field defaults to 32
 * bits.
 */
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    /// <summary>
    /// Erlaubte Bitbreiten für Signaturen
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum FSignatureBitWidth
    {
        Bits32,
        Bits64
    }
}
