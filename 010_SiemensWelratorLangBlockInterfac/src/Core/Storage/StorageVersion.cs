/*
 * Byte storage versions; V11_01, at zero, is the only one.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal enum StorageVersion : byte
    {
        V11_01 = 0x00
    }
}
