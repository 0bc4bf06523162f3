/*
 * Extracts the raw bytes from a loadable code block binary.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.MC7plus
{
    internal interface ILoadableBinaryPropertyAccess
    {
        byte[] GetBytes(IPlusLoadableCodeBlockBinary loadableBinary);
    }
}
