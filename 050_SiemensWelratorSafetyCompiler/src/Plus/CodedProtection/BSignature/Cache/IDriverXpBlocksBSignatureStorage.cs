/*
 * Stores int B signatures under a driver Xp blocks composite key and returns them by that key.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache
{
    internal interface IDriverXpBlocksBSignatureStorage
    {
        int GetDriverXpBlocksBSignature(DriverXpBlocksCompositeKey compositeKey);

        void AddDriverXpBlocksBSignature(DriverXpBlocksCompositeKey compositeKey, int signature);
    }
}
