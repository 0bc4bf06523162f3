/*
 * Pairs a stored description with its signature, which is nullable and so may be absent.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

internal interface ISignedMdd
{
    IMddPropertiesInternal Properties { get; }

    string? Signature { get; }
}
